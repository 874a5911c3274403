/*
 * Round trips through SaveData. The written record is 10 bytes and reads back field for field. A
 * missing file leaves the same GameData.current object in place.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveTests
{
    [Fact]
    public void SaveThenLoadGivesBackTheTenBytes()
    {
        new Play();
        GameData.current = new GameData { started = 2, glassCounter = 41, lockedDoor = true, missionCheck = true };
        SaveData.Save();
        GameData loaded = Play.Saved();
        Assert.Equal(10, new FileInfo(Play.SaveFile).Length);
        Assert.Equal((2, 41, true, true), (loaded.started, loaded.glassCounter, loaded.lockedDoor, loaded.missionCheck));
    }

    [Fact]
    public void MissingFileLeavesCurrentData()
    {
        new Play();
        // Deleting the file after Play saved nothing tests the no-file branch of Load.
        File.Delete(Play.SaveFile);
        var kept = GameData.current = new GameData { glassCounter = 7 };
        SaveData.Load();
        Assert.Same(kept, GameData.current);
    }
}
