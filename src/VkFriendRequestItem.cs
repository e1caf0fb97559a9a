/*
 * Shows one friend row in the invite list. SetUser fills the name, starts the avatar download and
 * shows the add button or the invited background. A click sends a VK invite, marks the row yellow
 * on success, hides the button after any attempt and reports an analytics event. SetEmpty blanks
 * rows that have no friend.
 */
using System.Collections;
using com.calroRix.VkUnityPlugin;
using UnityEngine;

public class VkFriendRequestItem : MonoBehaviour
{
    /// <summary>
    /// Static, so it outlives the list and keeps friends marked invited across reloads; only
    /// successful invites are added.
    /// </summary>
    private static System.Collections.Generic.List<long> InvitedPlayer = new System.Collections.Generic.List<long>();

    [SerializeField] 
    private UITexture _avatarTexture;

    [SerializeField]
    private UIButton _addButton;

    [SerializeField]
    private UILabel nameLabel;

    [SerializeField] 
    private GameObject yellowBackground;

    [SerializeField]
    private GameObject blueBackground;
    
	void Start ()
    {
        _addButton.onClick.Add(new EventDelegate(OnAddButtonClick));
	}
	
    private VKUser _vkUser;
    public void SetUser(VKUser vkUser)
    {
        // Re-enabled because SetEmpty turns the fade component off and zeroes the alpha.
        GetComponent<VkFriendsOpacityComponent>().enabled = true;
        _vkUser = vkUser;
        nameLabel.text = string.Format("{0} {1}", _vkUser.first_name, _vkUser.last_name);
        _avatarTexture.gameObject.SetActive(false);
        SetInvitedState(false);
        // The add button ends up hidden if the friend was invited, or if any invite to them was
        // tried since the last first-page load.
        if (InvitedPlayer.Contains(_vkUser.id))
        {
            _addButton.gameObject.SetActive(false);
            SetInvitedState(true);
        }
        else
        {
            _addButton.gameObject.SetActive(true);
        }
        if (VkFriendsListComponent.TriedInvitedPlayers.Contains(_vkUser.id))
        {
            _addButton.gameObject.SetActive(false);
        }
        // Started by name, so the stop by name cancels the previous user's avatar download.
        StopCoroutine("LoadAvatarAsync");
        StartCoroutine("LoadAvatarAsync");
    }

    private void SetInvitedState(bool invited)
    {
        blueBackground.SetActive(!invited);
        yellowBackground.SetActive(invited);
    }

    private IEnumerator LoadAvatarAsync()
    {
        using (WWW www = new WWW(_vkUser.photo_100))
        {
            yield return www;
            // On a download error the avatar stays hidden.
            if (string.IsNullOrEmpty(www.error))
            {
                _avatarTexture.mainTexture = www.texture;
                _avatarTexture.gameObject.SetActive(true);
            }
        }
    }

    private void OnAddButtonClick()
    {
        StartCoroutine(AddPlayerAsync());
    }

    private IEnumerator AddPlayerAsync()
    {
        // The item may be recycled for another friend during the wait, so the invited one is kept.
        VKUser vkUser = _vkUser;
        VkSendRequestLoader loader = new VkSendRequestLoader();
        // The integer Random.RandomRange excludes its upper bound, so the request value is 0 to
        // 9999.
        yield return loader.Send(VkRequestType.Invite, vkUser.id.ToString(), "Попробуй побить мой рекорд!", UnityEngine.Random.RandomRange(0, 10000).ToString(), "some_key", true);
        
        if (string.IsNullOrEmpty(loader.Error))
        {
            if (loader.Success)
            {
                InvitedPlayer.Add(vkUser.id);
                if (_vkUser.id == vkUser.id)
                    SetInvitedState(true);
            }
        }

        bool success = string.IsNullOrEmpty(loader.Error) && loader.Success;

        // Recorded even on failure, so each friend gets one invite attempt per list load.
        VkFriendsListComponent.TriedInvitedPlayers.Add(vkUser.id);
        if (_vkUser.id == vkUser.id)
            _addButton.gameObject.SetActive(false);
        // The event reports the combined outcome: no error and loader success.
        FacebookHelper.AppEvent(FacebookHelper.Event.InviteFriend, null, new System.Collections.Generic.Dictionary<FacebookHelper.EventParameter, object>()
        {
            {FacebookHelper.EventParameter.SocialName, "VK"},
            {FacebookHelper.EventParameter.InviteSuccess, success}
        });
    }

    public void SetEmpty()
    {
        nameLabel.text = string.Empty;
        _avatarTexture.gameObject.SetActive(false);
        // Disabling the fade component keeps its LateUpdate from raising the alpha again.
        GetComponent<VkFriendsOpacityComponent>().enabled = false;
        GetComponent<UIWidget>().alpha = 0f;
    }
}
