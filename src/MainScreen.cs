/*
 * Forwards taps on the tap-to-play button, registered in Awake, to
 * GamePlay.instance.NotifyUserTapToPlay.
 */
using UnityEngine;

public class MainScreen : IScreen
{
    [SerializeField]
    private UIButton TapToPlayButton;

    private void Awake()
    {
        TapToPlayButton.onClick.Add(new EventDelegate(OnTapToPlayButtonClick));
    }
    void Update()
    {

    }

    private void OnTapToPlayButtonClick()
    {
        GamePlay.instance.NotifyUserTapToPlay();
    }
}
