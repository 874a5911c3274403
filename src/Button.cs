/*
 * Parameterless public handlers forward presses to static members of Elevator, CameraControll and
 * Trigger2 and keep no state of their own; most of them just pass a fixed index.
 */
using UnityEngine;
using UnityEngine.UI;


public class Button : MonoBehaviour {

	public void button_call0 () {
		Elevator.calling (0);
	}
	public void button_call1 () {
		Elevator.calling (1);
	}
	public void button_call2 () {
		Elevator.calling (2);
	}

	public void change_track () {
		// Sets the flag only while menuMode is 1 or 3, so in any other mode the press does
		// nothing.
		if (CameraControll.menuMode == 1 || CameraControll.menuMode == 3)
			CameraControll.gearButton = true;
	}

	public void press_button1 () {
		Elevator.pressButton (1);
	}
	public void press_button2 () {
		Elevator.pressButton (2);
	}
	public void press_button3 () {
		Elevator.pressButton (3);
	}
	public void press_button4 () {
		Elevator.pressButton (4);
	}
	public void press_button5 () {
		Elevator.pressButton (5);
	}
	public void press_button6 () {
		Elevator.pressButton (6);
	}
	public void press_button7 () {
		Elevator.pressButton (7);
	}
	public void press_button8 () {
		Elevator.pressButton (8);
	}
	public void press_button9 () {
		Elevator.pressButton (9);
	}

	public void pressQuit () {
		Application.Quit ();
	}
	public void pressBack () {
		// Outside menuMode 3 this raises the same flag as change_track, while in mode 3 it resets
		// selectMenu to -1 instead.
		if (CameraControll.menuMode != 3)
			CameraControll.gearButton = true;
		else
			CameraControll.selectMenu = -1;
	}
	//OPTION-------------------
	public void pressShow () {
		// Negating flips the sign, so a start of 1 alternates as 1, -1, 1, and element 9 is
		// disabled on -1 and enabled otherwise.
		CameraControll.isShowControl *= -1;
		if (CameraControll.isShowControl == -1)
			Elevator.menuElement [9].enabled = false;
		else
			Elevator.menuElement [9].enabled = true;
	}
	public void showCreator () {
		CameraControll.creatorON = true;
		Elevator.menuElement [7].enabled = true;
		CameraControll.creatorA = 0.0f;
	}
	public void unlock_elevator () {
		if(Trigger2.showText)
			Trigger2.unlockElevator ();
	}

	public void pressInfo () {
		CameraControll.menuE = -1;
		CameraControll.pressedInfo = true;
	}

	public void pressSelect () {
		CameraControll.menuE = -1;
		CameraControll.pressedSelect = true;
	}

	public void pressOption0 () {
		Elevator.menuSelect [14].transform.position = Elevator.menuSelect [7].transform.position;
		// This is checked before selectedOpt is overwritten below, so changeTrack runs only when
		// switching from another option.
		if (CameraControll.selectedOpt != 0 )
			CameraControll.changeTrack ();
		CameraControll.selectedOpt = 0;
		Elevator.sticker.SetActive (false);
		CameraControll.chosen = true;
		CameraControll.selectMenu = -1;
	}
	public void pressOption1 () {
		// Options 1 to 3 pass indices 0 to 2.
		CameraControll.selectOption (0);
	}
	public void pressOption2 () {
		CameraControll.selectOption (1);
	}
	public void pressOption3 () {
		CameraControll.selectOption (2);
	}
}
