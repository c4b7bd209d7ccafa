// The host's part of the scenes: each is built in code with the objects and fields the scripts
// look up or are handed. Clips and materials are blank placeholders with a name.
using System.Linq;
using UnityEngine;

/// <summary>
/// Builders run inside a scene load while Engine.building is true, so AddComponent does not wake
/// the new scripts; the load wakes the whole scene afterwards, once every field set here is in
/// place.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// The floor is put on this layer, and the player's groundedMask is 1 &lt;&lt; 8 = 256, the bit
    /// for it, so the two must change together.
    /// </summary>
    public const int GroundLayer = 8;

    public static void Register()
    {
        // The index is what SceneManager.LoadScene takes; Program loads 0. Mailinglist has an
        // empty builder, so loading it leaves only the objects kept by DontDestroyOnLoad.
        Engine.AddScene(0, "Chamber", Chamber);
        Engine.AddScene(1, "ThroneRoom", ThroneRoom);
        Engine.AddScene(2, "Mailinglist", () => { });
    }

    static void Chamber()
    {
        MakePlayer();
        Ground();

        var controller = Make("GameController", Vector3.zero);
        // Scripts are woken in object order and then in component order, so FadingSequence gets
        // Awake and OnEnable before GameController does.
        controller.AddComponent<FadingSequence>();
        var game = controller.AddComponent<GameController>();
        // Three AudioSources share this object; GetComponent<AudioSource> would return the first
        // one, tickingSound.
        game.tickingSound = controller.AddComponent<AudioSource>();
        game.tickingSound.clip = Clip("ticking");
        game.audioSource = controller.AddComponent<AudioSource>();
        game.gameStateAudio = controller.AddComponent<AudioSource>();
        game.spikeOutSounds = Clips("spike out", 2);
        game.spikeReturnSound = Clip("spike return");
        game.gameOverSound = Clip("game over");
        game.correctDiceSound = Clip("correct dice");
        game.pentagramCompleteSound = Clip("pentagram complete");
        game.musicIntoChamber = Clip("music into chamber");
        game.musicInsideChamber = Clip("music inside chamber");

        game.spikeContainers = new Transform[5];
        for (int row = 1; row <= 5; row++)
        {
            // Rows sit at x 4 and z = 2 * row - 6, giving -4, -2, 0, 2 and 4; each container's
            // first child is its audio object, and the two spikes follow at local z -0.5 and 0.5.
            var spikes = Make("Spikes" + row, new Vector3(4, 0, 2 * row - 6));
            Make($"Spikes{row}Audio", Vector3.zero, spikes.transform).AddComponent<AudioSource>();
            for (int i = 1; i <= 2; i++)
            {
                var spike = Make($"Spike{row}-{i}", new Vector3(0, 0, i - 1.5f), spikes.transform);
                spike.tag = "Spike";
                spike.AddComponent<Animator>();
                spike.AddComponent<Spike>();
                Box(spike, new Vector3(0.5f, 1, 0.5f));
            }
            game.spikeContainers[row - 1] = spikes.transform;
        }

        var elevator = Make("Elevator", new Vector3(0, -2, 0));
        game.elevator = elevator.AddComponent<Animator>();
        elevator.AddComponent<AudioSource>().clip = Clip("elevator");

        game.diceMarker = Make("DiceMarker", new Vector3(2, 0, 0)).transform;
        // Eight markers at local x 0.3 to 2.4 in steps of 0.3, just above the floor.
        for (int i = 1; i <= 8; i++)
        {
            Make("Marker" + i, new Vector3(i * 0.3f, 0.05f, 0), game.diceMarker);
        }

        for (int group = 1; group <= 2; group++)
        {
            // Lamp groups 1 and 2 sit at x -1.5 and 1.5, and each has its Light on a child object.
            var lamp = Make("Lamp" + group, new Vector3(group * 3 - 4.5f, 3, 3));
            lamp.AddComponent<AudioSource>();
            var lampScript = lamp.AddComponent<Lamp>();
            lampScript.lampGroup = group;
            lampScript.flickerSounds = Clips("flicker", 2);
            Make($"Lamp{group}Light", Vector3.zero, lamp.transform).AddComponent<Light>();
        }

        Make("PentagramFire", new Vector3(2, 0, 1)).AddComponent<ParticleSystem>();
        Make("PentagramSmoke", new Vector3(2, 0, -1)).AddComponent<ParticleSystem>();
        Make("Pentagram", new Vector3(2, 0.01f, 0)).AddComponent<RotateMe>();
        // ElevatorTrigger carries only a collider, so it can serve as the other object of a
        // trigger command.
        Box(Make("ElevatorTrigger", new Vector3(0, 1, -4)), new Vector3(2, 2, 2));

        // On the first start the player is turned to -90 degrees and looks along -x at this die.
        var tableDice = Make("TableDice", new Vector3(-3, 1.6f, 0));
        tableDice.AddComponent<Rigidbody>();
        Box(tableDice, new Vector3(0.2f, 0.2f, 0.2f));
        tableDice.AddComponent<DiceBehaviour>();
    }

    static void ThroneRoom()
    {
        MakePlayer();
        Ground();

        var sequence = Make("ThroneSequence", Vector3.zero);
        sequence.AddComponent<FadingSequence>();
        var throne = sequence.AddComponent<ThroneSequence>();
        Box(Make("CorridorTrigger", new Vector3(0, 1, 5)), new Vector3(2, 2, 1));
        // The throne trigger starts disabled, so Program's trigger and hit commands refuse it
        // until a script enables it.
        throne.throneCollider = Box(Make("ThroneTrigger", new Vector3(0, 1, 15)), new Vector3(2, 2, 2));
        throne.throneCollider.enabled = false;
        Box(Make("exitteleport", new Vector3(0, 1, -5)), new Vector3(2, 2, 1));
        Box(Make("DeathFall", new Vector3(0, -30, 0)), new Vector3(100, 1, 100));

        throne.corridor = Make("Corridor", new Vector3(0, 0, 3));
        throne.wall = Make("Wall", new Vector3(0, 0, 4));
        throne.wall.SetActive(false);
        var endingCamera = Make("EndingCamera", new Vector3(0, 3, 10));
        endingCamera.AddComponent<Camera>();
        throne.endingCam = endingCamera.AddComponent<Animator>();
        // While inactive, the ending camera's components are left out of FindObjectsOfType;
        // SetActive(true) after the load wakes its subtree.
        endingCamera.SetActive(false);
        throne.king = Make("King", new Vector3(0, 1, 16));
        throne.hailTheKing = Make("HailTheKing", new Vector3(0, 4, 17));
        throne.hailTheKing.AddComponent<LookDir>();
        throne.dice = Make("ThroneDice", new Vector3(0, 5, 16)).AddComponent<Rigidbody>();
        throne.diceCollider = Make("DiceCollider", new Vector3(0, 2, 16));
        throne.headCutAudiosource = Make("HeadCut", new Vector3(0, 2, 16)).AddComponent<AudioSource>();
        throne.bloodFX = Make("KingBloodFX", new Vector3(0, 2, 16));
        throne.endMusic = Clip("end music");
        throne.endAmbience = Clip("end ambience");
        throne.headClipSound = Clip("head cut");
    }

    /// <summary>The player, with the main camera as a child and the hand (DiceParent) under it.</summary>
    static void MakePlayer()
    {
        var player = Make("Player", Vector3.zero);
        player.AddComponent<Rigidbody>();
        // A 0.6 by 2 by 0.6 box centred 1 above the origin, so it spans from the feet at y 0 up to
        // y 2.
        Box(player, new Vector3(0.6f, 2, 0.6f), new Vector3(0, 1, 0));
        player.AddComponent<AudioSource>();
        player.AddComponent<FPSController>().groundedMask = 1 << GroundLayer;

        // Eye height is 1.6; the MainCamera tag is what Camera.main looks for.
        var camera = Make("Camera", new Vector3(0, 1.6f, 0), player.transform);
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        var shake = camera.AddComponent<CameraShake>();
        shake.shakeDuration = 1;
        // The shake starts disabled; setting enabled to true later calls OnEnable, because the
        // script will already have been woken.
        shake.enabled = false;

        var dice = player.AddComponent<DiceController>();
        // DiceParent hangs under the camera, so the hand follows where the player looks.
        dice.diceParent = Make("DiceParent", new Vector3(0.3f, -0.3f, 0.6f), camera.transform).transform;
        // The prefab is built like any other object and so enters the scene list; Engine.Prefab
        // below takes it and its subtree out, so it is not found, updated or woken, only cloned by
        // Instantiate.
        dice.dicePrefab = new GameObject("Dice");
        dice.dicePrefab.AddComponent<Rigidbody>();
        Box(dice.dicePrefab, new Vector3(0.1f, 0.1f, 0.1f));
        dice.dicePrefab.AddComponent<AudioSource>();
        // MeshRenderer.material gives each renderer its own copy on first use, so colours set on a
        // cloned die leave this shared material unchanged.
        dice.dicePrefab.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "Dice" };
        dice.dicePrefab.AddComponent<Dice>().diceSounds = Clips("dice", 2);
        Engine.Prefab(dice.dicePrefab);

        player.AddComponent<FootstepSounds>().footsteps = Clips("footstep", 2);
        var script = player.AddComponent<Player>();
        // The blood effect is a child at chest height, so it moves with the player.
        script.bloodFX = Make("BloodFX", new Vector3(0, 1.5f, 0), player.transform);
        script.camShake = shake;
        script.breatheSound = Clip("breathe");
        script.hurtSounds = Clips("hurt", 2);
    }

    static void Ground()
    {
        var floor = Make("Floor", new Vector3(0, -0.5f, 0));
        floor.layer = GroundLayer;
        Box(floor, new Vector3(40, 1, 40));
    }

    /// <summary>
    /// The parent is set first, while the new object is still at the origin, and localPosition then
    /// places it relative to that parent; with no parent, the position is a world position.
    /// </summary>
    static GameObject Make(string name, Vector3 position, Transform parent = null)
    {
        var made = new GameObject(name);
        made.transform.parent = parent;
        made.transform.localPosition = position;
        return made;
    }

    /// <summary>
    /// The collider is returned so a caller can keep it, as ThroneRoom does for throneCollider;
    /// center defaults to the zero vector.
    /// </summary>
    static Collider Box(GameObject owner, Vector3 size, Vector3 center = default)
    {
        var box = owner.AddComponent<Collider>();
        box.size = size;
        box.center = center;
        return box;
    }

    static AudioClip Clip(string name) => new AudioClip { name = name };
    /// <summary>
    /// Clips("footstep", 2) gives clips named footstep 1 and footstep 2.
    /// </summary>
    static AudioClip[] Clips(string name, int count) => Enumerable.Range(1, count).Select(i => Clip($"{name} {i}")).ToArray();
}
