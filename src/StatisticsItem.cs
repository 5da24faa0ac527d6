/*
 * Identifies one entity by id, caption and cover URL strings. It serves as the book in
 * ChildBookStatisticsItem, the child in ChildGeneralStatisticsItem and the item in LazylistItem,
 * and its accessors store values unchanged.
 */
using UnityEngine;

public class StatisticsItem
{
    string id;
    string caption;
    string coverURL;

    //
    // Constructors
    //

    public StatisticsItem() { }
    public StatisticsItem(string id, string caption, string coverURL)
    {
        this.id = id;
        this.caption = caption;
        this.coverURL = coverURL;
    }

    //
    // Getters and Setter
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

    public string CoverURL
    {
        get { return coverURL; }
        set { coverURL = value; }
    }
}
