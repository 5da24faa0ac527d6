using UnityEngine;

/// <summary>
/// Gives abolity to other class to be singleton
/// </summary>

public class SingletonObject<Instance> : MonoBehaviour where Instance: SingletonObject<Instance>
{
    public static Instance instance;
    public bool isPersistant;

    // Use this for initialization
    public virtual void Awake()
    {

        if (isPersistant)
        {
            if (!instance)
            {
                instance = this as Instance;
            }
            else
            {
                // A duplicate destroys its object, but the call below still runs on it this frame.
                Destroy(gameObject);
            }
            DontDestroyOnLoad(gameObject);

        }
        else
            instance = this as Instance;
    }

}
