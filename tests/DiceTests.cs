/*
 * Checks a die's life in the chamber, from the ten-second wait before it appears in hand to the
 * click that throws it and the wait until it rests. It then covers reading the top face, moving
 * the die to a marker and what each number does to the spike rows. Play's StartGame and Throw do
 * the clicking and stepping. Number stays -1 until the die has rested and reported, which is what
 * Throw's stepping loop waits for.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class DiceTests : Play
{
    [Fact]
    public void ADieAppearsInHandAfterTheCooldownAndAClickThrowsIt()
    {
        Load(0);
        Trigger("Player", "ElevatorTrigger");
        // Run(9.9) followed by Run(0.2) brackets the ten-second cooldown after the elevator
        // trigger.
        Engine.Run(9.9f);
        Assert.Empty(AllDice);
        Engine.Run(0.2f);
        var dice = AllDice.Single();
        // In hand the die hangs under DiceParent with its collider off; the click detaches it,
        // turns the collider on and makes its body non-kinematic.
        Assert.Same(Named("DiceParent").transform, dice.transform.parent);
        Assert.False(dice.GetComponent<Collider>().enabled);

        Click();
        Assert.Null(dice.transform.parent);
        Assert.True(dice.GetComponent<Collider>().enabled);
        Assert.False(dice.GetComponent<Rigidbody>().isKinematic);
        Assert.Equal(2, dice.OnStopped.GetInvocationList().Length);
        Assert.Contains("sound Player: breathe volume 1.00 loop", Log);
    }

    [Fact]
    public void AMovingDieWaitsAndARestingOneReportsItsTopFaceOnceAndDisablesItself()
    {
        var dice = StartGame();
        Click();
        int reports = 0;
        dice.OnStopped += stopped => reports++;
        for (int i = 0; i < 40; i++)
        {
            // Lifting the die 0.01 every frame keeps it moving, so it must not report; once the
            // lifting stops it rests within a second and reports exactly once.
            dice.transform.position += Vector3.up * 0.01f;
            Engine.Step();
        }
        Assert.Equal(-1, dice.Number);
        Engine.Run(1);
        Assert.Equal(1, reports);
        Assert.InRange(dice.Number, 1, 6);
        Assert.False(dice.enabled);
    }

    [Fact]
    public void TheTopFaceIsTheAxisPointingUpOrTheOppositeOfTheOnePointingDown()
    {
        Load(0);
        // Each tilt brings a different face up. The 10 and 80 degree tilts are not exact right
        // angles, and 100 and (160, 20) go past vertical, so the face comes from which axis points
        // most nearly up or down.
        var tilts = new[] { (10f, 0f), (-90f, 0f), (0f, 80f), (0f, -90f), (100f, 0f), (160f, 20f) };
        var dice = tilts.Select(tilt =>
        {
            // These dice come straight from the controller's prefab with no parent and are thrown
            // directly, skipping the hand and the cooldown.
            var made = UnityEngine.Object.Instantiate(Find<DiceController>().dicePrefab, null).GetComponent<Dice>();
            made.transform.rotation = Quaternion.Euler(tilt.Item1, 0, tilt.Item2);
            made.Throw();
            return made;
        }).ToList();
        // 0.6 seconds is enough for all six untouched dice to rest and report.
        Engine.Run(0.6f);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, dice.Select(d => d.Number));
    }

    [Fact]
    public void SixesTurnRedOnTheMarkersAfterTheFiveNumbers()
    {
        StartGame();
        var first = Throw(180, 0);
        // Sixes turn red and land on the markers after the five used for the other numbers: the
        // first six goes to Marker6, the next to Marker7.
        Assert.Equal(Named("Marker6").transform.position, first.transform.position);
        Assert.Equal(Color.red, first.GetComponent<MeshRenderer>().material.GetColor("_Color"));
        Assert.Contains("sound GameController: correct dice", Log);
        Engine.Run(10.05f);
        Assert.Equal(Named("Marker7").transform.position, Throw(180, 0).transform.position);
    }

    [Fact]
    public void OtherNumbersFireTheirRowAfterTheDelayKillBrieflyAndAreMarkedTheFirstTime()
    {
        StartGame();
        var game = Find<GameController>();
        var first = Throw(0, 90);
        Assert.Contains("sound GameController: ticking", Log);
        // The row fires between 4.9 and 5.1 seconds after the stop. Count("Spike3-") finds the two
        // spikes of row 3, and the deadly window closes within the next 0.2 seconds.
        Engine.Run(4.9f);
        Assert.Equal(0, Count(": Activate"));
        Engine.Run(0.2f);
        Assert.Equal(2, Count(": Activate"));
        Assert.Equal(2, Count("Spike3-"));
        Assert.True(game.SpikesAreDeadly);
        Engine.Run(0.2f);
        Assert.False(game.SpikesAreDeadly);
        Assert.Equal(Named("Marker3").transform.position, first.transform.position);

        // Five seconds later both spikes return. A second 3 fires the row again but is not moved
        // to Marker3, which was taken the first time.
        Engine.Run(5);
        Assert.Equal(2, Count(": Return"));
        Assert.Contains("sound Spikes3Audio: spike return", Log);
        var second = Throw(0, 90);
        Engine.Run(5.5f);
        Assert.Equal(4, Count(": Activate"));
        Assert.NotEqual(Named("Marker3").transform.position, second.transform.position);
    }

    [Fact]
    public void TheCooldownCountsFromTheStopNotTheThrow()
    {
        var dice = StartGame();
        Click();
        dice.transform.rotation = Quaternion.Euler(180, 0, 0);
        // The die is kept moving for 660 frames before it may rest; one die after 9.9 s and two
        // after 10.1 s, counted from the stop, show that the cooldown starts at the stop.
        for (int i = 0; i < 660; i++)
        {
            dice.transform.position += Vector3.up * 0.01f;
            Engine.Step();
        }
        while (dice.Number < 0) Engine.Step();
        Engine.Run(9.9f);
        Assert.Single(AllDice);
        Engine.Run(0.2f);
        Assert.Equal(2, AllDice.Length);
    }

    [Fact]
    public void TheTableDieIsKickedOnlyByAClickOnItself()
    {
        Load(0, firstStart: true);
        // firstStart puts the table die in the scene. A click while the player faces it gives
        // velocity (0, 10, 0). After turning 180 degrees, another click leaves the velocity
        // exactly the same, so no force was added.
        var body = Named("TableDice").GetComponent<Rigidbody>();
        Click();
        Assert.Equal(new Vector3(0, 10, 0), body.velocity);
        Named("Player").transform.localEulerAngles = new Vector3(0, 180, 0);
        Click();
        Assert.Equal(new Vector3(0, 10, 0), body.velocity);
    }
}
