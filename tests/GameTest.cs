using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test is a new start of the example program over its own save file.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string save = Path.GetTempFileName();

    /// <summary>Starts the game; the save holds the given lines (a returning player has seen the tutorial).</summary>
    protected void Boot(string saveLines = "tutorialSeen=1")
    {
        File.WriteAllText(save, saveLines.Replace(' ', '\n'));
        LevelController.pause = false;
        Game.Start(save);
    }

    protected static GameObject Player => Scenes.Level.GetPlayerObject();
    protected static Player_Move Move => Player.GetComponent<Player_Move>();
    protected static SaveController Save => GameController.current.GetSaveController();
    protected static float X => Player.transform.position.x;
    protected static T Get<T>(object target, string field) => (T)Scenes.Get(target, field);
    protected static string Lit(Transform slots) => Enumerable.Range(0, slots.childCount).Count(i => slots.GetChild(i).gameObject.activeSelf) + "/5";
    protected static string Icons => string.Join(",", Enumerable.Range(0, Scenes.Icons.childCount).Select(i => Scenes.Icons.GetChild(i).GetComponent<PowerUpScript>().powerUpType));
    protected static UM_GameServiceManager Service => SA.Pattern.Singleton<UM_GameServiceManager>.Instance;

    protected static void Frames(int n) => Engine.Step(n);

    protected static void Press(KeyCode key)
    {
        Engine.Press(key);
        Engine.Step();
    }

    protected static void Click(string button) => Game.Run("click " + button);

    /// <summary>Runs frames until the player is past x, or the frames run out.</summary>
    protected static void RunTo(float x, int most = 3000)
    {
        for (int i = 0; i < most && X < x; i++) Engine.Step();
    }

    public void Dispose() => File.Delete(save);
}
