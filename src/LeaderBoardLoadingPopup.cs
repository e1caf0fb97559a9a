/*
 * Drives a loading/retry popup purely through Animator parameters: one bool on the popup, one bool
 * on the retry button, and a reset trigger. ShowLoading, ShowRetry and Hide all map onto SetState.
 * ShowRetry also stores the callback that the retry button, wired in Start, runs before the popup
 * goes back to loading. Hide clears only the popup bool and leaves the retry button bool as it
 * was.
 */
using System;
using UnityEngine;

public class LeaderBoardLoadingPopup : MonoBehaviour
{
    [SerializeField]
    private UIButton retryButton;

    private Action _onRetryButtonClick;

    [SerializeField]
    private Animator popupAnimator;

    private const string popupAnimatorIsOnKey = "on";
    [SerializeField]
    private Animator retryButtonAnimator;

    private const string retryButtonAnimatorIsOnKey = "on";
    private const string resetAnimatorTriggerKey = "reset";

    private void Start()
    {
        retryButton.onClick.Add(new EventDelegate(OnRetryButtonClick));
    }

    public void ShowLoading()
    {
        Debug.Log("show");
        SetState(LeaderBoardLoadingPopupState.ShowLoading);
    }

    public void ShowRetry(Action onRetryButtonClick)
    {
        // Overwrites any earlier callback, so the latest ShowRetry caller is the one retried.
        _onRetryButtonClick = onRetryButtonClick;
        SetState(LeaderBoardLoadingPopupState.ShowRetry);
    }

    public void Hide()
    {
        Debug.Log("hide");
        SetState(LeaderBoardLoadingPopupState.Hide);
    }

    private void OnRetryButtonClick()
    {
        Debug.Log("retry");
        if (_onRetryButtonClick != null)
            _onRetryButtonClick.Invoke();

        // This runs after the callback, so any state the callback sets synchronously is replaced
        // by loading here.
        SetState(LeaderBoardLoadingPopupState.ShowLoading);
    }

    public void Reset()
    {
        // Going through ShowLoading first turns the retry button bool off. Hide then turns the
        // popup bool off, so both bools end false before the reset trigger fires.
        SetState(LeaderBoardLoadingPopupState.ShowLoading);
        SetState(LeaderBoardLoadingPopupState.Hide);
        popupAnimator.SetTrigger(resetAnimatorTriggerKey);
    }

    private void SetState(LeaderBoardLoadingPopupState state)
    {
        switch (state)
        {
            case LeaderBoardLoadingPopupState.ShowLoading:
                popupAnimator.SetBool(popupAnimatorIsOnKey, true);
                retryButtonAnimator.SetBool(retryButtonAnimatorIsOnKey, false);
                break;
            case LeaderBoardLoadingPopupState.ShowRetry:
                popupAnimator.SetBool(popupAnimatorIsOnKey, true);
                retryButtonAnimator.SetBool(retryButtonAnimatorIsOnKey, true);
                break;
            case LeaderBoardLoadingPopupState.Hide:
                popupAnimator.SetBool(popupAnimatorIsOnKey, false);
                break;
            default:
                throw new NotImplementedException("Haven't implementation for state " + state);
        }
    }
}
