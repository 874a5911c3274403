/*
 * Breaks window panes by facing them and tapping, or with E and the left mouse button on the
 * desktop. It checks which break set replaces each pane, how the set's pieces are turned, fly and
 * stop, and what is counted and stored. Yaw turns a pane's index in Host.panes into the heading
 * that faces it, and Break faces a pane, taps and checks that the pane is hidden. A set n is
 * traced through its holder vaz_u_t{n}s, which is moved onto the broken pane, and through its
 * pieces v_u_t{n}_000 onward.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class GlassTests
{
    /// <summary>
    /// The heading is 290 plus 10 per index, wrapped at 360: index 3 gives 320, and index 8 gives
    /// 370, which wraps to 10.
    /// </summary>
    static float Yaw(string pane) => (290 + 10 * Array.IndexOf(Host.panes, pane)) % 360;

    static Play Break(Play p, string pane)
    {
        p.Face(Yaw(pane)).Tap();
        Assert.False(p[pane].activeSelf);
        return p;
    }

    [Fact]
    public void TapsBreakTheFacedPanesWhichFlyOutAndStop()
    {
        var p = Play.InPlay();
        string first = p.Face(Yaw("g_u_005")).Tap();
        string second = p.Face(Yaw("g_u_030")).Tap();
        Assert.False(p["g_u_005"].activeSelf);
        Assert.Equal(2, CameraControll.glassCount);
        // Two taps count two panes and move set 1's holder onto g_u_030, and each break plays a
        // different sound.
        Assert.Equal(p.At("g_u_030"), p.At("vaz_u_t1s"));
        Assert.StartsWith("sound: glass", first.Trim());
        Assert.NotEqual(first, second);

        float z = p.At("v_u_t1_001").z;
        p.Run("frames 20");
        // Set 1's pieces move out along z, pass 3.98 within 170 frames, and all ten are then
        // kinematic. A pause stores glassCounter as 2.
        Assert.True(p.At("v_u_t1_001").z > z);
        p.Run("frames 150");
        Assert.True(p.At("v_u_t1_001").z >= 3.98f);
        // FixedUpdate moves and stops every piece of the set.
        Assert.All(Enumerable.Range(0, 10), i => Assert.True(p.host.objects.Values.First(g => g.name.StartsWith($"v_u_t1_{i:000}")).GetComponent<Rigidbody>().isKinematic));
        p.Run("pause");
        Assert.Equal(2, Play.Saved().glassCounter);
    }

    [Fact]
    public void DesktopBreaksWithEAndTheLeftButton()
    {
        // Mouse x turns the yaw 1.5 degrees a unit from 238, so (Yaw − 238) / 1.5 units face
        // g_u_12k for E. Ten degrees more face the next pane in the list, g_u_14l, for the left
        // button.
        var p = new Play(desktop: true).Then("frames 10", $"mouse {(Yaw("g_u_12k") - 238) / 1.5f} 0", "frames 1", "key E down", "frames 1", "key E up",
            $"mouse {10 / 1.5f} 0", "frames 1", "key Mouse0 down", "frames 1", "key Mouse0 up", "frames 1");
        Assert.False(p["g_u_12k"].activeSelf);
        Assert.False(p["g_u_14l"].activeSelf);
        Assert.Equal(2, CameraControll.glassCount);
    }

    [Fact]
    public void ATapMeetingNoPaneOnlyFlashesTheButton()
    {
        var p = Play.InPlay();
        // A tap that meets no pane plays no sound and only lowers st5's red.
        Assert.Equal("", p.Tap());
        p.Run("frames 2");
        Assert.True(p.Get<UnityEngine.UI.Image>("st5").color.r < 1);
        Assert.Equal(0, CameraControll.glassCount);
    }

    [Fact]
    public void EachNamingRulePicksItsBreakSet()
    {
        var p = Play.InPlay();
        // Each pair holds a pane and the set whose holder must land on it. For example, g_u_12k
        // takes set 3, g_u_door set 9, g_u_ajto set 10 and g_u_in13 set 11. Breaking g_u_110b also
        // hides g_u_110.
        var rules = new (string pane, int set)[] { ("g_u_005", 0), ("g_u_12k", 3), ("g_u_14l", 6), ("g_u_16d", 4), ("g_u_100d", 1),
            ("g_u_030", 1), ("g_u_40k", 8), ("g_u_50l", 7), ("g_u_60d", 5), ("g_u_76d", 4), ("g_u_20a", 2), ("g_u_door", 9),
            ("g_u_ajto", 10), ("g_u_in13", 11), ("g_u_110b", 0) };
        foreach (var (pane, set) in rules)
            Assert.Equal(Break(p, pane).At(pane), p.At($"vaz_u_t{set}s"));
        Assert.False(p["g_u_110"].activeSelf);
    }

    [Fact]
    public void WindowAnglesOnEachSideOfTheModuloSplit()
    {
        var p = Play.InPlay();
        // windowRot for ids up to 87 and above, windowRot2 for "in1" panes; pieces tilt 90 about z only for windowRot.
        var angles = new (string pane, int set, float yaw, float tilt)[] { ("g_u_005", 0, 19.58f, 90), ("g_u_12k", 3, 360 - 10.43f, 90),
            ("g_u_100d", 1, 1.58f, 90), ("g_u_110b", 0, 360 - 26.4f, 90), ("g_u_in13", 11, 6.45f, 0), ("g_u_in1", 11, 360 - 9.45f, 0) };
        // 360 − x is how a small negative yaw reads once eulerAngles wraps it. Piece 000 must show
        // a z tilt of 90 for windowRot panes and 0 for the in1 panes.
        foreach (var (pane, set, yaw, tilt) in angles)
        {
            Break(p, pane);
            Assert.Equal(yaw, p[$"vaz_u_t{set}s"].transform.eulerAngles.y, 2);
            Assert.Equal(tilt, p[$"v_u_t{set}_000"].transform.eulerAngles.z, 2);
        }
    }

    [Fact]
    public void FrozenCopiesAreDistinctFPiecesAndTheRestTurnDynamic()
    {
        var p = Play.InPlay();
        int last = -1;
        foreach (var (pane, set, most) in new[] { ("g_u_030", 1, 5), ("g_u_20a", 2, 4), ("g_u_door", 9, 2), ("g_u_005", 0, 3), ("g_u_in13", 11, 3) })
        {
            Break(p, pane);
            var pieces = p.host.objects.Values.Where(g => g.name.StartsWith($"v_u_t{set}_")).ToList();
            // The inactive pieces are the kept ones. Each name ends in f and has an active
            // kinematic "(Clone)" copy, and every other piece of the set turns dynamic.
            var kept = pieces.Where(g => !g.activeSelf).ToList();
            Assert.All(kept, g => Assert.EndsWith("f", g.name));
            Assert.All(kept, g => Assert.True(GameObject.Find(g.name + "(Clone)").GetComponent<Rigidbody>().isKinematic));
            Assert.All(pieces.Except(kept), g => Assert.False(g.GetComponent<Rigidbody>().isKinematic));
            // The kept count must stay within the limit for each set and must differ from the
            // previous pane's count; last starts at −1, so the first pane passes that check.
            Assert.InRange(kept.Count, 0, most);
            Assert.NotEqual(last, kept.Count);
            last = kept.Count;
        }
    }
}
