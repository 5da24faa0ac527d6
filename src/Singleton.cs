/*
 * Generic base that publishes an Awake-ing component as a static instance; persistent ones keep
 * the first, destroy later copies and survive scene loads.
 */
using UnityEngine;

public class Singleton<Instance> : MonoBehaviour where Instance: Singleton<Instance> {

	public static Instance instance;
	public bool isPersistant;
	// Use this for initialization
	public virtual void Awake () {

		if (isPersistant)
		{

			if(!instance)
			{
				instance	= this as Instance;
			}
			else
			{
				DestroyObject( gameObject );
			}

			DontDestroyOnLoad( gameObject );
		}
		else
		{
			instance = this as Instance;
		}

    }
}
