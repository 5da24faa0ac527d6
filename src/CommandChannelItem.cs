/// <summary>
/// Holds an id string and a tag string, set through the constructor or the properties; the
/// parameterless constructor leaves both null.
/// </summary>
public class CommandChannelItem
{
    private string id;
    private string tag;

    public CommandChannelItem() { }
    public CommandChannelItem(string id, string tag)
    {
        this.id = id;
        this.tag = tag;
    }

    public string Id { get => id; set => id = value; }
    public string Tag { get => tag; set => tag = value; }
}
