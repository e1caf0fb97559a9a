/*
 * Shows one rewarded video at a time through a prioritized list of ad providers and gives the
 * caller a single bool. Show creates the persistent manager on first use, and ShowInternal accepts
 * a request only when idle. ShowCoroutine then picks a provider within a short window and starts
 * its video. The provider's finish callback, or any early exit, goes through ReportResult, which
 * calls the caller's callback and makes the manager idle again.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class RewardedVideoManager : MonoBehaviour {

	const float TimeOut = 0.5f; //half of second

	static RewardedVideoManager _instance = null;

	public static void Show(Action<bool> OnShow, bool requireFullAds)
	{
		instance.ShowInternal(OnShow, requireFullAds);
	}

	static RewardedVideoManager instance
	{
		get
		{
			if (_instance == null)
			{
				// AddComponent runs Awake at once, and Awake sets _instance before this getter
				// returns.
				var go = new GameObject("RewardedVideoManager");
				go.AddComponent<RewardedVideoManager>();
			}

			return _instance;
		}
	}

	List<IRewardedVideoProvider> _providers = new List<IRewardedVideoProvider>();

	enum State
	{
		WaitForUser,
		WaitForProvider,
		WaitForAdsCompletion

	}
	State _state = State.WaitForUser;

	bool _requireFullAds = false;

	float _showCallTimeStamp = 0f;

	void Awake()
	{
		if (_instance == null)
		{
			_instance = this; 
		}
		else
		{
			Debug.LogError("Multiple instances of RewardedVideoManager are not allowed");
			return;
		}
		DontDestroyOnLoad(gameObject);

		// List order is priority: earlier providers are preferred over later ones.
		_providers.Add(AdColonyProvider.instance);
		_providers.Add(UnityAdsProvider.instance);

		foreach (var p in _providers)
		{
			p.WarmUp();
		}
	}

	Action<bool> _onShow;
	bool _prevMusicValue = false;

	void ShowInternal(Action<bool> OnShow, bool requireFullAds)
	{
		if (_state == State.WaitForUser)
		{
			_requireFullAds = requireFullAds;
			_state = State.WaitForProvider;
			// Start of the 0.5 second provider search, in real time so the time scale can't
			// stretch it.
			_showCallTimeStamp = Time.realtimeSinceStartup;
			_onShow = OnShow;
			StartCoroutine(ShowCoroutine());
		}
		else
		{
			Debug.LogError("RewardedVideoManager.Show is called before completion of previous call");
			if(OnShow != null)OnShow(false);
		}
	}

	IEnumerator ShowCoroutine()
	{
		// In the editor rewarded video is skipped
		if (Application.isEditor)
		{
		    // Reported as a success, so in the editor the caller always gets true.
		    ReportResult();
			yield break;
		}

		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("Rewarded video failed, because internet is not reachable");
			ReportResult(true);
			yield break;
		}

		IRewardedVideoProvider selectedProvider = null;
		
		// Keeps looking each frame for a better-ranked available provider. The wait ends once the
		// first provider is picked or 0.5 seconds have passed since Show, and at once when the
		// list is empty.
		while (_state == State.WaitForProvider)
		{
			if (_providers.Count == 0 || selectedProvider == _providers[0] || CheckTimeOut())
			{
				break;
			}
			else
			{
				// Scans only providers ranked above the current pick, so a lower provider found
				// early can be replaced by a higher one on a later frame.
				foreach (var provider in _providers)
				{
					if (provider == selectedProvider)
					{
						break; 
					}

					if (provider.IsVideoAvailable)
					{
						selectedProvider = provider;
						break;
					}
				}
			}

			yield return null;
		}

		if (selectedProvider == null)
		{
			Debug.Log("Reward video failed, because there is no ads available for this user");
			// The timeout flag is passed, so the caller gets true unless full ads were required.
			ReportResult(false, false, true);
			yield break;
		}

		if (selectedProvider.IsVideoAvailable && selectedProvider.ShowVideo(OnRewardedVideoFinished))
		{
			Debug.Log("Rewarded video begin (" + selectedProvider.GetType().Name + ")");
			// Music is muted while the ad plays and set back to this value in
			// OnRewardedVideoFinished.
			_prevMusicValue = SoundManager.IsMusicEnable;
			SoundManager.IsMusicEnable = false;
		}
		else
		{
			Debug.Log("Failed to start rewarded video (" + selectedProvider.GetType().Name + ")");
			ReportResult(true);
			yield break;
		}

        
	}

	void OnRewardedVideoFinished(RewardedVideoShowResult result)
	{
        Debug.Log("Rewarded video end (" + result.ToString() + ")");
        SoundManager.IsMusicEnable = _prevMusicValue;

        if (result == RewardedVideoShowResult.Cancelled)
        {
            ReportResult(false, true);
        }
        else if (result == RewardedVideoShowResult.Failed)
        {
            ReportResult(true);
        }
        else if (result == RewardedVideoShowResult.Succeeded)
        {
            ReportResult();
        }

    }

	/// <summary>
	/// Closed by user gives false; timeout or technical error gives true unless full ads were
	/// required; anything else gives true. For example, with requireFullAds false and no internet
	/// the caller still gets true. The state returns to idle even when there is no callback.
	/// </summary>
	void ReportResult(bool technicalError = false, bool closedByUser = false, bool timeOut = false)
	{
	    if (_onShow != null && _state != State.WaitForUser)
	    {
            if (closedByUser)
            {
                _onShow(false);
            }
            else if (timeOut)
            {
                _onShow(!_requireFullAds);
            }
            else if (technicalError)
	        {
	            _onShow(!_requireFullAds);
	        }
	        else
	        {
	            _onShow(true);
	        }
        }
		
		_state = State.WaitForUser;
	}

	bool CheckTimeOut()
	{
	    return (_state == State.WaitForProvider) && (Time.realtimeSinceStartup - _showCallTimeStamp > TimeOut);
	}
}
