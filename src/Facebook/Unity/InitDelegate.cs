/*
 * Declares a public delegate type that takes no arguments and returns nothing.
 */
namespace Facebook.Unity
{
    public delegate void InitDelegate();
}
