namespace Facebook.Unity
{
    /// <summary>
    /// Login result.
    /// </summary>
    public interface ILoginResult : IResult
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
