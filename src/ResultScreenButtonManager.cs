/*
 * Fills three stacked button containers with distinct priorities and highlights the right one.
 * ActivateTopButton chains the searches, so each container starts one type after the type the
 * previous one settled on. The effect then goes to the first clickable container from the top. The
 * share or restart button is highlighted when no container has the effect.
 */
using UnityEngine;

public class ResultScreenButtonManager : MonoBehaviour
{
    [SerializeField]
    private ResultScreenButtonContainer topButton;
    [SerializeField]
    private ResultScreenButtonContainer middleButton;
    [SerializeField]
    private ResultScreenButtonContainer bottomButton;

    [SerializeField]
    [Space(5)]
    private Animator animatorFXShareButton;
    [SerializeField]
    private Animator animatorFXRestartButton;

    private bool topFX;
    private bool middleFX;
    private bool bottomFX;
    private bool allContainersInactive;
    private bool shareBtnFX;

    public void ActivateTopButton(bool showTop)
    {
        var startPriority = ResultScreenButton.ButtonType.None;
        if (showTop)
        {
            startPriority = topButton.ActiveHighestPriorityButton(startPriority + 1);
        }
        else
        {
            topButton.Hide();
        }

        // For example, if the top lands on FreeGiftEnable (2), the middle searches from WinPrize
        // (3). With the top hidden, the middle searches from EarnVideo (1).
        var middlePriority = middleButton.ActiveHighestPriorityButton(startPriority + 1);
        bottomButton.ActiveHighestPriorityButton(middlePriority + 1);

        topFX = false;
        middleFX = false;
        bottomFX = false;

        topFX = topButton.isClickable;
        middleFX = !topFX && middleButton.isClickable;
        bottomFX = !topFX && !middleFX && bottomButton.isClickable;

        topButton.ActivateFXAnimation(topFX);
        middleButton.ActivateFXAnimation(middleFX);
        bottomButton.ActivateFXAnimation(bottomFX);

        allContainersInactive = !topFX && !middleFX && !bottomFX;

        // With no container highlighted, share is highlighted when the top is hidden, and restart
        // is highlighted when the top is shown.
        bool isShareFx = allContainersInactive && !showTop;
        animatorFXShareButton.SetBool("onselect", isShareFx);
        animatorFXRestartButton.SetBool("onselect", !isShareFx && allContainersInactive);
    }

    void OnShareClick()
    {
        animatorFXShareButton.SetBool("onselect", false);
        animatorFXRestartButton.SetBool("onselect", allContainersInactive);
    }

    void OnEnable()
    {
        ShareButton.OnShareClick += OnShareClick;
    }

    void OnDisable()
    {
        ShareButton.OnShareClick -= OnShareClick;
    }
}
