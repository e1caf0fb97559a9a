/*
 * Drives a horizontally scrolling car picker in which the NGUI scroll view's x offset, divided by
 * the grid cell width, gives a fractional selection index that the other steps read. On enable it
 * spawns the 3D cars and one empty grid widget per car so the grid can snap to them, then scrolls
 * to the profile's selected car. Each LateUpdate lays out and tints the cars near that index,
 * hides the rest, and swaps the select and buy buttons by lock state. A successful purchase opens
 * a popup that blocks dragging and back input until it is tapped.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CarSelectScreen : IScreen {
	[SerializeField] private UILabel _carNameTxt;
	[SerializeField] private UILabel _currentCarIndexTxt;
	[SerializeField] private UIButton _selectCarButton;
	[SerializeField] private UIButton _buyCarButton;
	[SerializeField] private UIButton _carButton;
	[SerializeField] private UILabel _buyCarPriceTxt;
	[SerializeField] private UIScrollView _carListScrollView;
	[SerializeField] private UIGrid _carListGrid;
	[SerializeField] private AnimatedColor _carListFadeNode;
	[SerializeField] private AnimationCurve _deltaX = new AnimationCurve();
	[SerializeField] private AnimationCurve _scale = new AnimationCurve();
	[SerializeField] private Color _lockedCarsTint = new Color( 0.0f, 1.0f, 1.0f, 1.0f );

	[Header("Buy Car")]
	[SerializeField] private Animator buyCarAnimator;
	[SerializeField] private GameObject colliderPopUp;
	[SerializeField] private GameObject carListDrag;

	private bool _inited = false;
	private int _lastCarIndex;

	private CarCameraUI _carCameraUI {
		get { return CarCameraUIHolder.Get( CarCameraUI.ScreenType.CarSelectedScreen ); }
	}

	private int currentCarIndex {
		// Rounds and clamps the scroll position to a valid car index; for example, 1.7 becomes 2
		// and -0.4 becomes 0.
		get { return Mathf.Clamp( Mathf.RoundToInt( CurrentSelectionIndex() ), 0, PlayerCarLibrary.instance.Cars.Count - 1 ); }
	}

	private GameObject currentCar {
		get { return PlayerCarLibrary.instance.Cars[ currentCarIndex ]; }
	}

	private void Awake() {
		_selectCarButton.onClick.Add( new EventDelegate( OnSelectCarButtonClick ) );
		_buyCarButton.onClick.Add( new EventDelegate( OnBuyCarClick ) );

		UIEventListener.Get( colliderPopUp ).onClick += onColliderPopUpClick;
		// Pressing the popup closes it as well as clicking it, so a touch on it dismisses it.
		UIEventListener.Get( colliderPopUp ).onPress += ( go, state ) => onColliderPopUpClick( go );

		colliderPopUp.SetActive( false );
	}

	private void Start() {
		_inited = true;
		OnEnable();
	}

	/// <summary>
	/// Unity calls OnEnable before Start on first activation; the flag skips that call so setup
	/// runs from Start and then on every later enable.
	/// </summary>
	private void OnEnable() {
		if ( !_inited )
			return;
		carListDrag.SetActive( true );

		_carCameraUI.Enable();
		_carCameraUI.carList.InstantiateAllCars();
		// Each car sits one cell width from the last, matching the holder widget added to the grid
		// at the same index; OnDisable destroys these holders, so they are rebuilt on each enable.
		for ( int i = 0; i < _carCameraUI.carList.instantiatedListCount; ++i ) {
			GameObject car = _carCameraUI.carList.GetCarFromInstantiatedList( i );
			car.transform.localPosition = new Vector3( i * _carListGrid.cellWidth, 0, -20.0f );

			GameObject holder = new GameObject( string.Format( "CarPlace{0,2:00}", i ), typeof( UIWidget ) );
			holder.layer = LayerMask.NameToLayer( "NGUI" );
			UIWidget widget = holder.GetComponent< UIWidget >();
			widget.transform.parent = _carListGrid.transform;
		}
		var cars = PlayerCarLibrary.instance.Cars;

		int selectCarIndex = -1;
		for ( int i = 0; i < cars.Count; ++i ) {
			if ( cars[ i ].name == PlayerProfile.instance.SelectedCar ) {
				selectCarIndex = i;
				break;
			}
		}

		// Offsetting the scroll view by -index × cellWidth makes CurrentSelectionIndex return that
		// index; with index 3 and a cell width of 200, x is -600. Recenter then snaps to the
		// nearest holder.
		_carListScrollView.transform.localPosition = new Vector3( -selectCarIndex * _carListGrid.cellWidth, 0, 0 );
		_carListGrid.Reposition();
		_carListGrid.GetComponent< UICenterOnChild >().Recenter();

		_lastCarIndex = selectCarIndex;
	}

	private void OnDisable() {
		_carCameraUI.Disable();
		GameObjectUtils.DestroyAllChildren( _carListGrid.transform );
	}

	private void LateUpdate() {
		var cars			= PlayerCarLibrary.instance.Cars;
		var carPrefabs		= PlayerCarLibrary.instance.CarsPrefabs;
		float currentIndex	= CurrentSelectionIndex();
		// Only cars within two slots of the fractional index are laid out; at index 3.4 the window
		// is cars 1 to 5, clamped to the list bounds.
		int startIndex 		= Mathf.Clamp( Mathf.RoundToInt( currentIndex - 2 ), 0, cars.Count - 1  );
		int endIndex 		= Mathf.Clamp( Mathf.RoundToInt( currentIndex + 2 ), 0, cars.Count - 1 );

		// Grows from 0 to 25 as the fade node's alpha drops from 1 to 0, lifting the cars and
		// widening their spread while the list fades.
		float fadeOffset 	= ( 1.0f - _carListFadeNode.color.a ) * 25.0f;

		for ( int i = startIndex; i <= endIndex; ++i ) {
			// Maps a slot distance of ±2 to ±1 on the curves; at index 3.4, car 5 gets t = 0.8.
			float t 		= ( i - currentIndex ) / 2.0f;
			float deltaX 	= _deltaX.Evaluate( t );
			float scale 	= _scale.Evaluate( t );

			var carGameObject = _carCameraUI.carList.GetCarFromInstantiatedList( i );
			carGameObject.transform.localPosition = _carCameraUI.pivot.localPosition + new Vector3( deltaX * ( 0.25f * fadeOffset + 1.0f ), fadeOffset, 0 );
			carGameObject.transform.localScale = new Vector3( scale, scale, scale );
			var carRenderer = carGameObject.GetComponentInChildren< CarRenderer >();
			if( carRenderer != null ) {
				if( PlayerProfile.instance.IsCarLocked( carGameObject.name ) ) {
					carRenderer.colorTint = _lockedCarsTint;
				}
				else {
					carRenderer.colorTint = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
				}
			}
		}

		for ( int i = 0; i < cars.Count; ++i ) {
			if ( i >= startIndex && i <= endIndex )
				continue;

			GameObject carGameObject = _carCameraUI.carList.GetCarFromInstantiatedList( i );
			// Cars outside the window are parked far above the scene rather than deactivated.
			carGameObject.transform.position = new Vector3( 0, 10000.0f, 0 );
		}

		int buyCarIndex = Mathf.Clamp( Mathf.RoundToInt( CurrentSelectionIndex() ), 0, cars.Count - 1 );
		bool canBuyCar = PlayerProfile.instance.IsCarLocked( cars[ buyCarIndex ].name );
		_selectCarButton.gameObject.SetActive( !canBuyCar );
		_buyCarButton.gameObject.SetActive( canBuyCar );

		// The listener is rebuilt every frame so that clicking the car itself buys a locked car or
		// selects an unlocked one.
		_carButton.onClick.Clear();
		_carButton.onClick.Add( canBuyCar ? new EventDelegate( OnBuyCarClick ) : new EventDelegate( OnSelectCarButtonClick ) );

		_carNameTxt.text = carPrefabs[ buyCarIndex ].Title;
		_currentCarIndexTxt.text = string.Format("{0}/{1}", PlayerProfile.instance.UnlockedCarCount, cars.Count);

		// The scroll sound and price lookup run only when the rounded index differs from the
		// previous frame's.
		if( buyCarIndex != _lastCarIndex ) {
			if( SoundManager.instance )
				SingletonMonoBehaviour< SoundManager >.instance.PlaySfx2D( SoundEffect.MenuCarScroll, false );
			_buyCarPriceTxt.text = CarStore.GetCarPrice( carPrefabs[ buyCarIndex ] );
		}
		_lastCarIndex = buyCarIndex;
	}

	private float CurrentSelectionIndex() {
		// Scrolling toward later cars moves the view to negative x, so the sign is flipped to give
		// a rising index.
		return -_carListScrollView.transform.localPosition.x / _carListGrid.cellWidth;
	}

	private void OnSelectCarButtonClick() {
		ScreenController.instance.EnableBackButtonInput( true );

		if ( SingletonMonoBehaviour< PlayerProfile >.instance.SelectedCar != currentCar.name )
			SingletonMonoBehaviour< PlayerProfile >.instance.SelectCar( currentCar.name, true );

		SingletonMonoBehaviour< GamePlay >.instance.Restart();
		SingletonMonoBehaviour< ScreenController >.instance.SelectScreen< MainScreen >();

		var dic = new Dictionary<FacebookHelper.EventParameter, object>();
		dic.Add(FacebookHelper.EventParameter.CarName, currentCar.name);
		FacebookHelper.AppEvent(FacebookHelper.Event.ChangeCar, datamanager: dic);
	}

	private void OnBuyCarClick() {
		// The result arrives in OnPurcaseResult; a failed purchase leaves the screen unchanged.
		CarStore.Purchase( currentCar.name, OnPurcaseResult );
	}

	private void OnPurcaseResult( bool success ) {
		if( success ) {
			var dic = new Dictionary<FacebookHelper.EventParameter, object>();
			dic.Add(FacebookHelper.EventParameter.CarName, currentCar.name);
			FacebookHelper.AppEvent(FacebookHelper.Event.BuyCar, datamanager: dic);

			ScreenController.instance.EnableBackButtonInput( false );

			// Only the bought car stays visible while the buy animation plays, and the popup
			// collider plus the disabled drag area stop the list from scrolling until the popup is
			// tapped.
			PlayerCarLibrary.instance.SetVisibleCarList( false );
			PlayerCarLibrary.instance.SetVisibleCar( currentCar, true );
			buyCarAnimator.SetBool( "buy", true );
			colliderPopUp.SetActive( true );
			carListDrag.SetActive( false );
        }
	}

	private void onColliderPopUpClick( GameObject go ) {
		// The animator and popup reset at once, while the list, back input and dragging come back
		// after the 0.3 second wait in SetVisibleCarEnumerator.
		StartCoroutine( SetVisibleCarEnumerator() );

		buyCarAnimator.SetBool( "buy", false );
		colliderPopUp.SetActive( false );
	}

	private IEnumerator SetVisibleCarEnumerator() {
		yield return new WaitForSeconds( 0.3f );

		PlayerCarLibrary.instance.SetVisibleCarList( true );
		ScreenController.instance.EnableBackButtonInput( true );
		carListDrag.SetActive( true );
	}
}
