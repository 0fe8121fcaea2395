/*
 * Builds a fixed scene by hand: the zombie with its sounds, animation clips, ragdoll bones, panels
 * and UI buttons, plus objects registered in Resources under names. It then runs one frame before
 * any command arrives. Run turns a command into pointer, touch, key or wait input, or into a
 * message sent to an object by name. Every frame it runs goes through Engine.Step with the fixed
 * Frame length. Status reads the engine's static state and keeps two baselines, shown and
 * outputShown, so that objects created or destroyed and new music output are each reported once,
 * as changes since the previous call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host's part: the scene that the engine would load, with blank placeholder art (clips that only have a
/// length, boxes for colliders), its commands and its status line.
/// </summary>
public class Scene
{
    /// <summary>
    /// One frame is a thirtieth of a second, so Wait(0.5f) runs 15 steps.
    /// </summary>
    public const float Frame = 1f / 30;

    public readonly Zombie zombie;
    public readonly MusicController music;
    readonly Camera viewport;

    /// <summary>
    /// The objects the previous status line (or the constructor) saw; Status compares
    /// Engine.objects with this list to find what was created or destroyed.
    /// </summary>
    readonly List<GameObject> shown = new List<GameObject>();
    /// <summary>
    /// The part of music.Output already printed; Status prints only text appended after it.
    /// </summary>
    string outputShown = "";

    public Scene()
    {
        // Invariant culture makes float.Parse in commands and the number formats in Status use a
        // dot whatever the machine's locale is.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // The engine's lists, resources, input, clock and quit flag are static, so they are
        // cleared before a scene is built.
        Engine.Reset();
        Place("Main Camera", null, 0, 3, -10).AddComponent<Camera>().gameObject.tag = "MainCamera";

        var zombieObject = Place("Zombie", null, 0, 0, 0);
        var sounds = zombieObject.AddComponent<AudioController>();
        sounds.ASource = zombieObject.AddComponent<AudioSource>();
        // Each set gets one clip per length, named with a number from 1: here PoyavlenieGroba1, 2
        // and 3, lasting 1, 2 and 1.5 seconds.
        sounds.GameSounds.Add(Sounds("PoyavlenieGroba", false, 1, 2, 1.5f));
        sounds.GameSounds.Add(Sounds("PoyavlenieBluda", false, 1.5f, 1));
        sounds.GameSounds.Add(Sounds("Muchanie", true, 1, 2));
        zombie = zombieObject.AddComponent<Zombie>();
        zombie.AudioControllerScript = sounds;

        var model = Place("zombie", zombieObject, 0, 0, 0);
        Clips(model, "idle*", "dropEye", "scratch", "sleepStart2", "sleepIdle2*", "sleepEnd2", "eat", "shoot", "walk",
            "baseballStart", "baseballWait*", "baseballHit", "swipeStart", "swipeNoHead", "swipeWalk", "swipeEnd",
            "swipeMoveZombie", "swipeRollHead", "chestIdle*", "chestWin", "chestLoose", "listening*", "talking*");
        var switcher = model.AddComponent<AnimSwitcher>();
        switcher.Anim = model.animation;
        switcher.CallingGO = zombieObject;
        Box(Place("ToonyZombie Spine", model, 0, 3.2f, 0, 8), 1, 0.6f, 1);
        zombie.RagdollActivator = Box(Place("ZombieCollider", model, 0, 1.4f, 0, 8), 2, 2.8f, 1).gameObject;
        // Each bone starts with a kinematic rigidbody without gravity and a disabled collider;
        // both are added in the same iteration, so the nth body and the nth collider in the
        // zombie's lists belong to the same bone.
        foreach (var (bone, x, y) in new[] { ("Pelvis", 0f, 1.2f), ("LeftArm", -1.2f, 2.2f), ("RightArm", 1.2f, 2.2f) })
        {
            var boneObject = Place(bone, model, x, y, 0, 8);
            var body = boneObject.AddComponent<Rigidbody>();
            body.useGravity = false;
            body.isKinematic = true;
            zombie.RagdollRBs.Add(body);
            var collider = Box(boneObject, 0.8f, 0.8f, 0.8f);
            collider.enabled = false;
            zombie.RagdollCols.Add(collider);
        }

        zombie.dummy = Place("dummy", null, 0, 0, 0).transform;
        zombie.dummy.gameObject.AddComponent<SpringJoint>();
        // The dummy starts inactive; Status reports it only while it is active.
        zombie.dummy.gameObject.active = false;
        Box(Place("DragPlane", null, 0, 3, 3, 9), 40, 40, 0.2f);
        foreach (var panel in new[] { "PanelLeft", "PanelRight", "PanelTop", "PanelBottom" })
        {
            var slider = Place(panel, null, 0, 0, 0).AddComponent<SpringPosition>();
            slider.enabled = false;
            zombie.PanelSliders.Add(slider);
        }

        // Engine.Prefab takes the object out of the scene, so it neither runs nor appears in
        // Status or as a command target.
        zombie.HitParticles = Engine.Prefab(new GameObject("HitParticles"));
        zombie.ShootParticles = Engine.Prefab(new GameObject("ShootParticles"));
        zombie.Crack = Clips(Place("Crack", null, 0.5f, 3.4f, 0), "crack");
        Resources.assets["Coffin"] = Engine.Prefab(Clips(new GameObject("Coffin"), "sleepIdle2*", "sleepEnd2"));
        Resources.assets["Bate"] = Engine.Prefab(Clips(new GameObject("Bate"), "baseballWait*", "baseballHit"));
        Resources.assets["Food"] = Engine.Prefab(new GameObject("Food"));
        Resources.assets["GroundWoodHit"] = Engine.Prefab(new GameObject("GroundWoodHit"));
        var chestGame = new GameObject("ChestGame");
        var chests = chestGame.AddComponent<ChestController>();
        chests.Bats = Engine.Prefab(new GameObject("Bats"));
        // The chests sit at x = -3, 0 and 3 under ChestGame and are named "0", "1" and "2"; they
        // must be added before Prefab on the next line, which removes only the tree as it stands
        // then.
        for (int i = 0; i < 3; i++)
            chests.Chests.Add(Clips(Box(Place(i.ToString(), chestGame, 3 * i - 3, 0.5f, -2, 10), 2, 1.5f, 1).gameObject,
                "chestOpenWin", "chestOpenLoose", "chestDisappear"));
        Resources.assets["ChestGame"] = Engine.Prefab(chestGame);

        var musicObject = new GameObject("MusicController");
        music = musicObject.AddComponent<MusicController>();
        music.Source = musicObject.AddComponent<AudioSource>();
        zombie.RecButton = new GameObject("RecButton").AddComponent<UICheckbox>();
        // Ticking or unticking the checkbox sends Rec with the new bool to the zombie's object.
        zombie.RecButton.eventReceiver = zombieObject;
        zombie.RecButton.functionName = "Rec";
        zombie.PlayButton = new GameObject("PlayButton");
        zombie.StopButton = new GameObject("StopButton");
        zombie.StopButton.active = false;

        viewport = new GameObject("Viewport Camera").AddComponent<Camera>();
        var anchors = viewport.gameObject.AddComponent<UIViewport>();
        anchors.topLeft = Place("TopLeft", null, 2, 7, 0).transform;
        anchors.bottomRight = Place("BottomRight", null, 6, 4, 0).transform;

        // One frame runs every behaviour's Start before the first status. Recording all objects
        // afterwards keeps the first Status from listing the whole scene as created.
        Engine.Step(Frame);
        shown.AddRange(Engine.objects);
    }

    /// <summary>
    /// The parent is set before the local position because setting a parent keeps the world
    /// position; in the other order x, y and z would not end up relative to the parent.
    /// </summary>
    static GameObject Place(string name, GameObject parent, float x, float y, float z, int layer = 0)
    {
        var created = new GameObject(name) { layer = layer };
        created.transform.parent = parent?.transform;
        created.transform.localPosition = new Vector3(x, y, z);
        return created;
    }

    static BoxCollider Box(GameObject owner, float x, float y, float z)
    {
        var box = owner.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        return box;
    }

    /// <summary>
    /// Clips of a second; a name ending in * loops.
    /// </summary>
    static GameObject Clips(GameObject owner, params string[] names)
    {
        // Every clip lasts one second; "idle*" becomes a looping clip named "idle", while
        // "dropEye" plays once.
        var animation = owner.AddComponent<Animation>();
        foreach (var name in names)
            animation.AddClip(name.TrimEnd('*'), 1, name.EndsWith("*"));
        return owner;
    }

    static GameSound Sounds(string name, bool loop, params float[] lengths)
    {
        var set = new GameSound { Name = name, Loop = loop };
        for (int i = 0; i < lengths.Length; i++)
            set.Sounds.Add(new AudioClip { name = name + (i + 1), length = lengths[i] });
        return set;
    }

    public void Wait(float seconds)
    {
        // The bound is rounded, so a duration under half a frame runs no step at all.
        for (int i = 0; i < Math.Round(seconds / Frame); i++)
            Engine.Step(Frame);
    }

    /// <summary>
    /// Moves the pointer where a place is given, sets the left button and runs a frame.
    /// </summary>
    static void Pointer(string x, string y, bool held)
    {
        // A null x keeps the pointer where it was, which release uses.
        if (x != null)
            Input.mousePosition = new Vector3(float.Parse(x), float.Parse(y), 0);
        // Engine.Step compares mouseHeld with the previous frame, so a change shows as a button
        // down or up in exactly this frame.
        Input.mouseHeld = held;
        Engine.Step(Frame);
    }

    /// <summary>
    /// Runs one command and returns the status line.
    /// </summary>
    public string Run(string command)
    {
        // A missing word or a number that does not parse throws, and the exception leaves Run
        // without a status line.
        string[] word = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (word[0])
        {
            case "wait":
                Wait(float.Parse(word[1]));
                break;
            case "press":
            case "move":
                // move keeps the button as it is, so a move after a press drags; press sets it
                // held.
                Pointer(word[1], word[2], Input.mouseHeld || word[0] == "press");
                break;
            case "release":
                Pointer(null, null, false);
                break;
            case "click":
                // A click takes two frames: one with the button down, then one with it up.
                Pointer(word[1], word[2], true);
                Pointer(null, null, false);
                break;
            case "touch":
                // No frame runs here; the touch count is seen from the next step on.
                Input.touchCount = int.Parse(word[1]);
                break;
            case "key":
                // The key is read by the next step only, which also clears it, so it counts as
                // pressed in one frame.
                Input.keyPressed = Enum.Parse<KeyCode>(word[1]);
                Engine.Step(Frame);
                break;
            default:
                // The first object in the scene with that name is chosen, active or not. Objects
                // taken out by Prefab cannot be reached.
                var receiver = Engine.objects.FirstOrDefault(g => g.name == word[0]);
                if (receiver == null)
                    return "no object " + word[0];
                // A third word is sent as a string argument; any further words are ignored.
                if (word.Length > 2)
                    receiver.SendMessage(word[1], word[2]);
                else
                    receiver.SendMessage(word[1]);
                break;
        }
        return Status();
    }

    /// <summary>
    /// The time, the state, the clips that play, the zombie's place and turn, the sounds, the objects created
    /// and destroyed since the last line, and what the UI shows.
    /// </summary>
    public string Status()
    {
        var live = Engine.objects.Where(g => g.activeInHierarchy).ToList();
        var line = new List<string> { $"t {Time.time:0.00}", "state " + zombie.CurrentState.id };
        // Lists each playing clip of an enabled Animation on an active object as object:clip.
        line.Add("clips " + Join( live.Where(g => g.animation?.enabled == true).SelectMany(g =>
            g.animation.Cast<AnimationState>().Where(s => s.enabled).Select(s => g.name + ":" + s.name))));
        line.Add($"x {zombie.transform.position.x:0.00} yaw {zombie.transform.rotation.eulerAngles.y:0.0}");
        // Shows the pitch only when it differs from 1, as in "Zombie:Muchanie1 x1.5".
        line.Add("sounds " + Join( live.Select(g => g.GetComponent<AudioSource>()).Where(a => a != null && a.isPlaying)
            .Select(a => a.name + ":" + a.clip.name + (a.pitch != 1 ? $" x{a.pitch}" : ""))));
        var created = Engine.objects.Except(shown).ToList();
        var destroyed = shown.Except(Engine.objects).ToList();
        // Updating the baseline here makes each creation or destruction appear in one status line
        // only.
        shown.RemoveAll(destroyed.Contains);
        shown.AddRange(created);
        if (created.Count > 0)
            line.Add("+ " + string.Join(", ", created.Select(g => g.name + " " + g.transform.position)));
        if (destroyed.Count > 0)
            line.Add("- " + string.Join(", ", destroyed.Select(g => g.name)));
        // The panels are listed only once any slider has left the origin; the comparison is exact.
        if (zombie.PanelSliders.Any(p => p.transform.localPosition != Vector3.zero))
            line.Add("panels " + string.Join(" ", zombie.PanelSliders.Select(p => p.transform.localPosition)));
        if (zombie.dummy.gameObject.active)
            line.Add($"dummy {zombie.dummy.position} on {zombie.dummy.GetComponent<SpringJoint>().connectedBody?.name}");
        // With Play active and Stop inactive this reads "Play shown, Rec not ticked".
        line.Add((zombie.PlayButton.active ? "Play" : "") + (zombie.StopButton.active ? "Stop" : "") + " shown, Rec " + (zombie.RecButton.isChecked ? "ticked" : "not ticked"));
        Rect rect = viewport.rect;
        line.Add($"viewport ({rect.x:0.###}, {rect.y:0.###}, {rect.width:0.###}, {rect.height:0.###}) size {viewport.orthographicSize:0.###}");
        // If Output grows from "a\n" to "a\nb\nc\n", this adds "output: b; c".
        if (music.Output != null && music.Output.Length > outputShown.Length)
            line.Add("output: " + music.Output.Substring(outputShown.Length).TrimEnd('\n').Replace("\n", "; "));
        // The baseline always follows Output, even when it got shorter; a null Output gives an
        // empty baseline.
        outputShown = music.Output ?? "";
        return string.Join(" | ", line);
    }

    /// <summary>
    /// An empty list shows as "-" rather than as nothing.
    /// </summary>
    static string Join(IEnumerable<string> items) => items.Any() ? string.Join(", ", items) : "-";
}
