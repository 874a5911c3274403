using System.IO;

using UnityEngine;
using UnityEngine.UI;

public static class SaveData
{

    /// <summary>
    /// File layout is Int32 started, Int32 glassCounter, bool lockedDoor, bool missionCheck, 10
    /// bytes in all. Load must read the same order and types. File.Create overwrites any existing
    /// file.
    /// </summary>
    public static void Save()
    {
        // Creates a file called storage.ms with write permissions.
        using (BinaryWriter writer = new BinaryWriter(File.Create(Application.persistentDataPath + "/storage.ms")))
        {
            // Writes the current save data into the file.
            writer.Write(GameData.current.started);
            writer.Write(GameData.current.glassCounter);
            writer.Write(GameData.current.lockedDoor);
            writer.Write(GameData.current.missionCheck);
        }
    }

    // static function to load the saveData from a file.
    public static void Load()
    {
        // If the file exists, open it and load the data.
        if (File.Exists(Application.persistentDataPath + "/storage.ms"))
        {
            // Open the file. FileMode.Open shows the mode we want the file in.
            using (BinaryReader reader = new BinaryReader(File.Open(Application.persistentDataPath + "/storage.ms", FileMode.Open)))
            {
                // Assign the saveData to correctly loaded data.
                GameData data = new GameData();
                // A truncated file throws here before current is assigned, so the previous data
                // stays in place.
                data.started = reader.ReadInt32();
                data.glassCounter = reader.ReadInt32();
                data.lockedDoor = reader.ReadBoolean();
                data.missionCheck = reader.ReadBoolean();
                GameData.current = data;
            }
        }
    }
}
