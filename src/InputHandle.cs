/*
 * An InputField that, when pressed, also asks the main camera's MenuController, if one is
 * attached, to raise the leaderboard panel; select and deselect just pass through to the base
 * class.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InputHandle : InputField 
{
    public bool firstClick = false;

    public override void OnSelect(BaseEventData eventData)
    {
        base.OnSelect(eventData);
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        base.OnPointerDown(eventData);
        if (Camera.main.GetComponent<MenuController>())
        {
            Camera.main.GetComponent<MenuController>().LeaderboardPanelUp();
        }
    }

    public override void OnDeselect(BaseEventData eventData)
    {
        base.OnDeselect(eventData);
    }

}
