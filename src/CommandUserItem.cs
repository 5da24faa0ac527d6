/// <summary>
/// Holds id, caption and cover strings, set through the constructor or the properties without any
/// checks; the parameterless constructor leaves all three null.
/// </summary>
public class CommandUserItem
{
    private string id;
    private string caption;
    private string cover;

    public CommandUserItem() { }
    public CommandUserItem(string id, string caption, string cover)
    {
        this.id = id;
        this.caption = caption;
        this.cover = cover;
    }

    public string Id { get => id; set => id = value; }
    public string Caption { get => caption; set => caption = value; }
    public string Cover { get => cover; set => cover = value; }
}
