// Stands in for the Heyzap ad service, which is not rebuilt: it prints the ads it would show.
// Nothing shows before start; start asks for a video, and a video is available once a fetch made
// earlier has completed (a frame later).
using System;
using UnityEngine;

public static class HeyzapAds
{
    public const int FLAG_NO_OPTIONS = 0;
    internal static bool started;

    static HeyzapAds() => Host.reset += () => { started = false; HZVideoAd.fetchedFrame = -1; };

    public static void start(string publisherId, int flags)
    {
        started = true;
        Console.WriteLine("[ads] started");
        HZVideoAd.fetch("default");
    }
}

public static class HZInterstitialAd
{
    public static void show(string tag)
    {
        if (HeyzapAds.started) Console.WriteLine("[ads] interstitial shown");
    }
}

public static class HZVideoAd
{
    internal static int fetchedFrame = -1;

    public static void fetch(string tag)
    {
        if (HeyzapAds.started && fetchedFrame < 0) fetchedFrame = Time.frameCount;
    }

    public static bool isAvailable(string tag) => fetchedFrame >= 0 && fetchedFrame < Time.frameCount;

    public static void show(string tag)
    {
        if (!isAvailable(tag)) return;
        fetchedFrame = -1;
        Console.WriteLine("[ads] video shown");
    }
}
