/*
 * Base for ad providers: a lazy per-type singleton that, on first access, creates a
 * scene-persistent GameObject named after T and adds T to it. It also declares the abstract
 * warm-up, availability and show contract.
 */
using UnityEngine;

public abstract class RewardedVideoProvider<T> : MonoBehaviour, IRewardedVideoProvider where T : MonoBehaviour {

    private static T _instance;

    public static T instance
    {
        get
        {
            if (_instance == null)
            {
                GameObject go = new GameObject();
                DontDestroyOnLoad(go);

				go.name = typeof (T).Name;
                _instance = go.AddComponent<T>();
            }

            return _instance;
        }
    }

    public abstract void WarmUp();
    public abstract bool IsVideoAvailable { get; }
    public abstract bool ShowVideo(OnRewardedVideoFinished onVideoFinished);

}
