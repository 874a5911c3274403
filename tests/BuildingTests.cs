/*
 * Drives scripted play sessions through the lift, the keypad door, the utility box, the letter
 * mission and the room and sliding doors, then checks positions, colours and stored game data
 * after each run of frames. Each test builds a Play and chains commands with Then or Run: trigger
 * enters and exits, clicks, keys, touches and frame counts. It then reads objects back by name
 * through At, Get, Drawn and the indexer. Elevator keeps its state in static members that the
 * assertions read and set directly, and Play.Saved returns the stored game data. Private members
 * are reached by reflection where a test drives one branch on its own.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BuildingTests
{
    // Into the car on floor 0: the car is called, the player turns to the lift and walks in.
    static Play IntoTheCar(Play p) =>
        p.Then("enter liftShaft", "frames 190").Face(270).Drag(200, 200, 0, 40, 72).Then("exit liftShaft");

    [Fact]
    public void EnteringTheShaftCallsTheCarAndLeavingClosesItsDoors()
    {
        var p = Play.InPlay().Then("enter liftShaft", "frames 10");
        Assert.True(p.Drawn("elevator_coming") && p.Drawn("elevator_coming1"));
        p.Run("frames 40");
        // Ten frames and then 40 more make 50 frames of descent from height 1.5 at 0.6 per step,
        // so the car should stand at 1.5 − 50 × 0.6 × Host.Step.
        Assert.Equal(1.5f - 50 * 0.6f * Host.Step, p.At("lift").y, 3);
        p.Run("frames 140");
        // By frame 190 the car's door and floor 0's door have reached z 0.1, the open position,
        // while floor 1's door stays at 0.3, the closed one.
        Assert.Equal(0.1f, p.At("lf_a0").z, 2);
        Assert.Equal(0.1f, p.At("l0_ajto0").z, 2);
        Assert.Equal(0.3f, p.At("l1_ajto0").z, 3);
        // Ninety frames after the player leaves the shaft, floor 0's door is still open; 70 frames
        // later it is closed again.
        p.Run("exit liftShaft", "frames 90");
        Assert.Equal(0.1f, p.At("l0_ajto0").z, 2);
        p.Run("frames 70");
        Assert.Equal(0.3f, p.At("l0_ajto0").z, 2);
    }

    [Fact]
    public void RidingToTheRequestedFloorsAndWalkingOut()
    {
        // Clicking button_call2 before boarding sets requestLevel to 1.
        var p = Play.InPlay().Then("click button_call2");
        Assert.Equal(1, Elevator.requestLevel);
        IntoTheCar(p).Run("frames 20");
        Assert.True(p.Drawn("liftCall1") && p.Drawn("lift_background"));
        p.Run("frames 60");
        // Sixty frames into the ride the liftCall1 light has lost some blue. Over the next 10
        // frames the car climbs 0.5 per step, and the camera rides 0.7 above it.
        Assert.True(p.Get<Image>("liftCall1").color.b < 1);
        float y = p.At("lift").y;
        p.Run("frames 10");
        Assert.Equal(y + 10 * 0.5f * Host.Step, p.At("lift").y, 3);
        Assert.Equal(p.At("lift").y + 0.7f, p.At("Main Camera").y, 3);
        p.Run("frames 150");
        Assert.Equal(1, Elevator.level);
        // On arrival at level 1 the light turns (0.5, 1, 0), and 50 frames later that floor's door
        // stands open.
        Assert.Equal(new Color(0.5f, 1, 0, 1), p.Get<Image>("liftCall1").color);
        p.Run("frames 50");
        Assert.Equal(0.1f, p.At("l1_ajto0").z, 2);

        // A second click turns the light back to white and sends the car on to level 2, whose door
        // then opens.
        p.Run("click button_call2");
        Assert.Equal(new Color(1, 1, 1, 1), p.Get<Image>("liftCall1").color);
        p.Run("frames 300");
        Assert.Equal(2, Elevator.level);
        Assert.Equal(0.1f, p.At("l2_ajto0").z, 2);

        // Turning to yaw 90 and walking for 20 frames leaves the car. Once the shaft is exited,
        // 160 frames are enough for in_lift to clear and the level-2 door to close.
        p.Then("enter liftShaft").Face(90).Drag(200, 200, 0, 40, 20).Then("exit liftShaft", "frames 160");
        Assert.False(Elevator.in_lift);
        Assert.Equal(0.3f, p.At("l2_ajto0").z, 2);
    }

    [Fact]
    public void DesktopKeysPickTheFloor()
    {
        // Mouse x turns the yaw by 1.5 degrees a unit from the starting 238. So 32 / 1.5 units
        // give yaw 270, the same heading IntoTheCar faces, and holding W for 72 frames walks into
        // the car.
        var p = new Play(desktop: true).Then("enter liftShaft", "frames 190", $"mouse {32 / 1.5f} 0", "frames 1", "key W down", "frames 72", "key W up", "exit liftShaft", "frames 1");
        Assert.True(Elevator.in_lift);
        // With the player inside, Z requests level 2 and R requests level 0.
        p.Run("key Z down", "frames 1", "key Z up");
        Assert.Equal(2, Elevator.requestLevel);
        p.Run("key R down", "frames 1", "key R up");
        Assert.Equal(0, Elevator.requestLevel);
    }

    [Fact]
    public void HeightBandsGoingUpAndDown()
    {
        var p = Play.InPlay();
        var lift = p.Get<Elevator>("liftShaft");
        MethodInfo levels2 = typeof(Elevator).GetMethod("levels2", BindingFlags.Instance | BindingFlags.NonPublic);
        // Each tuple holds a camera height, the level that levels gives, then what levels2 gives
        // going up (liftDirC 1) and going down (−1). For example, at 2.195 levels already gives 1
        // while the upward band still gives 0; at 2.21 the upward band gives 1.
        foreach (var (y, level, up, down) in new[] { (0.69f, 0, 0, 0), (1.5f, 0, 0, 1), (2.195f, 1, 0, 1), (2.21f, 1, 1, 2), (3.69f, 1, 1, 2), (3.7f, 2, 2, 2) })
        {
            p["Main Camera"].transform.position = new Vector3(0, y, 0);
            // levels2 writes Elevator.level as well, so every check reads the value left by the
            // call just before it.
            lift.levels();
            Assert.Equal(level, Elevator.level);
            Elevator.liftDirC = 1;
            levels2.Invoke(lift, null);
            Assert.Equal(up, Elevator.level);
            Elevator.liftDirC = -1;
            levels2.Invoke(lift, null);
            Assert.Equal(down, Elevator.level);
        }
    }

    /// <summary>
    /// Elevator.codeIndex picks the row in use; the tests index this table with it.
    /// </summary>
    static readonly int[][] codes = { new[] { 9, 6, 1, 8 }, new[] { 5, 3, 4, 7 }, new[] { 2, 1, 3, 5 } };

    /// <summary>
    /// Makes one click command on a press_button object per digit, in the order given.
    /// </summary>
    static string[] Press(params int[] digits) => digits.Select(d => "click press_button" + d).ToArray();

    [Fact]
    public void TheRightCodeOpensTheKeypadDoor()
    {
        var p = Play.InPlay().Then("enter keypad_trigger", "frames 2");
        Assert.True(p.Get<Canvas>("Canvas_NumPad").enabled);
        int[] code = codes[Elevator.codeIndex];
        // Entered in reverse order, the code still opens the door. The first digit's image turns
        // green, and the pad stays up for fewer than 55 frames.
        p.Run(Press(code.Reverse().ToArray()));
        Assert.Equal(new Color(0, 1, 0, 1), p.Get<Image>("num" + code[0]).color);
        Assert.True(p.Get<Canvas>("Canvas_NumPad").enabled);
        p.Run("frames 55");
        Assert.False(p.Get<Canvas>("Canvas_NumPad").enabled);
        p.Run("frames 25");
        // Twenty-five frames after the pad hides, the door has swung to within 1.2 degrees past
        // 90, and lockedDoor has been stored.
        Assert.InRange(p["keypad_door"].transform.eulerAngles.y, 90, 91.2f);
        Assert.True(Play.Saved().lockedDoor);
    }

    [Fact]
    public void TheKeypadShowsOnlyFacingTheDoorAndHintsAfterTheSixthFailure()
    {
        var p = Play.InPlay().Then("enter keypad_trigger", "frames 2");
        // The three rows all differ, so the next row around the table is never the code in use.
        int[] wrong = codes[(Elevator.codeIndex + 1) % 3];
        p.Run(Press(wrong[0]));
        // Turning to yaw 300 hides the pad and resets the single digit already pressed to white;
        // facing 180 shows the pad again.
        p.Face(300);
        Assert.False(p.Get<Canvas>("Canvas_NumPad").enabled);
        Assert.Equal(Color.white, p.Get<Image>("num" + wrong[0]).color);
        p.Face(180);
        Assert.True(p.Get<Canvas>("Canvas_NumPad").enabled);
        // After five full wrong entries the first digit shows red and hint1 is still hidden. The
        // sixth wrong entry enables hint1.
        for (int i = 0; i < 5; i++) p.Run(Press(wrong));
        Assert.Equal(new Color(1, 0, 0, 1), p.Get<Image>("num" + wrong[0]).color);
        Assert.False(p.Get<Image>("hint1").enabled);
        p.Run(Press(wrong));
        Assert.True(p.Get<Image>("hint1").enabled);
    }

    [Fact]
    public void ARepeatedDigitReplacesItself()
    {
        var p = Play.InPlay().Then("enter keypad_trigger", "frames 2");
        int[] code = codes[Elevator.codeIndex];
        // Each of the first two digits is pressed twice in a row, and the door still unlocks.
        p.Run(Press(code[0], code[0], code[1], code[1], code[2], code[3]));
        Assert.True(GameData.current.lockedDoor);
    }

    // Facing the box (yaw 0) and looking up over the panes.
    static Play AtTheBox(Play p) => p.Then("enter utility_box").Face(0).Drag(600, 200, 0, 40, 20).Then("frames 12");

    [Fact]
    public void TheActionTapUnlocksEveryLiftDoorAndCloses()
    {
        var p = AtTheBox(Play.InPlay());
        // Facing the box, elevator_unlock is drawn at an alpha between 0.6 and 0.7 before the tap.
        Assert.InRange(p.Alpha("elevator_unlock"), 0.6f, 0.7f);
        p.Tap();
        p.Run("frames 120");
        // The tap unlocks the lift: all three lift doors open and the box door swings to about 120
        // degrees. teto_t hides while the arrow and the letter show. The camera stays 0.52 above
        // camSphere, and the tap breaks no glass.
        Assert.True(Elevator.openAllDoor);
        Assert.All(new[] { "l0_ajto0", "l1_ajto0", "l2_ajto0" }, d => Assert.Equal(0.1f, p.At(d).z, 2));
        Assert.InRange(p["e_box_ajto"].transform.eulerAngles.y, 120, 121.3f);
        Assert.False(p["teto_t"].activeSelf);
        Assert.True(p["nyil"].activeSelf && p["letter"].activeSelf);
        Assert.Equal(p.At("camSphere").y + 0.52f, p.At("Main Camera").y, 3);
        Assert.Equal(0, CameraControll.glassCount);

        p.Tap();
        p.Run("frames 120");
        Assert.False(Elevator.openAllDoor || p["nyil"].activeSelf);
        Assert.True(p["teto_t"].activeSelf);
        Assert.Equal(0.3f, p.At("l1_ajto0").z, 2);
        // Adding 180 and taking the result modulo 360 lets a yaw just under 360 or just over 0
        // pass the same range: 359 gives 179, and 1 gives 181.
        Assert.InRange((p["e_box_ajto"].transform.eulerAngles.y + 180) % 360, 178.6f, 181.4f);
    }

    [Fact]
    public void OnTheDesktopEUnlocksOnce()
    {
        // A mouse x of 122 / 1.5 adds 122 degrees to the starting 238, which makes 360, the yaw 0
        // that AtTheBox faces.
        var p = new Play(desktop: true).Then("enter utility_box", $"mouse {122 / 1.5f} -20", "frames 10");
        Assert.False(Elevator.openAllDoor);
        p.Run("key E down", "frames 1", "key E up", "frames 10");
        Assert.True(Elevator.openAllDoor);
    }

    [Fact]
    public void TheLetterMissionRunsOnceTheLiftIsUnlocked()
    {
        // Before the lift is unlocked, a visit to letter_trigger shows no gear2.
        var p = Play.InPlay().Then("enter letter_trigger", "frames 100", "exit letter_trigger");
        Assert.False(p.Drawn("gear2"));
        AtTheBox(p).Then("click unlock_elevator", "frames 10");
        // Once the box is unlocked the arrow moves up and down, so its height differs between two
        // samples taken 10 frames apart.
        float bob = p.At("nyil").y;
        p.Run("frames 10");
        Assert.NotEqual(bob, p.At("nyil").y);

        p.Run("enter letter_trigger", "frames 40");
        // Entering again lifts the letter above 3.1 within 40 frames. After 130 frames the arrow
        // is gone and gear2 shows.
        Assert.True(p.At("letter").y > 3.1f);
        p.Run("frames 90");
        Assert.False(p["nyil"].activeSelf);
        Assert.True(p.Drawn("gear2"));
        p.Run("frames 480");
        Assert.True(p.Drawn("gear2"));
        // gear2 is still shown 610 frames in, and missionCheck is still false. After 40 more
        // frames and the exit, gear2 is gone and missionCheck is true.
        Assert.False(GameData.current.missionCheck);
        p.Run("frames 40", "exit letter_trigger");
        Assert.False(p.Drawn("gear2"));
        Assert.True(GameData.current.missionCheck);

        p.Run("enter letter_trigger", "frames 10");
        // After the mission, entering the trigger again leaves gear2 disabled, and a pause stores
        // missionCheck.
        Assert.False(p.Get<Image>("gear2").enabled);
        p.Run("pause");
        Assert.True(Play.Saved().missionCheck);
    }

    [Fact]
    public void ARoomDoorSwingsOpenTogetherAndCloses()
    {
        var p = Play.InPlay().Then("enter room_trigger", "frames 25");
        // Thirty degrees in 25 frames means 1.2 degrees a frame, the same width as the 90 to 91.2
        // range used for the open door.
        Assert.Equal(30, p["room_door"].transform.eulerAngles.y, 0);
        p.Run("frames 60");
        Assert.All(new[] { "room_door", "room_glass", "room_handle", "room_holder" }, d => Assert.InRange(p[d].transform.eulerAngles.y, 90, 91.2f));
        p.Run("exit room_trigger", "frames 80");
        Assert.InRange(p["room_door"].transform.eulerAngles.y, 0, 1.2f);
    }

    [Fact]
    public void SlidingDoorsOpenOuterFirstAndSnapBack()
    {
        // A door away from world X 0 slides from where it stands.
        var p = new Play();
        foreach (string panel in new[] { "ajtoL", "ajtoR", "ajtoL1", "ajtoR1", "ajtoLu", "ajtoRu", "ajtoLu1", "ajtoRu1" })
            p[panel].transform.position += new Vector3(2, 0, 0);
        Vector3 start = p.At("ajtoL1");
        // door_slide is the only sound played when the trigger is entered.
        Assert.Equal("sound: door_slide", p.Run("enter sliding_trigger", "frames 20").Trim());
        // After 20 frames the outer panels have moved apart by more than 0.2 each, while the inner
        // ajtoL1 has not yet moved.
        Assert.True(p.At("ajtoL").x > 2.2f && p.At("ajtoR").x < 1.8f);
        Assert.Equal(start, p.At("ajtoL1"));
        p.Run("frames 40");
        // When fully open, ajtoL sits 0.505 past its start at 2 and ajtoL1 sits 0.255 past it.
        Assert.Equal(2.505f, p.At("ajtoL").x, 3);
        Assert.Equal(2.255f, p.At("ajtoL1").x, 3);
        p.Run("exit sliding_trigger", "frames 60");
        // Sixty frames after the exit, both panels are back exactly where they started, with no
        // tolerance.
        Assert.Equal(start, p.At("ajtoL1"));
        Assert.Equal(2, p.At("ajtoR").x);
    }

    [Fact]
    public void InThirdPersonOnlyThePlayerOpensSlidingDoors()
    {
        // Walked in in first person and out in third, the door still closes behind.
        var p = Play.InPlay().Then("enter sliding_trigger", "frames 60", "click change_track", "frames 30", "click pressSelect", "frames 60",
            "click pressOption1", "frames 60", "exit sliding_trigger", "frames 60");
        // The player goes in, switches to third person through the menu and leaves, and the door
        // is still back at x 0.
        Assert.Equal(0, p.At("ajtoL").x);
        var door = p.Get<triggerControl>("sliding_trigger");
        // Calling the private OnTriggerEnter with camSphere's collider leaves counted empty, so in
        // third person the camera sphere is not counted.
        typeof(triggerControl).GetMethod("OnTriggerEnter", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(door, new object[] { p.Get<Collider>("camSphere") });
        Assert.Empty((List<Collider>)typeof(triggerControl).GetField("counted", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(door));
        Assert.Equal("sound: door_slide", p.Run("enter sliding_trigger", "frames 20").Trim());
        Assert.True(p.At("ajtoL").x > 0.2f);
    }
}
