/*
 * Writes values into the attached UILabel through a serialized composite format string: the text
 * setter formats one value and SetText formats several.
 */
using UnityEngine;

[RequireComponent (typeof(UILabel))]
public class FormatLabel : MonoBehaviour {

	[TextArea(1, 5)][SerializeField] private string format;

	private UILabel label {
		get {
			return this.GetComponent<UILabel>();
		}
	}

	public string text {
		get {
			return label.text;
		}
		set {
			// With format "Score: {0}" and value 5 the label shows "Score: 5"; the getter returns
			// that whole string, not 5.
			label.text = string.Format(format, value);
		}
	}

	public void SetText ( params object[] objects ) {
		label.text = string.Format(format, objects);
	}
	
}
