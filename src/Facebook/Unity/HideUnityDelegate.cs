namespace Facebook.Unity
{
    using System;

    /// <summary>
    /// Delegate for methods called back when game view is redrawn.
    /// </summary>
    /// <param name="isUnityShown">
    /// If set to <c>true</c> is Unity shown - the delegate is being notified Unity is about to
    /// start redrawing. When <c>false</c> the delegate gets notified just before Unity stops
    /// redrawing.
    /// </param>

    public delegate void HideUnityDelegate(bool isUnityShown);
}
