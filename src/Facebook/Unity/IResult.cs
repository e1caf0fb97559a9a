namespace Facebook.Unity
{
    using System.Collections.Generic;

    /// <summary>
    /// Provides a common template to communicate results between Unity and Native.
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// Gets the error message from the result.
        /// </summary>
        /// <value>The error.</value>
        string Error
        {
            // Check this before reading the other members, because the interface defines no
            // separate success flag.
            get;
        }

        /// <summary>
        /// Gets the result dictionary.
        /// </summary>
        /// <remarks>This is arbitrary and depends on what the result was.</remarks>
        /// <value>The result dictionary.</value>
        IDictionary<string, object> ResultDictionary
        {
            // Values are untyped objects keyed by string, and the keys present vary with the
            // request.
            get;
        }

        /// <summary>
        /// Gets the unprocessed result from the native SDK.
        /// </summary>
        /// <value>The raw result.</value>
        string RawResult
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether the user canceled the dialog during a Dialog call.
        /// </summary>
        /// <value><c>true</c> if the users cancels the dialog; otherwise, <c>false</c>.</value>
        bool Cancelled
        {
            get;
        }
    }
}
