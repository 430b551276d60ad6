// The host's part that Unity's editor and build settings hold: the prefabs, the scenes of the build list
// and their inspector values. Art is a blank placeholder: a renderer or image with only a colour.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Builds the whole game in code for the host: Start makes the prefabs once, and the scene
/// functions it registers build each scene's objects whenever SceneManager loads that scene,
/// reading the prefab fields Start set.
/// </summary>
public static class Game
{
    public static readonly Color Active = new(0, 1, 0), Unused = new(1, 1, 1), Lost = new(0.3f, 0.3f, 0.3f);
    /// <summary>
    /// Set by Start before any scene loads; Menu copies four of them into the GameManager and Level
    /// gives _item to the spawner, so a scene built before Start would get nulls.
    /// </summary>
    private static GameObject _player, _startScreen, _deathScreen, _victoryScreen, _item;

    /// <summary>Registers the build list and loads scene 0 in a first frame.</summary>
    public static void Start()
    {
        // Reset also empties the build list, so calling Start a second time registers three
        // scenes, not six.
        Host.Reset();
        // Host.Prefab builds with its asset counter raised, so these objects stay out of
        // Host.objects and get no Awake; Instantiate later runs the same function again for each
        // copy.
        _player = Host.Prefab(Player);
        _startScreen = Host.Prefab(() => Screen<StartScreen>("StartScreen"));
        _deathScreen = Host.Prefab(() => Screen<GameOverScreen>("DeathScreen"));
        _victoryScreen = Host.Prefab(() => Screen<VictoryScreen>("VictoryScreen"));
        _item = Host.Prefab(Item);
        // Index 0 is the menu and indices 1 and 2 both run Level, so loading either one gives the
        // same layout.
        SceneManager.buildList.AddRange(new System.Action[] { Menu, Level, Level });
        // LoadScene only records index 0; the Frame that follows runs Load, which builds the menu
        // and wakes its behaviours.
        SceneManager.LoadScene(0, LoadSceneMode.Single);
        Host.Frame();
    }

    /// <summary>
    /// A new object at the origin, tagged, under parent when one is given; with trigger set it also
    /// gets an enabled trigger Collider, which the host needs on at least one side of a contact.
    /// </summary>
    private static GameObject Make(string name, Transform parent = null, bool trigger = false, string tag = "Untagged")
    {
        var g = new GameObject(name) { tag = tag };
        g.transform.parent = parent;
        if (trigger) g.AddComponent<Collider>().isTrigger = true;
        return g;
    }

    /// <summary>
    /// A root trigger object at (x, 0, z) with a new T on it, which is returned; for example
    /// Part&lt;TeleportPlayer&gt;("Teleporter", 4, 0) gives a trigger at (4, 0, 0).
    /// </summary>
    private static T Part<T>(string name, float x, float z) where T : Component, new()
    {
        var g = Make(name, trigger: true);
        g.transform.position = new Vector3(x, 0, z);
        return g.AddComponent<T>();
    }

    /// <summary>
    /// Scene 0 has one object. It holds the GameManager with the four prefabs and a PlayerInput,
    /// which turns presses of enter and escape into OnStartGame and OnOpenMenu messages on that
    /// object.
    /// </summary>
    private static void Menu()
    {
        var g = Make("GameManager");
        var manager = g.AddComponent<GameManager>();
        (manager.PlayerPrefab, manager.StartScenePrefab, manager.DeathScreen, manager.VictoryScreen) = (_player, _startScreen, _deathScreen, _victoryScreen);
        var input = g.AddComponent<PlayerInput>();
        input.AddAction("StartGame", "enter");
        input.AddAction("OpenMenu", "escape");
    }

    /// <summary>
    /// Scenes 1 and 2 place each trap, switch and pickup as a trigger part at its own spot, mostly
    /// along the x axis, so the touch command can reach it by name.
    /// </summary>
    private static void Level()
    {
        Make("SpawnPoint", tag: "SpawnPoint").transform.position = new Vector3(0, 0, -10);
        var camera = Make("Camera").AddComponent<CameraScript>();
        camera.Offset = new Vector3(0, 5, -5);
        Part<TrapCollision>("Trap", 0, 0);

        var crusher = Part<Compresseur>("Crusher", 2, 0);
        crusher.gameObject.AddComponent<Animator>();
        // The crusher's collider list holds only its own trigger collider.
        crusher.Colliders = new List<Collider> { crusher.GetComponent<Collider>() };

        var grabber = Make("Grabber");
        grabber.AddComponent<Animator>();
        // Arm is a trigger child of Grabber and GrabPoint is a second child beside it, so both sit
        // under the grabber in the hierarchy.
        var arm = Make("Arm", grabber.transform, true).AddComponent<GrabPlayer>();
        arm.grabPoint = Make("GrabPoint", grabber.transform);

        var teleporter = Part<TeleportPlayer>("Teleporter", 4, 0);
        var exit = Part<TeleportPlayer>("TeleporterExit", 4, 10);
        foreach (var t in new[] { teleporter, exit }) t.gameObject.AddComponent<Animator>();
        (teleporter.otherSide, exit.otherSide) = (exit.gameObject, teleporter.gameObject);

        var conveyor = Part<Tapis>("Conveyor", 6, 0);
        // Turned 90 degrees about the x axis, so its forward is no longer Vector3.forward and the
        // show command prints its facing.
        conveyor.transform.rotation = Quaternion.AngleAxis(90, new Vector3(1, 0, 0));
        Make("Belt", conveyor.transform).AddComponent<Animator>();

        var spawner = Make("Spawner").AddComponent<ItemSpawner>();
        // SpawnPoint is a child of the spawner, but its position is set in world coordinates,
        // because positions here do not follow parents.
        spawner.SpawnPoint = Make("ItemSpawnPoint", spawner.transform);
        spawner.SpawnPoint.transform.position = new Vector3(8, 1, 0);
        (spawner.CreatedItem, spawner.SpawnDelay) = (_item, 2);

        foreach (var key in new[] { "q", "s", "d", "a", "e", "any" })
            Part<LootableKey>("Key" + (key == "any" ? "Any" : key.ToUpper()), -2, 0).key = System.Enum.Parse<KeyboardController.keyValue>(key);

        var lamp = Part<LampeScript>("Lamp", -4, 0);
        // Two Light components on the lamp's own object, both listed in its Lights.
        lamp.Lights = new List<Light> { lamp.gameObject.AddComponent<Light>(), lamp.gameObject.AddComponent<Light>() };
        lamp.Intensity = 2;

        Part<ActivatedInteractable>("Switch", -6, 0).gameObject.AddComponent<Animator>();

        var lever = Part<OnOffInteractable>("Lever", -8, 0);
        lever.OnState = new List<GameObject> { Make("On", lever.transform) };
        lever.OffState = new List<GameObject> { Make("Off", lever.transform) };
        lever.Target = new UnityEvent();
        // Invoking the lever's Target calls the conveyor's ChangeState; the listener can only be
        // added once both parts exist.
        lever.Target.AddListener(conveyor.ChangeState);

        Part<EndOfLevelZone>("Exit", 0, 20);
        Make("EndOfLevel").AddComponent<EndOfLevel>();
        var shadowed = Make("Shadowed");
        shadowed.AddComponent<SpriteRenderer>();
        shadowed.AddComponent<EnableShadows>();

        var walker = Make("Walker");
        walker.AddComponent<SimpleController>().speed = 1;
        var input = walker.AddComponent<PlayerInput>();
        // These are pass-through actions named Z, Q, S and D. Each press and each release of those
        // keys sends OnZ and the others, with isPressed true and then false.
        foreach (var key in new[] { "z", "q", "s", "d" }) input.AddAction(key.ToUpper(), key, true);
    }

    /// <summary>
    /// The player prefab. Its own collider is solid, while the Body child is a trigger tagged
    /// PlayerBody, and that trigger is the collider stored in Trigger.
    /// </summary>
    private static GameObject Player()
    {
        var g = Make("Player", tag: "Player");
        g.AddComponent<Rigidbody>();
        g.AddComponent<Animator>();
        g.AddComponent<Collider>();
        var controller = g.AddComponent<KeyboardController>();
        (controller.ActiveKeyColor, controller.UnUsedKeyColor, controller.LostKeyColor) = (Active, Unused, Lost);
        controller.RotationSpeed = 0.1f;
        controller.Trigger = Make("Body", g.transform, true, "PlayerBody").GetComponent<Collider>();
        controller.Lamp = Make("PlayerLamp", g.transform).AddComponent<LampeScript>();
        controller.Lamp.Lights = new List<Light> { controller.Lamp.gameObject.AddComponent<Light>() };
        controller.Lamp.Intensity = 1;

        var ui = controller.MyInterface = Make("Interface", g.transform).AddComponent<PlayerInterface>();
        ui.animator = ui.gameObject.AddComponent<Animator>();
        (ui.LetterOnColor, ui.LetterOffColor, ui.ImageOnColor, ui.ImageOffColor) = (new(1, 1, 1), new(0.2f, 0.2f, 0.2f), new(1, 1, 0), new(0.4f, 0.4f, 0.4f));
        (ui.UpLetter, ui.UpImage, ui.UpPicImage) = Spot(ui, "Up");
        (ui.DownLetter, ui.DownImage, ui.DownPicImage) = Spot(ui, "Down");
        (ui.LeftLetter, ui.LeftImage, ui.LeftPicImage) = Spot(ui, "Left");
        (ui.RightLetter, ui.RightImage, ui.RightPicImage) = Spot(ui, "Right");
        (ui.UseLetter, ui.UseImage, ui.UsePicImage) = Spot(ui, "Use");
        (ui.TorchLetter, ui.TorchImage, ui.TorchPicImage) = Spot(ui, "Torch");

        // One entry for each letter from a to z. Key is cast from the index, so the first 26
        // values of keyValue are taken in alphabet order: i = 25 gives "z", the binding
        // "<Keyboard>/z" and (keyValue)25. The binding path has the same form that Keyboard.Press
        // builds from a key name.
        controller.allKeys = Enumerable.Range(0, 26).Select(i =>
        {
            var letter = (char)('a' + i);
            var key = Make("Key " + char.ToUpper(letter), g.transform);
            key.AddComponent<SpriteRenderer>();
            return new KeyboardController.Keys { BindingName = "<Keyboard>/" + letter, KeyObject = key, Key = (KeyboardController.keyValue)i };
        }).ToList();
        return g;
    }

    /// <summary>
    /// Returns the Text on the named object under the interface plus its Back and Picture images,
    /// which start in the off colours.
    /// </summary>
    private static (Text, Image, Image) Spot(PlayerInterface ui, string name)
    {
        var spot = Make(name, ui.transform);
        var (back, picture) = (Make(name + " Back", spot.transform).AddComponent<Image>(), Make(name + " Picture", spot.transform).AddComponent<Image>());
        (back.color, picture.color) = (ui.LetterOffColor, ui.ImageOffColor);
        return (spot.AddComponent<Text>(), back, picture);
    }

    /// <summary>
    /// A screen prefab: one object with an Image and the screen behaviour T.
    /// </summary>
    private static GameObject Screen<T>(string name) where T : Component, new()
    {
        var g = Make(name);
        g.AddComponent<Image>();
        g.AddComponent<T>();
        return g;
    }

    /// <summary>
    /// The item prefab carries the PlayerBody tag, a trigger collider and a Rigidbody, so once a
    /// copy is in a scene the physics step moves it by its velocity.
    /// </summary>
    private static GameObject Item()
    {
        var g = Make("Item", trigger: true, tag: "PlayerBody");
        g.AddComponent<Rigidbody>();
        return g;
    }
}
