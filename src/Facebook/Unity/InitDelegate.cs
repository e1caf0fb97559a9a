namespace Facebook.Unity
{
    /// <summary>
    /// Provides a delegate for the Facebook SDK to initialize and call back when it is finished loading.
    /// </summary>
    public delegate void InitDelegate();
}
