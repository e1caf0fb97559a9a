/*
 * Feeds VK friends into a wrapping NGUI list in pages of 300. LoadStartFriends resets all state,
 * loads the first page, sets the list bounds from the total count and resets scroll positions
 * across frames. OnInitializeItem maps each row index to a friend and starts LoadMoreFriends as
 * the user nears the end of the loaded users. IsLoading and Error are read by the owning screen,
 * and OnError is raised on failures after the first page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calroRix.VkUnityPlugin;
using UnityEngine;

public class VkFriendsListComponent : MonoBehaviour
{
    private const int LoadingFriendsCount = 300;
    [SerializeField]
    private UIWrapContent usersListGrid;

	[SerializeField] 
	private UIScrollView scrollView;

	[SerializeField] 
	private UIPanel scrollPanel;
	/// <summary>
	/// Replaced with a new list at every first-page load, so add buttons come back after a reload.
	/// </summary>
	public static List<long> TriedInvitedPlayers = new List<long>();

    private int ElementInList = 11;
	public bool IsLoading
	{
		get { return _isLoading; }
		private set { _isLoading = value; }
	}
	public string Error
	{
		get { return _error; }
		private set { _error = value; }
	}

	public IEnumerator LoadStartFriends()
	{
		TriedInvitedPlayers = new List<long>();
		IsLoading = true;
		StopCoroutine("LoadMoreFriends");
		Error = null;
		_offset = 0;
		_totalCount = 0;
		_vkUsers = new List<VKUser>();

		VkAppFriendsLoader vkRequestFriendsLoader = new VkAppFriendsLoader();
        yield return vkRequestFriendsLoader.Load(VkRequestType.Invite, LoadingFriendsCount, _offset);

	    if (!string.IsNullOrEmpty(vkRequestFriendsLoader.Error))
	    {
	        Error = vkRequestFriendsLoader.Error;
	        IsLoading = false;
	        yield break;
	    }

		_vkUsers = _vkUsers.Concat(vkRequestFriendsLoader.VkUserList);
		_totalCount = vkRequestFriendsLoader.TotalFriendsCount;
		// Index 0 is a leading empty row and friend i sits at realIndex -(i+1); with 5 friends
		// minIndex is -6, which OnInitializeItem blanks because index 5 is past the total.
		usersListGrid.minIndex = -1 - _totalCount;
		usersListGrid.onInitializeItem = OnInitializeItem;
		_offset += _vkUsers.Count();
		scrollView.ResetPosition();
		yield return new WaitForEndOfFrame();
		usersListGrid.ResetChildPositions();
		yield return new WaitForEndOfFrame();
		scrollView.ResetPosition();
        // Scrolling is enabled only when more friends are loaded than fit in the view.
        scrollView.enabled = _vkUsers.Count() > ElementInList;
		IsLoading = false;
	    yield return new WaitForFixedUpdate();
	}

	private IEnumerator LoadMoreFriends()
	{
		// Stops once every friend is loaded or while another load runs; it is started by name so
		// LoadStartFriends can stop it.
		if (_offset == _totalCount || IsLoading)
		{
			yield break;
		}
		IsLoading = true;
		VkAppFriendsLoader vkRequestFriendsLoader = new VkAppFriendsLoader();
		yield return vkRequestFriendsLoader.Load(VkRequestType.Invite, LoadingFriendsCount, _offset);

		if (!string.IsNullOrEmpty(vkRequestFriendsLoader.Error))
		{
			Error = vkRequestFriendsLoader.Error;
			if (OnError != null)
			{
				OnError();
			}
			IsLoading = false;
			yield break;
		}

		_vkUsers = _vkUsers.Concat(vkRequestFriendsLoader.VkUserList);
		// The offset becomes the count of users loaded so far, which ends paging once it equals
		// the total.
		_offset = _vkUsers.Count();

		IsLoading = false;
	}

    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		if (realIndex == 0)
		{
			go.GetComponent<VkFriendRequestItem>().SetEmpty();
		}
		else
		{
			int friendIndex = Mathf.Abs(realIndex) - 1;
			if (friendIndex >= _totalCount)
			{
				go.GetComponent<VkFriendRequestItem>().SetEmpty();
				return;
			}
			// Requests the next page when the row is within 150 of the loaded count; with 300
			// loaded, friend 150 triggers it.
			if (friendIndex >= _offset - 150)
			{
				StartCoroutine("LoadMoreFriends");
			}

		    VKUser user = null;
		    try
		    {
		        user = _vkUsers.ElementAt(friendIndex);
		    }
		    catch (Exception exception)
		    {
		        Debug.Log(exception);
		    }

		    if (user == null)
		    {
		        if (OnError != null)
		        {
		            OnError();
		        }
		        go.GetComponent<VkFriendRequestItem>().SetEmpty();
		    }
		    else
		    {
                go.GetComponent<VkFriendRequestItem>().SetUser(user);
		    }

		}
	}

	private void HidePlayers()
	{
		for (int i = 0; i < usersListGrid.transform.childCount; i++)
		{
			Transform child = usersListGrid.transform.GetChild(i);
			child.GetComponent<UIWidget>().alpha = 0;
		}
	}

	private void ShowPlayers()
	{
		for (int i = 1; i < usersListGrid.transform.childCount; i++)
		{
			Transform child = usersListGrid.transform.GetChild(i);

			child.GetComponent<UIWidget>().alpha = 1;
		}
	}

	void OnDisable()
	{
	}

	

	private bool _isLoading;

	private string _error;
	//vk list

	
	private int _offset;

	private IEnumerable<VKUser> _vkUsers;

	private int _totalCount;
	public Action OnError;
}
