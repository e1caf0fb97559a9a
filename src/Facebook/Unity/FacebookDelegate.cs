namespace Facebook.Unity
{
    /// <summary>
    /// Provides a delegate for the Facebook SDK to call with results.
    /// </summary>
    /// <remarks>This is comparable to an Action or other delegate, is allows for cleaner syntax for objective-c.</remarks>
    /// <typeparam name="T">The type of result object.</typeparam>
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
}
