/*
 * Back control that pops the current screen when the button is clicked or Escape is pressed.
 * enableInput gates both paths, and its setter also toggles the button's collider so clicks stop
 * reaching it.
 */
using UnityEngine;

public class WidgetBackButton : Widget {

	[SerializeField] private UIButton _button;
	private bool _enableInput = true;

	public bool enableInput {
		get {
			return _enableInput;
		}
		set {
			_enableInput = value;
			_button.GetComponent<Collider>().enabled = value;
		}
	}

	void Awake () {
		_button.onClick.Add(new EventDelegate(OnBackButtonClick));
	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			OnBackButtonClick();
		}
	}

	void OnBackButtonClick () {
		if (!enableInput) {
			return;
		}
		ScreenController.instance.PopScreen();
	}
}
