/*
 * Animates the lighting each frame: the spot light cycles from color1 to color0 and back over
 * duration seconds, and the skybox material's atmosphere thickness and blend alpha fall step by
 * step. Start replaces the inspector's spotLight0 with this object's Light.
 */
using UnityEngine;

public class LightScript : MonoBehaviour
{
    public Light spotLight0;
    public Light dirLight;
    public Material skybox0;
    public Material skybox2;
    private int cBit = 0;
    public Cubemap skybox1;
    private Cubemap rep;

    public float duration = 3.0F;
    public Color color0 = Color.white;
    public Color color1 = Color.green;
    private float skyAlpha = 1.0f;
    private float skyThick = 1.28f;

    void Start()
    {
        spotLight0 = GetComponent<Light>();
        RenderSettings.skybox.SetFloat("_BlendAlpha", 1.0f);
    }

    void Update()
    {
        float t = Mathf.PingPong(Time.time, duration) / duration;
        spotLight0.color = Color.Lerp(color1, color0, t);

        // Counted per frame: thickness goes from 1.28 to 0.17 in about 740 frames, and blend alpha
        // starts falling once thickness is below 0.46 and stops near 0.2.
        if (skyThick > 0.17f) {
            skyThick -= 0.0015f;
            RenderSettings.skybox.SetFloat("_AtmosphereThickness", skyThick);
        }

        if (skyThick < 0.46f && skyAlpha > 0.2f) {
            skyAlpha -= 0.001f;
            RenderSettings.skybox.SetFloat("_BlendAlpha", skyAlpha);
        }
        else {
            if (cBit == 0)
            {
                cBit = 1;
            }
        }
    }
}
