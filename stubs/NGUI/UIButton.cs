// Stand-in for the NGUI asset: UIButton, firing its onClick list on the OnClick message.
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
	[System.NonSerialized] List<EventDelegate> mOnClick;

	public List<EventDelegate> onClick { get { return mOnClick ?? (mOnClick = new List<EventDelegate>()); } }

	// A disabled button ignores clicks (messages still reach disabled components).
	void OnClick()
	{
		if (isActiveAndEnabled) EventDelegate.Execute(mOnClick);
	}
}
