namespace Facebook.Unity
{
    /// <summary>
    /// Provides a delegate to be called by the Facebook SDK on Mobile platforms.
    /// </summary>
    /// <remarks>
    /// This is useful when the Unity game is not run in full screen mode.  During Dialogs (share/invite/etc.)
    /// the Facebook SDK will often pop up a native screen.  By specifying a callback the Unity game object can
    /// be hidden to avoid touches being lost on the native screen.
    /// </remarks>
    public delegate void HideUnityDelegate(bool isUnityShown);
}
