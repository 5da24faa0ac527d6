/*
 * Bundles a signed-in session. It holds the token, the user's profile fields, the channel id and
 * tag, an image path, an integer password, the gsm string and a list of UserInfo entries. The
 * fourteen-argument constructor assigns each value to its field in declaration order, and the
 * properties read or write the fields unchanged. The list is held by reference, so entries added
 * through UserInfoList change the caller's list too. The parameterless constructor leaves every
 * string and the list null and the password 0.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// All fields are private without [SerializeField], so Unity's serializer stores none of them
/// despite this attribute.
/// </summary>
[System.Serializable]
public class UserSessionItem
{
    /// <summary>
    /// The token is a plain string, and this class tracks no expiry or validity for it.
    /// </summary>
    string token;
    string userID;
    string userCaption;
    string userCoverURL;
    string userEmail;
    string userGender;
    string userRelationType;
    string userYear;
    string channelID;
    string channelTag;
    string imagePath;
    int password;
    string gsm;
    /// <summary>
    /// This list is null after the parameterless constructor, so check it before iterating.
    /// </summary>
    List<UserInfo> userInfoList;

    //
    // Constructors
    //

    public UserSessionItem() { }
    /// <summary>
    /// Twelve of the fourteen arguments are strings, and password falls between imagePath and gsm.
    /// Passing channelTag and channelID in the wrong order, for example, compiles without error.
    /// </summary>
    public UserSessionItem(string token,
                           string userID,
                           string userCaption,
                           string userCoverURL,
                           string userEmail,
                           string userGender,
                           string userRelationType,
                           string userYear,
                           string channelID,
                           string channelTag,
                           string imagePath,
                           int password,
                           string gsm,
                           List<UserInfo> userInfoList)
    {
        this.token = token;
        this.userID = userID;
        this.userCaption = userCaption;
        this.userCoverURL = userCoverURL;
        this.userEmail = userEmail;
        this.userGender = userGender;
        this.userRelationType = userRelationType;
        this.userYear = userYear;
        this.channelID = channelID;
        this.channelTag = channelTag;
        this.imagePath = imagePath;
        this.password = password;
        this.gsm = gsm;
        this.userInfoList = userInfoList;
    }

    //
    // Getters and Setters
    //

    public string Token
    {
        get { return token; }
        set { token = value; }
    }

    public string UserID
    {
        get { return userID; }
        set { userID = value; }
    }

    public string UserCaption
    {
        get { return userCaption; }
        set { userCaption = value; }
    }

    public string UserCoverURL
    {
        get { return userCoverURL; }
        set { userCoverURL = value; }
    }

    public string UserEmail
    {
        get { return userEmail; }
        set { userEmail = value; }
    }

    public string UserGender
    {
        get { return userGender; }
        set { userGender = value; }
    }

    public string UserRelationType
    {
        get { return userRelationType; }
        set { userRelationType = value; }
    }

    public string UserYear
    {
        get { return userYear; }
        set { userYear = value; }
    }

    public string ChannelID
    {
        get { return channelID; }
        set { channelID = value; }
    }

    public string ChannelTag
    {
        get { return channelTag; }
        set { channelTag = value; }
    }

    /// <summary>
    /// The setter replaces the list reference outright; it does not merge with the previous list.
    /// </summary>
    public List<UserInfo> UserInfoList
    {
        get { return userInfoList; }
        set { userInfoList = value; }
    }

    public int Password
    {
        get { return password; }
        set { password = value; }
    }

    public string Gsm
    {
        get { return gsm; }
        set { gsm = value; }
    }

    public string ImagePath
    {
        get { return imagePath; }
        set { imagePath = value; }
    }
}
