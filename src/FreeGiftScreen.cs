/*
 * Shows a free gift from the static giftModel, which must be set before the screen starts because
 * each repaint reads it. Tapping the gift area starts the controller's animation with the donut
 * amount. Its first callback restarts the counter from zero, collects the gift and repaints. Its
 * second callback hides the donuts and switches to ResultScreen. While the animation runs, a stop
 * area is shown.
 */
using UnityEngine;
using UnityEngine.Events;

public class FreeGiftScreen : IScreen {
	[SerializeField] private FreeGiftController2d 	giftController;
	[SerializeField] [Space(10)]
	private UIButton 				nextButton;
	[SerializeField] private UIButton				winPrizeButton;

	[SerializeField] private GameObject 			touchAreaGetGift;
	[SerializeField] private GameObject 			touchAreaStopAnimation;

	[SerializeField, Header ("Donuts")] private GameObject donutsRoot;
	[SerializeField] private GameObject 			donutsSunlight;
	[SerializeField] private DonutsTweener 			donutsTweener;

	[SerializeField, Header ("Timer")] private GameObject timerRoot;
	[SerializeField] private UILabel	timerLabel;

	public static IHaveGift giftModel { get; set; }

    private bool _inited = false;

	private bool isEnableGift {
		get { return giftModel.isEnableGift; }
	}

	private int donuts {
		get { return giftModel.donutsGift; }
	}

	void Awake() {
		UIEventListener.Get(touchAreaGetGift).onClick += onTouchAreaGetGiftClick;
	}

	private void CollectGift() {
		giftModel.Collect();
	}

	private void Start() {
		_inited = true;
		Repaint();
	}

	private void onFinishedTween() {
		ActivateDonutsRoot( false );
		ScreenController.instance.SelectScreen< ResultScreen >();
	}

	private void onTouchAreaGetGiftClick( GameObject go ) {
		if( giftController.isPlaying ) {
			Debug.LogError( "onTouchAreaGetGiftClick giftController is playing already!!" );
			return;
		}

		StartGiftAnimation();
		touchAreaGetGift.SetActive( false );
	}

	private void StopAnimationAndCollectGift() {
		giftController.StopAnimation();
		OnFinishPlay( increaseSpeed: true );
	}

	private void StartGiftAnimation() {
		ActivateDonutsRoot( true );

		// All three are set to the gift amount so the counter shows a fixed total until
		// OnFinishPlay restarts it from zero.
		donutsTweener.value 	= donuts;
		donutsTweener.from 		= donuts;
		donutsTweener.to 		= donuts;
		
		giftController.Play( donuts, () => OnFinishPlay(), () => onFinishedTween() );
    }

    private void OnFinishPlay( bool increaseSpeed = false ) {
        // Restarts the count from 0 up to the gift amount; the skip path passes increaseSpeed and
        // runs it in 1 second instead of 2.
        donutsTweener.tweenFactor = 0.0f;
        donutsTweener.from		= 0;
        donutsTweener.to		= donuts;
        donutsTweener.duration 	= increaseSpeed ? 1.0f : 2.0f;
        donutsTweener.ignoreTimeScale = true;
        // With listeners cleared, the end of the tween triggers nothing here; the screen change
        // comes from the controller's second callback.
        donutsTweener.onFinished.Clear();
        donutsTweener.PlayForward();
		CollectGift();
		Repaint();
    }

    private void OnEnable() {
		if ( _inited ) {
			Repaint();
		}
    }

    private void LateUpdate() {
		touchAreaStopAnimation.SetActive( giftController.isPlaying );
		if ( giftController.isPlaying )
			return;

		// Once the animation is idle and a gift is available, the donut display is hidden and the
		// tap area is shown again.
		if( isEnableGift ) {
			ActivateDonutsRoot( false );
			Repaint();
		}
    }

	private void Repaint() {
		touchAreaGetGift.SetActive( isEnableGift );
	}

	private void ActivateDonutsRoot( bool activate ) {
		donutsRoot.SetActive( activate );
		donutsSunlight.SetActive( activate );
	}
	
	private string ToStringTimer() {
		return giftModel.ToStringTimer ();
	}
}
