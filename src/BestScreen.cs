/*
 * Its single button moves to the result screen and updates the back link.
 */
using UnityEngine;

public class BestScreen : IScreen
{
    [SerializeField]
    UIButton next;
	
	void Awake ()
	{
		next.onClick.Add (new EventDelegate (() => {
            ScreenController.instance.SelectScreen<ResultScreen>(updateBackLink : true);
		}));
	}
}
