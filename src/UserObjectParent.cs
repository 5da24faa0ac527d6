using UnityEngine;

/// <summary>
/// Shared-instance access comes from Singleton&lt;UserObjectParent&gt;.
/// </summary>
public class UserObjectParent : Singleton<UserObjectParent>
{
    public UserObjectParent() { }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
