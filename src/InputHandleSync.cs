/*
 * Copies this object's InputHandle text into each other listed handle and hands this handle to
 * ServiceEvents.
 */
using UnityEngine;

public class InputHandleSync : MonoBehaviour
{
    public InputHandle[] inputHandleObjects;

    public void SaveAll()
    {
        for (int i = 0; i < inputHandleObjects.Length; i++)
            if (GetComponent<InputHandle>() != inputHandleObjects[i])
                inputHandleObjects[i].text = GetComponent<InputHandle>().text;
            else
                GameObject.Find("ServiceEvents").GetComponent<ServiceEvents>().inputField = GetComponent<InputHandle>();
    }
}
