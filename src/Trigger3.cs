/*
 * Plays a one-time reward sequence after a qualifying collider enters this trigger: a letter flips
 * and hops while an arrow shrinks away, then an image fades in, holds and fades out, and the
 * mission is marked done. Update drives it in phases, first by rot and then by the static greenAc,
 * which steps 0 fade-in, 1 hold, 2 fade-out, 3 finished.
 */
using UnityEngine;
using UnityEngine.UI;

public class Trigger3 : MonoBehaviour {

    public static GameObject arrow;
    public static GameObject letter;
    private float rot = 0;
    private float dir = 1;
    private float scale = 2.5f;
    private float mov = 0, mov2 = 0;
    private Image img;
    private bool triggerON = false;
    private float greenA = 0;
    private float holdTime = 0;
    public static int greenAc = 0;

    /// <summary>
    /// Rest positions are cached in Start before the objects are hidden, so the hop and bob are
    /// offsets from them rather than accumulating.
    /// </summary>
    private Vector3 letterPos;
    private Vector3 arrowPos;
    // Use this for initialization
    void Start () {
        arrow = GameObject.Find("nyil");
        letter = GameObject.Find("letter");
        img = GameObject.Find("Canvas/gear2").GetComponent<Image>();
        
        img.enabled = false;

        letterPos = letter.transform.position;
        arrowPos = arrow.transform.position;

        arrow.SetActive(false);
        letter.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
        if (triggerON)
        {
            // The letter phase runs at 125 degrees per second, so rot passes 181 after about 1.45
            // s, turning the letter from (-90,0,0) to about (90,180,0).
            if (rot<181)
            {
                rot += 125 * Time.deltaTime;
                mov += 125 * Time.deltaTime * dir;

                letter.transform.rotation = Quaternion.Euler(rot - 90, rot, 0);

                if (rot > 90)
                {
                    dir = -1;
                }

                if (rot < 180)
                {
                    // The height offset is sin(rot)*0.3: 0 at the start, 0.3 at rot 90 and back to
                    // 0 at 180, a single hop.
                    letter.transform.position = new Vector3(letterPos.x, letterPos.y + (Mathf.Sin(Mathf.Deg2Rad * rot) * 0.3f), letterPos.z);
                }

                // Scale drops a fixed 0.1 per frame, not per second, so 2.5 reaches 0.5 after 20
                // frames and the arrow is then hidden.
                if (scale > 0.5f)
                {
                    scale -= 0.1f;
                    arrow.transform.localScale = new Vector3(scale, scale, scale);
                }
                else
                {
                    arrow.SetActive(false);
                }
            }
            else
            {
                if (greenAc == 0)
                {
                    if (greenA < 1)
                    {
                        greenA += 1.5f * Time.deltaTime;
                        img.color = new Color(1, 1, 1, greenA);
                    }
                    else
                    {
                        greenAc = 1;
                    }
                }

                if (greenAc == 1)
                {
                    // holdTime is never reset, so the 10 second hold only happens on the first run
                    // of this component.
                    if (holdTime < 10)
                    {
                        holdTime += Time.deltaTime;
                    }
                    else
                    {
                        greenAc = 2;
                    }
                } 

                if (greenAc == 2)
                {
                    if (greenA > 0)
                    {
                        greenA -= 1.5f * Time.deltaTime;
                        img.color = new Color(1, 1, 1, greenA);
                    }
                    else
                    {
                        // Setting missionCheck true and mission_again false together makes the
                        // OnTriggerEnter check fail until mission_again is set again.
                        triggerON = false;
                        img.enabled = false;
                        greenAc = 3;
                        GameData.current.missionCheck = true;
                        CameraControll.mission_again = false;
                    }
                }
                
            }
        }

        // The bob is gated on scale, so it stops once the shrink ends; mov2 advances 150 degrees
        // per second and wraps at 180, giving a 0 to 0.5 hop every 1.2 s.
        if (Elevator.openAllDoor && scale > 0.5f)
        {
            mov2 += 150 * Time.deltaTime;

            if (mov2 > 180)
            {
                mov2 = 0;
            }

            arrow.transform.position = new Vector3(arrowPos.x, arrowPos.y + (Mathf.Sin(Mathf.Deg2Rad * mov2) * 0.5f), arrowPos.z);
        }
    }

    void OnTriggerEnter(Collider other)
    {
        // All four conditions must hold: option 0 selected, rotX within 90 of zero on either side
        // (270 to 360 or 0 to 90), doors open, and the mission not done unless a replay is
        // flagged. Any collider can start it.
        if(CameraControll.selectedOpt == 0)
        {
            if(CameraControll.rotX >= 270|| CameraControll.rotX <= 90)
            {
                if (Elevator.openAllDoor)
                {
                    if (!GameData.current.missionCheck || CameraControll.mission_again)
                    {
                        triggerON = true;
                        img.enabled = true;
                    }
                }
            }
        }
        
    }

    void OnTriggerStay(Collider other)
    {
        
    }

    void OnTriggerExit(Collider other)
    {
        
    }
}
