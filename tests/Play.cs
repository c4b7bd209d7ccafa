using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes through the stand-in's frames; the console is the log.</summary>
public abstract class Play
{
    readonly StringWriter output = new();

    protected Play()
    {
        Console.SetOut(output);
        Engine.Axes.Clear();
        Scenes.Register();
    }

    protected string Log => output.ToString();
    protected int Count(string text) => Log.Split('\n').Count(line => line.Contains(text));
    protected static float Alpha => Engine.Overlay?.a ?? 0;

    protected static void Load(int scene, bool firstStart = false)
    {
        GameController.firstStart = firstStart;
        SceneManager.LoadScene(scene);
        Engine.Step();
    }

    protected static GameObject Named(string name) => Engine.Find(name);
    protected static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();
    protected static Dice[] AllDice => UnityEngine.Object.FindObjectsOfType<Dice>();
    protected static bool Lit(string light) => Named(light).GetComponent<Light>().enabled;

    protected static void Trigger(string target, string other) => Named(target).SendMessage("OnTriggerEnter", Named(other).GetComponent<Collider>());
    protected static void Hit(string target, string other) => Named(target).SendMessage("OnCollisionEnter", new Collision(Named(other).GetComponent<Collider>()));

    protected static void Press(KeyCode key)
    {
        Engine.Keys.Add(key);
        Engine.Step();
    }

    protected static void Click()
    {
        Engine.MouseButtons.Add(0);
        Engine.Step();
    }

    /// <summary>The chamber started from its trigger, with a die in hand after the cooldown.</summary>
    protected static Dice StartGame()
    {
        Load(0);
        Trigger("Player", "ElevatorTrigger");
        Engine.Run(10.1f);
        return AllDice.Last();
    }

    /// <summary>Throws the die in hand turned by Euler(x, 0, z) and runs until it has come to rest.</summary>
    protected static Dice Throw(float x, float z)
    {
        Click();
        var dice = AllDice.Last();
        dice.transform.rotation = Quaternion.Euler(x, 0, z);
        while (dice.Number < 0) Engine.Step();
        return dice;
    }
}
