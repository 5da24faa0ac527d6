namespace Facebook.Unity
{
    using System.Collections.Generic;

    /// <summary>
    /// App link result.
    /// </summary>
    public interface IAppLinkResult : IResult
    {
        /// <summary>
        /// Gets the URL.
        /// </summary>
        /// <value>
        /// The URL.
        /// </value>
        string Url { get; }

        /// <summary>
        /// Gets the target URL, if any, for this link.
        /// </summary>
        /// <value>
        /// The target URL.
        /// </value>
        string TargetUrl { get; }

        /// <summary>
        /// Gets the ref, if any, for this link.
        /// </summary>
        /// <value>
        /// The ref.
        /// </value>
        string Ref { get; }

        /// <summary>
        /// Gets the dictionary for extra parameters that were included in target URL, if any.
        /// E.g. si=143237115925626 in fb:///?al_applink_data=%7B%22target_url%22%3A%20%22testapp%3A%2F%2Fproduct%2F1234%3Fsi%3D143237115925626%22%2C%20%22extras%22%3A%20%0A%7B%22si%22%3A%20%22143237115925626%22%7D%0A%7D&index=0
        /// </summary>
        /// <value>
        /// The extras.
        /// </value>
        IDictionary<string, object> Extras { get; }
    }
}
