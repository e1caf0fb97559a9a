/*
 * Hosts one UIButton whose look comes from whichever child ResultScreenButton is current.
 * ActiveHighestPriorityButton picks the type, and SetActive shows only the matching children and
 * moves the OnChangeType subscription to the new current button. A later change request from that
 * button runs the same switch and plays a background effect, which hides itself when its animation
 * ends. Clicks go to the current button.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResultScreenButtonContainer : MonoBehaviour
{
    [SerializeField]
    private UIButton button;
    [SerializeField]
    [Space(10)]
    private Animator animator;
    [SerializeField]
    private Animator animatorBkgFX;

    private List<ResultScreenButton> _buttons;
    private List<ResultScreenButton> cachedButtons
    {
        get
        {
            // Children are gathered once, inactive ones included, so buttons added later are not
            // seen.
            if (_buttons == null)
            {
                _buttons = new List<ResultScreenButton>(GetComponentsInChildren<ResultScreenButton>(true));
            }
            return _buttons;
        }
    }

    private ResultScreenButton _currentButton;
    public bool isClickable
    {
        // This is false when no button has been made current yet.
        get { return _currentButton == null ? false : _currentButton.isClickable; }
    }

    void Start()
    {
        button.onClick.Add(new EventDelegate(OnButtonClick));

        animatorBkgFX.gameObject.SetActive(false);
        // The background effect object must carry an AnimationFinishedEvent component.
        animatorBkgFX.GetComponent<AnimationFinishedEvent>().OnFinished += OnAnimationFinished;
    }

    void OnAnimationFinished()
    {
        animatorBkgFX.gameObject.SetActive(false);
    }

    void OnButtonClick()
    {
        if (_currentButton == null)
        {
            Debug.LogError("ResultScreenButtonContainer. current button is null!");
            return;
        }
        _currentButton.NotificationOnClick();
    }

    private void SetActive(ResultScreenButton.ButtonType type)
    {
        // isEnable is not consulted here; the caller chooses the type. The UIButton is shown even
        // if no child has that type, in which case every child is hidden and the current button
        // stays as it was.
        button.gameObject.SetActive(true);

        Debug.LogFormat("{0}  {1} ", name, type); 

        foreach (var item in cachedButtons)
        {
            if (item.type == type)
            {
                if (_currentButton != null)
                    _currentButton.OnChangeType -= OnChangeButtonType;
                _currentButton = item;
                _currentButton.OnChangeType += OnChangeButtonType;
                // The collider follows isClickable, so timer and counter buttons cannot be
                // pressed.
                button.GetComponent<Collider>().enabled = _currentButton.isClickable;
            }
            item.SetActive(item.type == type);
        }
    }

    void OnChangeButtonType(ResultScreenButton.ButtonType type)
    {
        Debug.LogWarningFormat("{0} OnChangeButtonType from {1} to {2}", name, _currentButton.type, type);
        SetActive(type);
        // The effect plays only for switches requested by a button, not for those made by
        // ActiveHighestPriorityButton.
        animatorBkgFX.gameObject.SetActive(true);
    }

    public void Hide()
    {
        Debug.LogWarningFormat("{0} is hided", name);
        button.gameObject.SetActive(false);
    }
    /// <summary>
    /// Returns the first enabled type at or after startPriority. If none is enabled, startPriority
    /// itself is activated and returned. Example: start at WinPrize (3) with only
    /// WinPrizeDonutCount (6) enabled returns 6.
    /// </summary>
    public ResultScreenButton.ButtonType ActiveHighestPriorityButton(ResultScreenButton.ButtonType startPriority)
    {
        var type = startPriority;
        for (int typeNum = (int)startPriority; typeNum < (int)ResultScreenButton.ButtonType.Last; typeNum++)
        {
            var currentType = (ResultScreenButton.ButtonType)typeNum;
            var childButton = cachedButtons.Find(a => a.type == currentType);
            if (childButton != null && childButton.isEnable)
            {
                type = currentType;
                break;
            }
        }
        SetActive(type);
        return type;
    }

    public void ActivateFXAnimation(bool activate)
    {
        animator.SetBool("fx", activate);
    }
}
