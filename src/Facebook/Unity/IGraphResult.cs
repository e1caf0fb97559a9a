namespace Facebook.Unity
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Defines accessors for results of Graph requests.
    /// </summary>
    public interface IGraphResult : IResult
    {
        /// <summary>
        /// Gets the results from the requests as a list.
        /// </summary>
        /// <value>The results.</value>
        IList<object> ResultList
        {
            // Entries are plain objects, so the caller must cast each item to whatever type the
            // request returned.
            get;
        }

        /// <summary>
        /// Gets the Texture2D result from the request.
        /// </summary>
        /// <remarks>This is only populated from certain endpoints where an image is returned.</remarks>
        /// <value>The texture result.</value>
        Texture2D Texture
        {
            get;
        }
    }
}
