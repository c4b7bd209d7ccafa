/*
 * Runs the chamber scene end to end through the Play helpers. Each test loads a scene and feeds it
 * triggers, collisions, keys and clicks. It then advances frames with Engine.Run or Engine.Step
 * and reads the log, lights, overlay and objects. Count matches any log line containing the text,
 * and the load done by Load itself already counts as one "scene loaded" line.
 */
using UnityEngine;
using Xunit;

public class ChamberTests : Play
{
    [Fact]
    public void StartStopsParticlesDimsLightsFadesInAndTurnsThePlayerOnlyTheFirstTime()
    {
        // With firstStart set, this is the opening start; Load steps one frame, so the requested
        // load has already happened when the asserts run.
        Load(0, firstStart: true);
        Assert.Contains("particles PentagramSmoke stop", Log);
        Assert.False(Lit("Lamp1Light") || Lit("Lamp2Light"));
        // One frame in, the fade-in overlay is still nearly opaque; half a second later it is
        // gone.
        Assert.InRange(Alpha, 0.9f, 0.99f);
        Assert.Equal(270, Named("Player").transform.localEulerAngles.y, 0.01);
        Engine.Run(0.5f);
        Assert.Null(Engine.Overlay);

        // F1 asks for a reload, and the Step lets it happen at frame end, giving two load lines.
        // The player now faces 0 instead of 270, so the turn happens only on the first start.
        Press(KeyCode.F1);
        Engine.Step();
        Assert.Equal(2, Count("scene loaded: Chamber"));
        Assert.Equal(0, Named("Player").transform.localEulerAngles.y, 0.01);
    }

    [Fact]
    public void AnyOtherTriggerStartsTheGameAndTheLightsFlicker()
    {
        Load(0);
        // Trigger sends OnTriggerEnter straight to the player with the trigger's collider, so no
        // overlap test is involved.
        Trigger("Player", "ElevatorTrigger");
        Assert.False(Named("ElevatorTrigger").GetComponent<Collider>().enabled);
        Assert.Contains("animator Elevator: Start", Log);
        Assert.Contains("sound Elevator: elevator", Log);
        Assert.True(Lit("Lamp1Light") && Lit("Lamp2Light"));
        Engine.Run(4.3f);
        // Over 4.3 seconds the lamps go off at least three times, and every off except perhaps the
        // last is followed by an on.
        Assert.True(Count("Light off") >= 3);
        Assert.True(Count("Light on") >= Count("Light off") - 1);
    }

    [Fact]
    public void ADeadlySpikeEndsTheGameAndTheFadeReloadsButAHarmlessOneDoesNothing()
    {
        StartGame();
        // Throw(0, 0) rests with 1 up. Right after it the spike is harmless; 5.1 s later row 1 has
        // fired and is in its short deadly window, so the same hit kills.
        Throw(0, 0);
        Hit("Player", "Spike1-1");
        Assert.True(Find<FPSController>().enabled);

        Engine.Run(5.1f);
        Hit("Player", "Spike1-1");
        Assert.False(Find<FPSController>().enabled || Find<DiceController>().enabled);
        Assert.True(Find<CameraShake>().enabled && Named("BloodFX").activeSelf);
        Assert.Contains("sound Player: hurt", Log);
        Assert.Contains("sound GameController: game over", Log);
        // The reload comes between 3.9 and 4.1 seconds after the death.
        Engine.Run(3.9f);
        Assert.Equal(1, Count("scene loaded: Chamber"));
        Engine.Run(0.2f);
        Assert.Equal(2, Count("scene loaded: Chamber"));
    }

    [Fact]
    public void TheEleventhF6WinsAndLoadsTheThroneRoom()
    {
        Load(0);
        // Ten F6 presses leave the pentagram incomplete; the eleventh completes it.
        for (int i = 0; i < 10; i++) Press(KeyCode.F6);
        Assert.DoesNotContain("pentagram complete", Log);
        Press(KeyCode.F6);
        Assert.Contains("sound GameController: pentagram complete", Log);
        Assert.Contains("particles PentagramFire play", Log);
        // About three seconds after completion the overlay turns red at its current alpha, and two
        // seconds later the throne room is loaded.
        Engine.Run(3.05f);
        Assert.Equal(new Color(1, 0, 0, Alpha), Engine.Overlay);
        Engine.Run(2);
        Assert.Equal("ThroneRoom", Engine.SceneName);
    }

    [Fact]
    public void TheThirdSixWithoutAllFiveFiresEveryRowAndAClickAfterGameOverReloads()
    {
        StartGame();
        // Euler(180, 0, 0) rests with 6 up; waiting 10.05 s after each throw lets the cooldown
        // pass so the next die is in hand.
        for (int six = 0; six < 3; six++)
        {
            Throw(180, 0);
            Engine.Run(10.05f);
        }
        // Ten Activate lines means every row has fired, two spikes per row; the click during game
        // over then reloads.
        Assert.Equal(10, Count(": Activate"));
        Hit("Player", "Spike5-2");
        Assert.Contains("game over", Log);
        Click();
        Assert.Equal(2, Count("scene loaded: Chamber"));
    }

    [Fact]
    public void EscapeAndTheExitTeleportQuit()
    {
        // Escape in the chamber and the exit teleport in scene 1 each log one quit.
        Load(0);
        Press(KeyCode.Escape);
        Assert.Equal(1, Count("application quit"));
        Load(1);
        Trigger("Player", "exitteleport");
        Assert.Equal(2, Count("application quit"));
    }
}
