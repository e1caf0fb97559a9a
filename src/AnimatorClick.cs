/*
 * Drives an Animator's "onclick" bool from press events on a collider, true while pressed and
 * false on release, and also runs in edit mode.
 */
using UnityEngine;

    [ExecuteInEditMode]
	public class AnimatorClick : MonoBehaviour {
		
		[SerializeField]
		protected Collider _collider;
		
		[SerializeField]
		protected Animator _animator;

		// Use this for initialization
		void Awake() {
			
			if(!_animator)
			{
				_animator = GetComponent<Animator>();
			}
			
			if(!_collider)
			{
				_collider = GetComponent<Collider>();
			}

			// Falls back to the nearest collider up the hierarchy; with none found, no press
			// handler is attached.
			if(!_collider)
			{
				_collider = GetComponentInParent<Collider>();
			}
			
			if( _collider ) 
			{
				UIEventListener.Get(_collider.gameObject).onPress += onPressEvent;
			}

		}

		protected void onPressEvent(GameObject go, bool state)
		{
			if(_animator)
			{
				_animator.SetBool("onclick", state);
			}
		}

		
	}
