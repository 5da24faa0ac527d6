namespace Facebook.Unity
{
    /// <summary>
    /// SEND is 0 and is the default for an unset field. Reordering the members changes their
    /// numbers.
    /// </summary>
    public enum OGActionType
    {
        /// <summary>
        /// This girl (Wonder Woman) SENDS books to my character.
        /// </summary>
        SEND,

        /// <summary>
        /// My character ASKS friends for free books.
        /// </summary>
        ASKFOR,

        /// <summary>
        /// My character can use the bow and arrow. Button/None Type.
        /// </summary>
        TURN
    }
}
