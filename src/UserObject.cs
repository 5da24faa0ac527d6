using UnityEngine;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine.UI;

/// <summary>
/// Holds the saved access token and user ID; getUserInfo fills both from local storage.
/// </summary>
public class UserObject : MonoBehaviour
{
    //Save AccessToken
    [Header("User Token")]
    public string token;

    //Save BASIC user infos
    [Header("Basic User Info")]
    public string userID;

    // Use this for initialization
    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {
       
    }

    // Update is called once per frame
    void Update()
    {

    
    }

    //User Data Management 
    public void saveUserInfo()
    {
        try
        {

        }

        catch
        {
            Debug.Log("UserObject: save problem UserSessionInfo.dat");
        }

    }

    public void getUserInfo()
    {
        // If the file is missing, only a log line is written and token and userID keep their
        // current values.
        if (File.Exists(Application.persistentDataPath + "/UserSessionInfo.dat"))
        {
            try
            {
                using (Stream streamFile = File.Open(Application.persistentDataPath + "/UserSessionInfo.dat", FileMode.Open))
                {
                    //Binary Formatting with Serializationss
                    BinaryFormatter bformatter = new BinaryFormatter();
                    bformatter.Binder = new UserSessionBinder();

                    //Unwrap data from binary file to category class 
                    UserSessionItem userData;

                    // The binder throws for any type name it cannot resolve, and the catch below
                    // handles it, leaving both fields unchanged.
                    userData = (UserSessionItem)bformatter.Deserialize(streamFile);

                    // The token is read from PlayerPrefs, not the file, and only after the file
                    // has been read without error.
                    token = PlayerPrefs.GetString( "TOKEN");

                    userID = userData.UserID;
                }
            }
            catch
            {
                Debug.Log("UserObject: load problem UserObject.dat");
            }
        }
        else
        {
            Debug.Log("File NOT FOUND: UserObject.dat");
        }
    }

    private void Destroy()
    {

    }

    //Only lets types of the game's own assembly be read from the session file
    private sealed class UserSessionBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // Only typeName is used; assemblyName is ignored.
            Type type = typeof(UserSessionItem).Assembly.GetType(typeName);
            if (type == null)
            {
                throw new SerializationException("Type not allowed: " + typeName);
            }
            return type;
        }
    }
}
