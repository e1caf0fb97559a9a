/*
 * Forwards each NotifyFinished call to OnFinished subscribers, and does nothing when there are
 * none.
 */
using System;
using UnityEngine;

public class AnimationFinishedEvent : MonoBehaviour 
{	
	public event Action OnFinished;

	public void NotifyFinished()
	{
		if (OnFinished != null)
		{
			OnFinished();
		};
	}
}
