// Stand-in for the Unity engine (UnityEngine.Events): only what the scripts name.
namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
