/*
 * Groups db pieces with matching offsets, plus db - 1 frozen flags.
 */
using UnityEngine;

class Glass
{
    public GameObject[] pieces;
    public Vector3[] offsets;
    public bool[] frozen;
    public int db;
    public Glass(int db){
        this.db = db;
        pieces = new GameObject[db];
        offsets = new Vector3[db];
        frozen = new bool[db - 1];
    }
}
