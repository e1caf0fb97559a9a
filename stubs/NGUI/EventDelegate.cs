// Stand-in for the NGUI asset: EventDelegate, a callback held in a UI component's list.
using System.Collections.Generic;

public class EventDelegate
{
	public delegate void Callback();

	readonly Callback mCallback;

	public EventDelegate(Callback call) { mCallback = call; }

	// Runs a copy of the list, so a handler may change the list it is in.
	internal static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray())
			if (d != null && d.mCallback != null) d.mCallback();
	}
}
