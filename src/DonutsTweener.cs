/*
 * Counts a label's number from one integer to another as a UI tween, reading the current value
 * back from the label text and playing a sound on each increase.
 */
using UnityEngine;

public class DonutsTweener : UITweener {
    [SerializeField]
    private UILabel donutsCountTxt;

    [HideInInspector]
    public int from;
    [HideInInspector]
    public int to;

    public int value {
        get {
			return int.Parse(donutsCountTxt.text);
        }
		set {
			donutsCountTxt.text = value.ToString();
        }
    }

    protected override void OnUpdate( float factor, bool isFinished ) {
        // A linear blend truncated to int; from 0 to 10 at factor 0.55 gives 5.
        int newValue = (int)( from * ( 1 - factor ) + to * factor );

		if (newValue > value)
			SoundManager.instance.PlaySfx2D(  SoundEffect.MenuDonutCounter);

		value = newValue;
    }
}
