/*
 * Stores one user's profile as private string fields plus an integer password, each exposed
 * through a get/set property with no validation. The full constructor sets all eleven fields in
 * declaration order. UserSessionItem keeps a list of these objects.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unity's own serializer writes only public fields or fields marked [SerializeField], so none of
/// these private fields is kept by it. The attribute matters only to serializers that include
/// private fields.
/// </summary>
[System.Serializable]
public class UserInfo
{
    string id;
    string caption;
    string email;
    string gender;
    /// <summary>
    /// The year is held as text, so nothing here checks that it is numeric or within a range.
    /// </summary>
    string year;
    string type;
    string cover;
    string coverID;
    string texturePath;
    string relation;
    /// <summary>
    /// The password is stored as an int, so a value such as "0123" can only be held as 123.
    /// </summary>
    int password;

    //
    // Constructors
    //

    public UserInfo() { }
    /// <summary>
    /// Ten of the eleven arguments are strings in a row, so swapping two of them, such as gender
    /// and year, compiles silently.
    /// </summary>
    public UserInfo(string id, string caption, string email, string gender, string year, string type, string cover, string coverID, string texturePath, string relation, int password)
    {
        this.id = id;
        this.caption = caption;
        this.email = email;
        this.gender = gender;
        this.year = year;
        this.type = type;
        this.cover = cover;
        this.coverID = coverID;
        this.texturePath = texturePath;
        this.relation = relation;
        this.password = password;
    }

    //
    // Getters and Setters
    //

    public string Id
    {
        get { return id; }
        set { id = value; }
    }

    public string Caption
    {
        get { return caption; }
        set { caption = value; }
    }

    public string Email
    {
        get { return email; }
        set { email = value; }
    }

    public string Gender
    {
        get { return gender; }
        set { gender = value; }
    }

    public string Year
    {
        get { return year; }
        set { year = value; }
    }

    public string Type
    {
        get { return type; }
        set { type = value; }
    }

    public string Cover
    {
        get { return cover; }
        set { cover = value; }
    }

    public string CoverID
    {
        get { return coverID; }
        set { coverID = value; }
    }

    public string TexturePath
    {
        get { return texturePath; }
        set { texturePath = value; }
    }

    public string Relation
    {
        get { return relation; }
        set { relation = value; }
    }

    public int Password
    {
        get { return password; }
        set { password = value; }
    }
}
