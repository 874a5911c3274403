/*
 * Caches the figure's rigidbody, renderer and its head and body objects in static fields, and
 * hides head and body at start. While CameraControll.camTrack is -1, a figure that falls below y
 * -5 is placed back at height 30. inWASD reports whether any movement key is held.
 */
using UnityEngine;
using UnityEngine.UI;

public class figure_control : MonoBehaviour
{
    public static Rigidbody rb;
    public GameObject cam;

    private Vector3 mov;
    private Image ps;

    public static int ps_off;
    private Vector3 originalPos;

    public static float bbSpeed = 12f;

    public static Renderer render;
    public static GameObject head;
    public static GameObject body;
    private float seed = 0.2f;

    private float alpha = 0.5f;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        originalPos = rb.transform.position;

        render = GetComponent<Renderer>();

        head = GameObject.Find("figure_head");
        body = GameObject.Find("figure_body");

        head.SetActive(false);
        body.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (CameraControll.camTrack == -1)
        {
            if (rb.transform.position.y < -5.0f)
            {
                CameraControll.pitch = 90.0f;

                // Velocity is zeroed before MovePosition so that the fall restarts from rest;
                // pitch is set to 90 at the same moment.
                rb.velocity = Vector3.zero;
                rb.MovePosition(new Vector3(0.0f, 30.0f, 0.0f));
            }
        }    
    }

    public static bool inWASD() {
        return Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.D);
    }

}
