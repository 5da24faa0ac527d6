/// <summary>
/// Wraps a single public enum field naming what was refreshed; a new instance starts at NONE, the
/// enum's zero value.
/// </summary>
public class CommandListItem
{
    public enum CommandList
    {
        NONE,
        API_REFRESHED,
        SITE_REFRESHED,
        CHANNEL_REFRESHED,
        DEVICE_REFRESHED,
        USER_REFRESHED,
        SYS_REFRESHED,
    };
    public CommandList command;
}
