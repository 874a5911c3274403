/*
 * Slides two pairs of door panels apart while a qualifying collider stays in this trigger and
 * slides them back once the last counted collider leaves. OnTriggerEnter records colliders and
 * plays a sound for the first, OnTriggerStay advances the opening offset vec.x, and OnTriggerExit
 * sets dExit so that Update runs the closing. Every panel position is rebuilt from the positions
 * cached in Start plus vec.x, so the panels must be at their closed positions when Start runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class triggerControl : MonoBehaviour {
    public GameObject ajtoL, ajtoL1;
    public GameObject ajtoLu, ajtoLu1;
    public GameObject ajtoR, ajtoR1;
    public GameObject ajtoRu, ajtoRu1;

    /// <summary>
    /// Opening and closing speed in units per second; at this rate vec.x goes from 0 to 0.5 in
    /// about 0.83 s.
    /// </summary>
    private float d0speed = 0.6024f;
    private Vector3 vec;

    private bool dExit;

    public AudioSource audioSource;
    public AudioClip audioClip;

    // The colliders counted on entry, so an exit after a camera mode change matches its entry.
    private List<Collider> counted = new List<Collider>();

    private Vector3 ajtoL_v;
    private Vector3 ajtoL1_v;
    private Vector3 ajtoR_v;
    private Vector3 ajtoR1_v;

    /// <summary>
    /// Closed positions of the u panels, indexed 0 Lu, 1 Lu1, 2 Ru, 3 Ru1; each is kept 0.004
    /// further in negative x than its pair.
    /// </summary>
    private Vector3[] ajto_u = new Vector3[4];

    // Use this for initialization
    void Start () {
        vec = Vector3.zero;

        ajtoL_v = ajtoL.transform.position;
        ajtoL1_v = ajtoL1.transform.position;
        ajtoR_v = ajtoR.transform.position;
        ajtoR1_v = ajtoR1.transform.position;

        ajto_u[0] = ajtoLu.transform.position;
        ajto_u[1] = ajtoLu1.transform.position;
        ajto_u[2] = ajtoRu.transform.position;
        ajto_u[3] = ajtoRu1.transform.position;
    }
	
	void OnTriggerEnter(Collider other)
    {
        // By operator precedence this is (camTrack -1 and a Player-tagged collider) or camTrack 1,
        // so in mode 1 any collider qualifies.
        if (CameraControll.camTrack == -1 && other.CompareTag("Player") || CameraControll.camTrack == 1)
        {
            // The sound plays only for the first counted collider, so several entering together do
            // not stack it.
            if (counted.Count == 0)
            {
                audioSource.PlayOneShot(audioClip);
            }

            counted.Add(other);

            // Clearing dExit stops a closing in progress; OnTriggerStay then resumes opening from
            // the current vec.x.
            dExit = false;
        }
    }
    void OnTriggerStay (Collider other) {
        if (CameraControll.camTrack == -1 && other.CompareTag("Player") || CameraControll.camTrack == 1)
        {
            // Outer panels move the full vec.x, while the inner L1 and R1 wait until vec.x passes
            // 0.25 and then move vec.x - 0.25; at vec.x 0.4 the outer panels are 0.4 from rest and
            // the inner ones 0.15.
            if (vec.x < 0.5f)
            {
                vec.x += d0speed * Time.deltaTime;

                ajtoL.transform.position = new Vector3(ajtoL_v.x + vec.x, ajtoL_v.y, ajtoL_v.z);
                ajtoLu.transform.position = new Vector3(ajto_u[0].x + vec.x - 0.004f, ajto_u[0].y, ajto_u[0].z);
                ajtoR.transform.position = new Vector3(ajtoR_v.x - vec.x, ajtoR_v.y, ajtoR_v.z);
                ajtoRu.transform.position = new Vector3(ajto_u[2].x - vec.x - 0.004f, ajto_u[2].y, ajto_u[2].z);

                if (vec.x > 0.25f)
                {
                    ajtoL1.transform.position = new Vector3(ajtoL1_v.x + vec.x - 0.25f, ajtoL1_v.y, ajtoL1_v.z);
                    ajtoLu1.transform.position = new Vector3(ajto_u[1].x + vec.x - 0.25f - 0.004f, ajto_u[1].y, ajto_u[1].z);
                    ajtoR1.transform.position = new Vector3(ajtoR1_v.x - (vec.x - 0.25f), ajtoR1_v.y, ajtoR1_v.z);
                    ajtoRu1.transform.position = new Vector3(ajto_u[3].x - (vec.x - 0.25f) - 0.004f, ajto_u[3].y, ajto_u[3].z);
                }
            }
            else
            {
                // Once fully open, the panels are snapped to fixed offsets, so their final
                // positions do not depend on how far the last step overshot 0.5.
                ajtoL.transform.position = new Vector3(ajtoL_v.x + 0.505f, ajtoL_v.y, ajtoL_v.z);
                ajtoLu.transform.position = new Vector3(ajto_u[0].x + 0.505f - 0.004f, ajto_u[0].y, ajto_u[0].z);
                ajtoR.transform.position = new Vector3(ajtoR_v.x - 0.497f, ajtoR_v.y, ajtoR_v.z);
                ajtoRu.transform.position = new Vector3(ajto_u[2].x - 0.497f - 0.004f, ajto_u[2].y, ajto_u[2].z);

                ajtoL1.transform.position = new Vector3(ajtoL1_v.x + 0.255f, ajtoL1_v.y, ajtoL1_v.z);
                ajtoLu1.transform.position = new Vector3(ajto_u[1].x + 0.255f - 0.004f, ajto_u[1].y, ajto_u[1].z);
                ajtoR1.transform.position = new Vector3(ajtoR1_v.x - 0.246f, ajtoR1_v.y, ajtoR1_v.z);
                ajtoRu1.transform.position = new Vector3(ajto_u[3].x - 0.246f - 0.004f, ajto_u[3].y, ajto_u[3].z);
            }
        }
    }

    void OnTriggerExit(Collider other)
    {
        // Removing a collider that was never counted does nothing, so exits of non-qualifying
        // colliders cannot close the door early.
        counted.Remove(other);

        if (counted.Count == 0)
        {
            dExit = true;
        }
    }

    void Update(){

        // Closing mirrors the opening with vec.x falling; below 0.25 the inner pair stops updating
        // and keeps its last, near-zero offset until the final snap.
        if (dExit)
        {
            if (vec.x > 0)
            {
                vec.x -= d0speed * Time.deltaTime;

                ajtoL.transform.position = new Vector3(ajtoL_v.x + vec.x, ajtoL_v.y, ajtoL_v.z);
                ajtoLu.transform.position = new Vector3(ajto_u[0].x + vec.x - 0.004f, ajto_u[0].y, ajto_u[0].z);
                ajtoR.transform.position = new Vector3(ajtoR_v.x - vec.x, ajtoR_v.y, ajtoR_v.z);
                ajtoRu.transform.position = new Vector3(ajto_u[2].x - vec.x - 0.004f, ajto_u[2].y, ajto_u[2].z);

                if (vec.x > 0.25f)
                {
                    ajtoL1.transform.position = new Vector3(ajtoL1_v.x + vec.x - 0.25f, ajtoL1_v.y, ajtoL1_v.z);
                    ajtoLu1.transform.position = new Vector3(ajto_u[1].x + vec.x - 0.25f - 0.004f, ajto_u[1].y, ajto_u[1].z);
                    ajtoR1.transform.position = new Vector3(ajtoR1_v.x - (vec.x - 0.25f), ajtoR1_v.y, ajtoR1_v.z);
                    ajtoRu1.transform.position = new Vector3(ajto_u[3].x - (vec.x - 0.25f) - 0.004f, ajto_u[3].y, ajto_u[3].z);
                }
            }
            else
            {
                // Snap back to the cached closed positions and reset vec, so the next opening
                // starts from zero.
                ajtoL.transform.position = ajtoL_v; 
                ajtoLu.transform.position = ajto_u[0];
                ajtoR.transform.position = ajtoR_v;
                ajtoRu.transform.position = ajto_u[2];

                ajtoL1.transform.position = ajtoL1_v;
                ajtoLu1.transform.position = ajto_u[1];
                ajtoR1.transform.position = ajtoR1_v;
                ajtoRu1.transform.position = ajto_u[3];

                dExit = false;

                vec = Vector3.zero;
            }
        }
    }
}
