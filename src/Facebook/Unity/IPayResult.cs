namespace Facebook.Unity
{
    /// <summary>
    /// Pay result.
    /// </summary>
    public interface IPayResult : IResult
    {
        /// <summary>
        /// A numeric code, in addition to the Error string from IResult.
        /// </summary>
        long ErrorCode { get; }
    }
}
