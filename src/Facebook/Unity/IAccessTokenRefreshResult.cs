namespace Facebook.Unity
{
    /// <summary>
    /// Access token refresh result.
    /// </summary>
    public interface IAccessTokenRefreshResult : IResult
    {
        /// <summary>
        /// Gets the access token.
        /// </summary>
        /// <value>
        /// The access token.
        /// </value>
        AccessToken AccessToken { get; }
    }
}
