/*
 * Tests the smaller chamber scripts one at a time: mouse look and walking, step climbing, camera
 * shake, footsteps, lamp groups, music fades, the fading overlay and a rotating object. Input goes
 * into Engine.Axes, Buttons and Keys before a Step. Results are read back from transforms, bodies,
 * audio sources and the overlay.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ScriptTests : Play
{
    [Fact]
    public void LookIsClampedDiagonalWalkIsNoFasterAndJumpNeedsGround()
    {
        Load(0);
        var camera = Named("Camera").transform;
        var player = Named("Player").transform;
        var body = player.GetComponent<Rigidbody>();
        // A large upward mouse move and a larger downward one both stop at 60 degrees, where the
        // camera's forward y is sin 60, about 0.866.
        Engine.Axes["Mouse Y"] = 100;
        Engine.Step();
        Assert.Equal(Math.Sin(Math.PI / 3), camera.forward.y, 1e-3);
        Engine.Axes["Mouse Y"] = -300;
        Engine.Step();
        Assert.Equal(-Math.Sin(Math.PI / 3), camera.forward.y, 1e-3);

        Engine.Axes.Clear();
        // With both axes at 1 the speed after two seconds is 10, not 10 times root two (about
        // 14.1), so moving diagonally is no faster.
        Engine.Axes["Horizontal"] = Engine.Axes["Vertical"] = 1;
        Engine.Run(2);
        Assert.Equal(10, body.velocity.magnitude, 0.05);

        Engine.Axes.Clear();
        // The grounded jump sets vertical velocity to 5. After the player is moved 3 up, pressing
        // Jump again still leaves it at 5, so no jump is taken in the air.
        Engine.Buttons.Add("Jump");
        Engine.Step();
        Assert.Equal(5, body.velocity.y, 1e-3);
        player.position = new Vector3(0, 3, 0);
        Engine.Step();
        Engine.Buttons.Add("Jump");
        Engine.Step();
        Assert.Equal(5, body.velocity.y, 1e-3);
    }

    [Fact]
    public void StepHandlingLiftsThePlayerOntoALowStep()
    {
        Load(0);
        Find<FPSController>().handleSteps = true;
        // The box is 0.2 high and starts 0.8 ahead; a center of 0.1 makes it span y 0 to 0.2,
        // sitting on the ground.
        var step = new GameObject("Step").AddComponent<Collider>();
        step.transform.position = new Vector3(0, 0, 0.8f);
        step.size = new Vector3(0.6f, 0.2f, 0.6f);
        step.center = new Vector3(0, 0.1f, 0);
        Engine.Axes["Vertical"] = 1;
        Engine.Run(1);
        // After a second of walking forward the player's height lies between 0.15 and 0.5, so the
        // player is on top of the step.
        Assert.InRange(Named("Player").transform.position.y, 0.15f, 0.5f);
    }

    [Fact]
    public void CameraShakeFadesAndReturnsToRest()
    {
        Load(0);
        var camera = Named("Camera").transform;
        var rest = camera.localPosition;
        // Enabling the shake moves the camera on the next frame; about a second later it is back
        // at exactly its rest position.
        Find<CameraShake>().enabled = true;
        Engine.Step();
        Assert.NotEqual(rest, camera.localPosition);
        Engine.Run(1.05f);
        Assert.Equal(rest, camera.localPosition);
    }

    [Fact]
    public void FootstepsSoundAfterMovingPastTheFrequencyButNotForHeight()
    {
        Load(0);
        // No footstep may have sounded before each move, so the first two moves make none; only
        // the third sounds one, and the 5-unit height changes do not trigger it.
        foreach (var position in new[] { new Vector3(0, 5, 0), new Vector3(0, 5, 0.6f), new Vector3(0, 0, 1.2f) })
        {
            Assert.Equal(0, Count("footstep"));
            Named("Player").transform.position = position;
            Engine.Step();
        }
        Assert.Equal(1, Count("sound Player: footstep"));
    }

    [Fact]
    public void SwitchLightsTouchesOnlyItsGroup()
    {
        Load(0);
        // Turning on group 2 leaves lamp 1 dark and plays a flicker on Lamp2.
        Lamp.SwitchLights(2, true);
        Assert.False(Lit("Lamp1Light"));
        Assert.True(Lit("Lamp2Light"));
        Assert.Contains("sound Lamp2: flicker", Log);
    }

    [Fact]
    public void MusicFadesInOnPlayAndCrossfadesWhenTheGameStarts()
    {
        Load(0);
        // Both music sources sit on objects named PlaySoundAction; the intro is the only one
        // playing after load.
        var music = UnityEngine.Object.FindObjectsOfType<AudioSource>().Where(s => s.gameObject.name == "PlaySoundAction").ToList();
        var intro = music.Single(s => s.isPlaying);
        Assert.Equal("music into chamber", intro.clip.name);
        // The intro reaches 0.25 after half a second. After the trigger, the two tracks cross at
        // 0.25 half a second in. About a second in, the intro has stopped at 0 and the inside
        // track loops at 0.5.
        Engine.Run(0.5f);
        Assert.Equal(0.25, intro.volume, 0.02);
        Engine.Run(0.5f);
        Trigger("Player", "ElevatorTrigger");
        var inside = music.Single(s => s != intro);
        Engine.Run(0.5f);
        Assert.Equal(0.25, intro.volume, 0.02);
        Assert.Equal(0.25, inside.volume, 0.02);
        Engine.Run(0.55f);
        Assert.False(intro.isPlaying);
        Assert.Equal(0, intro.volume);
        Assert.Equal(0.5, inside.volume, 1e-3);
        Assert.True(inside.isPlaying && inside.loop);
    }

    [Fact]
    public void FadesCallOnFinishedAndSetColorAndWaitForNextLevelHoldTheOverlay()
    {
        Load(0);
        var fading = Find<FadingSequence>();
        int finished = 0;
        fading.OnFinished = () => finished++;
        // Halfway through a 0.5 s fade-out alpha is 0.5; past the end the overlay is solid red and
        // OnFinished has run.
        fading.FadeOut(0.5f, Color.red);
        Engine.Run(0.25f);
        Assert.Equal(0.5, Alpha, 0.02);
        Assert.Equal(0, finished);
        Engine.Run(0.3f);
        Assert.Equal(Color.red, Engine.Overlay);
        Assert.True(finished > 0);
        fading.FadeIn(0.5f);
        Engine.Run(0.55f);
        Assert.Null(Engine.Overlay);

        // SetColor shows white on the next frame. After WaitForNextLevel a fade-in leaves alpha at
        // 1, so the overlay stays up.
        fading.SetColor(Color.white);
        Engine.Step();
        Assert.Equal(Color.white, Engine.Overlay);
        fading.WaitForNextLevel();
        fading.FadeIn(0.5f);
        Engine.Run(1);
        Assert.Equal(1, Alpha);
    }

    [Fact]
    public void RotateMeTurnsThirtyDegreesASecond()
    {
        Load(0);
        var pentagram = Named("Pentagram").transform;
        float before = pentagram.localEulerAngles.z;
        Engine.Run(1);
        // One second of running adds 30 to the z angle.
        Assert.Equal(30, pentagram.localEulerAngles.z - before, 0.05);
    }
}
