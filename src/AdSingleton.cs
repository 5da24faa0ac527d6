/*
 * Gives each subclass a static instance set in Awake; when isPersistant is set, the first one
 * survives scene loads and any later copy destroys its own GameObject.
 */
using UnityEngine;

public class AdSingleton<Instance> : MonoBehaviour where Instance : AdSingleton<Instance> {

    public static Instance instance;

    public bool isPersistant;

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
                Destroy(gameObject);
            }
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            instance = this as Instance;
        }

    }
}
