/*
 * Runs the scene from the console. An optional first argument seeds Random so that a run can be
 * repeated. After every input line, it prints both heroes' places and UI text, then counts of the
 * active slimes, jars, coins, hearts and arrows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

// Plays the engine's host part: builds the scene, generates the map in the first frame, then plays
// the frames that each input line asks for and prints what the scripts did.
if (args.Length > 0)
    UnityEngine.Random.InitState(int.Parse(args[0]));
var scene = DungeonScene.Build();
// The first frame calls Start on every enabled behaviour, the map generator included, so the room
// count and starting positions printed next are already set.
Engine.Frame(1f / 60);
Console.WriteLine($"rooms: {scene.Map.roomMap.Count}");
Console.WriteLine($"hero 1 starts in the room at {At(scene.Hero1)}, hero 2 in the room at {At(scene.Hero2)}");
Console.WriteLine($"slimes: {Count<Slime>()}, jars: {Count<Jar>()}");

string line;
// Stops once any script has called SceneManager.LoadScene, or when input ends.
while (SceneManager.loadedScene == null && (line = Console.ReadLine()) != null)
{
    // FRAMES [KEY ...] [Mouse0] [X,Y]
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    // Centre of the 800×600 screen; this maps onto the active camera's position, so a line with no
    // X,Y aims at the camera's centre.
    var mouse = new Vector3(Screen.width / 2, Screen.height / 2, 0);
    var keys = new List<KeyCode>();
    int frames = 0;
    // For example, "30 D W" plays 30 frames holding D and W, and "5 Mouse0 500,300" holds the left
    // button with the mouse 100 pixels right of centre. A first word that is not a number, or any
    // other word that is neither X,Y nor an exact KeyCode name, rejects the whole line.
    bool readable = words.Length > 0 && int.TryParse(words[0], out frames);
    foreach (var word in words.Skip(1))
    {
        var xy = word.Split(',');
        if (xy.Length == 2 && float.TryParse(xy[0], out float x) && float.TryParse(xy[1], out float y))
            mouse = new Vector3(x, y, 0);
        else if (Enum.GetNames<KeyCode>().Contains(word))
            keys.Add(Enum.Parse<KeyCode>(word));
        else
            readable = false;
    }
    if (!readable)
    {
        Console.WriteLine($"cannot read '{line}': give FRAMES [KEY ...] [Mouse0] [X,Y]");
        continue;
    }
    // Hold replaces the whole held set, so any key left off this line counts as released.
    Input.Hold(keys.ToArray());
    Input.mousePosition = mouse;
    // Also stops partway through a line if a scene load was requested during these frames.
    for (; frames > 0 && SceneManager.loadedScene == null; frames--)
        Engine.Frame(1f / 60);

    foreach (var hero in new[] { scene.Hero1, scene.Hero2 })
        Console.WriteLine($"{hero.gameObject.name}: {(hero.Active ? "active" : "inactive")} at {At(hero)}, stamina {hero.staminaText.text}, health {hero.healthText.text}, money {hero.moneyText.text}");
    Console.WriteLine($"slimes: {Count<Slime>()}, jars: {Count<Jar>()}, coins: {Count<CoinPickup>()}, hearts: {Count<HeartPickup>()}, arrows: {Count<Arrow>()}");
    if (SceneManager.loadedScene != null)
        Console.WriteLine($"scene loaded: {SceneManager.loadedScene}");
}

static string At(Component c) => $"({c.transform.position.x:0.##}, {c.transform.position.y:0.##})";
// Counts only components on active objects, so the inactive prefab templates never add to the
// totals.
static int Count<T>() where T : Component => UnityEngine.Object.FindObjectsOfType<T>().Length;
