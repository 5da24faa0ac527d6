namespace Facebook.Unity
{
    /// <summary>
    /// AUTOMATIC is 0, so an unset field of this type selects the automatic mode.
    /// </summary>
    public enum ShareDialogMode
    {
        /// <summary>
        /// Select the mode automatically.
        /// </summary>
        AUTOMATIC,

        /// <summary>
        /// Share via the Facebook App.
        /// </summary>
        NATIVE,

        /// <summary>
        /// Share via the web player.
        /// </summary>
        WEB,

        /// <summary>
        /// Share via the feed dialog.
        /// </summary>
        FEED
    }
}
