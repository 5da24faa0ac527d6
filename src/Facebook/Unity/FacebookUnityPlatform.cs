/*
 * Internal enum listing the platforms the Unity Facebook code tells apart, with Unknown first.
 */
namespace Facebook.Unity
{
    internal enum FacebookUnityPlatform
    {
        Unknown,
        Android,
        IOS,
        WebGL,
        WebPlayer
    }
}
