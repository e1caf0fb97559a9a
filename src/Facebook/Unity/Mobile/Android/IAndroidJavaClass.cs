namespace Facebook.Unity.Mobile.Android
{
    /// <summary>
    /// Provides an interface for <c>AndroidJavaClass</c>.
    /// </summary>
    /// <remarks>
    /// This is used for internal testing.  It may not be possible to mock an
    /// <c>AndroidJavaClass</c> because the class is internal sealed.  This inteface can be mocked
    /// to facilitate unit testing.
    /// </remarks>
    internal interface IAndroidJavaClass
    {
        /// <summary>
        /// The generic overload takes no arguments and the void overload takes a params array, so
        /// calls with arguments return nothing.
        /// </summary>
        T CallStatic<T>(string methodName);
        void CallStatic(string methodName, params object[] args);
    }
}
