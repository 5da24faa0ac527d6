namespace Facebook.Unity
{
    using System;
    using UnityEngine;

    /// <summary>
    /// Delegate for methods callbacked as the result of an async method called. Use the <c>Cancelled</c> and
    /// <c>Error</c> fiels to check for cancellation and error respectively.
    /// Finally the <c>ResultDictionary</c> contains the data returned then the method.
    /// </summary>
    /// <param name="result">
    /// The result of the async method.
    /// </param>
    public delegate void FacebookDelegate<T>(T result)
        where T : IResult;
}
