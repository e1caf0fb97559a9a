using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The camera that shows cars on one UI screen. Enable and Disable switch its whole object, with
/// the display cars under it, on and off.
/// </summary>
public class CarCameraUI : MonoBehaviour {

	public enum ScreenType { SlotMachine, CarSelectedScreen }

	/// <summary>
	/// Display copies of PlayerCarLibrary.Cars, in the same order and with the same names, placed
	/// beside the pivot.
	/// </summary>
	public class CarList {
		private readonly CarCameraUI _owner;
		private readonly List< GameObject > _cars = new List< GameObject >();

		public CarList( CarCameraUI owner ) {
			_owner = owner;
		}

		public int instantiatedListCount {
			get { return _cars.Count; }
		}

		public GameObject GetCarFromInstantiatedList( int index ) {
			return _cars[ index ];
		}

		/// <summary>
		/// Creates the copies once; later calls keep them unless one has been destroyed.
		/// </summary>
		public void InstantiateAllCars() {
			if ( _cars.Count > 0 && _cars.TrueForAll( a => a != null ) )
				return;
			foreach ( GameObject car in _cars ) {
				if ( car != null )
					Object.Destroy( car );
			}
			_cars.Clear();
			foreach ( GameObject car in PlayerCarLibrary.instance.Cars ) {
				GameObject copy = Object.Instantiate( car );
				copy.name = car.name;
				copy.transform.parent = _owner.pivot.parent;
				copy.transform.localPosition = _owner.pivot.localPosition;
				PlayerCarLibrary.instance.SetVisibleCar( copy, true );
				_cars.Add( copy );
			}
		}
	}

	[SerializeField] private ScreenType _screenType;
	[SerializeField] private Camera _camera;
	[SerializeField] private Transform _pivot;

	private CarList _carList;

	public ScreenType screenType {
		get { return _screenType; }
	}

	public Transform pivot {
		get { return _pivot; }
	}

	public CarList carList {
		get { return _carList ?? ( _carList = new CarList( this ) ); }
	}

	public void Enable() {
		gameObject.SetActive( true );
	}

	public void Disable() {
		gameObject.SetActive( false );
	}

	/// <summary>
	/// Puts the named car at the pivot, parks the others far above and renders the camera into a
	/// new texture.
	/// </summary>
	public Texture2D RenderCarToTexture( string carName, int width, int height ) {
		carList.InstantiateAllCars();
		for ( int i = 0; i < carList.instantiatedListCount; ++i ) {
			GameObject car = carList.GetCarFromInstantiatedList( i );
			bool shown = car.name == carName;
			car.transform.position = shown ? _pivot.position : new Vector3( 0, 10000.0f, 0 );
			car.transform.localScale = Vector3.one;
		}
		return RTImage.GetByCamera( _camera, width, height );
	}
}
