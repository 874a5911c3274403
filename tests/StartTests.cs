/*
 * Covers launch counting and its saving, loading a truncated file, the loading and first-run page
 * timing, the spot light and skybox animation, and the fps label. Each test builds a fresh Play
 * and moves time only with frames commands.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void LaunchesAreCountedUpToThreeAndSavedOnPauseAndQuit()
    {
        // A first launch with no save records started as 1 when paused.
        new Play().Run("pause");
        Assert.Equal(1, Play.Saved().started);

        // InPlay saves started 2, so this launch counts as the third; it skips the instruction
        // pages and quits with started 3.
        var third = Play.InPlay(glass: 4);
        Assert.False(third.Drawn("instruction"));
        Assert.Equal(0, third.Get<UnityEngine.UI.Image>("blurImage").material.GetFloat("_Size"));
        third.Run("quit");
        Assert.True(third.host.ended);
        GameData saved = Play.Saved();
        Assert.Equal((3, 4), (saved.started, saved.glassCounter));

        // Launching again from 3 still saves 3, so the count stops at three.
        new Play(saved: new GameData { started = 3 }).Run("quit");
        Assert.Equal(3, Play.Saved().started);
    }

    [Fact]
    public void AFileCutShortKeepsThePreviousDataAndTheGameGoesOn()
    {
        // Five bytes are fewer than the ten a record takes, so Load prints an
        // EndOfStreamException, started stays 0, and the game keeps running.
        var p = new Play(file: new byte[] { 2, 0, 0, 0, 9 });
        p.Run("frames 120");
        Assert.Contains("EndOfStreamException", p.Printed);
        Assert.Equal(0, GameData.current.started);
        Assert.Contains("label 20.0 ms (50 fps)", p.Run("screen"));
    }

    [Fact]
    public void LoadingWaitsTwoSecondsThenATapFadesItOut()
    {
        // At 20 ms a frame, two seconds is 100 frames. The tap here lands around frame 51, too
        // early, so load stays drawn at full alpha.
        var p = new Play().Then("frames 50").Page();
        Assert.True(p.Drawn("load") && p.Alpha("loading") == 1);
        p.Run("frames 20");
        Assert.False(p.Drawn("load"));
        float hint = p.Alpha("instr_tap1");
        p.Run("frames 10");
        Assert.NotEqual(hint, p.Alpha("instr_tap1"));
        Assert.True(p.Drawn("loading"));
        // Seventeen frames after a tap, the loading image is part way faded (alpha 0.4 to 0.5); 20
        // more frames remove it.
        p.Run("touch 0 down 400 240", "frames 1", "touch 0 up", "frames 17");
        Assert.InRange(p.Alpha("loading"), 0.4f, 0.5f);
        p.Run("frames 20");
        Assert.False(p.Drawn("loading") || p.Drawn("instr_tap1"));
        Assert.Equal(0, CameraControll.menuMode);
        Assert.False(Play.InPlay().Drawn("instruction"));
        Assert.Equal(1, CameraControll.menuMode);
    }

    [Fact]
    public void FirstRunPagesTurnOnTapsOnceTheirFadeEnds()
    {
        var p = new Play().Then("frames 110").Page();
        // This tap lands while the first instruction page is still fading in, so it does not turn
        // the page; the page turns only after 30 more frames.
        p.Run("touch 0 down 400 240", "frames 1", "touch 0 up", "frames 5");
        Assert.True(p.Drawn("instruction"));
        Assert.False(p.Drawn("instruction1"));
        p.Run("frames 30");
        p.Page();
        Assert.True(p.Drawn("instruction1") && !p.Drawn("instruction"));
        p.Page().Run("frames 40");
        Assert.False(p.Drawn("instruction1"));
        Assert.Equal(0, p.Get<UnityEngine.UI.Image>("blurImage").material.GetFloat("_Size"));
        Assert.Equal(1, CameraControll.menuMode);
    }

    [Fact]
    public void TheSpotLightSwingsAndTheSkyFades()
    {
        // The light's red rises from below 0.02 to above 0.98 by frame 150 and falls back by frame
        // 300.
        var p = new Play().Then("frames 1");
        var light = p.Get<Light>("Spot Light");
        Assert.True(light.color.r < 0.02f);
        p.Run("frames 149");
        Assert.True(light.color.r > 0.98f);
        p.Run("frames 150");
        Assert.True(light.color.r < 0.02f);
        // At frame 300 the thickness is 1.28 - 300 × 0.0015 = 0.83; at frame 700 it is 1.28 - 1.05
        // = 0.23.
        Assert.Contains("skybox _BlendAlpha=1 _AtmosphereThickness=0.83\n", p.Run("screen"));
        p.Run("frames 400");
        Assert.InRange(RenderSettings.skybox.GetFloat("_BlendAlpha"), 0.2f, 0.99f);
        Assert.Equal(1.28f - 700 * 0.0015f, RenderSettings.skybox.GetFloat("_AtmosphereThickness"), 3);
        Assert.Contains("skybox _BlendAlpha=0.", p.Run("screen"));
    }

    [Fact]
    public void TheFpsLabelSettlesOnTwentyMilliseconds()
    {
        Assert.Equal("label 20.0 ms (50 fps)", new Play().Run("frames 100", "screen").Split('\n').First(l => l.StartsWith("label")));
    }
}
