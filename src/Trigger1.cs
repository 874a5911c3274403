/*
 * Swings a door open while a collider stays in this trigger and back shut after it leaves, at 60
 * degrees per second, up to rotation_angle. DoorRotate gives the same angle to the door and to its
 * optional glass, handle and holder, each with its own yaw offset set in Start.
 */
using UnityEngine;

public class Trigger1 : MonoBehaviour
{
    private float room_doorRot;
    public float rotation_angle = 90.0f;
    public GameObject room_door;
    public GameObject door_glass;
    public GameObject door_handle;
    public GameObject door_holder;
    public float angle_fix;

    private bool room_exit = false;
    private float angle_fix2;

    private float angle_fix3 = -180.0f;
    private float door_dir = 1.0f;

    // Start is called before the first frame update
    void Start()
    {
        // By default the parts mirror angle_fix. A handle named fogantyu also reverses the swing
        // through door_dir, and fogantyu_004 uses fixed offsets.
        angle_fix2 = -angle_fix;
        angle_fix3 = -angle_fix;

        if (door_handle != null && door_handle.name.Equals("fogantyu")) {
            angle_fix2 = angle_fix + 180.0f;
            door_dir = -1.0f;
        }

        if (door_handle != null && door_handle.name.Equals("fogantyu_004"))
        {
            angle_fix2 = -90.0f;
            angle_fix3 = 90.0f;
        }
    }

    private void DoorRotate() {
        // All parts keep -90 on x and share the yaw room_doorRot * door_dir, so a door_dir of -1
        // swings the other way.
        room_door.transform.rotation = Quaternion.Euler(-90.0f, room_doorRot * door_dir - angle_fix, 0.0f);

        if (door_glass != null)
        {
            door_glass.transform.rotation = Quaternion.Euler(-90.0f, room_doorRot * door_dir + angle_fix3, 0.0f);
        }

        if (door_handle != null)
        {
            door_handle.transform.rotation = Quaternion.Euler(-90.0f, room_doorRot * door_dir + angle_fix2, 0.0f);
        }

        if (door_holder != null)
        {
            door_holder.transform.rotation = Quaternion.Euler(-90.0f, room_doorRot * door_dir + angle_fix2, 0.0f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (room_exit)
        {
            if (room_doorRot > 0.0f)
            {
                // Closing can go below 0 by one frame's step before room_exit is cleared.
                room_doorRot -= 60.0f * Time.deltaTime;
                DoorRotate();
            }
            else
            {
                room_exit = false;
            }
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Entering cancels a closing swing, so OnTriggerStay reopens from the current angle.
        room_exit = false;
    }

    private void OnTriggerStay(Collider other)
    {
        if (room_doorRot < rotation_angle)
        {
            room_doorRot += 60.0f * Time.deltaTime;
            DoorRotate();
        }
    }

    private void OnTriggerExit(Collider other)
    {
        room_exit = true;
    }
}
