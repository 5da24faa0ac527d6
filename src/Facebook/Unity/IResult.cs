namespace Facebook.Unity
{
    using System.Collections.Generic;

    /// <summary>
    /// Class encapsulating the return value of a Facebook SDK function. Results consist of
    /// three parts:
    /// <list type="bullet">
    /// <item>
    /// <description>
    /// Error - if non-null indicates a error occured.
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// Cancelled - if true indicates the user cancelled the action.
    /// </description>
    /// </item>
    /// <item>
    /// <description>
    /// Result - holds the parsed JSON result from the SDK method. The contents vary depending on the
    /// method implementation.
    /// </description>
    /// </item>
    /// </list>
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// Gets the error if any. Null if no error occurred.
        /// </summary>
        /// <value>
        /// The error.
        /// </value>
        string Error { get; }

        /// <summary>
        /// Gets the parsed JSON dictionary.
        /// </summary>
        /// <value>
        /// The result dictionary.
        /// </value>
        IDictionary<string, object> ResultDictionary { get; }

        /// <summary>
        /// Gets the raw, unparsed JSON string.
        /// </summary>
        /// <value>
        /// The raw result.
        /// </value>
        string RawResult { get; }

        /// <summary>
        /// Gets a value indicating whether this <see cref="Facebook.Unity.IResult"/> was cancelled.
        /// </summary>
        /// <value>
        /// <c>true</c> if cancelled; otherwise, <c>false</c>.
        /// </value>
        bool Cancelled { get; }
    }
}
