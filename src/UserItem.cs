/*
 * Holds a user for display in lists. Its public fields can be serialized by Unity, including a
 * Sprite reference, and it adds a toggleValue alongside the profile strings. Each property wraps
 * the same public field, so the field and the property are two routes to one value. The
 * five-argument constructor sets only id, caption, email, gender and type. Cover, coverID, year,
 * relation, texturePath and sprite stay null, and password and toggleValue stay 0, until they are
 * assigned.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Unlike UserInfo, the fields are public, so Unity's serializer includes them. The sprite is
/// stored as a reference to a Unity object, not as image data.
/// </summary>
[System.Serializable]
public class UserItem
{
    public string id;
    public string caption;
    public string email;
    public string gender;
    public string type;
    public string cover;
    public string coverID;
    public string year;
    public string relation;
    public int password;
    /// <summary>
    /// The value is kept as an int with no range check, so any value written here is stored as is.
    /// </summary>
    public int toggleValue;
    public string texturePath;
    public Sprite sprite;

    //
    // Constructors
    //

    public UserItem() { }
    /// <summary>
    /// The remaining fields must be set afterwards through their properties or fields.
    /// </summary>
    public UserItem(string id, string caption, string email, string gender, string type)
    {
        this.id = id;
        this.caption = caption;
        this.email = email;
        this.gender = gender;
        this.type = type;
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

    public string Year
    {
        get { return year; }
        set { year = value; }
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

    public int ToggleValue
    {
        get { return toggleValue; }
        set { toggleValue = value; }
    }

    public string TexturePath
    {
        get { return texturePath; }
        set { texturePath = value; }
    }

    /// <summary>
    /// Returns the shared Sprite reference, so changing the sprite object affects every holder.
    /// </summary>
    public Sprite Sprite
    {
        get { return sprite; }
        set { sprite = value; }
    }
}
