/*
 * Opens the game scene through Play and checks features beside flight: the more-games picker and
 * its button, when the pilot radio sounds, the camera's pitch limit, the nose light's range and
 * how the tilt mover reads the accelerometer. Tests advance time with Play.Frames or Play.Seconds,
 * then read objects found by Play.Get and the printed lines gathered in Play.Output.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TouchControlsKit;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ExtrasTests
{
    [Fact]
    public async Task MoreGamesShowsAnotherGameAndNeverThisOne()
    {
        Play.Open("game");
        var links = Play.Get<LoadXML>("MoreGamesBtn");
        // This entry's title equals Scenes.ThisGame, so the shown title must come from the two
        // other games checked below, never from this one.
        links.RecomendedGames.Add(new LoadXML.moreGamesLnks { gameTitle = Scenes.ThisGame });
        // FindRandomGame runs on a worker task, and WhenAny against a five-second delay makes the
        // test fail, not hang, if the pick never ends.
        var pick = Task.Run(links.FindRandomGame);
        Assert.Same(pick, await Task.WhenAny(pick, Task.Delay(5000)));
        Assert.False(Play.Get<Button>("MoreGamesBtn").interactable);
        Play.Frames(3);
        Assert.Equal(4, links.RecomendedGames.Count);
        Assert.Contains(Play.Get<Text>("MoreGamesTitle").text, new[] { "Harbour Crane Puzzle", "Desert Truck Rally" });
        Assert.True(Play.Get<Button>("MoreGamesBtn").interactable);
        Assert.Equal(64, Play.Get<RawImage>("MoreGamesBtn").texture.width);
        links.GoGameLink();
        Assert.Contains("[open url] https://moregames.example/", Play.Output.ToString());
    }

    [Fact]
    public void RadioPlaysAfterFourSecondsAndNeverCutsAClip()
    {
        Play.Open("game");
        var radio = Play.Get<PilotSound>("PilotSound");
        // The playlist becomes one clip of 60·44100 samples at 44100 Hz, which is 60 s.
        radio.myList.Clear();
        radio.myList.Add(AudioClip.Create("long_call", 60 * 44100, 1, 44100, false));
        Play.Seconds(3.9f);
        Assert.DoesNotContain("[sound]", Play.Output.ToString());
        // In all, 3.9 + 56 = 59.9 s have passed, under the clip's 60 s, so a single [sound] line
        // shows that no second clip started while the first played.
        Play.Seconds(56);
        Assert.Single(Regex.Matches(Play.Output.ToString(), @"\[sound\]"));
        Assert.Contains("long_call (60 s) at volume 0.25", Play.Output.ToString());
    }

    [Fact]
    public void CameraPitchIsHeldWithinSixtyDegrees()
    {
        Play.Open("game");
        InputManager.SetAxis("Touchpad0", "Vertical", 1);
        Play.Frames(10);
        // localEulerAngles wraps into 0..360, so a pitch held at -60° reads as 300. The last
        // argument compares to two decimal places.
        Assert.Equal(300, Play.Get<camerarotate>("Camera").transform.localEulerAngles.x, 2);
    }

    [Fact]
    public void NoseLightBlinksBetweenZeroAndTwo()
    {
        Play.Open("game");
        var light = Play.Get<Light>("NoseLight");
        var seen = Enumerable.Range(0, 60).Select(_ => { Play.Frames(1); return light.intensity; }).ToList();
        Assert.All(seen, i => Assert.InRange(i, 0, 2));
        Assert.True(seen.Max() > 1.8f && seen.Min() < 0.2f);
    }

    [Fact]
    public void TiltMoverMeasuresAgainstTheStartPose()
    {
        Play.Open("game", tilt: new Vector3(0.1f, -0.6f, 0));
        var body = Play.Get<Rigidbody>("TiltBody");
        body.velocity = new Vector3(0, -2, 0);
        Play.Frames(1);
        // The physics stub has no gravity, so while the reading still equals the start tilt the
        // velocity must come back exactly as it was set.
        Assert.Equal(new Vector3(0, -2, 0), body.velocity);
        Input.acceleration = new Vector3(0.1f, -0.9f, 0);
        Play.Frames(1);
        Assert.Equal(6, body.velocity.x, 3);
    }
}
