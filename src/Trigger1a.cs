/*
 * Swings a door and its optional glass, handle and holder while something stays in this trigger,
 * but only when GameData.current.lockedDoor is true, and swings it back after exit. When the door
 * is unlocked, it instead enables the Elevator keypad only while the camera yaw is inside the
 * window set by doorFace. Leaving, or looking away, hides the keypad and clears its code.
 */
using UnityEngine;

public class Trigger1a : MonoBehaviour {
	
	public GameObject room_door, door_glass, door_handle, door_holder;
	public float angle_fix;
	public int doorFace;
	public float rotation_angle = 90;
	/// <summary>
	/// door_dir is 1 or -1 and sets which way every part turns; Start overwrites angle_fix3.
	/// </summary>
	private float angle_fix3 = -180, door_dir = 1;
	private float room_doorRot, angle_fix2;
	private bool room_exit;

	void Start () {
		angle_fix2 = -angle_fix;
		angle_fix3 = -angle_fix;
		// Handles named "fogantyu" get a 180 degree offset and reversed turning; "fogantyu_004"
		// gets fixed offsets instead.
		if (door_handle != null && door_handle.name.Equals("fogantyu")) {
			angle_fix2 = angle_fix + 180;
			door_dir = -1;
		}
		if (door_handle != null && door_handle.name.Equals("fogantyu_004")) {
			angle_fix2 = -90;
			angle_fix3 = 90;
		}
	}
	
	void DoorRotate() {
		// All parts share room_doorRot plus their own offset, e.g. doorRot 30, door_dir -1,
		// angle_fix 0 gives door yaw -30.
		room_door.transform.rotation = Quaternion.Euler(-90f, room_doorRot * door_dir - angle_fix, 0.0f);
		if (door_glass != null) door_glass.transform.rotation = Quaternion.Euler(-90f, room_doorRot * door_dir + angle_fix3, 0.0f);
		if (door_handle != null) door_handle.transform.rotation = Quaternion.Euler(-90f, room_doorRot * door_dir + angle_fix2, 0.0f);
		if (door_holder != null) door_holder.transform.rotation = Quaternion.Euler(-90f, room_doorRot * door_dir + angle_fix2, 0.0f);
    }
	
	void Update () {
		if (room_exit) {
			if (room_doorRot > 0.0f) {
				// Closes at 60 degrees per second, so the final step can dip slightly below zero.
				room_doorRot -= 60f * Time.deltaTime;
				DoorRotate();
			} else { room_exit = false;	}
		}
	}
	
	void clearLocker() {
		Elevator.door_codedb = -1;
		// Resets the first nine keypad buttons to opaque white.
		for (int i = 0; i < 9; i++) {
			Elevator.numButton[i].color = new Color(1f, 1f, 1f, 1f);
		}
	}
	
	void OnTriggerEnter (Collider other) {
		// Cancels any closing in progress when re-entered.
		room_exit = false;
		if (GameData.current.lockedDoor == false) {
			clearLocker();
			Elevator.numPad.enabled = true;
		}
	}
	
	void OnTriggerStay (Collider other) {
		if (GameData.current.lockedDoor && room_doorRot < rotation_angle) {
			room_doorRot += 60f * Time.deltaTime;
			DoorRotate();
		}
		
		if (CameraControll.menuE == -1 && GameData.current.lockedDoor == false) {
			if (doorFace == 1) {
				// Exclusive yaw window: rotY 180 shows the keypad, while 250 hides it and clears
				// the code.
				if (CameraControll.rotY > 103 && CameraControll.rotY < 247) {
					Elevator.numPad.enabled = true;
				} else {
					Elevator.numPad.enabled = false;
					clearLocker();
				}
			}
			if (doorFace == 2) {
				if (CameraControll.rotY > 193 && CameraControll.rotY < 347) {
					Elevator.numPad.enabled = true;
				} else {
					Elevator.numPad.enabled = false;
					clearLocker();
				}
			}
		}
	}
	
	void OnTriggerExit (Collider other) {
		room_exit = true;
		if (GameData.current.lockedDoor == false) {
			Elevator.numPad.enabled = false;
			clearLocker();
		}
	}
	
}
