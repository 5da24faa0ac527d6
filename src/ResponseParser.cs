/*
 * Pulls values out of JSONObject server responses: the success flag, an ErrorItem, an operation
 * id, a notification count, refresh commands with their option payloads, and two session checks.
 * Each method starts from a default and wraps its lookups in a try/catch that swallows any
 * exception and logs a message. When a lookup throws, the method returns that default.
 * parseOptionsCommands yields CommandList values that parseOptionsItems takes as its selector for
 * which options block to read. The class keeps no state, so one instance can serve any number of
 * calls.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResponseParser
{
    public ResponseParser() { }

    public bool parseOperationSuccess(JSONObject json)
    {
        bool success = false;
        try
        {
            // Returns false both for an explicit false and for any response where reading the
            // field throws.
            success = json.GetField("success").b;
        }
        catch
        {
            Debug.Log("parseOperationSuccess - Parser Error!");
        }

        return success;
    }

    public ErrorItem parseErrorItem(JSONObject json)
    {
        ErrorItem errorItem = null;
        try
        {
            JSONObject jsonError = json.GetField("error");
            // The ErrorItem is created only after id, code and message are all read, so a response
            // missing any one of them yields null rather than a partial item.
            int id = (int)jsonError.GetField("id").i;
            string code = jsonError.GetField("code").str;
            string message = jsonError.GetField("message").str;

            errorItem = new ErrorItem(id, code, message);
        }
        catch
        {
            Debug.Log("parseErrorItem - Parser Error!");
        }

        return errorItem;
    }

    public string parseOperationID(JSONObject json)
    {
        // The result stays "-1" when data or its id cannot be read.
        string operationID = "-1";
        try
        {
            JSONObject jsonData = json.GetField("data");
            operationID = jsonData.GetField("id").str;
        }
        catch
        {
            Debug.Log("parseOperationID - Parser Error!");
        }

        return operationID;
    }

    public int parseNotificationCount(JSONObject json)
    {
        int count = 0;
        try
        {
            JSONObject jsonData = json.GetField("data");
            // The count is the integer value of "data" itself, not of a nested field; a failed
            // read gives 0.
            count = (int)jsonData.i;
        }
        catch
        {
            Debug.Log("parseNotificationCount - Parser Error!");
        }

        return count;
    }

    public List<CommandListItem.CommandList> parseOptionsCommands(JSONObject json)
    {
        // The list starts empty, so a readable response with no recognised commands returns an
        // empty list. A null result means an exception was caught.
        List<CommandListItem.CommandList> commandList = new List<CommandListItem.CommandList>();

        try
        {
            JSONObject jsonOptions = json.GetField("options");

            foreach (JSONObject command in jsonOptions.GetField("commands").list)
            {
                // Matches the exact, case-sensitive enum name via ToString. Strings matching no
                // case are skipped, duplicates are added again, and a null command string throws,
                // which discards the whole list.
                if (command.str.Equals(CommandListItem.CommandList.API_REFRESHED.ToString()))
                {
                    commandList.Add(CommandListItem.CommandList.API_REFRESHED);
                }
                else if (command.str.Equals(CommandListItem.CommandList.USER_REFRESHED.ToString()))
                {
                    commandList.Add(CommandListItem.CommandList.USER_REFRESHED);
                }
                else if (command.str.Equals(CommandListItem.CommandList.CHANNEL_REFRESHED.ToString()))
                {
                    commandList.Add(CommandListItem.CommandList.CHANNEL_REFRESHED);
                }
            }
        }
        catch
        {
            Debug.Log("parseOperationID - Parser Error!");
            commandList = null;
        }

        return commandList;
    }

    public object parseOptionsItems(JSONObject json, CommandListItem.CommandList type)
    {
        // Returns null for a type outside the three handled cases, or when any lookup throws. The
        // caller must cast the result to the item class that matches the type it passed.
        object item = null;
        try
        {
            JSONObject jsonOptions = json.GetField("options");

            if (type == CommandListItem.CommandList.API_REFRESHED)
            {
                JSONObject jsonApi = jsonOptions.GetField("api");
                CommandApiItem apiItem = new CommandApiItem();
                apiItem.Id = jsonApi.GetField("id").str;
                apiItem.Token = jsonApi.GetField("token").str;
                apiItem.Tag = jsonApi.GetField("tag").str;

                item = apiItem;
            }
            else if (type == CommandListItem.CommandList.USER_REFRESHED)
            {
                JSONObject jsonUser = jsonOptions.GetField("user");
                CommandUserItem userItem = new CommandUserItem();
                userItem.Id = jsonUser.GetField("id").str;
                userItem.Caption = jsonUser.GetField("caption").str;

                // A JSON null cover gives an empty string. Otherwise every backslash is removed,
                // so an escaped value such as "a\/b" becomes "a/b".
                if (!jsonUser.GetField("cover_url").IsNull)
                {
                    userItem.Cover = jsonUser.GetField("cover_url").str.Replace("\\", string.Empty);
                }
                else
                {
                    userItem.Cover = string.Empty;
                }

                item = userItem;
            }
            else if (type == CommandListItem.CommandList.CHANNEL_REFRESHED)
            {
                JSONObject jsonChannel = jsonOptions.GetField("channel");
                CommandChannelItem channelItem = new CommandChannelItem();
                channelItem.Id = jsonChannel.GetField("id").str;
                channelItem.Tag = jsonChannel.GetField("tag").str;

                item = channelItem;
            }
        }
        catch
        {
            Debug.Log("parseOperationID - Parser Error!");
        }

        return item;
    }

    public bool parseSessionLiveController(JSONObject json)
    {
        bool status = false;

        try
        {
            JSONObject jsonOptions = json.GetField("options");
            // Reports true only when options.api.id is present. A missing "options" or "api" makes
            // the call throw, and the method returns false.
            if (jsonOptions.GetField("api").GetField("id") != null)
            {
                status = true;
            }
        }
        catch
        {
            Debug.Log("parseOperationID - Parser Error!");
        }

        return status;
    }

    public int parseSessionUserController(JSONObject json, string id)
    {
        // Result codes: 0 means no user id was found or a read threw, 1 means the response's user
        // id equals the given id, and 2 means it differs. A null id argument throws inside the try
        // and gives 0.
        int status = 0;

        try
        {
            JSONObject jsonOptions = json.GetField("options");
            if (jsonOptions.GetField("user").GetField("id") != null)
            {
                if (id.Equals(jsonOptions.GetField("user").GetField("id").str))
                {
                    status = 1;
                }
                else
                    status = 2;
            }
        }
        catch
        {
            Debug.Log("parseOperationID - Parser Error!");
        }

        return status;
    }
}
