/*
 * Holds a single constant string that gives the backend service base address.
 */
using UnityEngine;

public static class Constants
{
    public const string serviceURL = "http://api.sample-backend.example/v1/";
}
