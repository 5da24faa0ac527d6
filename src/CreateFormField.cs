/*
 * Builds the JSON request bodies for a backend API, one method per call, and returns each as a
 * JSONObject without sending it. Most methods use the same envelope: the token given to the
 * constructor, a data object with the call's fields, and options as an empty string. SetLevelStat,
 * Enroll_FormField and the offline branch of ToggleMode_FormField return objects without a token.
 * A few builders also read or write Unity PlayerPrefs and device info, so results can depend on
 * what is stored on the device. The token is the only state, so one instance can build any number
 * of requests in any order.
 */
using System.Security.Cryptography;
using System.Text;
using System;
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;
public class CreateFormField
{
    /// <summary>
    /// Set once by the constructor and copied into every envelope-style request; no method changes
    /// it afterwards.
    /// </summary>
    private string token;

    public CreateFormField(string token)
    {
        this.token = token;
    }

    public JSONObject LevelCompleteActivity(int packageType)
    {
        // This is the same fixed activity_id that BuyActivity sends.
        string activity_id = "78363b21-96e0-4932-b0bf-3c1d0411cacb";
        string controlID = string.Empty;
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);

        JSONObject data = new JSONObject();
        data.AddField("activity_id", activity_id);

        JSONObject items = new JSONObject();
        items.AddField(controlID, controlID);
        data.AddField("label_ids", items);

        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    public JSONObject BuyActivity(int packageType)
    {
        string activity_id = "78363b21-96e0-4932-b0bf-3c1d0411cacb";
        string controlID = string.Empty;
        // Maps packageType 0 to 7 to a fixed control id. Any other value falls to default and
        // leaves controlID as it was set above, and the request is still built with that value.
        switch (packageType)
        {
            case 0:
                controlID = "b9fef249-813d-4e4b-8400-0484ac3ad74d";
                break;
            case 1:
                controlID = "5fd59cef-5fe9-4554-ba13-c0a51567a241";
                break;
            case 2:
                controlID = "0f19ef1a-2481-4944-9413-c5406daa521e";
                break;
            case 3:
                controlID = "a2e36448-d514-4708-b812-846a54631fd1";
                break;
            case 4:
                controlID = "357a9fcf-fe26-4ad5-94c0-9c2413b95ad6";
                break;
            case 5:
                controlID = "21cbc11b-ca81-4c6b-bf73-a561434c9242";
                break;
            case 6:
                controlID = "436ccb70-1e02-437e-be25-cd2273ba1a00";
                break;
            case 7:
                controlID = "c0b01ee2-0cad-4340-a822-50d93151d3c7";
                break;
            default:
                break;
        }

        JSONObject req = new JSONObject();
        req.AddField("token", this.token);

        JSONObject data = new JSONObject();
        data.AddField("activity_id", activity_id);

        JSONObject items = new JSONObject();
        // label_ids is built as an object rather than an array: the chosen id is both the key and
        // the value of its one entry.
        items.AddField(controlID, controlID);
        data.AddField("label_ids", items);

        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    /// <summary>
    /// data.custom.FacebookShare is sent as the JSON boolean true, not as a string.
    /// </summary>
    public JSONObject SetFacebookShareEvent()
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        JSONObject custom = new JSONObject();
        custom.AddField("FacebookShare", true);
        data.AddField("custom", custom);
        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }
    /// <summary>
    /// Each string must itself be JSON. It is parsed into a JSONObject and appended with Add, so
    /// data holds the entries unnamed and in list order. An empty list yields data with no entries;
    /// a null list throws on Count.
    /// </summary>
    public JSONObject SetLevelStatMultiple(List<string> levelLogs)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        for (int i = 0; i < levelLogs.Count; i++)
        {
            JSONObject log = new JSONObject(levelLogs[i].ToString());
            data.Add(log);
        }
        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    /// <summary>
    /// Returns a flat object with the four fields at the top level and no token, data or options
    /// envelope, unlike the builders around it.
    /// </summary>
    public JSONObject SetLevelStat(int levelNumber, int screenOrder, string variation, int duration)
    {
        JSONObject req = new JSONObject();
        req.AddField("level_number", levelNumber);
        req.AddField("screen_order", screenOrder);
        req.AddField("variation_title", variation);
        req.AddField("duration", duration);
        return req; 
    }

    public JSONObject SetUserMessage(string email, string content)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        data.AddField("email", email);
        data.AddField("content", content);
        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    /// <summary>
    /// Each entry has the form off-time, '*', score; for example "t*15" becomes {off_time: "t",
    /// score: 15}. The part after the first '*' must parse as an int or int.Parse throws. An entry
    /// without '*' throws IndexOutOfRangeException, and any text after a second '*' is ignored.
    /// </summary>
    public JSONObject SetUserDailyScore(List<string> offTime)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject items = new JSONObject();
        for (int i = 0; i < offTime.Count; i++)
        {
            JSONObject data = new JSONObject();
            data.AddField("off_time", offTime[i].Split('*')[0]);
            data.AddField("score", int.Parse(offTime[i].Split('*')[1]));
            items.Add(data);
        }
        // Here data is the list of score entries itself, not an object that wraps it.
        req.AddField("data", items);
        req.AddField("options", string.Empty);
        return req;
    }
    /// <summary>
    /// The score is sent as a number, as a single value rather than the list used by
    /// SetUserDailyScore.
    /// </summary>
    public JSONObject SetUserScore(int playerScore)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        data.AddField("score", playerScore);
        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    /// <summary>
    /// Asks for the daily, weekly and monthly boards but not the yearly one, with limit and diff
    /// both sent as the number 1.
    /// </summary>
    public JSONObject GetLeaderboardLeaders()
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        data.AddField("limit", 1);
        data.AddField("diff", 1);
        data.AddField("daily", true);
        data.AddField("weekly", true);
        data.AddField("monthly", true);
        data.AddField("yearly", false);
        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    /// <summary>
    /// Uses the same period flags as GetLeaderboardLeaders but has no diff, and limit goes out as
    /// the string "10" rather than a number.
    /// </summary>
    public JSONObject GetLeaderboard()
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        data.AddField("limit", "10");
        data.AddField("daily", true);
        data.AddField("weekly", true);
        data.AddField("monthly", true);
        data.AddField("yearly", false);
        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    /// <summary>
    /// Sends only the token with an empty data object, the same shape as GetSelf and
    /// SendToken_FormField.
    /// </summary>
    public JSONObject GetLeaderboardTypes()
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    public JSONObject GetAllLevels()
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        // PlayerPrefs.GetInt returns 0 when CurrentVersion has never been stored, so on a fresh
        // install iteration is sent as 0.
        data.AddField("iteration", PlayerPrefs.GetInt("CurrentVersion"));
        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    public JSONObject SetTitle(string new_title)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        data.AddField("title", new_title);
        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    public JSONObject GetSelf(string new_title)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    /// <summary>
    /// Joins four parts with hyphens: the system language name, whole seconds since 08:00 UTC on 1
    /// January 1970, microseconds since the game started (Time.time), and a random number below
    /// 1,000,000,000. The last three parts are in uppercase hex; for example, Time.time 0.5 gives
    /// 500000, which is 7A120.
    /// </summary>
    public static string GetUniqueID()
    {

        System.Random random = new System.Random();

        DateTime referenceTime = new DateTime(1970, 1, 1, 8, 0, 0, DateTimeKind.Utc);
        double secondsSinceReference = (DateTime.UtcNow - referenceTime).TotalSeconds;
        // Convert.ToInt32 rounds to the nearest integer, so 255.4 seconds becomes 255, written FF.
        // It throws OverflowException once the seconds exceed int.MaxValue.
        string uniqueId = Application.systemLanguage + "-" + string.Format("{0:X}", Convert.ToInt32(secondsSinceReference));
        uniqueId = uniqueId + "-" + string.Format("{0:X}", Convert.ToInt64(Time.time * 1000000.0f));
        uniqueId = uniqueId + "-" + string.Format("{0:X}", random.Next(1000000000));
        return uniqueId;
    }

    /// <summary>
    /// The enrollment request has no token field; it carries api_id and secret inside data instead.
    /// </summary>
    public JSONObject Enroll_FormField(string api_id, string secret)
    {
        JSONObject req = new JSONObject();

        JSONObject data = new JSONObject();
        data.AddField("api_id", api_id);
        data.AddField("secret", secret);
        data.AddField("lang_code", Application.systemLanguage.ToString());
        // A device id is generated only when none is stored or the stored one is empty, and later
        // calls reuse it. device_number therefore stays the same for as long as PlayerPrefs keeps
        // the value.
        if (!PlayerPrefs.HasKey("PlayerUUID") || PlayerPrefs.GetString("PlayerUUID") == string.Empty)
        {
            PlayerPrefs.SetString("PlayerUUID", GetUniqueID());
        }
        data.AddField("device_number", PlayerPrefs.GetString("PlayerUUID"));
        // The device name and model are joined into one free-text string, not sent as separate
        // fields.
        data.AddField("device_description", "Device Name: " + SystemInfo.deviceName + " Device Model: " + SystemInfo.deviceModel);

        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    /// <summary>
    /// gsm and password are sent as given, as plain fields of data inside the token envelope.
    /// </summary>
    public JSONObject Login_FormField(string gsm, string password)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        data.AddField("gsm", gsm);
        data.AddField("password", password);

        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;

    }

    /// <summary>
    /// Nests gender as {id, caption} and cover as {original, mime_type, id, caption} inside data,
    /// and passes every value through unchanged.
    /// </summary>
    public JSONObject SignInParent_FormField(string caption, string gsm, string email, string genderID, string genderCaption, string original, string mime_type, string fileID, string fileCaption)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        data.AddField("caption", caption);
        data.AddField("gsm", gsm);
        data.AddField("email", email);
        JSONObject gender = new JSONObject();
        gender.AddField("id", genderID);
        gender.AddField("caption", genderCaption);
        data.AddField("gender", gender);
        JSONObject cover = new JSONObject();
        cover.AddField("original", original);
        cover.AddField("mime_type", mime_type);
        cover.AddField("id", fileID);
        cover.AddField("caption", fileCaption);
        data.AddField("cover", cover);

        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    public JSONObject SignInGSMConfirm_FormField(string id, string password)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        data.AddField("id", id);
        data.AddField("password", password);
        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;

    }

    public JSONObject GetParent_FormField(string id)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        data.AddField("id", id);

        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    /// <summary>
    /// Unlike SignInParent_FormField, gender here carries only its id, and cover carries only an
    /// id.
    /// </summary>
    public JSONObject UpdateParent_FormField(string password, string caption, string email, string genderID, string coverID)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        data.AddField("password", password);
        data.AddField("caption", caption);
        data.AddField("email", email);
        JSONObject gender = new JSONObject();
        gender.AddField("id", genderID);
        data.AddField("gender", gender);
        // cover is added only when coverID is non-empty, so an empty id leaves out the cover key
        // completely. A null coverID throws NullReferenceException on Equals.
        if (!coverID.Equals(string.Empty))
        {
            JSONObject cover = new JSONObject();
            cover.AddField("id", coverID);
            data.AddField("cover", cover);
        }

        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    /// <summary>
    /// Uses the same gender and cover shapes as SignInParent_FormField, adds relation_type as {id,
    /// caption}, and sends year as a number.
    /// </summary>
    public JSONObject AddChild_FormField(string caption, string genderID, string genderCaption, string relationID, string relationCaption, string original, string mime_type, string fileID, string fileCaption, int year, string password)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        data.AddField("caption", caption);
        data.AddField("year", year);
        JSONObject gender = new JSONObject();
        gender.AddField("id", genderID);
        gender.AddField("caption", genderCaption);
        data.AddField("gender", gender);
        JSONObject relation = new JSONObject();
        relation.AddField("id", relationID);
        relation.AddField("caption", relationCaption);
        data.AddField("relation_type", relation);
        JSONObject cover = new JSONObject();
        cover.AddField("original", original);
        cover.AddField("mime_type", mime_type);
        cover.AddField("id", fileID);
        cover.AddField("caption", fileCaption);
        data.AddField("cover", cover);

        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    public JSONObject GetChild_FormField(string id)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        data.AddField("id", id);

        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    /// <summary>
    /// year is received and sent as a string here, whereas AddChild_FormField sends it as an int.
    /// relation becomes the relation_type id only.
    /// </summary>
    public JSONObject UpdateChild_FormField(string id, string caption, string genderID, string relation, string coverID, string year)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        data.AddField("id", id);
        data.AddField("year", year);
        data.AddField("caption", caption);
        JSONObject gender = new JSONObject();
        gender.AddField("id", genderID);
        data.AddField("gender", gender);
        JSONObject item = new JSONObject();
        item.AddField("id", relation);
        data.AddField("relation_type", item);
        // Same rule as in UpdateParent_FormField: cover is added only for a non-empty coverID, and
        // a null coverID throws.
        if (!coverID.Equals(string.Empty))
        {
            JSONObject cover = new JSONObject();
            cover.AddField("id", coverID);
            data.AddField("cover", cover);
        }

        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    public JSONObject SendToken_FormField()
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();

        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    /// <summary>
    /// When online is true, the fields go into the usual envelope. When it is false, the bare data
    /// object is returned, without token or options.
    /// </summary>
    public JSONObject ToggleMode_FormField(string id, string password, string off_action_time, bool online)
    {
        JSONObject data = new JSONObject();
        data.AddField("id", id);
        data.AddField("password", password);
        data.AddField("off_action_time", off_action_time);
        if (online)
        {
            JSONObject req = new JSONObject();
            req.AddField("token", this.token);
            req.AddField("data", data);
            req.AddField("options", string.Empty);

            return req;
        }
        else
            return data;
    }

    public JSONObject UploadImage_FormField(string original, string base64)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        data.AddField("original", original);
        // Adds the PNG data-URI header in front, so base64 must be the raw encoded text; text that
        // already has the header would end up with it twice.
        data.AddField("base64", "data:image/png;base64,"+ base64);

        req.AddField("data", data);
        req.AddField("options", string.Empty);

        return req;
    }

    /// <summary>
    /// read is sent as the JSON boolean false inside data.
    /// </summary>
    public JSONObject GetNotificationList_FormField()
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject data = new JSONObject();
        data.AddField("read", false);

        req.AddField("data", data);
        req.AddField("options", string.Empty);

        return req;
    }

    /// <summary>
    /// start and finish are passed unchanged as strings inside data.date_range, and no date format
    /// is checked here.
    /// </summary>
    public JSONObject GetUserStatistics_FormField(string start, string finish)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);

        JSONObject date_range = new JSONObject();
        date_range.AddField("start", start);
        date_range.AddField("finish", finish);

        JSONObject data = new JSONObject();
        data.AddField("date_range", date_range);


        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }

    /// <summary>
    /// Uses the same date_range shape as GetUserStatistics_FormField, plus a child object that
    /// holds only the id.
    /// </summary>
    public JSONObject GetBookStatistics_FormField(string id, string start, string finish)
    {
        JSONObject req = new JSONObject();
        req.AddField("token", this.token);
        JSONObject child = new JSONObject();
        child.AddField("id", id);

        JSONObject date_range = new JSONObject();
        date_range.AddField("start", start);
        date_range.AddField("finish", finish);

        JSONObject data = new JSONObject();
        data.AddField("child", child);
        data.AddField("date_range", date_range);

        req.AddField("data", data);
        req.AddField("options", string.Empty);
        return req;
    }
}
