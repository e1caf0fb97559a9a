/*
 * One quest panel holding a serialized state, an animator parameter name and a description label
 * that WidgetQuest reads; Show toggles its root object.
 */
using UnityEngine;

public class WidgetQuestItem : Widget {

	public enum State { Idle, Progress, Complete, Timer };
	[SerializeField] private State _state;
	[SerializeField] private GameObject _root;
	[SerializeField] private UILabel _descriptionTxt;
	[SerializeField] private string _animatorParam;

	public State state {
		get {
			return _state;
		}
	}

	public string animatorParam {
		get {
			return _animatorParam;
		}
	}

	public string descriptionTxt {
		get {
			// Without a label, reads return an empty string and writes are ignored.
			return _descriptionTxt == null ? string.Empty : _descriptionTxt.text;
		}
		set {
			if (_descriptionTxt != null) {
				_descriptionTxt.text = value;
			}
		}
	}

	public void Show ( bool active ) {
		_root.SetActive(active);
	}
}
