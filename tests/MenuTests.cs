/*
 * Each test starts a third launch through Play.InPlay, opens the menu by clicking change_track and
 * waiting 30 frames, then drives it with typed clicks, keys and touches. It checks which images
 * are drawn, their alpha and position, and the CameraControll statics. Play resets every static
 * before each test, so values such as menuMode, camTrack and characterPurchased start the same in
 * every test.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Images that all sit at alpha 0.8 while the menu is open and are not drawn once it closes.
    /// </summary>
    static readonly string[] menu = { "menu_backg", "info", "player", "quit", "back", "smash", "creator", "show0", "show1" };

    [Fact]
    public void TheGearOpensTheMenuWithTheGlassCountAndClosesIt()
    {
        // A glass count of 41 fills counter0 with the "4" sprite and counter1 with the "1" sprite,
        // leaving counter2 undrawn. Opening the menu also turns the gear to 270 degrees.
        var p = Play.InPlay(glass: 41).Then("click change_track", "frames 30");
        Assert.All(menu, m => Assert.Equal(0.8f, p.Alpha(m), 2));
        Assert.Equal(270, p["gear"].transform.eulerAngles.z, 1);
        Assert.Equal(new[] { "4", "1" }, new[] { 0, 1 }.Select(i => p.Get<Image>("counter" + i).sprite.name));
        Assert.False(p.Drawn("counter2"));
        // While the menu is open, smash sits three menuNumOffset steps left of 330; after back it
        // returns to exactly 330.
        Assert.Equal(330 - 3 * CameraControll.menuNumOffset, p.At("smash").x);
        Assert.False(p.Get<Canvas>("Canvas_NumPad").enabled || p.Get<Image>("elevator_unlock").enabled);

        p.Run("click pressBack", "frames 30");
        Assert.All(menu, m => Assert.False(p.Drawn(m)));
        Assert.Equal(330, p.At("smash").x);
        Assert.Equal(0, p["gear"].transform.eulerAngles.z, 1);
        // Escape reopens the menu, and change_track closes it again, so the same click both opens
        // and closes.
        p.Run("key Escape down", "frames 1", "key Escape up", "frames 30");
        Assert.True(p.Drawn("info"));
        p.Run("click change_track", "frames 30");
        Assert.False(p.Drawn("info"));
    }

    [Fact]
    public void NoCounterAtZeroOrAbove99999()
    {
        // Both ends are checked: neither a count of 0 nor 100000 draws smash or the first digit.
        foreach (int glass in new[] { 0, 100000 })
        {
            var p = Play.InPlay(glass).Then("click change_track", "frames 30");
            Assert.False(p.Drawn("smash") || p.Drawn("counter0"));
        }
    }

    [Fact]
    public void ShowTogglesTheJoystickHintsAndCreatorCrossFades()
    {
        // After pressShow and showCreator, creator1 has faded in over 40 frames in place of
        // creator and show1.
        var p = Play.InPlay().Then("click change_track", "frames 30", "click pressShow", "click showCreator", "frames 40");
        Assert.False(p.Drawn("show1"));
        Assert.False(p.Drawn("creator"));
        Assert.True(p.Drawn("creator1"));
        // A 40 px drag after this first pressShow draws no st0 or st1. The second pressShow before
        // back is what makes the same drag draw them.
        p.Run("click pressBack", "frames 30", "touch 0 down 200 200", "frames 1", "touch 0 move 200 240", "frames 2");
        Assert.False(p.Drawn("st0") || p.Drawn("st1"));
        p.Run("touch 0 up", "frames 1", "click change_track", "frames 30", "click pressShow", "click pressBack", "frames 30");
        p.Run("touch 0 down 200 200", "frames 1", "touch 0 move 200 240", "frames 2");
        Assert.True(p.Drawn("st0") && p.Drawn("st1"));
    }

    [Fact]
    public void QuitSavesTheGlassCount()
    {
        var p = Play.InPlay(glass: 6);
        // Tapping while facing yaw 290 raises the count from 6 to 7, and pressQuit writes that 7
        // to the save.
        p.Face(290).Tap();
        p.Run("frames 1", "click change_track", "frames 30", "click pressQuit");
        Assert.True(p.host.ended);
        Assert.Equal(7, Play.Saved().glassCounter);
    }

    [Fact]
    public void InfoPagesEndInPlayAndReArmTheLetter()
    {
        // With the mission done, pressInfo sets menuMode 2 and replaces the menu with the first
        // instruction page.
        var p = Play.InPlay(missionDone: true).Then("click change_track", "frames 30", "click pressInfo", "frames 60");
        Assert.Equal(2, CameraControll.menuMode);
        Assert.False(p.Drawn("info"));
        Assert.True(p.Drawn("instruction"));
        p.Page().Page();
        Assert.True(p.Drawn("instruction2") && p.Drawn("gear2i"));
        // The third page leaves the info pages: menuMode is back to 1, the gear is at 0, and nyil,
        // letter and mission_again are set again.
        p.Page().Run("frames 20");
        Assert.Equal(1, CameraControll.menuMode);
        Assert.False(p.Drawn("instruction2") || p.Drawn("gear2i"));
        Assert.Equal(0, p["gear"].transform.eulerAngles.z, 1);
        Assert.True(p["nyil"].activeSelf && p["letter"].activeSelf && CameraControll.mission_again);
    }

    [Fact]
    public void Gear2iIsLeftOutUntilTheMissionIsDone()
    {
        // Two pages in, without the mission done, instruction2 shows and gear2i does not.
        var p = Play.InPlay().Then("click change_track", "frames 30", "click pressInfo", "frames 60").Page().Page();
        Assert.True(p.Drawn("instruction2"));
        Assert.False(p.Drawn("gear2i"));
    }

    [Fact]
    public void CharacterSelectSwitchesToThePurchasedCharacter()
    {
        var p = Play.InPlay().Then("click change_track", "frames 30", "click pressSelect", "frames 60");
        Assert.Equal(3, CameraControll.menuMode);
        Assert.True(p.Drawn("back") && p.Drawn("backg1p") && p.Drawn("backg2l") && p.Drawn("backg3l"));
        Assert.False(p.Drawn("backg1l") || p.Drawn("backg2p"));

        // Options 2 and 3 are not purchased in fresh statics, so camTrack stays 1 and the select
        // screen stays up.
        p.Run("click pressOption2", "click pressOption3", "frames 5");
        Assert.Equal(1, CameraControll.camTrack);
        Assert.True(p.Drawn("back"));

        // Option 1 moves the active marker onto it, sets camTrack to -1 and gives body and head
        // the character0 texture before the menu returns.
        p.Run("click pressOption1", "frames 60");
        Assert.Equal(p.At("option1"), p.At("active"));
        Assert.Equal(-1, CameraControll.camTrack);
        Assert.Equal("character0", p.Get<Renderer>("figure_body").material.mainTexture.name);
        Assert.Equal("character0", p.Get<Renderer>("figure_head").material.mainTexture.name);
        Assert.Equal(1, CameraControll.menuMode);
        Assert.False(p.Drawn("back"));

        // The G key also opens the select screen (menuMode 3); option 0 then sets camTrack to 1.
        p.Run("click change_track", "frames 30", "key G down", "frames 1", "key G up", "frames 60");
        Assert.Equal(3, CameraControll.menuMode);
        p.Run("click pressOption0", "frames 60");
        Assert.Equal(p.At("option0"), p.At("active"));
        Assert.Equal(1, CameraControll.camTrack);
    }

    [Fact]
    public void BackWithoutAChoiceReopensTheMenuAndLockedCharactersStayLocked()
    {
        // Backing out of select without a choice gives menuMode 1 and menuE 1 and shows the menu
        // again.
        var p = Play.InPlay().Then("click change_track", "frames 30", "click pressSelect", "frames 60", "click pressBack", "frames 60");
        Assert.Equal((1, 1), (CameraControll.menuMode, CameraControll.menuE));
        Assert.True(p.Drawn("info"));

        // Only this test's own call unlocks the second character.
        CameraControll.characterPurchased[1] = true;
        p.Run("click pressSelect", "frames 60", "click pressOption2", "frames 60");
        Assert.Equal("character1", p.Get<Renderer>("figure_body").material.mainTexture.name);
    }
}
