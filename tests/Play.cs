using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the example's scenes as the program does, runs frames and keeps what is printed.</summary>
static class Play
{
    public static StringWriter Output;

    /// <summary>Starts at the menu, as the program does, then opens the scene.</summary>
    public static void Open(string scene, int currentLevel = 1, int lastLevelCompleted = 0, Vector3 tilt = default)
    {
        Scenes.Register();
        PlayerPrefs.SetInt("CurrentLevel", currentLevel);
        PlayerPrefs.SetInt("lastLevelCompleted", lastLevelCompleted);
        Input.acceleration = tilt;
        Console.SetOut(Output = new StringWriter());
        Scenes.Open("menu");
        Frames(1);
        if (scene == "menu") return;
        Scenes.Open(scene);
        Frames(1);
    }

    public static void Frames(int count)
    {
        for (; count > 0; count--) Host.Frame(1 / 60f);
    }

    public static void Seconds(float seconds) => Frames((int)(seconds * 60));
    public static T Get<T>(string name) where T : Component => Host.Find(name).GetComponent<T>();
    public static bool Shown(string name) => Host.Find(name) != null;
    public static GameManager Manager => Singleton<GameManager>.Instance;
    public static GAircraft Aircraft => Get<GAircraft>("Helicopter");
}
