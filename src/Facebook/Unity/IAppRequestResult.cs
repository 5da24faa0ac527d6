namespace Facebook.Unity
{
    using System.Collections.Generic;

    /// <summary>
    /// App request result.
    /// </summary>
    public interface IAppRequestResult : IResult
    {
        /// <summary>
        /// Gets the request identifier.
        /// </summary>
        /// <value>
        /// The request identifier.
        /// </value>
        string RequestID { get; }

        /// <summary>
        /// Gets the identifiers of the people to whom the request was sent.
        /// </summary>
        /// <value>
        /// To.
        /// </value>
        IEnumerable<string> To { get; }
    }
}
