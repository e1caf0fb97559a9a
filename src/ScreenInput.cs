/*
 * Switches pointer input for UI objects on and off. It lifts their box colliders far up on y
 * instead of disabling them, and sets the enableInput flag on their UIInputEnable components.
 * Instances cache the colliders and flags under them and reapply the stored inputAccept state at
 * Start and on every change. The static helpers do the same for any object or button, and GetInput
 * reads the combined state back.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScreenInput : MonoBehaviour
{
    /// <summary>
    /// Colliders are switched off by adding this to their center; a center above half of it, 50000,
    /// counts as lifted. Example: center y 2 becomes 100002 when off and 2 again when on.
    /// </summary>
    private static Vector3 offset = new Vector3(0, 100000, 0);
    private List<BoxCollider> _colliders;
    /// <summary>
    /// Cached on first use with inactive children included; colliders added afterwards are not
    /// picked up.
    /// </summary>
    public List<BoxCollider> colliders
    {
        get
        {
            if (_colliders == null)
            {
                _colliders = new List<BoxCollider>(GetComponentsInChildren<BoxCollider>(true));
            }

            return _colliders;
        }
    }

    private List<UIInputEnable> _uiInputEnableList;
    public List<UIInputEnable> uiInputEnableList
    {
        get
        {
            if (_uiInputEnableList == null)
            {
                _uiInputEnableList = new List<UIInputEnable>(GetComponentsInChildren<UIInputEnable>(true));
            }

            return _uiInputEnableList;
        }
    }

    private bool _inputAccept = true;

    /// <summary>
    /// The setter pushes the new state to all cached colliders and flags at once.
    /// </summary>
    public bool inputAccept
    {
        get
        {
            return _inputAccept;
        }
        set
        {
            _inputAccept = value;
            UpdateInput();
        }
    }

    void Start()
    {
        UpdateInput();
    }

    public void UpdateInput()
    {
        foreach (BoxCollider collider in colliders)
        {
            SetColliderInput(collider, _inputAccept);
        }

        foreach (UIInputEnable uiInputEnable in uiInputEnableList)
        {
            uiInputEnable.enableInput = _inputAccept;
        }
    }

    public static void SetColliderInput(BoxCollider collider, bool state)
    {
        if (collider == null)
        {
            return;
        }

        Vector3 halfOffset = offset / 2;

        // Each branch moves a collider only from the other side of the threshold, so repeating a
        // call with the same state leaves it in place.
        if (state && collider.center.y > halfOffset.y)
        {
            collider.center -= offset;
        }
        else if (!state && collider.center.y < halfOffset.y)
        {
            collider.center += offset;
        }
    }

    public static bool GetColliderInput(BoxCollider collider)
    {
        Vector3 halfOffset = offset / 2;
        return (collider.center.y < halfOffset.y);
    }

    /// <summary>
    /// Also requires enabled, so a collider turned off by its own flag reports no input even with
    /// its center in place.
    /// </summary>
    public static bool CheckColliderInput(BoxCollider collider)
    {
        return collider != null && collider.enabled && GetColliderInput(collider);
    }

    public static void SetInput(GameObject target, bool state)
    {
        BoxCollider[] colliders = target.GetComponentsInChildren<BoxCollider>(true);
        foreach (BoxCollider collider in colliders)
        {
            SetColliderInput(collider, state);
        }

        UIInputEnable[] uiInputEnableComponents = target.GetComponentsInChildren<UIInputEnable>(true);
        foreach (UIInputEnable uiInputEnable in uiInputEnableComponents)
        {
            uiInputEnable.enableInput = state;
        }
    }

    /// <summary>
    /// Touches only components on the button's own object, not its children, unlike SetInput.
    /// </summary>
    public static void SetButtonInput(UIButton button, bool state)
    {
        BoxCollider collider = button.GetComponent<BoxCollider>();
        UIInputEnable[] uiInputEnableComponents = button.GetComponents<UIInputEnable>();

        SetColliderInput(collider, state);

        if (uiInputEnableComponents != null && uiInputEnableComponents.Length > 0)
        {
            foreach (UIInputEnable uiInputEnable in uiInputEnableComponents)
            {
                uiInputEnable.enableInput = state;
            }
        }
    }

    /// <summary>
    /// Returns false at the first blocker: an inactive object, a lifted or disabled collider, an
    /// inactive UIButton, or any UIInputEnable turned off. An object with none of these components
    /// counts as accepting input.
    /// </summary>
    public static bool GetInput(GameObject target)
    {
        if (!target.activeSelf || !target.activeInHierarchy)
        {
            return false;
        }

        BoxCollider collider = target.GetComponent<BoxCollider>();

        if (collider != null && !CheckColliderInput(collider))
        {
            return false;
        }

        UIButton button = target.GetComponent<UIButton>();
        if (button && !button.isActiveAndEnabled)
        {
            return false;
        }

        UIInputEnable[] uiInputEnableComponents = target.GetComponents<UIInputEnable>();
        if (uiInputEnableComponents != null && uiInputEnableComponents.Length > 0)
        {
            foreach (UIInputEnable uiInputEnable in uiInputEnableComponents)
            {
                if (!uiInputEnable.enableInput)
                {
                    return false;
                }
            }
        }

        return true;
    }
}
