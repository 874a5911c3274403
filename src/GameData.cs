/*
 * Holds the saved progress values in one shared current instance, which SaveData writes and
 * replaces when it loads.
 */
using UnityEngine;

[System.Serializable]
public class GameData
{
    public static GameData current = new GameData();
    public int started;
    public int glassCounter;
    public bool lockedDoor;
    public bool missionCheck;

    // Initial values.
    public GameData()
    {
        started = 0;
        glassCounter = 0;
        lockedDoor = false;
        missionCheck = false;
    }
}
