/*
 * Drives the options screen: the sound and music toggles, the VK login panel with the user's name
 * and avatar, and the Google achievements and sign-in buttons. Button handlers are wired once in
 * Start, and VK login events are subscribed only while the screen is enabled. CheckVkStatus
 * chooses between the login button and the profile. VkLoadProfile keeps at most one
 * LoadProfileAsync coroutine running, and that coroutine fetches the user and then the avatar.
 */
using System.Collections;
using UnityEngine;
using com.calroRix.VkUnityPlugin;
using com.calroRix.VkUnityPlugin.VkApi;

public class OptionsScreen : IScreen
{
    [Header("Sound")]
    [SerializeField]
    private UIButton soundBtn;
    [SerializeField]
    private GameObject soundOn;
    [SerializeField]
    private GameObject soundOff;

    [Header("Music")]
    [SerializeField]
    private UIButton musicBtn;
    [SerializeField]
    private GameObject musicOn;
    [SerializeField]
    private GameObject musicOff;

    [Header("VK")]
    [SerializeField]
    private UIButton vkLoginButton;
    [SerializeField]
    private GameObject vkProfileContainer;
    [SerializeField]
    private UIButton vkLogoutButton;
    [SerializeField]
    private UITexture vkAvatarTexture;
    [SerializeField]
    private UILabel vkProfileLabel;
    [SerializeField]
    private UIButton vkInviteFriendsButton;

    [Header("Google")]
    [SerializeField]
    private UIButton achievementsBtn;
    [SerializeField]
    private UIButton signInGoogleBtn;

    /// <summary>
    /// Id of the VK user whose name is in the profile label. Null or empty means the profile must
    /// be fetched on the next VkLoadProfile call. Logout clears it.
    /// </summary>
    private string _loadedVkUserId;
    /// <summary>
    /// Kept so a new profile load or a logout can stop the one still running.
    /// </summary>
    private Coroutine _loadProfileRoutine;

    private void Start()
    {
        soundBtn.onClick.Add(new EventDelegate(OnSoundClick));
        musicBtn.onClick.Add(new EventDelegate(OnMusicClick));
        vkLoginButton.onClick.Add(new EventDelegate(OnVkLoginClick));
        vkLogoutButton.onClick.Add(new EventDelegate(OnVkLogoutClick));
        // The avatar stays hidden until LoadProfileAsync has a texture to show.
        vkAvatarTexture.gameObject.SetActive(false);

        achievementsBtn.onClick.Add(new EventDelegate(onAchievementClick));
        signInGoogleBtn.onClick.Add(new EventDelegate(onSignInClick));
        vkInviteFriendsButton.onClick.Add(new EventDelegate(OnInviteFriendsButtonClick));
    }

    private void OnInviteFriendsButtonClick()
    {
        ScreenController.instance.SelectScreen<VkFriendsRequestScreen>(true);
    }

    void SubscribeVkEvents()
    {
        VkApi.VkApiInstance.LoggedIn += CheckVkStatus;
        VkApi.VkApiInstance.LoggedOut += CheckVkStatus;
    }

    void UnsubscribeVkEvents()
    {
        VkApi.VkApiInstance.LoggedIn -= CheckVkStatus;
        VkApi.VkApiInstance.LoggedOut -= CheckVkStatus;
    }

    private void OnEnable()
    {
        // The status is checked before subscribing, so the panel is right on first show even if no
        // login event arrives.
        CheckVkStatus();
        SubscribeVkEvents();
        CheckGooglePlayStatus();
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus)
        {
            CheckVkStatus();
            CheckGooglePlayStatus();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            CheckVkStatus();
            CheckGooglePlayStatus();
        }
    }

    void CheckVkStatus()
    {
        // Every check starts with the profile hidden; only VkLoadProfile or LoadProfileAsync shows
        // it again, once there is something to display.
        vkProfileContainer.gameObject.SetActive(false);
        if (VkApi.VkApiInstance.IsUserLoggedIn)
        {
            vkLoginButton.gameObject.SetActive(false);

            VkLoadProfile();
        }
        else
        {
            vkLoginButton.gameObject.SetActive(true);
            vkAvatarTexture.gameObject.SetActive(false);
            // Logging out stops any profile load still running and forgets the user id, so a later
            // login fetches the profile again instead of showing the old one.
            if (_loadProfileRoutine != null)
            {
                StopCoroutine(_loadProfileRoutine);
                _loadProfileRoutine = null;
            }
            _loadedVkUserId = null;
        }
    }

    void CheckGooglePlayStatus()
    {
        SocialHelper social = SocialHelper.instance;
        // This is Unity's object bool check. When there is no SocialHelper instance, both Google
        // buttons keep their current state.
        if (social)
        {
            // Exactly one of the two buttons is shown: achievements when signed in, sign-in
            // otherwise.
            achievementsBtn.gameObject.SetActive(social.isSignIn);
            signInGoogleBtn.gameObject.SetActive(!social.isSignIn);
        }
    }

    void onSignInClick()
    {
        SocialHelper.instance.SignIn(onSignIn);
    }

    void onSignIn(bool success)
    {
        // The buttons are refreshed whether or not sign-in succeeded.
        CheckGooglePlayStatus();
    }

    void onAchievementClick()
    {
        SocialHelper.instance.ShowAchievementsUI();
    }

    void VkLoadProfile()
    {
        // Any earlier load is stopped first, so two coroutines never race to fill the same label
        // and texture.
        if (_loadProfileRoutine != null)
        {
            StopCoroutine(_loadProfileRoutine);
            _loadProfileRoutine = null;
        }

        if (string.IsNullOrEmpty(_loadedVkUserId))
        {
            _loadProfileRoutine = StartCoroutine(LoadProfileAsync());
        }
        else
        {
            // An id is cached, so the label and avatar from the earlier load are shown again
            // without a new request.
            vkProfileContainer.gameObject.SetActive(true);
        }
    }

    IEnumerator LoadProfileAsync()
    {
        VkUsersLoader vkUserLoader = new VkUsersLoader();
        yield return vkUserLoader.Load();
        // On a load error the container stays hidden and _loadedVkUserId is left unchanged, so the
        // next check tries again.
        if (!string.IsNullOrEmpty(vkUserLoader.Error))
        {
            vkProfileContainer.gameObject.SetActive(false);
            yield break;
        }

        VKUser currentUser = vkUserLoader.VkUserList[0];
        string currentUserId = currentUser.id.ToString();
        if (!string.IsNullOrEmpty(_loadedVkUserId) &&
            currentUserId == _loadedVkUserId &&
            vkAvatarTexture.gameObject.activeSelf)
        {
            vkProfileContainer.gameObject.SetActive(true);
            yield break;
        }

        vkProfileContainer.gameObject.SetActive(true);

        _loadedVkUserId = currentUser.id.ToString();
        // The label shows the last name, then the first name, separated by a space.
        vkProfileLabel.text = string.Format("{0} {1}", currentUser.last_name, currentUser.first_name);

        // The WWW request is disposed when the block ends. A download error or a missing texture
        // hides the avatar but keeps the name shown.
        using (var www = new WWW(currentUser.photo_200))
        {
            yield return www;
            if (!string.IsNullOrEmpty(www.error) || www.texture == null)
            {
                vkAvatarTexture.gameObject.SetActive(false);
            }
            else
            {
                vkAvatarTexture.mainTexture = www.texture;
                vkAvatarTexture.gameObject.SetActive(true);
            }
        }
    }

    void OnVkLoginClick()
    {
        VkApi.VkApiInstance.Login();
    }

    void OnVkLogoutClick()
    {
        VkApi.VkApiInstance.Logout();
    }

    private void OnMusicClick()
    {
        SoundManager.IsMusicEnable = !SoundManager.IsMusicEnable;
        // The flag is flipped first, so the check sound plays when music is now on and the uncheck
        // sound plays when it is now off.
        SoundEffect se = (SoundManager.IsMusicEnable) ? SoundEffect.MenuCheckboxCheck : SoundEffect.MenuCheckboxUncheck;
        SoundManager.instance.PlaySfx2D(se, false);
    }

    private void OnSoundClick()
    {
        SoundManager.IsSoundEnable = !SoundManager.IsSoundEnable;
        SoundEffect se = (SoundManager.IsSoundEnable) ? SoundEffect.MenuCheckboxCheck : SoundEffect.MenuCheckboxUncheck;
        SoundManager.instance.PlaySfx2D(se, false);
    }

    private void LateUpdate()
    {
        // The indicators follow SoundManager every frame, so they also match flag changes made
        // outside this screen.
        soundOn.SetActive(SoundManager.IsSoundEnable);
        soundOff.SetActive(!SoundManager.IsSoundEnable);

        musicOn.SetActive(SoundManager.IsMusicEnable);
        musicOff.SetActive(!SoundManager.IsMusicEnable);
    }

    void OnDisable()
    {
        UnsubscribeVkEvents();
    }
}
