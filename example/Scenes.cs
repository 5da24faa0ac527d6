// Does the host's (engine's) part: scene files are engine assets, so this builds the objects the
// Splash and Menu scenes hold, with the names and inspector values the scripts look for.
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
    /// <summary>Builds a scene's objects when the engine loads it, as the scene file would.</summary>
    public static void Register()
    {
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "Splash") BuildSplash();
            else if (scene.name == "Menu") BuildMenu();
        };
    }

    /// <summary>
    /// Level data, session and server objects. The engine wakes a scene's objects once all exist, so
    /// they are built inactive, given their inspector values, then activated. UserObject and
    /// ServerOperations live under the persistent UserObjectParent, LevelServiceEvents is persistent
    /// itself: the menu and levels find them after the load.
    /// </summary>
    public static void BuildSplash()
    {
        var levels = Inactive("LevelServiceEvents");
        var levelService = levels.AddComponent<LevelServiceEvents>();
        levelService.isPersistant = true;
        levelService.sendLevelStatUri = "level/stats";

        var service = Inactive("ServiceEvents");
        service.AddComponent<DataController>().getAllWordsUri = "levels";
        service.AddComponent<PuzzleLevelParser>();

        var parent = Inactive("UserObjectParent");
        parent.AddComponent<UserObjectParent>().isPersistant = true;
        var operations = Child("ServerOperations", parent).AddComponent<EnrollOperations>();
        operations.enrollURL = "enroll";
        operations.checkSessionURL = "session/check";
        operations.getCustomURL = "user/custom";
        var user = Child("UserObject", parent);
        user.AddComponent<UserObject>();
        var constants = user.AddComponent<SessionConstants>();
        constants.android_key = BackendServer.ApiId;
        constants.android_secret = BackendServer.Secret;
        user.AddComponent<SessionController>();

        levels.SetActive(true);
        service.SetActive(true);
        parent.SetActive(true);
    }

    /// <summary>The menu's intro listener with its wait panel (shown) and error panel (hidden, two texts).</summary>
    public static UserEnrollListenerMain BuildMenu()
    {
        var go = Inactive("UserEnrollListener");
        var error = Child("ErrorPanel", go);
        Child("Title", error);
        Child("Message", error);
        error.SetActive(false);
        var listener = go.AddComponent<UserEnrollListenerMain>();
        listener.WaitPanel = Child("WaitPanel", go);
        listener.ErrorPanel = error;
        go.SetActive(true);
        return listener;
    }

    static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    static GameObject Child(string name, GameObject parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        return go;
    }
}
