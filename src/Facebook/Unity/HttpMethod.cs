namespace Facebook.Unity
{
    /// <summary>
    /// Http method.
    /// </summary>
    public enum HttpMethod
    {
        /// <summary>
        /// HTTP GET.
        /// </summary>
        GET,

        /// <summary>
        /// HTTP POST.
        /// </summary>
        POST,

        /// <summary>
        /// HTTP DELETE.
        /// </summary>
        DELETE
    }
}
