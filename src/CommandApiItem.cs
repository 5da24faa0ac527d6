/// <summary>
/// Holds three strings, id, token and tag, set through the constructor or the matching properties;
/// nothing is checked, and the parameterless constructor leaves all three null.
/// </summary>
public class CommandApiItem
{
    private string id;
    private string token;
    private string tag;

    public CommandApiItem() { }
    public CommandApiItem(string id, string token, string tag)
    {
        this.id = id;
        this.token = token;
        this.tag = tag;
    }

    public string Id { get => id; set => id = value; }
    public string Token { get => token; set => token = value; }
    public string Tag { get => tag; set => tag = value; }
}
