using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Shows the level number on this object's Text; hidden while a word is traced or the score
/// shows.
/// </summary>
public class LevelNumbersGenerator : MonoBehaviour
{
    const float FADE_TIME = 0.3f;

    bool isShown = true;

    public void SetAwakeEvents(int levelNumber)
    {
        GetComponent<Text>().text = "Level " + levelNumber;
    }

    /// <summary>
    /// Called every FixedUpdate; fades the text only when the state changes.
    /// </summary>
    public void ChangeState(bool state)
    {
        if (state == isShown)
        {
            return;
        }
        isShown = state;
        Text levelText = GetComponent<Text>();
        levelText.DOKill();
        levelText.DOFade(state ? 1f : 0f, FADE_TIME);
    }
}
