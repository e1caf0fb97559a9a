using UnityEngine;

/// <summary>
/// Input flag that ScreenInput switches along with the colliders; ScreenInput.GetInput refuses
/// input to an object while any of its UIInputEnable components is off.
/// </summary>
public class UIInputEnable : MonoBehaviour
{
    public bool enableInput = true;
}
