/*
 * Empty sample component; the class adds no fields or behaviour.
 */
namespace GoogleMobileAds.Sample
{
    using GoogleMobileAds.Api;
    using UnityEngine;

    public class GoogleMobileAdsDemo : MonoBehaviour
    {
    }
}
