/*
 * Keeps the head at its starting offset from figure_body and, while CameraControll.camTrack is -1,
 * sets its yaw to CameraControll.angleAroundPlayer each frame. Setting textureNum and changeON
 * requests a texture change, which is applied once to both the head and the figure_control
 * renderer.
 */
using UnityEngine;

public class figure_head : MonoBehaviour
{
    public GameObject figure_body;

    private Vector3 offset;

    public Rigidbody rb;
    private float moveHorizontal;
    private float moveVertical;

    private float sign = 1.0f;

    public static Renderer render;

    public Texture[] textures;
    public static bool changeON;
    public static int textureNum;

    private float newR;
    private float curR;

    // Start is called before the first frame update
    void Start()
    {
        rb = GetComponent<Rigidbody>();
        offset = transform.position - figure_body.transform.position;

        render = GetComponent<Renderer>();
    }

    // Update is called once per frame
    void Update()
    {
        if (CameraControll.camTrack == -1)
        {
            if (changeON) {
                render.material.mainTexture = textures[textureNum];
                figure_control.render.material.mainTexture = textures[textureNum];
                
                changeON = false;
            }

            transform.position = figure_body.transform.position + offset;

            curR = conv3(CameraControll.angleAroundPlayer);

            transform.rotation = Quaternion.Euler(-90.0f, curR, 0.0f);
        }
    }

    /// <summary>
    /// Wraps an angle into the range 0 to 360 by recursion; for example, -30 becomes 330 and 725
    /// becomes 5.
    /// </summary>
    private float conv3(float num) {
        if (num < 0.0f) {
            return conv3(num + 360.0f);
        } else if(num > 360.0f) {
            return conv3(num - 360.0f);
        } else {
            return num;
        }
    }
}
