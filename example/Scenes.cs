// The scenes and prefabs that the scripts look up, as blank placeholders: names, components and the
// references set in the inspector, no art.
using TMPro;
using Unity.Netcode;
using Unity.Netcode.Transports.UTP;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

/// <summary>
/// Builds the objects the scripts look up: three prefabs in static fields and three scene builders,
/// which Register files under their names in Engine.scenes. A prefab is made with the builder
/// constructor, so it stays out of the scenes, and its lambda runs on each fresh copy that
/// Instantiate makes, adding children under that copy. A scene builder runs when Engine loads that
/// name on a frame, after the roots that are not kept are removed. Go makes each object as a root
/// or under a parent, active or not.
/// </summary>
public static class Scenes
{
    public static readonly GameObject FuelBar = new GameObject("Fuel Bar", g => g.AddComponent<fuel_bar>());

    public static readonly GameObject Player = new GameObject("Player", g =>
    {
        g.AddComponent<NetworkObject>();
        g.AddComponent<Rigidbody2D>();
        g.AddComponent<RocketStats>();
        var movement = g.AddComponent<RocketMovement>();
        movement.MainBurner = Go("Main Burner", g).AddComponent<ParticleSystem>();
        movement.LeftBurner = Go("Left Burner", g).AddComponent<ParticleSystem>();
        movement.RightBurner = Go("Right Burner", g).AddComponent<ParticleSystem>();
        // This is the Fuel Bar prefab object itself, not a copy, and it is in no scene.
        movement.fuelBar = FuelBar;
        var rocket = Go("Rocket", g);
        rocket.AddComponent<TextMeshProUGUI>();
        rocket.AddComponent<rocket_HP>().feet = new[] { Foot("feet", rocket), Foot("feet (1)", rocket) };
    });

    public static readonly GameObject Map = new GameObject("Map", g =>
    {
        g.tag = "Ground";
        g.AddComponent<NetworkObject>();
        g.AddComponent<Collider2D>();
        var shape = g.AddComponent<SpriteShapeController>();
        // Makes five flat points at x -12, -6, 0, 6 and 12, all at y 0, in rising x. The stub
        // raycast needs rising x to find the segment under a point.
        for (int i = 0; i < 5; i++) shape.spline.InsertPointAt(i, new Vector3(6 * i - 12, 0, 0));
        g.AddComponent<ProceduralGeneration>();
        var pole = Go("pole", g);
        pole.AddComponent<Collider2D>();
        pole.transform.localPosition = new Vector3(9, 3, 0);
        g.AddComponent<spawn_flag>().flag = pole;
    });

    public static void Register()
    {
        // Keys must match the names given to LoadScene; an unknown name loads an empty scene.
        Engine.scenes["Menu"] = Menu;
        Engine.scenes["Player Builder"] = Builder;
        Engine.scenes["Local"] = Local;
    }

    static void Menu()
    {
        var manager = Go("NetworkManager");
        // Its Awake makes it the singleton and marks its object kept, so it survives the loads of
        // the later scenes.
        manager.AddComponent<NetworkManager>();
        manager.AddComponent<UnityTransport>();
        Go("NetworkButtons").AddComponent<NetworkButtons>();
        Go("IP").AddComponent<TMP_InputField>();
    }

    static void Builder()
    {
        var canvas = Go("Canvas");
        canvas.AddComponent<PlayerCustomPrefab>();
        // Added disabled, so the engine neither starts nor updates it until something enables it.
        canvas.AddComponent<Loading>().enabled = false;
        Go("Skill Points").AddComponent<TextMeshProUGUI>();
        foreach (var stat in new[] { "fuel", "thrusters", "suspension", "rotation" })
        {
            var bar = Go(stat + " lvl bar");
            bar.AddComponent<Image>();
            // Gives each stat's bar ten children, level 1 to level 10, with level 1 yellow and the
            // rest white.
            for (int level = 1; level <= 10; level++) Go("level " + level, bar).AddComponent<Image>().color = level == 1 ? Color.yellow : Color.white;
        }
        // Lobby is an inactive child of the active Waiting Room. Loading and PlayerCount under it
        // stay out of Find and the report until Lobby is activated.
        var lobby = Go("Lobby", Go("Waiting Room"), false);
        var spinner = Go("Loading", lobby);
        spinner.AddComponent<Rigidbody2D>();
        spinner.AddComponent<SpriteRenderer>();
        Go("PlayerCount", lobby).AddComponent<TextMeshProUGUI>();
        Go("Start Button", Go("Canvas (1)"), false);
        Go("Main Camera");
        Go("Player");
        Go("PlayerData").AddComponent<PlayerData>();
    }

    static void Local()
    {
        var network = Go("PlayerNetwork").AddComponent<PlayerNetwork>();
        network.playerPrefab = Player;
        network.map = Map;
        var ui = Go("GameOver UI");
        ui.AddComponent<scene_manager>();
        var winner = Go("Winner", Go("Panel", ui, false));
        var text = winner.AddComponent<TextMeshProUGUI>();
        text.enabled = false;
        winner.AddComponent<WinnerText>().winnerText = text;
        Go("Bounds").AddComponent<Collider2D>();
    }

    static GameObject Foot(string name, GameObject rocket)
    {
        var foot = Go(name, rocket);
        foot.AddComponent<BoxCollider2D>();
        foot.AddComponent<rocketIsGrounded>();
        return foot;
    }

    static GameObject Go(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name);
        if (parent) g.transform.parent = parent.transform;
        g.SetActive(active);
        return g;
    }
}
