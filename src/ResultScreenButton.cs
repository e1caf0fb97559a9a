/*
 * Base class for result-screen buttons. Subclasses report their type, whether they are enabled and
 * whether they can be clicked, and they request a switch to another type through OnChangeType.
 */
using System;
using UnityEngine;

public abstract class ResultScreenButton : MonoBehaviour
{
    /// <summary>
    /// Enum order is priority: the containers and ResultScreen scan from low to high values and
    /// stop at the first enabled button.
    /// </summary>
    public enum ButtonType : int
    {
        None,
        EarnVideo,
        FreeGiftEnable,
        WinPrize,
        QuestReward,
        RateUs,
        WinPrizeDonutCount,
        QuestRewardTimer,
        FreeGiftTimer,
        EarnVideoTimer,
        Last
    }

    public abstract ButtonType type { get; }
    public abstract bool isEnable { get; }
    public event Action<ButtonType> OnChangeType;

    public virtual bool isClickable
    {
        get { return true; }
    }

    protected bool isActive { get; private set; }

    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
        // This is kept in step with the object's active state, so subclasses can skip LateUpdate
        // work while hidden.
        isActive = active;
    }

    public virtual void NotificationOnClick()
    {
        Debug.LogWarning(name + " onClick is not implemeneted!");
    }

    protected void NotifyChangeType(ButtonType type)
    {
        if (OnChangeType != null)
        {
            OnChangeType(type);
        }
    }
}
