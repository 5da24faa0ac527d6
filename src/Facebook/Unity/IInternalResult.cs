/*
 * Internal result type that adds a callback identifier string to the result.
 */
namespace Facebook.Unity
{
    internal interface IInternalResult : IResult
    {
        string CallbackId { get; }
    }
}
