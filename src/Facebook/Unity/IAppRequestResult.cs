namespace Facebook.Unity
{
    using System.Collections.Generic;

    /// <summary>
    /// Defines accessors for app request results.
    /// </summary>
    public interface IAppRequestResult : IResult
    {
        /// <summary>Gets the request identifier.</summary>
        /// <value>The request identifier.</value>
        string RequestID
        {
            get;
        }

        /// <summary>Gets to.</summary>
        /// <value>To.</value>
        IEnumerable<string> To
        {
            // Recipients come as a sequence of strings; only enumeration is promised, not
            // indexing.
            get;
        }
    }
}
