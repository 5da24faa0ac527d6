/*
 * Carries one server error as an integer id plus code and message strings.
 * ResponseParser.parseErrorItem builds it from the response's "error" object only when all three
 * fields can be read.
 */
using UnityEngine;

public class ErrorItem
{
    int id;
    string code;
    string message;

    //
    // Constructors
    //

    public ErrorItem() { }
    public ErrorItem(int id, string code, string message)
    {
        this.id = id;
        this.code = code;
        this.message = message;
    }

    //
    // Getters and Setters
    //

    public int Id
    {
        get { return id; }
        set { id = value; }
    }

    public string Code
    {
        get { return code; }
        set { code = value; }
    }

    public string Message
    {
        get { return message; }
        set { message = value; }
    }
}
