/*
 * Runs the leaderboard screen: a VK sign-in gate, friends or global leaderboard loading, and
 * confirm dialogs for joining two VK groups. OnEnable resets the popup and applies CheckVkStatus,
 * and it keeps that check tied to login and logout events. CheckVkStatus picks the SignInToVk or
 * ShowLeaderBoards state. ShowLeaderBoards restarts LoadAllUserInfo, which loads group membership
 * info and the global board together. Loads poll the IsLoading flags of their loaders, show the
 * popup only if still loading after a short delay, and on error offer a retry that restarts the
 * same coroutine. _groupIdToConfirmJoin, set when a confirm dialog opens, is the group the shared
 * confirm buttons join.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calroRix.VkUnityPlugin;
using UnityEngine;

public class LeaderBoardScreen : IScreen
{
    #region Inspector

    [SerializeField] private LeaderBoardLoadingPopup loadingPopup;

    [SerializeField, Header("socials")] private UIButton googlePlayButton;

    [SerializeField, Header("leaderboard")] private LeaderBoardVkBoard vkLeaderBoard;

    [SerializeField] private Animator leaderBoardAnimator;

    [SerializeField] private ScreenInput leaderBoardScreenInput;

    [SerializeField] private UIButton leaderboardGlobalButton;

    [SerializeField] private UIButton leaderboardFriendsButton;

    [SerializeField] private GameObject leaderboardContainer;

    [SerializeField, Header("vk")] private UIButton vkLoginButton;

    [SerializeField] private Animator vkButtonsAnimator;

    [SerializeField] private UIButton vkRequestFriendButton;

    [SerializeField, Header("Vk join groups")]
    private UIButton vkJoinGamesVkGroupButon;

    [SerializeField] private int idGroupVkGames;
    [SerializeField] private UIButton vkJoinOurVkGroupButon;
    [SerializeField] private int idOurVkGames;

    [SerializeField] private Animator animatorvkJoinGamesVkGroup;

    [SerializeField] private Animator animatorvkJoinOurGroup;

    [SerializeField, Header("Vk confirm join our group")]
    private UIButton vkJoinOurConfirmButton;

    [SerializeField] private UIButton vkJoinOurUnConfirmButton;

    [SerializeField, Header("Vk confirm join vk group")]
    private UIButton vkJoinVkGamesConfirmButton;

    [SerializeField] private UIButton vkJoinVkGamesUnConfirmButton;

    #endregion

    /// <summary>
    /// Set by LoadAllUserInfo only after group info loads without error. While it is null or empty,
    /// TryJoinVkGroupAsync exits without doing anything.
    /// </summary>
    private List<VKGroup> VkGroupsInfo;

    /// <summary>
    /// Handle of the current board load, so a new friends or global request stops the previous load
    /// before starting its own.
    /// </summary>
    private Coroutine _loadLeaderBoardRoutine;
    private int _groupIdToConfirmJoin;
    private int _mainCameraCullingMask;

    /// <summary>
    /// Loads that finish within 0.15 seconds never show the popup; only loads still running after
    /// this delay do.
    /// </summary>
    private const float _delayBeforeShowLoadingPopupSeconds = 0.15f;
    private const string AnimatorLeaderBoardOnTriggerKey = "on";
    private const string AnimatorLeaderBoardOffTriggerKey = "off";
    private const string AnimatorVkButtonsIsOnKey = "on";
    private const string AnimatorVkJoinIsOnKey = "IsOn";

    /// <summary>
    /// ShowLeaderBoards and SignInToVk are the normal states. The two Confirm states hide the
    /// leaderboard and block input while a join dialog is up.
    /// </summary>
    private enum LeaderBoardScreenState
    {
        SignInToVk,
        ConfirmJoinToVkGamesGroup,
        ConfirmJoinToVkOurGroup,
        ShowLeaderBoards,
    }

    private void Start()
    {
        googlePlayButton.onClick.Add(new EventDelegate(OnButtonGooglePlayClick));
        vkLoginButton.onClick.Add(new EventDelegate(OnButtonVkLoginClick));
        vkJoinGamesVkGroupButon.onClick.Add(new EventDelegate(OnButtonVkJoinVkGamesClick));
        vkJoinOurVkGroupButon.onClick.Add(new EventDelegate(OnButtonVkJoinOurGroupClick));
        vkJoinOurConfirmButton.onClick.Add(new EventDelegate(OnButtonConfirmJoinClick));
        vkJoinOurUnConfirmButton.onClick.Add(new EventDelegate(OnButtonNotConfirmJoinClick));
        vkJoinVkGamesConfirmButton.onClick.Add(new EventDelegate(OnButtonConfirmJoinClick));
        vkJoinVkGamesUnConfirmButton.onClick.Add(new EventDelegate(OnButtonNotConfirmJoinClick));
        leaderboardFriendsButton.onClick.Add(new EventDelegate(OnButtonLeaderboardFriendsClick));
        leaderboardGlobalButton.onClick.Add(new EventDelegate(OnButtonLeaderboardGlobalClick));
        vkRequestFriendButton.onClick.Add(new EventDelegate(OnButtonVkFriendsRequestClick));
    }

    /// <summary>
    /// Not logged in: starts VK login instead of opening the friends request screen.
    /// </summary>
    private void OnButtonVkFriendsRequestClick()
    {
        if (VkApi.VkApiInstance.IsUserLoggedIn)
            ScreenController.instance.SelectScreen<VkFriendsRequestScreen>(true);
        else
            VkApi.VkApiInstance.Login();
    }

    private void OnButtonLeaderboardGlobalClick()
    {
        // Any exception from stopping the old load is swallowed, so the new load always starts.
        try
        {
            if (_loadLeaderBoardRoutine != null)
                StopCoroutine(_loadLeaderBoardRoutine);
        }
        catch (Exception)
        {
        }

        _loadLeaderBoardRoutine = StartCoroutine(LoadLeaderBoardAsync(true));
    }

    private void OnButtonLeaderboardFriendsClick()
    {
        try
        {
            if (_loadLeaderBoardRoutine != null)
                StopCoroutine(_loadLeaderBoardRoutine);
        }
        catch (Exception)
        {
        }

        _loadLeaderBoardRoutine = StartCoroutine(LoadLeaderBoardAsync(false));
    }

    private IEnumerator LoadLeaderBoardAsync(bool isGlobal)
    {
        // Loading marks the board as loading synchronously, so IsLoading is already true when
        // checked after the delay.
        vkLeaderBoard.Loading(isGlobal);
        yield return new WaitForSeconds(_delayBeforeShowLoadingPopupSeconds);
        if (vkLeaderBoard.IsLoading)
        {
            loadingPopup.ShowLoading();
            SetVkButtonsVisible(false);
        }

        // Polls once per frame until the board clears its flag, which happens on success and on
        // error alike.
        while (vkLeaderBoard.IsLoading)
            yield return new WaitForEndOfFrame();

        if (!string.IsNullOrEmpty(vkLeaderBoard.Error))
        {
            SetVkButtonsVisible(true);
            // The retry callback restarts this coroutine with the same isGlobal choice; the popup
            // switches itself back to loading after calling it.
            loadingPopup.ShowRetry(() =>
            {
                try
                {
                    if (_loadLeaderBoardRoutine != null)
                        StopCoroutine(_loadLeaderBoardRoutine);
                }
                catch (Exception)
                {
                }

                _loadLeaderBoardRoutine = StartCoroutine(LoadLeaderBoardAsync(isGlobal));
            });
            yield break;
        }

        loadingPopup.Hide();
        SetVkButtonsVisible(true);
    }


    private void OnButtonVkJoinVkGamesClick()
    {
        TryJoinToVkGroup(idGroupVkGames);
    }

    private void OnButtonVkJoinOurGroupClick()
    {
        TryJoinToVkGroup(idOurVkGames);
    }

    private void TryJoinToVkGroup(int groupId)
    {
        try
        {
            StopCoroutine("TryJoinVkGroupAsync");
        }
        catch (Exception)
        {
        }

        StartCoroutine(TryJoinVkGroupAsync(groupId));
    }

    /// <summary>
    /// When logged in and group info is loaded, a group that is missing from the info or already
    /// joined (is_member 1) just opens its VK page; otherwise the matching confirm dialog opens.
    /// When logged out, it starts VK login, whose LoggedIn event re-runs CheckVkStatus.
    /// </summary>
    private IEnumerator TryJoinVkGroupAsync(int groupId)
    {
        if (VkApi.VkApiInstance.IsUserLoggedIn)
        {
            if (VkGroupsInfo == null || VkGroupsInfo.Count == 0)
                yield break;
            var groupInfo = VkGroupsInfo.FirstOrDefault(group => group.id == groupId);
            if (groupInfo == null || groupInfo.is_member == 1)
            {
                VkHelper.OpenVkPublicPage(groupId);
            }
            else
            {
                // Any id other than idOurVkGames is treated as the games group.
                if (groupId == idOurVkGames)
                    SetState(LeaderBoardScreenState.ConfirmJoinToVkOurGroup);
                else
                    SetState(LeaderBoardScreenState.ConfirmJoinToVkGamesGroup);
            }
        }
        else
        {
            VkApi.VkApiInstance.Login();
        }
    }

    private void OnButtonConfirmJoinClick()
    {
        // Joins whichever group the most recently opened confirm dialog recorded.
        StartCoroutine(TryJoinToGroupAsync(_groupIdToConfirmJoin));
    }

    private void OnButtonNotConfirmJoinClick()
    {
        // Declining returns to ShowLeaderBoards, which hides both dialogs and restarts
        // LoadAllUserInfo.
        loadingPopup.Hide();
        SetVkButtonsVisible(true);
        ScreenController.instance.ShowBackButton();
        SetState(LeaderBoardScreenState.ShowLeaderBoards);
    }

    /// <summary>
    /// The two checks are independent ifs, so if both ids are the same number, both dialogs toggle
    /// together.
    /// </summary>
    private void SetConfirmJoinDialogVisibility(int groupId, bool visibility)
    {
        if (groupId == idOurVkGames)
        {
            animatorvkJoinOurGroup.SetBool(AnimatorVkJoinIsOnKey, visibility);
        }
        if (groupId == idGroupVkGames)
        {
            animatorvkJoinGamesVkGroup.SetBool(AnimatorVkJoinIsOnKey, visibility);
        }
    }

    private IEnumerator TryJoinToGroupAsync(int groupId)
    {
        // The loader's Join runs as its own coroutine; this one only polls it, with the same
        // delayed popup pattern as board loads.
        var loader = new VkGroupJoinLoader();
        StartCoroutine(loader.Join(groupId.ToString()));
        yield return new WaitForSeconds(_delayBeforeShowLoadingPopupSeconds);
        if (loader.IsLoading)
        {
            loadingPopup.ShowLoading();
        }
        while (loader.IsLoading)
        {
            yield return new WaitForEndOfFrame();
        }

        if (string.IsNullOrEmpty(loader.Error))
        {
            JoinToGroupSuccess(groupId);
            loadingPopup.Hide();
        }
        else
        {
            // Retry goes through OnButtonConfirmJoinClick, so it uses the current
            // _groupIdToConfirmJoin rather than this call's groupId.
            loadingPopup.ShowRetry(() =>
            {
                OnButtonConfirmJoinClick();
            });
            Debug.LogError(loader.Error);
        }
    }

    /// <summary>
    /// After a successful join, opens the group's page and returns to the leaderboard state.
    /// </summary>
    private void JoinToGroupSuccess(int groupId)
    {
        VkHelper.OpenVkPublicPage(groupId);
        SetState(LeaderBoardScreenState.ShowLeaderBoards);
        SetVkButtonsVisible(true);
    }

    private void OnButtonVkLoginClick()
    {
        VkApi.VkApiInstance.Login();
    }

    private void OnEnable()
    {
        // Resetting here makes the popup start hidden every time the screen opens.
        loadingPopup.Reset();
        _mainCameraCullingMask = Camera.main.cullingMask;
        SetVkButtonsVisible(false);
        // The initial state is applied at once. The handlers added next are removed in OnDisable,
        // so they do not stack across enable cycles.
        CheckVkStatus();
        VkApi.VkApiInstance.LoggedIn += CheckVkStatus;
        VkApi.VkApiInstance.LoggedOut += CheckVkStatus;
    }

    private void CheckVkStatus()
    {
        SetState(VkApi.VkApiInstance.IsUserLoggedIn ? LeaderBoardScreenState.ShowLeaderBoards : LeaderBoardScreenState.SignInToVk);
    }

    /// <summary>
    /// Group info and the global board load at the same time. The board is started only after
    /// vkLeaderBoard is active and enabled, because Loading starts a coroutine on that component.
    /// </summary>
    private IEnumerator LoadAllUserInfo()
    {
        if (VkApi.VkApiInstance.IsUserLoggedIn)
        {
            var groupsInfoLoader = new VkGroupsInfoLoader();
            StartCoroutine(groupsInfoLoader.Load(new string[] { idGroupVkGames.ToString(), idOurVkGames.ToString()}));

            while (!vkLeaderBoard.isActiveAndEnabled)
                yield return new WaitForEndOfFrame();

            vkLeaderBoard.Loading(true);
            yield return new WaitForSeconds(_delayBeforeShowLoadingPopupSeconds);
            if (groupsInfoLoader.IsLoading || vkLeaderBoard.IsLoading)
            {
                loadingPopup.ShowLoading();
                SetVkButtonsVisible(false);
            }

            // Group info errors are checked before board errors. VkGroupsInfo is stored only when
            // group info succeeded, even if the board then fails.
            while (groupsInfoLoader.IsLoading)
                yield return new WaitForEndOfFrame();

            while (vkLeaderBoard.IsLoading)
                yield return new WaitForEndOfFrame();

            if (!string.IsNullOrEmpty(groupsInfoLoader.Error))
            {
                SetVkButtonsVisible(true);
                // Retry restarts the whole routine by name, reloading both the group info and the
                // board.
                loadingPopup.ShowRetry(() =>
                {
                    try
                    {
                        StopCoroutine("LoadAllUserInfo");
                    }
                    catch (Exception)
                    {
                    }

                    StartCoroutine("LoadAllUserInfo");
                });
                yield break;
            }
            VkGroupsInfo = groupsInfoLoader.VkGroupList;
            if (!string.IsNullOrEmpty(vkLeaderBoard.Error))
            {
                SetVkButtonsVisible(true);
                loadingPopup.ShowRetry(() =>
                {
                    try
                    {
                        StopCoroutine("LoadAllUserInfo");
                    }
                    catch (Exception)
                    {
                    }

                    StartCoroutine("LoadAllUserInfo");
                });
                yield break;
            }
            loadingPopup.Hide();
            SetVkButtonsVisible(true);
        }
        else
        {
            // Logged out: nothing to load, only the VK buttons are shown.
            SetVkButtonsVisible(true);
        }
    }

    private void OnButtonGooglePlayClick()
    {
        SocialHelper.instance.ShowLeaderboardUI("YOUR_LEADERBOARD_ID");
    }

    /// <summary>
    /// The two Confirm states differ only in which dialog opens and which id is recorded. Both hide
    /// the popup, leaderboard, VK buttons, Google Play button and back button, and both block
    /// screen input.
    /// </summary>
    private void SetState(LeaderBoardScreenState screenState)
    {
        switch (screenState)
        {
            case LeaderBoardScreenState.ConfirmJoinToVkGamesGroup:
                loadingPopup.Hide();
                leaderboardContainer.SetActive(false);
                SetVkButtonsVisible(false);
                leaderBoardScreenInput.inputAccept = false;
                googlePlayButton.gameObject.SetActive(false);
                ScreenController.instance.HideBackButton();
                SetConfirmJoinDialogVisibility(idGroupVkGames, true);
                _groupIdToConfirmJoin = idGroupVkGames;
                break;
            case LeaderBoardScreenState.ConfirmJoinToVkOurGroup:
                loadingPopup.Hide();
                leaderboardContainer.SetActive(false);
                SetVkButtonsVisible(false);
                leaderBoardScreenInput.inputAccept = false;
                googlePlayButton.gameObject.SetActive(false);
                ScreenController.instance.HideBackButton();
                SetConfirmJoinDialogVisibility(idOurVkGames, true);
                _groupIdToConfirmJoin = idOurVkGames;
                break;
            case LeaderBoardScreenState.ShowLeaderBoards:
                try
                {
                    StopCoroutine("LoadAllUserInfo");
                }
                catch (Exception)
                {
                }

                // LoadAllUserInfo is started before the container is activated. It waits on
                // vkLeaderBoard.isActiveAndEnabled instead of assuming the board is already
                // active.
                StartCoroutine("LoadAllUserInfo");
                leaderboardContainer.SetActive(true);
                leaderBoardScreenInput.inputAccept = true;
                googlePlayButton.gameObject.SetActive(true);
                leaderBoardAnimator.SetTrigger(AnimatorLeaderBoardOnTriggerKey);
                ScreenController.instance.ShowBackButton();
                SetConfirmJoinDialogVisibility(idGroupVkGames, false);
                SetConfirmJoinDialogVisibility(idOurVkGames, false);
                break;
            case LeaderBoardScreenState.SignInToVk:
                leaderboardContainer.SetActive(false);
                leaderBoardScreenInput.inputAccept = true;
                googlePlayButton.gameObject.SetActive(true);
                // The off trigger plays the leaderboard hide animation; the VK buttons are then
                // shown for sign-in.
                leaderBoardAnimator.SetTrigger(AnimatorLeaderBoardOffTriggerKey);
                ScreenController.instance.ShowBackButton();
                SetConfirmJoinDialogVisibility(idGroupVkGames, false);
                SetConfirmJoinDialogVisibility(idOurVkGames, false);
                SetVkButtonsVisible(true);
                break;
        }
    }

    private void SetVkButtonsVisible(bool visible)
    {
        vkButtonsAnimator.SetBool(AnimatorVkButtonsIsOnKey, visible);
    }

    private void OnDisable()
    {
        VkApi.VkApiInstance.LoggedIn -= CheckVkStatus;
        VkApi.VkApiInstance.LoggedOut -= CheckVkStatus;
        leaderboardContainer.SetActive(false);
        // Clearing the handle means the next board request starts without trying to stop an old
        // one.
        _loadLeaderBoardRoutine = null;
    }

    protected override void OnDeactivateStart()
    {
        // The popup is reset as soon as the screen starts deactivating, not only when it is next
        // enabled.
        loadingPopup.Reset();
    }
}
