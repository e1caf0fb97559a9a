/*
 * Base class for screens that exposes inspector flags for camera and widgets, and switches the
 * screen in and out. Activate brings the panel to depth 1, enables input and fires the "in"
 * animators, then after one fixed step marks the screen active and logs a show event. Deactivate
 * drops the panel to depth 0, blocks input, fires "out" and waits for the first animator to finish
 * before disabling the object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IScreen : MonoBehaviour {
	private const int forwardDepth	= 1;
	private const int backDepth		= 0;

	[SerializeField] protected bool _enablePlayerCamera;
	[SerializeField] protected bool _showWidgetGold;
	[SerializeField] protected bool _showWidgetScore;
	[SerializeField] protected bool _showBackButton;
	[SerializeField] protected bool _showQuestInfo;
	[SerializeField] protected bool _showWidgetPause;

	[SerializeField] protected List< Animator > screenAnimators = new List< Animator >();

    [Range( 0.0f, 1.0f )]
	[SerializeField] protected float musicVolume = 1.0f;

	private Coroutine switchCoroutine;
	private bool activated = false;

	public bool enablePlayerCamera {
		get { return _enablePlayerCamera; }
	}

    public bool showWidgetGold {
        get { return _showWidgetGold; }
    }

	public bool showWidgetScore {
		get { return _showWidgetScore; }
	}

	public bool showBackButton {
		get { return _showBackButton; }
	}

	public bool showQuestInfo {
		get { return _showQuestInfo; }
	}

	public bool showWidgetPause {
		get { return _showWidgetPause; }
	}

	public ScreenInput input {
		get {
			ScreenInput screenInput = GetComponent< ScreenInput >();
			// Adds the component on first use, so callers get one even when none was set up.
			return screenInput ? screenInput : gameObject.AddComponent< ScreenInput >();
		}
	}

	public SoundByEvent sound {
		get {
			SoundByEvent soundByEvent = GetComponent< SoundByEvent >();
			return soundByEvent ? soundByEvent : gameObject.AddComponent< SoundByEvent >();
		}
	}

	private void StartSwitchCoroutine( IEnumerator enumerator ) {
		// Stopping the previous switch keeps a pending _Deactivate from disabling the object after
		// a later Activate.
		if ( switchCoroutine != null )
			StopCoroutine( switchCoroutine );

		switchCoroutine = StartCoroutine( enumerator );
	}

	private void SetDepth( int depth ) {
		UIPanel panel = GetComponent< UIPanel >();
		// Searches this object, then its children, then its parents; if no panel is found, depth
		// is left unchanged.
		if ( !panel )
			panel = GetComponentInChildren< UIPanel >();
		if ( !panel )
			panel = GetComponentInParent< UIPanel >();
		if ( panel ) {
			panel.depth = depth;
		}
	}

	public virtual void Activate() {
		gameObject.SetActive( true );
		SetDepth( forwardDepth );
		input.inputAccept = true;

		if (SoundManager.instance) {
            SoundManager.instance.musicVolume = musicVolume;
        }

		// The flag keeps a repeated Activate from replaying the "in" animation on a screen that is
		// already shown.
		if ( !activated ) {
			screenAnimators.ForEach( a => a.SetTrigger( "in" ) );
			screenAnimators.ForEach( a => a.ResetTrigger( "out" ) );
		}

		StartSwitchCoroutine( _Activate() );
	}

	private IEnumerator _Activate() {
		yield return new WaitForFixedUpdate();

		activated = true;
		sound.OnActivate();

        var dic = new Dictionary<FacebookHelper.EventParameter, object>();
        dic.Add(FacebookHelper.EventParameter.ScreenName, name);
        FacebookHelper.AppEvent(FacebookHelper.Event.ShowScreen, datamanager: dic);
    }

	public virtual void Deactivate() {
		OnDeactivateStart();
		StartSwitchCoroutine( _Deactivate() );
	}

	protected virtual void OnDeactivateStart() {
	}

	private IEnumerator _Deactivate() {
		SetDepth( backDepth );
		input.inputAccept = false;

		if ( activated ) {
			activated = false;

			screenAnimators.ForEach( a => a.SetTrigger( "out" ) );
			screenAnimators.ForEach( a => a.ResetTrigger( "in" ) );
			// A zero-time update applies the triggers at once, so the wait below sees the out
			// transition rather than the old state.
			screenAnimators.ForEach( a => a.Update( 0.0f ) );

			sound.OnDeactivate();

			if ( screenAnimators.Count > 0 ) {
				Animator an = screenAnimators[ 0 ];
				// Waits on layer 0 of the first animator only, until no transition is running and
				// its state has played through once.
				while ( an.IsInTransition( 0 ) || an.GetCurrentAnimatorStateInfo( 0 ).normalizedTime < 1.0f ) {
					yield return new WaitForFixedUpdate();
				}
			}
		}

		gameObject.SetActive( false );
	}
}
