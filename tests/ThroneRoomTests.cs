/*
 * Walks the throne room from its red fade-in through the corridor and throne triggers to the
 * ending and the load of the mailing list scene. It also checks that a fall there sends the player
 * back to the chamber.
 */
using UnityEngine;
using Xunit;

public class ThroneRoomTests : Play
{
    /// <summary>
    /// Objects hidden on load; all are shown 0.25 s after the throne trigger.
    /// </summary>
    static readonly string[] ending = { "King", "HailTheKing", "DiceCollider", "ThroneDice", "EndingCamera" };

    [Fact]
    public void TheCorridorAndTheThroneLeadThroughTheEndingToTheMailingList()
    {
        Load(1);
        Assert.Equal(new Color(1, 0, 0, Alpha), Engine.Overlay);
        Assert.DoesNotContain(ending, name => Named(name).activeSelf);
        Assert.Contains("sound PlaySoundAction: end ambience", Log);

        Trigger("Player", "CorridorTrigger");
        Assert.True(Named("ThroneTrigger").GetComponent<Collider>().enabled);
        Assert.False(Named("Corridor").activeSelf);
        Assert.True(Named("Wall").activeSelf);

        Trigger("Player", "ThroneTrigger");
        Engine.Run(0.25f);
        Assert.False(Named("Player").activeSelf);
        Assert.All(ending, name => Assert.True(Named(name).activeSelf));
        Assert.Contains("sound PlaySoundAction: end music", Log);
        var hail = Named("HailTheKing").transform;
        // The direction from HailTheKing to the ending camera matches HailTheKing's forward axis,
        // so it faces the camera.
        Assert.True(Vector3.Distance((Named("EndingCamera").transform.position - hail.position).normalized, hail.forward) < 1e-3);

        Engine.Run(4);
        Assert.False(Named("ThroneDice").GetComponent<Rigidbody>().isKinematic);
        Assert.Contains("sound HeadCut: head cut", Log);
        Assert.True(Named("KingBloodFX").activeSelf);
        // firstStart is cleared first so that the final true shows the ending sets it again. The
        // scene changes between 26.15 and 26.35 seconds after the throne trigger (0.25 + 4 + 21.9,
        // then 0.2 more).
        GameController.firstStart = false;
        Engine.Run(21.9f);
        Assert.Equal("ThroneRoom", Engine.SceneName);
        Engine.Run(0.2f);
        Assert.Equal("Mailinglist", Engine.SceneName);
        Assert.True(GameController.firstStart);
    }

    [Fact]
    public void FallingOntoDeathFallReloadsTheChamber()
    {
        Load(1);
        Hit("Player", "DeathFall");
        Assert.False(Find<FPSController>().enabled);
        Assert.Contains("sound Player: hurt", Log);
        // The chamber is loaded again within 1.1 s of the fall.
        Engine.Run(1.1f);
        Assert.Equal("Chamber", Engine.SceneName);
    }
}
