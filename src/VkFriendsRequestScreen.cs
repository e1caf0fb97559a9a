/*
 * Shows the VK invite friends list each time the screen is enabled. It hides the list panel,
 * starts the first-page load and waits for it. A loading popup appears if the load is slow, and a
 * retry popup appears on error. The panel becomes visible only after a load without errors.
 */
using System.Collections;
using UnityEngine;

public class VkFriendsRequestScreen : IScreen
{
    private const float _delayBeforeShowLoadingPopupSeconds = 0.15f;

    [Header("loading popup")]
    [SerializeField] 
    private LeaderBoardLoadingPopup _loadingPopup;

    [Header("Frineds list")]
    [SerializeField]
    private VkFriendsListComponent _friendsListComponent;

    [SerializeField]
    private UIPanel _friendsListPanel;

    void OnEnable()
    {
        StartCoroutine(ShowFriendsListAsync());
        // Later page errors hide the panel and offer a retry that reloads from the first page.
        _friendsListComponent.OnError = OnFriendsListLoadingError;

        _loadingPopup.Reset();
    }

    private void OnFriendsListLoadingError()
    {
        _friendsListPanel.alpha = 0;
        _loadingPopup.ShowRetry(() => {
                                          StartCoroutine(ShowFriendsListAsync());
                                      });
    }

    private IEnumerator ShowFriendsListAsync()
    {
        _friendsListPanel.alpha = 0;

        StartCoroutine(_friendsListComponent.LoadStartFriends());

        // The popup appears only if loading outlasts 0.15 seconds, so quick loads never flash it.
        yield return new WaitForSeconds(_delayBeforeShowLoadingPopupSeconds);

        if (_friendsListComponent.IsLoading)
            _loadingPopup.ShowLoading();

        // Polls each frame until the list component clears IsLoading, which it does on both
        // success and error.
        while (_friendsListComponent.IsLoading)
        {
            yield return new WaitForEndOfFrame();
        }

        if (!string.IsNullOrEmpty(_friendsListComponent.Error))
        {
            _loadingPopup.ShowRetry(() => { StartCoroutine(ShowFriendsListAsync());});
            yield break;
        }

        _friendsListPanel.alpha = 1;

        _loadingPopup.Hide();
    }
}
