/*
 * Pairs a StatisticsItem with a UI Image by reference, so changes to either object show through
 * Item and Image. The empty constructor leaves both references null.
 */
using UnityEngine;
using UnityEngine.UI;

public class LazylistItem
{
    StatisticsItem item;
    Image image;

    //
    // Constructors
    //

    public LazylistItem() { }
    public LazylistItem(StatisticsItem item, Image image)
    {
        this.item = item;
        this.image = image;
    }

    //
    // Getters and Setter
    //

    public StatisticsItem Item
    {
        get { return item; }
        set { item = value; }
    }

    public Image Image
    {
        get { return image; }
        set { image = value; }
    }
}
