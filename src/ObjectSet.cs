/*
 * Singleton behaviour whose instance is set by the generic base's Awake.
 */
using UnityEngine;

public class ObjectSet : SingletonObject<ObjectSet>
{
    void Start()
    {
    }
}
