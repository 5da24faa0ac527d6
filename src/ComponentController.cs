/*
 * Copies one UI Text's settings onto another at startup. It does so with a reflection extension
 * that overwrites the writable properties and the fields declared on the target's exact runtime
 * type, using the values of a second component of that same type.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;

public class ComponentController : MonoBehaviour {

	// Use this for initialization
    public GameObject mainGameObject;
    public GameObject refGameObject;
	void Start () {
        refGameObject.GetComponent<Text>().GetCopyOf(mainGameObject.GetComponent<Text>());
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
public static class CopyComponent
{
    public static T GetCopyOf<T>(this Component comp, T other) where T : Component
    {
        System.Type type = comp.GetType();
        // The runtime types must be identical, so a subclass of the target's type does not match.
        if (type != other.GetType()) return null; // type mis-match

        // DeclaredOnly limits copying to members declared on the runtime type itself, so inherited
        // values stay as they were.
        BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Default | BindingFlags.DeclaredOnly;
        PropertyInfo[] pinfos = type.GetProperties(flags);
        foreach (var pinfo in pinfos)
        {
            if (pinfo.CanWrite)
            {
                try
                {
                    pinfo.SetValue(comp, pinfo.GetValue(other, null), null);
                }
                catch { } // Some properties throw when set, so any exception is ignored.
            }
        }
        FieldInfo[] finfos = type.GetFields(flags);
        foreach (var finfo in finfos)
        {
           finfo.SetValue(comp, finfo.GetValue(other));
        }
        return comp as T;
    }
    public static T AddComponent<T>(this GameObject go, T toAdd) where T : Component
    {
        // The new component takes toAdd's values, or the result is null when their runtime types
        // differ.
        return go.AddComponent<T>().GetCopyOf(toAdd) as T;
    }
}
