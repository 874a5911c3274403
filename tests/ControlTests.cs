/*
 * Checks the touch, mouse and keyboard controls of CameraControll and of the third-person figure
 * through scripted play sessions. A touch command gives a finger index, a phase and screen
 * coordinates: a finger on the left half walks and one on the right half turns, as Drag and Turn
 * do. Walking is expected at 1.6 units per step along the yaw, which starts at 238, and in first
 * person the camera sits 0.52 above camSphere. The tests read and set the static members of
 * CameraControll directly and call its private FixedUpdate by reflection.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class ControlTests
{
    [Fact]
    public void ALeftDragWalksTheWayTheCameraFaces()
    {
        var p = Play.InPlay();
        Vector3 from = p.At("camSphere");
        p.Then("touch 0 down 200 200", "frames 1", "touch 0 move 200 240", "frames 25");
        Assert.True(p.Drawn("st4") && p.Drawn("st0") && p.Drawn("st1"));
        // Holding the finger 40 pixels above where it went down shows the stick images, with st1
        // at the anchor (200, 200) and st0 at (230, 270).
        Assert.Equal(new Vector3(230, 270, 0), p.At("st0"));
        Assert.Equal(new Vector3(200, 200, 0), p.At("st1"));
        p.Run("touch 0 up", "frames 2");
        Vector3 moved = p.At("camSphere") - from;
        // Twenty-five frames at 1.6 per step give 25 × 1.6 × Host.Step. The x share of the move is
        // sin 238°, the starting yaw.
        Assert.Equal(25 * 1.6f * Host.Step, moved.magnitude, 3);
        Assert.Equal(Mathf.Sin(238 * Mathf.Deg2Rad), moved.x / moved.magnitude, 3);
        Assert.Equal(p.At("camSphere").y + 0.52f, p.At("Main Camera").y, 3);
        Assert.False(p.Drawn("st4"));
    }

    [Fact]
    public void ARightDragTurnsWithYawWrappedAndPitchHeld()
    {
        var p = Play.InPlay().Turn(130);
        // Turning 130 degrees from 238 gives 368, which wraps to 8.
        Assert.Equal((238 + 130) % 360, CameraControll.rotY, 0);
        Assert.Equal(CameraControll.rotY, p["Main Camera"].transform.eulerAngles.y, 1);
        p.Drag(600, 200, 0, 40, 80);
        // Dragging up for 80 frames stops the pitch between −88 and −86, and dragging down for 150
        // frames stops it between 86 and 88.
        Assert.InRange(CameraControll.rotX, -88, -86);
        p.Drag(600, 240, 0, -40, 150);
        Assert.InRange(CameraControll.rotX, 86, 88);
    }

    [Fact]
    public void TwoFingersWalkAndTurnAtOnceAndACrossingFingerIsAnchoredAgain()
    {
        var p = Play.InPlay();
        Vector3 from = p.At("camSphere");
        p.Run("touch 0 down 600 200", "touch 1 down 200 200", "frames 1", "touch 0 move 640 200", "touch 1 move 200 240", "frames 10");
        // Within the same 10 frames, the right finger's 40 pixels turn the yaw by 15, from 238 to
        // 253, while the left finger walks 10 × 1.6 × Host.Step.
        Assert.Equal(238 + 15, CameraControll.rotY, 1);
        Assert.Equal(10 * 1.6f * Host.Step, (p.At("camSphere") - from).magnitude, 2);
        // The walking finger crosses into the right half: anchored again where it is, it turns nothing.
        p.Run("touch 1 move 420 240", "frames 5");
        Assert.Equal(238 + 15, CameraControll.rotY, 1);
    }

    [Fact]
    public void BearingsPitchUndoAndStrengthCap()
    {
        // The bearing is measured clockwise from +y: (0, 1) gives 0, (1, 0) gives 90 and (−1, 0)
        // gives 270.
        Assert.Equal((0f, 90f, 270f), (CameraControll.angle(new Vector2(0, 1)), CameraControll.angle(new Vector2(1, 0)), CameraControll.angle(new Vector2(-1, 0))));
        var p = Play.InPlay();
        Vector3 from = p.At("camSphere");
        p.Drag(200, 200, 0, 80, 10);
        // An 80-pixel drag walks no faster than the 1.6 per step that a 40-pixel drag gives.
        Assert.Equal(10 * 1.6f * Host.Step, (p.At("camSphere") - from).magnitude, 3);
        CameraControll.rotX = 87.5f;
        p.Drag(600, 240, 0, -40, 1);
        // At a pitch of 87.5, a one-frame downward drag leaves the pitch unchanged.
        Assert.Equal(87.5f, CameraControll.rotX, 3);
    }

    [Fact]
    public void AFingerOnTheGearNeitherWalksNorActs()
    {
        // By GlassTests' Yaw, a yaw of 290 faces the pane at index 0, g_u_005. While a finger is
        // over the gear, a tap leaves that pane whole and a drag neither walks nor shows the
        // stick.
        var p = Play.InPlay().Face(290).Then("pointer enter gear");
        Vector3 from = p.At("camSphere");
        p.Tap();
        p.Drag(200, 200, 0, 40, 10);
        Assert.Equal(from, p.At("camSphere"));
        Assert.True(p["g_u_005"].activeSelf);
        Assert.False(p.Drawn("st4"));
        p.Run("pointer exit gear");
        p.Drag(200, 200, 0, 40, 10);
        Assert.NotEqual(from, p.At("camSphere"));
    }

    [Fact]
    public void DesktopMouseTurnsAndKeysWalkLiftAndSwitch()
    {
        var p = new Play(desktop: true).Then("frames 5", "mouse 10 4", "frames 1");
        // Mouse x 10 turns the yaw by 10 × 1.5 to 253. Mouse y 4 moves the pitch by 4 × −1.5, from
        // −5 to −11, which the camera's euler x expects as 360 − 11.
        Assert.Equal((238 + 15, -5 - 6), (CameraControll.rotY, CameraControll.rotX));
        Assert.Equal(0, Vector3.Distance(new Vector3(360 - 11, 253, 0), p["Main Camera"].transform.eulerAngles), 3);
        Vector3 from = p.At("camSphere");
        p.Run("key W down", "frames 10");
        Vector3 walked = p.At("camSphere") - from;
        // Walking forward at yaw 253 should give a z share of cos 253° × 10 × 1.6 × Host.Step.
        Assert.Equal(Mathf.Cos(253 * Mathf.Deg2Rad) * 10 * 1.6f * Host.Step, walked.z, 3);
        p.Run("key S down", "frames 10");
        // After 10 frames of W and 10 more with S also held, the camera is back at its start; Q
        // then raises it.
        Assert.Equal(0, (p.At("camSphere") - from).magnitude, 3);
        p.Run("key W up", "key S up", "key Q down", "frames 5", "key Q up");
        Assert.True(p.At("camSphere").y > from.y);

        // A frame with two physics steps still takes the press once.
        p.Run("key Space down");
        // A second FixedUpdate is run by hand while Space is down, so that frame gets two physics
        // steps. The single press should still leave camTrack at −1.
        typeof(CameraControll).GetMethod("FixedUpdate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(p.Get<CameraControll>("Main Camera"), null);
        p.Run("frames 1", "key Space up", "frames 1");
        Assert.Equal(-1, CameraControll.camTrack);
        float around = CameraControll.angleAroundPlayer;
        // With camTrack at −1, the mouse command is expected to add 10 × 80 × Host.Step to
        // angleAroundPlayer and to keep the camera 0.7 from the figure.
        p.Run("mouse 10 0 0.1", "frames 2");
        Assert.Equal(around + 10 * 80 * Host.Step, CameraControll.angleAroundPlayer, 3);
        Assert.Equal(0.7f, Vector3.Distance(p.At("Main Camera"), p.At("figure_body")), 2);
    }

    [Fact]
    public void ThirdPersonOrbitsTheFigureAndFirstPersonComesBack()
    {
        var p = Play.InPlay().Then("click change_track", "frames 30", "click pressSelect", "frames 60", "click pressOption1", "frames 60");
        Assert.True(p["figure_head"].activeSelf && p["figure_body"].activeSelf);
        Assert.False(p.Get<UnityEngine.UI.Image>("st5").enabled || p["cs-edge"].activeSelf);
        // In the Physics stub, layer 2 is the layer its Raycast skips. In third person cs-vaz is
        // moved to layer 0, so rays can meet it there.
        Assert.Equal(0, p["cs-vaz"].layer);
        Assert.Equal(1, Vector3.Distance(p.At("Main Camera"), p.At("figure_body")), 3);

        // A wall behind the camera pulls it in; taken away, it lets out by 0.015 a step.
        var wall = new GameObject("wall", typeof(BoxCollider));
        Vector3 back = p.At("Main Camera") - p.At("figure_body");
        wall.transform.position = p.At("figure_body") + back * 0.8f;
        wall.transform.localScale = new Vector3(0.1f, 1, 0.1f);
        p.Run("frames 2");
        float pulled = Vector3.Distance(p.At("Main Camera"), p.At("figure_body"));
        Assert.InRange(pulled, 0.5f, 0.8f);
        // Once inactive, the wall no longer counts for Raycast, and over the next two frames the
        // camera moves out by 2 × 0.015.
        wall.SetActive(false);
        p.Run("frames 2");
        Assert.Equal(pulled + 2 * 0.015f, Vector3.Distance(p.At("Main Camera"), p.At("figure_body")), 3);

        p.Run("click change_track", "frames 30", "click pressSelect", "frames 60");
        Vector3 cam = p.At("Main Camera");
        // Choosing first person again moves camSphere to where the camera was and puts the camera
        // 0.52 above it. The figure hides, and cs-vaz returns to layer 2.
        p.Run("click pressOption0", "frames 1");
        Assert.Equal(cam, p.At("camSphere"));
        Assert.Equal(cam.y + 0.52f, p.At("Main Camera").y, 3);
        Assert.False(p["figure_body"].activeSelf || p["figure_head"].activeSelf);
        Assert.Equal(2, p["cs-vaz"].layer);
    }

    [Fact]
    public void TheFigureIsPushedFollowedByItsHeadAndRespawns()
    {
        var p = Play.InPlay().Then("click change_track", "frames 30", "click pressSelect", "frames 60", "click pressOption1", "frames 60");
        Vector3 offset = p.At("figure_head") - p.At("figure_body");
        p.Drag(200, 200, 0, 40, 10);
        Vector3 v = p.Get<Rigidbody>("figure_body").velocity;
        // In third person a walk drag gives the body a velocity along rotY, with an x share of sin
        // rotY. The head keeps its offset from the body and turns to angleAroundPlayer.
        Assert.Equal(Mathf.Sin(CameraControll.rotY * Mathf.Deg2Rad), v.x / v.magnitude, 2);
        Assert.Equal(offset, p.At("figure_head") - p.At("figure_body"));
        Assert.Equal(CameraControll.angleAroundPlayer, p["figure_head"].transform.eulerAngles.y, 1);

        // A body dropped to y −6 is put back at (0, 30, 0) on the next frame, with zero velocity
        // and the pitch set to 90.
        p["figure_body"].transform.position = new Vector3(1, -6, 1);
        p.Run("frames 1");
        Assert.Equal(new Vector3(0, 30, 0), p.At("figure_body"));
        Assert.Equal(Vector3.zero, p.Get<Rigidbody>("figure_body").velocity);
        Assert.Equal(90, CameraControll.pitch);

        Assert.False(figure_control.inWASD());
        // inWASD turns true as soon as D is down, before any frame has run.
        p.Run("key D down");
        Assert.True(figure_control.inWASD());
    }
}
