/*
 * Runs the game scene and checks the aircraft: throttle from the slider and the right stick, stick
 * response falling with speed, the trail line on a node, and a crash only after a hard impact.
 * Inputs go through the aircraft's fields and InputManager.SetAxis, and time advances with
 * Play.Seconds, Play.Frames or a single Host.Frame.
 */
using System.Linq;
using TouchControlsKit;
using UnityEngine;
using Xunit;

public class FlightTests
{
    [Fact]
    public void SliderLiftsTheHelicopterUntilTheMotorStops()
    {
        Play.Open("game");
        Play.Seconds(1);
        var aircraft = Play.Aircraft;
        aircraft.gazSlider.value = 1;
        Play.Seconds(0.5f);
        Assert.InRange(aircraft.transform.position.y, 1.5f, 2.5f);
        Assert.Equal(2, Play.Manager.Height);
        Assert.InRange(Play.Manager.Speed, 8, 14);
        aircraft.MotorFun();
        Play.Frames(2);
        Assert.Equal(0, aircraft.inputThrottle_output);
    }

    [Fact]
    public void FullPullOnTheRightStickGivesFullReverse()
    {
        Play.Open("game");
        Play.Seconds(1);
        Play.Aircraft.gazSlider.value = 1;
        InputManager.SetAxis("JoystickRight", "Vertical", -1);
        Play.Frames(3);
        Assert.Equal(-1, Play.Aircraft.inputThrottle_output, 3);
    }

    [Fact]
    public void ControlsSoftenWithSpeedDownToTheLimit()
    {
        Play.Open("game");
        Play.Seconds(1);
        var aircraft = Play.Aircraft;
        aircraft.inputSensivityCoefficientSpeed = 2;
        InputManager.SetAxis("Joystick", "Horizontal", 1);
        aircraft.speed = 3;
        // A single step after setting speed 3 and coefficient 2 turns full right stick into 0.625.
        Host.Frame(Time.fixedDeltaTime);
        Assert.Equal(0.625f, aircraft.inputAilerons_output, 3);
    }

    [Fact]
    public void NodeNameKeysSetTheLabeledTrailWhichFollowsTheNode()
    {
        Play.Open("game");
        // Takes the first active object whose name holds _trail_. Its widths and material are
        // checked before any frame runs.
        var line = Host.Active.First(g => g.name.Contains("_trail_")).GetComponent<LineRenderer>();
        Assert.Equal(0.4f, line.startWidth);
        Assert.Equal(0.2f, line.endWidth);
        Assert.Equal("Particles/Additive", line.material.name);
        Play.Frames(10);
        Assert.InRange(line.positions.Length, 2, 20);
    }

    [Fact]
    public void HardImpactEndsTheRoundAndSoftOneDoesNot()
    {
        Play.Open("game");
        Play.Seconds(0.6f);
        var body = Play.Aircraft.rigidbody;
        body.transform.position = new Vector3(0, 0.6f, 0);
        body.velocity = new Vector3(0, -3, 0);
        Play.Frames(6);
        Assert.False(Play.Aircraft.isCrashed);
        // The stub's Physics sends OnCollisionEnter only for a pair that did not overlap in the
        // step before. The body is raised first so that a second impact can be a new contact.
        body.transform.position = new Vector3(0, 1.6f, 0);
        body.velocity = new Vector3(0, -15, 0);
        Play.Frames(10);
        Assert.True(Play.Aircraft.isCrashed);
        Assert.True(Play.Shown("GameOverWin"));
    }
}
