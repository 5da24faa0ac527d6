using UnityEngine;

//call this to access IAPs that exist in the game
public enum InAppPackages
{
    //no ads purchase
    NoAds,
    //first hint package
    HintPackage1,
    //second hint package
    HintPackage2,
    //third hint package
    HintPackage3,
    //first bundle
    Bundle1,
    //second bundle
    Bundle2,
    //third bundle
    Bundle3
}
