using UnityEngine;

class Glass
{
    public GameObject[] v_u_t;
    public Vector3[] vut;
    public bool[] vutf;
    public int db;
    public Glass(int db){
        this.db = db;
        v_u_t = new GameObject[db];
        vut = new Vector3[db];
        // Holds one flag fewer than db, one per gap between consecutive entries; db must be at
        // least 1.
        vutf = new bool[db - 1];
    }
}
