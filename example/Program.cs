// The host's part on the stand-in: builds the menu (0) and the run (1) from the project's classes, plays
// the lines of standard input ("click", or "SECONDS [KEY...]") and prints what the screen shows after each.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

// Invariant culture makes float.Parse read "0.5" with a dot, and makes the printed numbers use a
// dot, on any system locale.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
Scenes.Register();
SceneManager.LoadScene(0);
// LoadScene only records scene 0 as pending; this step clears the scene, runs the registered
// builder and starts its behaviours, so the first screen printed is the menu.
Engine.Step();
Console.WriteLine(Scenes.Screen());
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words[0] == "click")
    {
        // The step after Load is needed because a requested scene load takes effect only inside
        // Engine.Step.
        Object.FindObjectOfType<LoadScene>().Load();
        Engine.Step();
    }
    else
    {
        // Any other line is a duration in seconds followed by KeyCode names, which Enum.Parse
        // matches case-sensitively; "0.5 LeftArrow A" holds both keys for 25 fixed steps.
        Scenes.Hold(float.Parse(words[0]), words.Skip(1).Select(Enum.Parse<KeyCode>).ToArray());
    }
    Console.WriteLine(Scenes.Screen());
}

public static class Scenes
{
    public static void Register()
    {
        // The menu is one object with a LoadScene; Screen tells it apart from the run by there
        // being no object named Player.
        Engine.scenes[0] = () => new GameObject("Button").AddComponent<LoadScene>();
        Engine.scenes[1] = Run;
    }

    /// <summary>Holds the keys, and no others, for that many seconds of fixed steps.</summary>
    public static void Hold(float seconds, params KeyCode[] keys)
    {
        Engine.keys.UnionWith(keys);
        // 0.1 / 0.02 gives 5 steps; rounding keeps a float quotient just under a whole number from
        // losing a step, as a plain cast would.
        for (int i = (int)Math.Round(seconds / Time.fixedDeltaTime); i > 0; i--)
        {
            Engine.Step();
        }
        Engine.keys.Clear();
    }

    public static string Screen()
    {
        var player = GameObject.Find("Player");
        if (player == null)
        {
            return "menu: a button that starts the run";
        }
        var p = player.transform.position;
        var text = Object.FindObjectOfType<Canvas>().GetComponentInChildren<Text>();
        // Lists the obstacles from just ahead of the player to 40 units further on z, as name@x,z.
        var ahead = Object.FindObjectsOfType(typeof(Obstacle)).Select(o => ((Obstacle)o).transform)
            .Where(h => h.position.z > p.z && h.position.z - p.z <= 40).Select(h => $"{h.gameObject.name}@{h.position.x:0},{h.position.z:0}");
        return $"t={Time.time:0.00} player {p.x:0.0},{p.y:0.0},{p.z:0.0} | {text.text.Replace('\n', ' ')} "
            + $"({(text.color == Color.red ? "red" : "white")}) | ahead: {string.Join(" ", ahead)}";
    }

    private static void Run()
    {
        var canvas = new GameObject("Canvas");
        canvas.AddComponent<Canvas>();
        canvas.AddComponent<ScoreManager>();
        new GameObject("Text").AddComponent<Text>().transform.SetParent(canvas.transform);
        new GameObject("Music").AddComponent<AudioSource>().Play();

        var player = new GameObject("Player");
        player.transform.position = new Vector3(0, 1, 0);
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>();
        player.AddComponent<AudioSource>();
        player.AddComponent<AudioSource>();
        var movement = player.AddComponent<PlayerMovement>();
        movement.speed = 10f;
        movement.acceleration = 0.5f;
        var view = new GameObject("Camera");
        view.AddComponent<Camera>();
        // Placed before parenting: SetParent keeps the world position, so with the player at
        // (0,1,0) the camera's local offset becomes (0,3,-6) and it then moves with the player.
        view.transform.position = new Vector3(0, 4, -6);
        view.transform.SetParent(player.transform);

        var set = Engine.Prefab("TrackSet");
        Part("LeftTrack", set, -3, 20);
        Part("MidTrack", set, 0, 20);
        Part("RightTrack", set, 3, 20);
        set.AddComponent<BoxCollider>().size = new Vector3(12, 4, 33);
        var controller = set.AddComponent<GameController>();
        controller.hazards = new[] { Hazard<GameOver>("Barrier"), Hazard<Collectable>("Coin"), Hazard<Deductable>("Cone") };
        controller.arrow = Engine.Prefab("Arrow");
        controller.env = new[] { Engine.Prefab("LeftSign"), Engine.Prefab("RightSign") };
        // Instantiate remaps references inside the copied set, so in the copy envPost and trackSet
        // point at the copy's own parts, while player and the hazard, arrow and sign prefabs stay
        // as they are.
        controller.envPost = new[] { Part("LeftEnv", set, -6, 10), Part("RightEnv", set, 6, 10) };
        var generator = set.AddComponent<TrackGenerator>();
        generator.trackSet = set;
        generator.player = player;
        // Only this copy enters the scene and gets Awake; the set built above stays out of the
        // scene.
        Object.Instantiate(set, new Vector3(0, 0, 0), Quaternion.identity);
    }

    private static GameObject Part(string name, GameObject set, float x, float z)
    {
        var part = Engine.Prefab(name);
        part.transform.position = new Vector3(x, 0, z);
        part.transform.SetParent(set.transform);
        return part;
    }

    private static GameObject Hazard<T>(string name) where T : Component, new()
    {
        var hazard = Engine.Prefab(name);
        hazard.AddComponent<T>();
        hazard.AddComponent<Obstacle>();
        // Each hazard gets its own clip object, so a playing sound can be matched to the hazard it
        // came from.
        hazard.AddComponent<AudioSource>().clip = new AudioClip();
        hazard.AddComponent<BoxCollider>();
        return hazard;
    }
}
