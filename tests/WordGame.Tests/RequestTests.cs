/*
 * Checks the JSON bodies CreateFormField builds from a token and the values ResponseParser reads
 * out of server replies, including the defaults it returns when a part is absent. Most body checks
 * compare the whole serialized string, so key order and the empty "options" entry are part of what
 * is tested. The enroll checks depend on the device id PlayerPrefs holds under "PlayerUUID", which
 * the first enroll call writes and the second reuses.
 */
using UnityEngine;
using Xunit;

/// <summary>J30: the bodies CreateFormField builds and what ResponseParser reads from answers.</summary>
public class RequestTests : GameTest
{
    [Fact]
    public void J30_RequestsAndReplies()
    {
        var form = new CreateFormField("tok");
        // The entry "t*15" is split at the asterisk into off_time "t" and the number 15, and the
        // result is wrapped in a one-element data array.
        Assert.Equal("{\"token\":\"tok\",\"data\":[{\"off_time\":\"t\",\"score\":15}],\"options\":\"\"}",
            form.SetUserDailyScore(new List<string> { "t*15" }).ToString());
        Assert.Equal("{\"token\":\"tok\",\"data\":{\"score\":120},\"options\":\"\"}", form.SetUserScore(120).ToString());

        // No stored device id after more than 36 minutes of play: one is still made.
        Host.Step(2200f);
        var enroll = form.Enroll_FormField("api", "secret");
        string uuid = PlayerPrefs.GetString("PlayerUUID");
        // The device_number in the body is the id now stored in PlayerPrefs, so enrolling also
        // writes that key when it is absent.
        Assert.Equal(uuid, enroll.GetField("data").GetField("device_number").str);
        // A second enroll reuses the stored id instead of making a new one.
        Assert.Equal(uuid, form.Enroll_FormField("api", "secret").GetField("data").GetField("device_number").str);
        // Unlike the score bodies, the enroll body carries no token field.
        Assert.Null(enroll.GetField("token"));

        var parser = new ResponseParser();
        // One reply holds failure, data, error and options together, so every parser method below
        // reads from the same object.
        var reply = new JSONObject("{\"success\":false,\"data\":{\"id\":\"42\"},\"error\":{\"id\":7,\"code\":\"E\",\"message\":\"m\"},"
            + "\"options\":{\"commands\":[\"USER_REFRESHED\",\"other\",\"CHANNEL_REFRESHED\"],\"api\":{\"id\":\"a\",\"token\":\"t\",\"tag\":\"g\"},"
            + "\"user\":{\"id\":\"u1\",\"caption\":\"Ayşe\",\"cover_url\":null},\"channel\":{\"id\":\"c\",\"tag\":\"PARENT\"}}}");
        Assert.False(parser.parseOperationSuccess(reply));
        var error = parser.parseErrorItem(reply);
        Assert.Equal(7, error.Id);
        Assert.Equal("E", error.Code);
        Assert.Equal("42", parser.parseOperationID(reply));
        // Only names that match the CommandList enum are returned, in reply order, so "other" is
        // dropped.
        Assert.Equal(new[] { CommandListItem.CommandList.USER_REFRESHED, CommandListItem.CommandList.CHANNEL_REFRESHED }, parser.parseOptionsCommands(reply));
        var user = (CommandUserItem)parser.parseOptionsItems(reply, CommandListItem.CommandList.USER_REFRESHED);
        // A null cover_url reads as an empty string, not null.
        Assert.Equal(("u1", "Ayşe", ""), (user.Id, user.Caption, user.Cover));
        Assert.Equal("PARENT", ((CommandChannelItem)parser.parseOptionsItems(reply, CommandListItem.CommandList.CHANNEL_REFRESHED)).Tag);
        Assert.True(parser.parseSessionLiveController(reply));
        // The result depends on whether the options user id matches the one passed: "u1" matches
        // and gives 1, "u2" does not and gives 2; with no user at all the result is 0.
        Assert.Equal(1, parser.parseSessionUserController(reply, "u1"));
        Assert.Equal(2, parser.parseSessionUserController(reply, "u2"));
        Assert.Equal(5, parser.parseNotificationCount(new JSONObject("{\"data\":5}")));
    }

    [Fact]
    public void J30_OptionalPartsOfBodies()
    {
        var form = new CreateFormField("tok");
        // With the last argument false the body has only id, password and off_action_time; passing
        // true adds the token.
        Assert.Equal("{\"id\":\"1\",\"password\":\"p\",\"off_action_time\":\"x\"}", form.ToggleMode_FormField("1", "p", "x", false).ToString());
        Assert.Equal("tok", form.ToggleMode_FormField("1", "p", "x", true).GetField("token").str);
        // For the name "a.png" the raw base64 text gets a PNG data-URI prefix.
        Assert.Equal("data:image/png;base64,QUJD", form.UploadImage_FormField("a.png", "QUJD").GetField("data").GetField("base64").str);
        // An empty cover id leaves out the cover key altogether; a non-empty one is nested as
        // cover.id.
        Assert.False(form.UpdateParent_FormField("p", "c", "e", "1", string.Empty).GetField("data").HasField("cover"));
        Assert.Equal("9", form.UpdateParent_FormField("p", "c", "e", "1", "9").GetField("data").GetField("cover").GetField("id").str);
    }

    [Fact]
    public void J30_MissingPartsReadAsDefaults()
    {
        var parser = new ResponseParser();
        var empty = new JSONObject("{}");
        // A reply with no fields gives false, null, "-1", null, null, false and 0 for the parser
        // methods in turn.
        Assert.False(parser.parseOperationSuccess(empty));
        Assert.Null(parser.parseErrorItem(empty));
        Assert.Equal("-1", parser.parseOperationID(empty));
        Assert.Null(parser.parseOptionsCommands(empty));
        Assert.Null(parser.parseOptionsItems(empty, CommandListItem.CommandList.API_REFRESHED));
        Assert.False(parser.parseSessionLiveController(empty));
        Assert.Equal(0, parser.parseSessionUserController(empty, "u1"));
    }

    [Fact]
    public void J30_ApiItemCoverUrlAndPurchaseLabels()
    {
        var parser = new ResponseParser();
        // The cover_url holds JSON-escaped slashes, which the parser reads back as a plain URL.
        var reply = new JSONObject(@"{""options"":{""api"":{""id"":""a"",""token"":""t"",""tag"":""g""},""user"":{""id"":""u"",""caption"":""c"",""cover_url"":""http:\\/\\/x\\/p.png""}}}");
        var api = (CommandApiItem)parser.parseOptionsItems(reply, CommandListItem.CommandList.API_REFRESHED);
        Assert.Equal(("a", "t", "g"), (api.Id, api.Token, api.Tag));
        Assert.Equal("http://x/p.png", ((CommandUserItem)parser.parseOptionsItems(reply, CommandListItem.CommandList.USER_REFRESHED)).Cover);

        var form = new CreateFormField("tok");
        // For type 2, label_ids maps one fixed id to that same id.
        Assert.Equal("0f19ef1a-2481-4944-9413-c5406daa521e", form.BuyActivity(2).GetField("data").GetField("label_ids").GetField("0f19ef1a-2481-4944-9413-c5406daa521e").str);
        // For type 8 the label_ids object is still present, holding one entry whose key and value
        // are both empty.
        Assert.Equal("{\"\":\"\"}", form.BuyActivity(8).GetField("data").GetField("label_ids").ToString());
    }
}
