using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Reading and touching the "Level2" scene that example/Scenes.cs builds: its input manager, grids
/// and tiles (named "charIndex-wordIndex"), and a finger tracing them.
/// </summary>
public static class LevelScene
{
    /// <summary>Frames until the layers are revealed and the current grid has stopped sliding.</summary>
    public static void WaitReady()
    {
        Xunit.Assert.True(Host.RunUntil(() => Input.touchFlag && !Input.isSliding && !Input.groupController.isSliding, 15f));
    }

    public static InputManager Input { get { return Camera.main.GetComponent<InputManager>(); } }

    /// <summary>The grid (GroupController) of a layer, 0-based.</summary>
    public static GroupController Grid(int layer)
    {
        return Input.groups[layer].transform.GetChild(0).GetComponent<GroupController>();
    }

    /// <summary>The tile of a layer showing the character at charIndex (tiles are named "charIndex-wordIndex").</summary>
    public static GameObject Tile(int layer, int charIndex)
    {
        foreach (Transform t in Grid(layer).transform)
            if (t.name.Split('-')[0] == charIndex.ToString()) return t.gameObject;
        return null;
    }

    /// <summary>A finger entering a tile: its letter's EventTrigger PointerEnter, as the event system calls it.</summary>
    public static void Touch(GameObject tile)
    {
        foreach (var entry in tile.transform.GetChild(0).GetComponent<EventTrigger>().triggers)
            if (entry.eventID == EventTriggerType.PointerEnter) entry.callback.Invoke(new PointerEventData());
    }

    /// <summary>A drag over the tiles of these characters, released at the end.</summary>
    public static void Trace(int layer, params int[] charIndexes)
    {
        Host.MouseButtonDown();
        Host.Step();
        foreach (int i in charIndexes) Touch(Tile(layer, i));
        Host.MouseButtonUp();
        Host.Step();
    }
}
