namespace Facebook.Unity
{
    using System.Collections.Generic;
    using UnityEngine;

    /// <summary>
    /// Generic Graph results from an API query.
    /// </summary>
    public interface IGraphResult : IResult
    {
        /// <summary>
        /// Gets list of responses from the API query.
        /// Use this if the API response returns a JSON array e.g <c>[ { ... } , { ... } ]</c>.
        /// </summary>
        /// <value>
        /// The response list.
        /// </value>
        IList<object> ResultList { get; }

        /// <summary>
        /// Gets the result texture if a call to the graph api grab picture was performed.
        /// </summary>
        /// <value>
        /// The texture containing the loaded picture.
        /// </value>
        Texture2D Texture { get; }
    }
}
