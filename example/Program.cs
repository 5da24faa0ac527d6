// Does the host's (engine's) part: starts the backend stand-in, loads the Splash scene and runs the
// engine's frames until the game's own scripts reach the menu and hold a session token, then prints
// what they produced. Nothing here decides a result.
using Server;
using UnityEngine;

string dataPath = Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "data"));
using var server = BackendServer.Start();
Environment.SetEnvironmentVariable("GAME_SERVER", server.Origin);
Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
Console.WriteLine("backend stand-in: " + server.Origin + ", data: " + dataPath);
Console.WriteLine("--- lines the scripts logged ---");

Scenes.Register();
Application.LoadLevel("Splash");
Host.Step();
bool menu = Host.RunUntil(() => Application.loadedLevelName == "Menu", 20f);
var session = GameObject.Find("UserObject")?.GetComponent<SessionController>();
bool token = menu && session != null && Host.RunUntil(() => session.generateToken, 20f);

Console.WriteLine("--- result ---");
Console.WriteLine("scene: " + Application.loadedLevelName + " at " + Time.time.ToString("0.00") + " s");
var games = LevelServiceEvents.instance ? LevelServiceEvents.instance.allWordGames.wordGames : new List<WordGame>();
Console.WriteLine("levels: " + games.Count + " (LevelCount " + PlayerPrefs.GetInt("LevelCount") + ")");
if (games.Count > 0 && games[0].wordObjects.Count > 0)
{
    Console.WriteLine("first level: " + games[0].wordObjects[0].Category);
    foreach (WordObject set in games[0].wordObjects) Console.WriteLine("  words: " + string.Join(", ", set.WordList));
}
Console.WriteLine("token: " + (token ? session.GetComponent<UserObject>().token : "(none)"));
if (!menu) Console.WriteLine("the menu never came");
else if (!token) Console.WriteLine("the token never came");
return menu && token ? 0 : 1;
