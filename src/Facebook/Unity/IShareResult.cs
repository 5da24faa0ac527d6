namespace Facebook.Unity
{
    /// <summary>
    /// Share result.
    /// </summary>
    public interface IShareResult : IResult
    {
        /// <summary>
        /// Gets the post identifier if successful.
        /// </summary>
        /// <value>
        /// The post identifier.
        /// </value>
        string PostId { get; }
    }
}
