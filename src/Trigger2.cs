/*
 * Toggles an elevator unlock with a click or E while the player stands in this trigger facing the
 * box. A utility box door then swings between 0 and 120 degrees, and two prompt images fade in or
 * out. State is static so other scripts can read it, and it is filled in Start, which must run
 * before any unlock toggle.
 */
using UnityEngine;
using UnityEngine.UI;

public class Trigger2 : MonoBehaviour {
	
	private GameObject utilboxDoor;
	public static GameObject teto_t;
	public static Image[] img = new Image[2];
	/// <summary>
	/// Starts at -1, so the first toggle makes it 1 and opens.
	/// </summary>
	public static float dir = -1;
	public static bool unlockON = false, showText = true, trigger2on = false;
	private float rot, imgA;
	private bool hide = true;
	
	void Start () {
		utilboxDoor = GameObject.Find("e_box_ajto");
		teto_t = GameObject.Find("teto_t");
		img[0] = GameObject.Find("Canvas_Sub/elevator_unlock").GetComponent<Image>();
		img[0].enabled = false;
		img[1] = GameObject.Find("Canvas_Sub/elevator_unlock1").GetComponent<Image>();
		img[1].enabled = false;
	}
	
	public static void unlockElevator () {
		// Ignored unless the player is inside the trigger and facing the box.
		if (trigger2on) {
			unlockON = true;
			dir *= -1;
			if (dir == 1) {
				Elevator.openAllDoor = true;
				teto_t.SetActive(false);
				showText = false;
				Trigger3.arrow.SetActive(true);
				Trigger3.letter.SetActive(true);
			} else {
				Elevator.openAllDoor = false;
				teto_t.SetActive(true);
				showText = true;
				Trigger3.arrow.SetActive(false);
				Trigger3.letter.SetActive(false);
			}
		}
	}
	
	void Update () {
		if (!CameraControll.phone && (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.E))) {
			unlockElevator();
		}
		
		if (unlockON) {
			// Moves 65 degrees per second until passing 120 or 0, and can overshoot by one step.
			if ((dir == 1 && rot < 120) || (dir == -1 && rot > 0)) {
				rot += 65F * Time.deltaTime * dir;
				utilboxDoor.transform.rotation = Quaternion.Euler(-90f, rot, 0.0f);
			} else { unlockON = false; }
		}
		
		if (trigger2on && showText) {
			if (imgA < 0.6f) {
				// Alpha rises 0.06 per frame, reaching 0.6 after about ten frames.
				imgA += 0.06f;
				for (int i = 0; i < 2; i++) {
					img[i].color = new Color(1f, 1f, 1f, imgA);
				}
			}
		} else if (imgA > 0) {
			imgA -= 0.06f;
			for (int i = 0; i < 2; i++) {
				img[i].color = new Color(1f, 1f, 1f, imgA);
			}
		} else if (hide) {
			for (int i = 0; i < 2; i++) {
				img[i].enabled = false;
			}
			hide = false;
		}
	}
	
	void OnTriggerEnter (Collider other) {

	}
	
	void OnTriggerStay (Collider other) {
		if (CameraControll.menuE == -1 && CameraControll.selectedOpt == 0) {
			// The window wraps through zero: above 283 or below 77.
			if (CameraControll.rotY > 283 || CameraControll.rotY < 77) {
				trigger2on = true;
				for (int i = 0; i < 2; i++) {
					img[i].enabled = true;
				}
				hide = true;
			} else {
				// trigger2on is untouched while a menu or option is active, so it keeps its last
				// value.
				trigger2on = false;
			}
		}
	}
	
	void OnTriggerExit (Collider other) {
		trigger2on = false;
	}
	
}
