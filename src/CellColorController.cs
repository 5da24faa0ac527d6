/*
 * Gives a cell two colour states, active and passive, and tweens its sprite, its text and an
 * optional honey overlay between them with DOTween. Start reads the active colours from the child
 * objects as they are set in the scene and derives the passive ones from them, so Activate relies
 * on Start having run first.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CellColorController : MonoBehaviour
{
    public SpriteRenderer cellSprite;
    public Text cellText;
    public SpriteRenderer honeySprite;
    public Color spriteMainColor;
    public Color textMainColor;
    public Color honeyMainColor;
    public Color spriteMainPassiveColor;
    public Color textMainPassiveColor;
    public Color honeyPassiveColor;


    // Use this for initialization
    void Start ()
    {
        cellSprite = transform.Find("CellSprite").GetComponent<SpriteRenderer>();
        cellText = transform.Find("Text").GetComponent<Text>();

        // The honey child is optional, and every later use of honeySprite checks for it.
        if (transform.Find("Honey"))
        {
            honeySprite = transform.Find("Honey").GetComponent<SpriteRenderer>();
        }

        cellText = transform.Find("Text").GetComponent<Text>();

        spriteMainColor = cellSprite.color;
        // The text alpha is forced to 1, so the stored active text colour is fully opaque whatever
        // the scene set.
        textMainColor = new Color(cellText.color.r, cellText.color.g, cellText.color.b, 1f);

        if (honeySprite)
        {
            honeyMainColor = honeySprite.color;
        }

        float darkRatioPlain = 0.11764706f;

        ColorUtility.TryParseHtmlString("#BC8953FF", out spriteMainPassiveColor);

        // Each RGB channel is darkened by the same fixed amount; for example, a channel of 0.5
        // becomes about 0.382.
        textMainPassiveColor = new Color(textMainColor.r - darkRatioPlain, textMainColor.g - darkRatioPlain, textMainColor.b - darkRatioPlain, 1f);

        if (honeySprite)
        {
            honeyPassiveColor = spriteMainPassiveColor;
        }


    }
	
    /// <summary>
    /// Every tween lasts one second. With honey, the text goes to 0.2 alpha in both states. Without
    /// honey, the text goes to full alpha when active and 0.5 when passive.
    /// </summary>
    public void Activate(bool status)
    {
        if (status)
        {
            cellSprite.DOColor(spriteMainColor, 1f);
            if(honeySprite)
            {
                honeySprite.DOColor(honeyMainColor, 1f);
                Color honeyTextColor = new Color(textMainColor.r, textMainColor.g, textMainColor.b, .20f);
                cellText.DOColor(honeyTextColor, 1f);
            }
            else
            {
                Color activeTextColor = new Color(textMainColor.r, textMainColor.g, textMainColor.b, 1f);
                cellText.DOColor(activeTextColor, 1f);
            }

        }
        else
        {
            cellSprite.DOColor(spriteMainPassiveColor, 1f);
            if (honeySprite)
            {
                honeySprite.DOColor(honeyPassiveColor, 1f);
                Color honeyTextColor = new Color(textMainPassiveColor.r, textMainPassiveColor.g, textMainPassiveColor.b, .20f);
                cellText.DOColor(honeyTextColor, 1f);
            }
            else
            {
                Color passiveTextColor = new Color(textMainPassiveColor.r, textMainPassiveColor.g, textMainPassiveColor.b, .50f);
                cellText.DOColor(passiveTextColor, 1f);
            }
        }
    }
}
