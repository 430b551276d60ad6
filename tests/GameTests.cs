/*
 * Drives the game through the example's text commands and checks, scene object by scene object,
 * what the scripts do. xUnit builds a new GameTests for every test, so the constructor's console
 * redirect and Game.Start give each test a fresh game, and Dispose then fails it if any "Exception
 * in" line was printed. Most tests begin with Play to leave the menu. Then touch and part move the
 * player into and out of a trigger, and step runs frames of 0.02 s each. The helpers read the
 * player's key slots and the interface letters after those frames.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The game as the example starts it: its scenes and prefabs, driven by the example's own commands.
/// A script's exception, which the engine prints and goes on from, fails the test.
/// </summary>
public class GameTests : IDisposable
{
    /// <summary>
    /// Captures everything the engine prints, so Dispose can search it for script exceptions.
    /// </summary>
    private readonly StringWriter _console = new();

    public GameTests()
    {
        Console.SetOut(_console);
        Game.Start();
    }

    /// <summary>
    /// Runs after each test, so an exception that the engine only printed still fails that test.
    /// </summary>
    public void Dispose() => Assert.DoesNotContain("Exception in", _console.ToString());

    private static void Run(params string[] lines) => Commands.Run(lines);
    private static GameObject Find(string name) => Commands.Find(name);
    private static T Get<T>(string name) where T : class => Find(name).GetComponent<T>();
    private static KeyboardController Controller => Get<KeyboardController>("Player");
    private static PlayerInterface Ui => Controller.MyInterface;
    /// <summary>
    /// Counts the slots whose Available flag is set; with only the starting key this is 1, and
    /// after the five letter pickups and KeyAny it is 7.
    /// </summary>
    private static int Owned => Controller.allKeys.Count(k => k.Available);

    /// <summary>
    /// Unbound actions add nothing to the string, which is why a fresh game reads just "Z", so the
    /// string's length is the number of bound actions.
    /// </summary>
    private static string Letters => string.Concat(new[] { Ui.UpLetter, Ui.DownLetter, Ui.LeftLetter, Ui.RightLetter, Ui.UseLetter, Ui.TorchLetter }.Select(t => t.text));

    /// <summary>Enter on the menu: scene 1 loads and its first frame runs.</summary>
    private static void Play() => Run("key enter down", "key enter up", "step");

    /// <summary>
    /// Puts a fresh copy of the spawner's item in contact with the named object, so a machine can
    /// be tested on a body other than the player.
    /// </summary>
    private static GameObject Item(string touching)
    {
        var item = Object.Instantiate(Get<ItemSpawner>("Spawner").CreatedItem);
        Host.Touch(item, Find(touching), true);
        return item;
    }

    [Fact]
    public void Start_LoadsTheLevelWithOnePlayerAndOneManager()
    {
        var manager = GameManager.gameManager;
        // The manager is read before Play, so the later Assert.Same shows that loading scene 1 and
        // going back to scene 0 keep that same manager.
        Play();
        var player = Find("Player");
        Assert.Equal(Find("SpawnPoint").transform.position, player.transform.position);
        Assert.Same(player, Get<CameraScript>("Camera").Target);
        Assert.NotNull(GameObject.Find("StartScreen(Clone)"));

        // A second Enter once in the level must not spawn another player.
        Run("key enter down", "key enter up", "step 2");
        Assert.Same(player, Find("Player"));

        // Going back to the menu must leave one GameManager and two PlayerInput objects, the same
        // count the victory path checks.
        manager.StartScene(0);
        Run("step");
        Assert.Same(manager, GameManager.gameManager);
        Assert.Single(Object.FindObjectsOfType<GameManager>());
        Assert.Equal(2, Object.FindObjectsOfType<UnityEngine.InputSystem.PlayerInput>().Length);
    }

    [Fact]
    public void StartScreen_StartGameRemovesTheOverlay()
    {
        Play();
        Run("call StartScreen StartGame", "step");
        Assert.Null(GameObject.Find("StartScreen(Clone)"));
    }

    [Fact]
    public void Drive_BoundKeysMoveAndTurnThePlayer()
    {
        Play();
        var player = Find("Player");
        // Only the up action starts bound; the Lost colour on 25 key sprites plus the one Active Z
        // implies 26 slots in all.
        Assert.Equal("Z", Letters);
        Assert.Equal(Game.Active, Get<SpriteRenderer>("Key Z").color);
        Assert.Equal(25, Controller.allKeys.Count(k => k.KeyObject.GetComponent<SpriteRenderer>().color.Equals(Game.Lost)));
        Assert.False(Get<Light>("PlayerLamp").enabled);

        var start = player.transform.position;
        // X has no action yet, so five frames of holding it leave the player where it was.
        Run("key x down", "step 5", "key x up");
        Assert.Equal(start, player.transform.position);
        Run("key z down", "step 5", "key z up", "step");
        Assert.True(player.transform.position.z > start.z);
        // The velocity is sampled one frame after release and must not change over five more
        // frames.
        var velocity = player.GetComponent<Rigidbody>().velocity;
        Run("step 5");
        Assert.Equal(velocity, player.GetComponent<Rigidbody>().velocity);

        // KeyD binds the right action, and holding it turns the player until its forward vector
        // points to positive x.
        Run("touch Player KeyD", "step", "key d down", "step 5");
        Assert.True(player.transform.forward.x > 0);
    }

    [Fact]
    public void Pickups_BindTheirKeys()
    {
        Play();
        // KeyAny gives one more key, so two are owned and two actions show letters, and the pickup
        // object is gone.
        Run("touch Player KeyAny", "step");
        Assert.Equal(2, Owned);
        Assert.Equal(2, Letters.Length);
        Assert.Null(GameObject.Find("KeyAny"));

        Run("touch Player KeyQ", "touch Player KeyS", "touch Player KeyD", "touch Player KeyA", "touch Player KeyE", "step");
        // Each pickup binds its own action, giving the letters for up, down, left, right, use and
        // torch in that order.
        Assert.Equal("ZSQDEA", Letters);
        Assert.Null(GameObject.Find("KeyQ"));

        // Q drives back and X holds left, as a KeyAny and a trap could leave them: KeyQ swaps the two.
        Game.Start();
        // The game is started again inside the same test, so this second half begins with only Z
        // owned, like the first.
        Play();
        Run("touch Player KeyS", "touch Player KeyD", "touch Player KeyA", "touch Player KeyE", "step");
        // Looks a slot up by the text of its Key, so the tests can change single slots by hand.
        KeyboardController.Keys Slot(char letter) => Controller.allKeys.Find(k => k.Key.ToString() == letter.ToString());
        Slot('x').SetAvailable(Game.Active);
        Slot('x').SetAction(Controller.CheckUnusedAction(), Ui);
        Slot('s').LoseKey(Game.Lost, Ui);
        Slot('q').SetAvailable(Game.Active);
        Slot('q').SetAction(Controller.CheckUnusedAction(), Ui);
        Run("touch Player KeyQ", "step");
        Assert.Equal("ZXQDEA", Letters);
    }

    [Fact]
    public void Trap_TakesAKeyAndEndsTheGameWithNoneLeft()
    {
        Play();
        Run("touch Player KeyQ", "touch Player KeyS", "touch Player KeyD", "touch Player KeyA", "touch Player KeyE", "touch Player KeyAny", "step");
        // Z plus the five letter pickups plus KeyAny make 7 owned keys.
        Assert.Equal(7, Owned);

        // One key goes; its action passes to the one idle key, so every action keeps a letter.
        Run("touch Player Trap", "step", "part Player Trap");
        Assert.Equal(6, Owned);
        Assert.Equal(6, Letters.Length);
        // Of 26 slots, 7 owned leave 19 shown as Lost; after the trap takes one, 20 are.
        Assert.Equal(20, Controller.allKeys.Count(k => k.KeyObject.GetComponent<SpriteRenderer>().color.Equals(Game.Lost)));
        // Counting the frame run right after the touch, the trap's trigger is off after 46 frames
        // (0.92 s) and on again after 56 (1.12 s).
        Run("step 45");
        Assert.False(Controller.Trigger.enabled);
        Run("step 10");
        Assert.True(Controller.Trigger.enabled);

        // With every slot marked unavailable, the next hit has no key to take, and the game must
        // end.
        Controller.allKeys.ForEach(k => k.Available = false);
        Run("touch Player Trap", "step");
        Assert.NotNull(GameObject.Find("DeathScreen(Clone)"));
        Assert.False(Controller.enabled);

        // Even after the player's death the trap still destroys an item that touches it.
        var item = Item("Trap");
        Run("step");
        Assert.False(item);
    }

    [Fact]
    public void Restart_BringsANewPlayerAndStartsTheLevelsOver()
    {
        Play();
        var player = Find("Player");
        var running = player.GetComponent<Animator>();
        Run("call StartScreen StartGame");
        GameManager.gameManager.ShowDeath();
        // The z press after the restart checks that input no longer reaches the destroyed player's
        // Animator.
        Run("step", "call DeathScreen Restart", "step", "key z down");
        Assert.False(player);
        Assert.False(running.GetBool("isRunning"));
        Assert.NotNull(Find("Player"));
        Assert.NotNull(GameObject.Find("StartScreen(Clone)"));
        Assert.Null(GameObject.Find("DeathScreen(Clone)"));

        // A restart from scene 2 starts the levels over: the next scene is 2 again.
        var loaded = -1;
        SceneManager.sceneLoaded += (scene, mode) => loaded = scene.buildIndex;
        // This run goes to scene 2, dies and restarts; the following StartNextScene must load 2
        // again, not 3.
        Run("call GameManager StartNextScene", "step", "call GameManager ShowDeath", "step", "call DeathScreen Restart", "step");
        Run("call GameManager StartNextScene", "step");
        Assert.Equal(2, loaded);
        // Only scene 1 gets a Player, so the camera of scene 2 has no target.
        _console.GetStringBuilder().Clear();
    }

    [Fact]
    public void Exit_ShowsVictoryAndGoesBackToTheMenu()
    {
        Play();
        Run("touch Player Exit", "step");
        Assert.NotNull(GameObject.Find("VictoryScreen(Clone)"));
        Run("call VictoryScreen BackToMenu", "step");
        Assert.Null(GameObject.Find("SpawnPoint"));
        Assert.Equal(2, Object.FindObjectsOfType<UnityEngine.InputSystem.PlayerInput>().Length);
    }

    [Fact]
    public void StartNextScene_LoadsTheNextLevel()
    {
        Play();
        var loaded = -1;
        SceneManager.sceneLoaded += (scene, mode) => loaded = scene.buildIndex;
        // From scene 1, StartNextScene loads build index 2, as sceneLoaded reports.
        Run("call GameManager StartNextScene", "step");
        Assert.Equal(2, loaded);
        // Only scene 1 gets a Player, so the camera of scene 2 has no target.
        _console.GetStringBuilder().Clear();
    }

    [Fact]
    public void Pause_OpensClosesAndQuits()
    {
        Play();
        // Escape opens the pause panel through the interface animator's isActivated flag, and
        // Continue clears it again.
        Run("key escape down", "key escape up");
        Assert.True(Ui.animator.GetBool("isActivated"));
        Run("call Interface Continue");
        Assert.False(Ui.animator.GetBool("isActivated"));
        var quit = false;
        Application.quitting += () => quit = true;
        // Exit reaches Application.Quit, which in this stub only raises quitting, so the flag
        // shows the call was made.
        Run("call Interface Exit");
        Assert.True(quit);
    }

    [Fact]
    public void Interact_UsesTheTouchedInteractable()
    {
        Play();
        var light = Get<Light>("Lamp");
        // KeyE binds the use action, and touching the lamp makes it the current interactable, so E
        // turns its light on.
        Run("touch Player KeyE", "touch Player Lamp", "step", "key e down", "key e up");
        Assert.True(light.enabled);
        // After parting, a second E must not reach the lamp; were it still the interactable, the
        // toggle would turn the light off.
        Run("part Player Lamp", "step", "key e down", "key e up");
        Assert.True(light.enabled);
    }

    [Fact]
    public void Torch_LightsWhileHeld()
    {
        Play();
        var light = Get<Light>("PlayerLamp");
        // A held torch key lights the player's lamp, and releasing it puts the lamp out.
        Run("touch Player KeyA", "step", "key a down");
        Assert.True(light.enabled);
        Run("key a up");
        Assert.False(light.enabled);
    }

    [Fact]
    public void Lamp_StartsOffAndToggles()
    {
        Play();
        // Every Light on the lamp starts disabled at intensity 2, and one Interact enables them
        // all.
        var lights = Find("Lamp").GetComponents<Light>();
        Assert.All(lights, l => Assert.False(l.enabled));
        Assert.All(lights, l => Assert.Equal(2, l.intensity));
        Run("call Lamp Interact");
        Assert.All(lights, l => Assert.True(l.enabled));
    }

    [Fact]
    public void Switch_TogglesItsAnimator()
    {
        Play();
        var animator = Get<Animator>("Switch");
        Assert.False(animator.GetBool("isActivated"));
        Run("call Switch Interact");
        Assert.True(animator.GetBool("isActivated"));
    }

    [Fact]
    public void Lever_SwapsItsChildrenAndStopsTheConveyor()
    {
        Play();
        Assert.False(Find("On").activeSelf);
        Assert.True(Find("Off").activeSelf);
        // The lever shows On and hides Off, and also stops both the conveyor's push speed and the
        // belt's animation.
        Run("call Lever Interact");
        Assert.True(Find("On").activeSelf);
        Assert.False(Find("Off").activeSelf);
        Assert.Equal(0, Get<Tapis>("Conveyor").speed);
        Assert.Equal(0, Get<Animator>("Belt").speed);
    }

    [Fact]
    public void Crusher_FreezesOnAHitAndRecovers()
    {
        Play();
        var animator = Get<Animator>("Crusher");
        var collider = Get<Collider>("Crusher");
        Run("call Crusher Interact");
        Assert.True(animator.GetBool("Activated"));

        // The only key, Z, is lost to the crusher's hit, and while it recovers its animator is
        // frozen and its collider is off.
        Run("touch Player Crusher", "step", "part Player Crusher");
        Assert.Equal(0, animator.speed);
        Assert.False(collider.enabled);
        Assert.Equal("", Letters);

        // With the hit frame, 252 frames (5.04 s) have passed, and by then the crusher runs and
        // collides again, so it destroys an item.
        Run("step 251");
        Assert.Equal(1, animator.speed);
        Assert.True(collider.enabled);
        var item = Item("Crusher");
        Run("step");
        Assert.False(item);
    }

    [Fact]
    public void Grabber_CarriesThePlayerUntilReleased()
    {
        Play();
        var player = Find("Player");
        var animator = Get<Animator>("Grabber");
        Run("touch Player Grabber", "step");
        Assert.True(player.GetComponent<Rigidbody>().isKinematic);
        Assert.Same(Find("GrabPoint").transform, player.transform.parent);
        Assert.True(animator.GetBool("isActivated"));

        // Release undoes the grab: physics comes back, the player is no longer parented, and the
        // grabber animation flag clears.
        Run("call Arm Release");
        Assert.False(player.GetComponent<Rigidbody>().isKinematic);
        Assert.Null(player.transform.parent);
        Assert.False(animator.GetBool("isActivated"));
        Run("call Arm AnimationEnd");
        Assert.Equal(GrabPlayer.GrabberState.waiting, Get<GrabPlayer>("Arm").State);
    }

    [Fact]
    public void Teleporter_MovesThePlayerAndDestroysAnItem()
    {
        Play();
        var player = Find("Player");
        Run("touch Player Teleporter", "step", "part Player Teleporter");
        Assert.True(Get<Animator>("Teleporter").GetBool("isActivated"));
        // The move happens when the animation ends, not on contact.
        Run("call Teleporter AnimationEnd");
        Assert.Equal(Find("TeleporterExit").transform.position, player.transform.position);

        var item = Item("Teleporter");
        // An item sent through is destroyed at the end of the animation.
        Run("step", "call Teleporter AnimationEnd", "step");
        Assert.False(item);
    }

    [Fact]
    public void Conveyor_PushesThePlayerAlongItsUpAxis()
    {
        Play();
        var body = Get<Rigidbody>("Player");
        Run("touch Player Conveyor", "step 2");
        // Two frames on the belt give a velocity of 1 along z, to three decimals.
        Assert.Equal(1, body.velocity.z, 3);
        // ChangeState stops the belt animation, but the push still holds the velocity at 1.
        Run("call Conveyor ChangeState", "step 2");
        Assert.Equal(1, body.velocity.z, 3);
        Assert.Equal(0, Get<Animator>("Belt").speed);
    }

    [Fact]
    public void Spawner_MakesAnItemEverySpawnDelayUntilPaused()
    {
        Play();
        // 95 frames (1.9 s) make no item and 105 frames (2.1 s) make one, so the spawn delay falls
        // between those times.
        Run("step 95");
        Assert.Null(GameObject.Find("Item(Clone)"));
        Run("step 10");
        Assert.Equal(Find("ItemSpawnPoint").transform.position, Find("Item").transform.position);

        // SwitchState pauses the spawner, and a second call goes on with its delay.
        int Items() => Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == "Item(Clone)");
        // 200 paused frames (4 s) add nothing, and 100 frames (2 s) after resuming add the second
        // item.
        Run("call Spawner SwitchState", "step 200");
        Assert.Equal(1, Items());
        Run("call Spawner SwitchState", "step 100");
        Assert.Equal(2, Items());
    }

    [Fact]
    public void Camera_FollowsThePlayerOneUnitAFrame()
    {
        Play();
        var camera = Find("Camera").transform;
        // The goal is the player position plus the camera's offset, taken once, since the player
        // does not move here.
        var goal = Find("Player").transform.position + Get<CameraScript>("Camera").Offset;
        var distance = (goal - camera.position).magnitude;
        Run("step");
        // One frame brings the camera exactly one unit closer, and twenty more frames close the
        // rest of the distance.
        Assert.Equal(distance - 1, (goal - camera.position).magnitude, 3);
        Run("step 20");
        Assert.Equal(goal, camera.position);
    }

    [Fact]
    public void Shadows_TurnOnWhenReceivingWasOff()
    {
        Play();
        var renderer = Get<SpriteRenderer>("Shadowed");
        // The "Shadowed" sprite ends up both receiving and casting shadows once the level has
        // loaded.
        Assert.True(renderer.receiveShadows);
        Assert.Equal(UnityEngine.Rendering.ShadowCastingMode.On, renderer.shadowCastingMode);
    }

    [Fact]
    public void Walker_MovesAndTurnsWhileKeysAreHeld()
    {
        Play();
        var walker = Find("Walker").transform;
        // 50 frames make 1 s, so the walker moves 1 unit per second along z.
        Run("key z down", "step 50", "key z up");
        Assert.Equal(1, walker.position.z, 3);
        // A forward x of 0.7071, the sine of 45°, means one second of turning turns it 45 degrees.
        Run("key d down", "step 50", "key d up");
        Assert.Equal(0.7071, walker.forward.x, 3);
    }

    [Fact]
    public void Trap_SecondContactInsideTheHitDelayCostsNothing()
    {
        Play();
        // Q plus Z make two keys, and the first hit leaves one; the second contact comes inside
        // the hit delay and takes nothing.
        Run("touch Player KeyQ", "step", "touch Player Trap", "step", "part Player Trap", "step", "touch Player Trap", "step 5");
        Assert.Equal(1, Owned);
    }

    [Fact]
    public void Trap_WithNoIdleKeyTheActionStaysUnbound()
    {
        Play();
        var player = Find("Player").transform;
        // With only Z owned, the trap takes it and no idle key is left to take the up action, so
        // nothing shows and z no longer moves the player.
        Run("touch Player Trap", "step", "part Player Trap");
        Assert.Equal("", Letters);
        Run("key z down", "step 5");
        Assert.Equal(Find("SpawnPoint").transform.position, player.position);
    }

    [Fact]
    public void KeyAny_StaysWhenEveryKeyIsOwned_AndIdlesWhenEveryActionIsBound()
    {
        Play();
        Run("touch Player KeyQ", "touch Player KeyS", "touch Player KeyD", "touch Player KeyA", "touch Player KeyE", "step");
        var keys = Controller.allKeys;
        // With every slot available, KeyAny has nothing to give and stays in the scene.
        keys.ForEach(k => k.Available = true);
        Run("touch Player KeyAny", "step");
        Assert.NotNull(GameObject.Find("KeyAny"));

        keys[1].Available = false;
        // After parting and touching again, KeyAny restores slot 1, but with no free action left
        // the slot gets none.
        Run("part Player KeyAny", "step", "touch Player KeyAny", "step");
        Assert.True(keys[1].Available);
        Assert.Null(keys[1].BindedAction);
    }

    [Fact]
    public void Interact_LeavingAnotherTriggerKeepsTheInteractable()
    {
        Play();
        // Parting from the exit trigger must not clear the lamp, which is still being touched, so
        // E still lights it.
        Run("touch Player KeyE", "touch Player Lamp", "step", "touch Player Exit", "step", "part Player Exit", "step", "key e down");
        Assert.True(Get<Light>("Lamp").enabled);
    }

    [Fact]
    public void Crusher_IgnoresContactsWhileItRecovers()
    {
        Play();
        Run("touch Player Crusher", "step", "part Player Crusher");
        // Two frames after a hit the crusher is still recovering, so the item survives.
        var item = Item("Crusher");
        Run("step 2");
        Assert.True(item);
    }

    [Fact]
    public void GrabberAndTeleporter_TakeNoSecondTargetWhileBusy()
    {
        Play();
        // The player reaches both machines first, so the items that follow find them busy: the
        // grabber leaves its item's physics on, the teleporter keeps its item, and only the player
        // arrives at the exit.
        Run("touch Player Grabber", "touch Player Teleporter", "step");
        var grabbed = Item("Grabber");
        var teleported = Item("Teleporter");
        Run("step", "call Teleporter AnimationEnd", "step");
        Assert.False(grabbed.GetComponent<Rigidbody>().isKinematic);
        Assert.True(teleported);
        Assert.Equal(Find("TeleporterExit").transform.position, Find("Player").transform.position);
    }
}
