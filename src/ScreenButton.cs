/*
 * Switches screens by ScreenType, either from a click on the attached object or through the static
 * helpers.
 */
using System.Collections;
using UnityEngine;

public class ScreenButton : MonoBehaviour
{
    [SerializeField]
    private ScreenType screen;

    void OnClick()
    {
        StartCoroutine( WaitAndSelectScreen() );
    }

    IEnumerator WaitAndSelectScreen()
    {
        // Waits until the end of the frame so the click finishes before the screens change.
        yield return new WaitForEndOfFrame();
        SetScreen(screen);
    }

    public static void SetScreen(ScreenType type)
    {
        // MainAndRestart restarts play, then shows Main.
        if( type == ScreenType.MainAndRestart)
        {
            GamePlay.instance.Restart();
            SelectScreen(ScreenType.Main);
        }
        else
        {
            SelectScreen(type);
        }
    }

    public static void SelectScreen(ScreenType type, bool updateBackLink = true)
    {
        ScreenController.instance.SelectScreen(ScreenTypeConverter.GetScreenName(type),updateBackLink);
    }
}
