/*
 * Runs a camera that either rides a physics body in first person or orbits a figure, reads touch
 * or mouse and keyboard input, drives the loading screen, menu, tutorial and character-select
 * fades, and breaks glass objects hit by an action ray. Awake loads saved data, and Start finds
 * the UI images, the camera body and every glass piece before any update runs. Update handles
 * per-frame UI state and one-frame inputs. FixedUpdate moves the camera or figure and animates
 * flying glass pieces. Static fields such as menuMode, menuE, blurE and camTrack are shared with
 * Elevator, Trigger2, Trigger3 and figure_control, which read or set them.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CameraControll : MonoBehaviour
{
    /// <summary>
    /// Selects which mouse axes mouseControl applies. MouseXAndY sets yaw and pitch together,
    /// MouseX only turns yaw through Rotate, and the remaining value changes only pitch.
    /// </summary>
    public enum RotationAxes
    {
        MouseXAndY = 0,
        MouseX = 1,
        MouseY = 2
    }
    
    /// <summary>
    /// Screen positions where the first and second touch began. touchControl measures each drag
    /// from these origins, so a zero origin means no drag has started yet.
    /// </summary>
    public static Vector2 startP0;
    public static Vector2 startP1;
    Vector2 startP2;
    
    /// <summary>
    /// Pitch (rotX) and yaw (rotY) in degrees. Touch rotation, mouse control and the movement
    /// heading in move() all share them.
    /// </summary>
    public static float rotX = -5f;
    public static float rotY = 238f;

    /// <summary>
    /// Movement and rotation speeds. changeTrack resets them to 1.6 and 75 for the body camera, or
    /// to 2.3 and 80 for the orbit camera.
    /// </summary>
    public static float speedM = 1.6f;
    public static float speedR = 75f;

    Vector2 dir, dirM, dirR;
    /// <summary>
    /// Drag length divided by sense and capped at 1. With sense 40, a 20 px drag gives 0.5, and
    /// anything past 40 px gives 1. The M and R copies hold the move and rotate sticks.
    /// </summary>
    public float dis, disM, disR;
    private float yaw, roll;
    /// <summary>
    /// Orbit pitch and heading used by camera3rd when camTrack is -1. They are written by rotate()
    /// on touch or by mouseControl on PC.
    /// </summary>
    public static float angleAroundPlayer = 0, pitch = 0;
    Vector2 unit;
    public float sense = 40f;

    public GameObject target;

    private Vector3 followOffset;
    /// <summary>
    /// 1 means the camera rides camBody. -1 means the orbit camera around the figure, with the
    /// figure pushed by force. Only changeTrack flips it.
    /// </summary>
    public static int camTrack = 1;

    /// <summary>
    /// Current orbit radius. orDistPly holds the wanted radius, which camera3rd shrinks toward on
    /// occlusion and grows back to.
    /// </summary>
    private float distanceFromPlayer = 1f;
    private float orDistPly;

    private float camDist = 0.7f;
    /// <summary>
    /// Vertical gap kept between the camBody centre and the camera whenever the camera is snapped
    /// onto the body.
    /// </summary>
    public static float camDist2 = 0.52f;
    private float curDist;
    private float offsetX, offsetZ;
    private float distStep;
    private float nextDist;

    public RotationAxes axes = RotationAxes.MouseXAndY;
    public LayerMask CamOcclusion;

    public static System.Random rnd = new System.Random();
    /// <summary>
    /// menuE is 1 while the menu is open and -1 while it is closed, and setMenu flips it. blurE set
    /// to 1 grows the background blur, and -1 shrinks it.
    /// </summary>
    public static int menuE=-1;
    public static int blurE = -1;

    public static Rigidbody camBody;
    /// <summary>
    /// While set, FixedUpdate keeps the camera on camBody. It clears on the first zero vertical
    /// velocity step after one zero step has already been seen, which is tracked by second_0.
    /// </summary>
    public static bool trackChanging = false;
    private Vector3 camBodyV;

    private Vector3 mov;
    private bool rotf = false;
    private Image blurIm;
    private float blurSize = 0f;

    /// <summary>
    /// Exponential average of frame time with weight 0.1. For example, 0.016 followed by a 0.026 s
    /// frame gives 0.017.
    /// </summary>
    private float deltaTime = 0.0f;
    /// <summary>
    /// Seconds since start. Counting stops just past 2, and touchControl waits until it exceeds 2.
    /// </summary>
    private float loadingTime=0;

    private float sensitivityX = 15F;
    private float sensitivityY = 15F;
    private bool rot = false;
    private float t_height = 0f;
    private bool second_0 = false;
    private float minimumX = -360F;
    private float maximumX = 360F;
    private float minimumY = -90F;
    private float maximumY = 90F;
    Vector2 stp;

    private float posX = 3, posY = -0.5f, posZ = 7.5f;
    private float rangeX = 90;
    private float rangeY= 360;
    private int vu_db = 0,vuf_db=0;
    public AudioSource audioSource2;
    public AudioClip audioClip2, audioClip3, audioClip4;
    private int modulo=0;
    private float window_rot, window_rot2;
    private int name_id;
    private string hitName;
    private int setChosen;
    public bool action_e = false, action_e1 = false;

    /// <summary>
    /// Digit sprites indexed 0 to 9, used by setMenu to draw glassCount.
    /// </summary>
    public Sprite[] menuNumbers = new Sprite[10];
    private float gearRot=0, gearRotDir=1;
   
    /// <summary>
    /// Images 1 and 3 are drawn at the touch origins, and images 0 and 2 follow the finger on the
    /// left and right halves. Image 4 shows in body-camera mode while any finger is down.
    /// </summary>
    private Image[] stickImg=new Image[5];

    public static bool phone = true;
    public static string menuNumString;
    public static int glassCount = 0;
    /// <summary>
    /// 1 shows the stick images. -1 keeps menu element 9 hidden when setMenu opens the menu.
    /// </summary>
    public static int isShowControl = 1;
    public static bool menuTurnDown = false;
    public static bool gearRotON = false;

    public static float creatorA;
    
    private int instrCounter=0;
    
    /// <summary>
    /// Brightness of the action button during its flash, and its direction of change.
    /// </summary>
    private float actColor = 1, actColorDir = -1;
    private Image loading_img, loading_text, loading_tap;
    private float menuA=1;
    private bool loading_img_fade=false;
    private bool gameready=false;
    public static bool creatorON = false;

    /// <summary>
    /// Alpha of the tap prompt and the sign of its change, used for pulsing.
    /// </summary>
    private float tapA = 0.5f;
    private float tapAx = 1f;

    private bool menuONn = true;

    /// <summary>
    /// Horizontal shift per missing counter digit. Awake lowers it to 14 on the 800x480 setting.
    /// </summary>
    public static float menuNumOffset = 22;
    private float sizeChange1 = 1f;
    /// <summary>
    /// 0 is the first-run tutorial, 1 the game with the gear menu, 2 the info tutorial and 3
    /// character select. Several Update blocks check it.
    /// </summary>
    public static int menuMode = 1;
    public static bool gearButton = false;
    public static bool pressedInfo = false;
    public static bool pressedSelect = false;
    public static int selectMenu = -1;
    public static int selectedOpt = 0;

    public static bool mission_again = false;
    public static bool[] characterPurchased = new bool[3];
    
    /// <summary>
    /// Launch count, capped at 3. While it is below 3, the first-run tutorial and blur are shown.
    /// </summary>
    private int started;
    public static bool chosen=false;
    public static GameObject edgeBorder;

    /// <summary>
    /// On phone, the code requests 1280x720. If the width then reads 1280, it switches to 800x480
    /// and halves the action-button height factor. It then loads the save, copies the glass counter
    /// and raises the launch count by one, stopping at 3, and writes it back.
    /// </summary>
    private void Awake()
    {
        if (phone)
        {          
            Screen.SetResolution(1280, 720, true);
            if (Screen.width == 1280)
            {
                Screen.SetResolution(800, 480, true);
                menuNumOffset = 14;
                sizeChange1 = 0.5f;
            }
        }
        SaveData.Load();
        glassCount = GameData.current.glassCounter;
        started = GameData.current.started;
        if (started < 3)
        {
            started++;
            GameData.current.started = started;
        }
    }

    /// <summary>
    /// Must run before Update and FixedUpdate, because it finds every UI image and the camera body,
    /// sets the static gear and act that changeTrack uses, and builds all glass sets that action()
    /// copies from.
    /// </summary>
    void Start()
    {
        if(phone) Cursor.visible = false;
        loading_img = GameObject.Find("Canvas/loading").GetComponent<Image>();
        loading_text = GameObject.Find("Canvas/load").GetComponent<Image>();
        loading_tap = GameObject.Find("Canvas/instr_tap1").GetComponent<Image>();
        followOffset = target.transform.position - transform.position;
        orDistPly = distanceFromPlayer;
        gear = GameObject.Find("Canvas/gear").GetComponent<Image>();
        act= GameObject.Find("Canvas/st5").GetComponent<Image>();
        
        for(int i = 0; i < 4; i++)
        {
            stickImg[i] = GameObject.Find("Canvas/st"+i).GetComponent<Image>();
            stickImg[i].enabled = false;
        }

        stickImg[4] = GameObject.Find("Canvas/st4").GetComponent<Image>();
        stickImg[4].enabled = false;

        // The camera body is moved under the camera horizontally while keeping its own height.
        camBody = GameObject.Find("camSphere").GetComponent<Rigidbody>();
        camBodyV = camBody.transform.position;
        camBody.transform.position = new Vector3(transform.position.x, camBodyV.y, transform.position.z);
        mov = Vector3.zero;

        // Each call fills the glass entry at the first argument, so sets 3 and 8 are built out of
        // index order. The second argument goes to the Glass constructor.
        loadGlass(0, 9);
        loadGlass(1, 11);
        loadGlass(2, 12);
        loadGlass(3, 4);
        loadGlass(8, 4);
        loadGlass(6, 5);
        loadGlass(7, 5);
        loadGlass(4, 5);
        loadGlass(5, 5);
        loadGlass(9, 9);
        loadGlass(10, 9);
        loadGlass(11, 10);

        // Seeds the working arrays with set 0 so FixedUpdate has a piece in pieces[2] to check
        // before the first break.
        for (int i = 0; i < glass[0].db; i++)
        {
            pieces[i] = glass[0].pieces[i];
            offsets[i] = glass[0].offsets[i];
        }
        for (int i = 0; i < glass[0].db - 1; i++) frozen[i] = glass[0].frozen[i];

        blurIm = GameObject.Find("Canvas/blurImage").GetComponent<Image>();
        instrImg[0] = GameObject.Find("Canvas/instruction").GetComponent<Image>();
        instrImg[1] = GameObject.Find("Canvas/instr_tap").GetComponent<Image>();
        instrImg[2] = GameObject.Find("Canvas/instruction1").GetComponent<Image>();
        instrImg[3] = GameObject.Find("Canvas/instruction2").GetComponent<Image>();
        instrImg[4] = GameObject.Find("Canvas/gear2i").GetComponent<Image>();
        // On the third and later launches, every instruction image is hidden at once.
        if (started == 3)
        {         
            for (int i = 0; i < 5; i++) instrImg[i].enabled = false;
        }

        if (started < 3) blurE = 1;
        // Only the first character counts as purchased after Start, whatever was saved.
        for (int i = 0; i < 3; i++) characterPurchased[i] = false;
        characterPurchased[0] = true;
        edgeBorder = GameObject.Find("cs-edge");
    }

    void Update()
    {

        deltaTime += (Time.unscaledDeltaTime - deltaTime) * 0.1f;

        
        
        // loading menu
        if (gameready)
        {
            // Touch starts are handled here every frame. touchControl2 checks only the Began
            // phase, to fire the action button and record drag origins for touchControl.
            if (menuE == -1 && !Events.isPointerOverUI && menuMode == 1 && phone) touchControl2();
        }
        else
        {
            // The first 2 seconds only count time. After that the load image hides and a tap
            // starts fading the loading image.
            if (loadingTime < 2)
            {
                loadingTime += Time.deltaTime;
            } else
            {
                loading_text.enabled = false;
                if (phone && Input.touchCount == 1)
                {
                    if (Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        loading_img_fade = true;
                    }
                }
                if (loading_img_fade)
                {
                    // Alpha falls 1.5 per second, so a full fade takes about 0.67 s. The game then
                    // becomes ready, starting in tutorial mode 0 on early launches and in mode 1
                    // otherwise.
                    if (loading_img.color.a > 0)
                    {
                        loading_img.color = new Color(1f, 1f, 1f, loading_img.color.a - 1.5f * Time.deltaTime);
                    } else
                    {
                        loading_img.enabled = false;
                        loading_tap.enabled = false;
                        menuA = 0;
                        if (started < 3) menuMode = 0;
                        else menuMode = 1;
                        gameready = true;
                    }
                    if (tapA > 0) tapA -= 1.5f * Time.deltaTime;
                    loading_tap.color = new Color(0.3f, 0.3f, 0.3f, tapA);
                } else
                {
                    // Idle pulse: alpha moves 1.2 per second between 0.3 and 1. On overshoot the
                    // step is undone and the direction reverses.
                    tapA += tapAx*1.2f * Time.deltaTime;
                    if (tapA > 1f || tapA < 0.3f)
                    {
                        tapA -= tapAx*1.2f * Time.deltaTime;
                        tapAx *= -1;
                    }
                    loading_tap.color = new Color(0.3f, 0.3f, 0.3f, tapA);
                }
            }

        }
        // PC controlling: key and button downs hold for one frame, so they are read here in Update
        if (!phone)
        {
            if (Input.GetMouseButtonDown(0) || Input.GetKeyDown(KeyCode.E))
            {
                action();
            }
            if (Input.GetKeyDown(KeyCode.Space))
            {
                changeTrack();
            }
        }
        // Any stick images are hidden while the pointer is over UI.
        if (Events.isPointerOverUI) for (int i = 0; i < 5; i++) stickImg[i].enabled = false;

        // Flash: the button darkens 0.05 per frame until below 0.4, brightens back to 1, and then
        // stops.
        if (action_e1)
        {
            if (actColor < 0.4f) actColorDir = 1;
            actColor += 0.05f * actColorDir;
            if (actColor >= 1)
            {
                actColorDir = -1;
                action_e1 = false;
            }
            act.color = new Color(actColor, actColor, 1, 0.68f);
        }

        //gear rotation
        if (gearRotON)
        {
            // The gear turns at 250 degrees per second until gearRot reaches 90 going forward or
            // drops to 1 going back. It then stops and reverses the direction for the next call.
            // It can overshoot by one frame's step.
            if ((gearRot < 90 && gearRotDir == 1) || (gearRot > 1 && gearRotDir == -1))
            {
                float offs = 250 * Time.deltaTime * gearRotDir;
                gearRot += offs;
                gear.transform.Rotate(new Vector3(0f, 0f, -offs));
            }
            else
            {
                gearRotON = false;
                gearRotDir *= -1;
            }
        }

        // G does not open the select screen directly. pressedSelect is picked up later, once the
        // menu has faded out with menuTurnDown set.
        if (Input.GetKeyDown(KeyCode.G))
        {
            menuE = -1;
            pressedSelect = true;
        }
        if (Input.GetKeyDown(KeyCode.Escape) && phone)
        {
            // In mode 1 this toggles the menu. In mode 3 it starts the select fade-out, which
            // returns to the menu through setMenu because no character was chosen.
            if (menuMode == 1 || menuMode == 3)
            {
                if (menuMode != 3) setMenu();
                else selectMenu = -1;
            }
                 
        }

            // blur background - instruction and menu
            if (blurE==1)
        {
            // The blur grows at 4 per second up to about 2, which takes roughly half a second. It
            // shrinks at the same rate to 0.
            if (blurSize < 2) blurSize += blurSizeS * Time.deltaTime;
            blurIm.material.SetFloat("_Size", blurSize);
        } else
        {
            if (blurSize > 0) blurSize -= blurSizeS * Time.deltaTime; else blurSize = 0;
            blurIm.material.SetFloat("_Size", blurSize);
        }

        if (menuMode == 1)
        // menu elements
        {
            // The menu is open. Ten elements and five counter digits fade toward 0.8 alpha at 2
            // per second. creatorON cross-fades element 6 out and element 7 in, then hides element
            // 6.
            if (menuE == 1)
            {
                if (menuA < 0.8)
                {
                    menuA += blurSizeS / 2 * Time.deltaTime;

                    for (int i = 0; i < 10; i++)
                        Elevator.menuElement[i].color = new Color(1f, 1f, 1f, menuA);
                    for (int i = 0; i < 5; i++)
                        Elevator.menuCounter[i].color = new Color(1f, 1f, 1f, menuA);
                }
                if (creatorON) {
                    if (creatorA < 0.81f)
                    {
                        creatorA += 1.5f * Time.deltaTime;
                        Elevator.menuElement[6].color = new Color(1f, 1f, 1f, 0.8f - creatorA);
                        Elevator.menuElement[7].color = new Color(1f, 1f, 1f, creatorA);
                    }
                    else
                    {
                        creatorON = false;
                        Elevator.menuElement[6].enabled = false;
                        creatorA = 0;
                    }
                    
                }
            }
            else
            {
                // The menu is closed. Elements fade at 2 per second. At zero alpha with
                // menuTurnDown set, the elements are disabled, the counter shift is undone, and
                // any pending info or select request opens mode 2 or mode 3.
                if (menuA > 0)
                {
                    menuA -= blurSizeS / 2 * Time.deltaTime;

                    for (int i = 0; i < 10; i++)
                        Elevator.menuElement[i].color = new Color(1f, 1f, 1f, menuA);
                    for (int i = 0; i < 5; i++)
                        Elevator.menuCounter[i].color = new Color(1f, 1f, 1f, menuA);
                   
                }
                else
                {
                    if (menuTurnDown)
                    {
                        for (int i = 0; i < 10; i++)
                            Elevator.menuElement[i].enabled = false;
                        gear.raycastTarget = true;

                        menuTurnDown = false;
                        if (glassCount < 100000)
                        {
                            // Reverses the left shift from setMenu. For example, with "42" and an
                            // offset of 22, the element moves back right by 66.
                            Elevator.menuElement[5].transform.position = new Vector3(Elevator.menuElement[5].transform.position.x + menuNumOffset * (5 - menuNumString.Length), Elevator.menuElement[5].transform.position.y, 0f);
                        }
                        if (pressedInfo)
                        {
                            for (int i = 0; i < 5; i++)
                                instrImg[i].enabled = true;
                            instrCounter = 0;
                            menuMode = 2;
                            
                            pressedInfo = false;
                            gear.raycastTarget = false;
                            tapA = 0f;
                            tapAx = 1f;
                            if (!GameData.current.missionCheck) instrImg[4].enabled = false;
                        }
                        if (pressedSelect)
                        {
                            for (int i = 0; i < 15; i++)
                            {
                                Elevator.menuSelect[i].enabled = true;
                            }
                            selectMenu = 1;
                            menuMode = 3;
                            pressedSelect = false;
                            // Each purchased character hides select images i+1 and i+11, and each
                            // unpurchased one hides image i+4.
                            for (int i = 0; i < 3; i++)
                            {
                                if (characterPurchased[i]) {
                                    Elevator.menuSelect[i + 1].enabled = false;
                                    Elevator.menuSelect[i + 11].enabled = false;
                                }
                                else
                                {
                                    Elevator.menuSelect[i + 4].enabled = false;
                                }
                            }
                            Elevator.menuElement[4].enabled = true;
                            chosen = false;
                            gear.raycastTarget = false;
                        }
                    }
                    menuA = 0f;
                }
            }
        }

        // character select menu
        if(menuMode == 3)
        {
            // Select screen: images fade in to 1 at 1.5 per second. After a choice or Escape they
            // fade out, then either reopen the menu when nothing was chosen or return to play with
            // blur off.
            if (selectMenu == 1)
            {
                if (menuA < 1f)
                {
                    menuA += 1.5f* Time.deltaTime;
                    for (int i = 0; i < 15; i++)
                        Elevator.menuSelect[i].color = new Color(1f, 1f, 1f, menuA);
                    Elevator.menuElement[4].color = new Color(1f, 1f, 1f, menuA);
                }
            } else
            {
                if (menuA > 0)
                {
                    menuA -= 1.5f * Time.deltaTime;
                    for (int i = 0; i < 15; i++)
                        Elevator.menuSelect[i].color = new Color(1f, 1f, 1f, menuA);
                    Elevator.menuElement[4].color = new Color(1f, 1f, 1f, menuA);
                } else
                {
                    for (int i = 0; i < 15; i++)
                        Elevator.menuSelect[i].enabled = false;
                    if (!chosen) setMenu();
                    else
                    {
                        menuA = 0f;
                        menuMode = 1;
                        if (gearRot > 0)
                        {
                            gearRotON = true;
                        }
                        gear.raycastTarget = true;
                        blurE = -1;
                    }
                }
            }
        }


        // Each stepper first checks its own menuMode, so at most one of them animates per frame.
        viewInstruct0();
        viewInstruct();

        // gearButton is set outside this class, and it is consumed here exactly once per press.
        if (gearButton)
        {
            setMenu();
            gearButton = false;
        }
    }

    /// <summary>
    /// First-run tutorial in three taps. A tap counts only while menuA is outside 0 to 1, which
    /// means the previous fade has overshot and finished. Step 0 fades image 0 in, step 1
    /// cross-fades image 0 out and image 2 in, and step 2 fades image 2 out and ends in mode 1.
    /// </summary>
    private void viewInstruct0()
    {
        if(menuMode == 0 && instrCounter < 3)
        {
            if (phone && Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {

                    if (menuA > 1f || menuA < 0)
                    {
                        if (instrCounter < 2) instrCounter++;
                    }
                    // The blur starts clearing as soon as the counter reaches the last step, while
                    // that step's fade is still running.
                    if (instrCounter == 2) blurE = -1;
                }
            }
            if (instrCounter == 0 && menuA < 1)
            {
                menuA += 1.5f * Time.deltaTime;
                instrImg[0].color = new Color(1f, 1f, 1f, menuA);
            }
            if (instrCounter == 1 && menuA > 0)
            {
                menuA -= 1.5f * Time.deltaTime;
                instrImg[0].color = new Color(1f, 1f, 1f, menuA);
                instrImg[2].color = new Color(1f, 1f, 1f, 1f-menuA);
            }
            if (instrCounter == 2)
            {
                if (menuA < 1)
                {
                    menuA += 1.5f * Time.deltaTime;
                    instrImg[2].color = new Color(1f, 1f, 1f, 1f - menuA);
                }
                else
                {
                    for (int i = 1; i < 3; i++)
                        instrImg[i].enabled = false;
                    menuA = 0f;
                    instrCounter = 3;
                    menuMode = 1;
                   
                }
                if (tapA > 0) tapA -= 1.5f * Time.deltaTime;
                instrImg[1].color = new Color(1f, 1f, 1f, tapA);
            } else
            {
                // The tap prompt pulses between 0 and 1 here, unlike the 0.3 floor on the loading
                // screen.
                tapA += tapAx * 1.2f * Time.deltaTime;
                if (tapA > 1f || tapA < 0)
                {
                    tapA -= tapAx * 1.2f * Time.deltaTime;
                    tapAx *= -1;
                }
                instrImg[1].color = new Color(1f, 1f, 1f, tapA);
            }
        }
        
    }

    /// <summary>
    /// Info tutorial in four taps, started from the menu. Step 2 fades images 3 and 4 in as image 2
    /// fades out, and image 4 appears only when missionCheck is set. Step 3 fades them out, spins
    /// the gear back, and shows the mission arrow and letter if Trigger3.greenAc is 0.
    /// </summary>
    private void viewInstruct()
    {
        if (menuMode == 2 && instrCounter < 4)
        {
            if (phone && Input.touchCount == 1)
            {
                if (Input.GetTouch(0).phase == TouchPhase.Began)
                {

                    if (menuA > 1f || menuA < 0)
                    {
                        if (instrCounter < 3) instrCounter++;
                    }
                    if (instrCounter == 3) blurE = -1;
                }
            }
            if (instrCounter == 0 && menuA < 1)
            {
                menuA += 1.5f * Time.deltaTime;
                instrImg[0].color = new Color(1f, 1f, 1f, menuA);
            }
            if (instrCounter == 1 && menuA > 0)
            {
                menuA -= 1.5f * Time.deltaTime;
                instrImg[0].color = new Color(1f, 1f, 1f, menuA);
                instrImg[2].color = new Color(1f, 1f, 1f, 1f - menuA);
            }
            if (instrCounter == 2)
            {
                if (menuA < 1)
                {
                    menuA += 1.5f * Time.deltaTime;
                    if (GameData.current.missionCheck) instrImg[4].color = new Color(1f, 1f, 1f, menuA);
                    instrImg[3].color = new Color(1f, 1f, 1f, menuA);
                    instrImg[2].color = new Color(1f, 1f, 1f, 1f - menuA);
                }
            }
            
            if (instrCounter == 3)
            {
                if (menuA > 0)
                {
                    menuA -= 1.5f * Time.deltaTime;
                    if (GameData.current.missionCheck) instrImg[4].color = new Color(1f, 1f, 1f, menuA);
                    instrImg[3].color = new Color(1f, 1f, 1f, menuA);
                }
                else
                {
                    for (int i = 1; i < 5; i++)
                        instrImg[i].enabled = false;
                    menuA = 0f;
                    instrCounter = 4;
                    menuMode = 1;
                    if (gearRot > 0)
                    {
                        gearRotON = true;
                    }
                    gear.raycastTarget = true;
                    if(Trigger3.greenAc == 0)
                    {
                        Trigger3.arrow.SetActive(true);
                        Trigger3.letter.SetActive(true);
                        mission_again = true;
                    }
                }
                if (tapA > 0) tapA -= 1.5f * Time.deltaTime;
                instrImg[1].color = new Color(1f, 1f, 1f, tapA);
            } else
            {
                tapA += tapAx * 1.2f * Time.deltaTime;
                if (tapA > 1f || tapA < 0)
                {
                    tapA -= tapAx * 1.2f * Time.deltaTime;
                    tapAx *= -1;
                }
                instrImg[1].color = new Color(1f, 1f, 1f, tapA);
            }
        }
    }
    
    /// <summary>
    /// Moves marker 14 onto slot 8 plus the option. selectedOpt is stored as the option plus one,
    /// so 0 means no character has been chosen yet. Only that first choice flips camTrack. Setting
    /// chosen and clearing selectMenu makes Update fade the select screen out and return to play.
    /// </summary>
    public static void selectOptionDo(int optt)
    {
        Elevator.menuSelect[14].transform.position = Elevator.menuSelect[8 + optt].transform.position;
        if (selectedOpt == 0)
            changeTrack();
        figure_head.textureNum = optt;
        figure_head.changeON = true;
        selectedOpt = optt + 1;
        if (optt == 2) Elevator.sticker.SetActive(true);
        else Elevator.sticker.SetActive(false);
        chosen = true;
        selectMenu = -1;
    }

    /// <summary>
    /// Options whose character is not purchased are ignored.
    /// </summary>
    public static void selectOption(int opt)
    {
        if (characterPurchased[opt])
        {
            selectOptionDo(opt);
        }
    }


    /// <summary>
    /// Toggles the menu. Closing clears the blur and spins the gear back. Opening enables the
    /// elements, draws glassCount digit by digit and shifts element 5 left by menuNumOffset for
    /// each digit fewer than five. For example, "42" shifts it 66 at offset 22. menuTurnDown lets
    /// Update undo the shift once the menu has faded out.
    /// </summary>
    public void setMenu()
    {
        menuMode = 1;

        menuE *= -1;
        if (menuE == -1)
        {
            blurE = -1;
            gearRotON = true;
        } else
        {
            blurE = 1;
            if (gearRot < 90)
            {
                gearRotON = true;
            }
            for (int i = 0; i < 10; i++)
                Elevator.menuElement[i].enabled = true;
            if (isShowControl == -1) Elevator.menuElement[9].enabled = false;
            gear.raycastTarget = false;

            menuTurnDown = true;
            if(glassCount < 100000)
            {
                menuNumString = glassCount.ToString();
                Debug.Log(menuNumString);
                for (int b = 0; b < menuNumString.Length; b++)
                {
                    Elevator.menuCounter[b].sprite = menuNumbers[int.Parse(menuNumString[b].ToString())];
                    Elevator.menuCounter[b].enabled = true;
                }
                Elevator.menuElement[5].transform.position = new Vector3(Elevator.menuElement[5].transform.position.x - menuNumOffset * (5 - menuNumString.Length), Elevator.menuElement[5].transform.position.y, 0f);
            }
            // A count of 0 or more than five digits hides the counter and its element.
            if((glassCount == 0) || (glassCount > 99999))
            {
                Elevator.menuElement[5].enabled = false;
                for (int b = 0; b < 5; b++)
                    Elevator.menuCounter[b].enabled = false;
            }
            Elevator.menuElement[7].color = new Color(1f, 1f, 1f, 0f);
            Elevator.menuElement[7].enabled = false;            //number pad
            Elevator.numPad.enabled = false;
            for (int i = 0; i < 2; i++)
                Trigger2.img[i].enabled = false;
                
            
        }
            
    }

    /// <summary>
    /// Saves the glass count whenever the app pauses or quits, so a phone suspend keeps progress.
    /// </summary>
    private void OnApplicationPause()
    {
        GameData.current.glassCounter = glassCount;
        SaveData.Save();
    }

    private void OnApplicationQuit()
    {
        GameData.current.glassCounter = glassCount;
        SaveData.Save();
    }

    /// <summary>
    /// Splits the orbit radius by pitch. At pitch 30 with radius 1, the horizontal part is 0.866
    /// and the vertical part is 0.5.
    /// </summary>
    private float horizontalDistance()
    {
        return distanceFromPlayer * Mathf.Cos(Mathf.Deg2Rad * pitch);
    }

    private float verticalDistance()
    {
        return distanceFromPlayer * Mathf.Sin(Mathf.Deg2Rad * pitch);
    }

    /// <summary>
    /// Input that moves rigidbodies or the camera runs at physics rate, and Update handles only UI
    /// and one-frame presses.
    /// </summary>
    private void FixedUpdate()
    {
        // controlling
        if (phone)
        {
            if (loadingTime > 2 && menuE == -1 && !Events.isPointerOverUI && menuMode == 1 && gameready) touchControl();
        }
        else
            mouseControl();

        if (camTrack == -1) camera3rd();
        // While Elevator.openAllDoor is set, the camera is held camDist2 above the body every
        // step.
        if (Elevator.openAllDoor) transform.position = new Vector3(camBody.transform.position.x, camBody.transform.position.y + camDist2, camBody.transform.position.z);
        
        // get glass
        if (pieces[2].transform.position.z < 3.98f)
        {
            for (int i = 1; i < vu_db; i++)
            {
                if (!pieces[i].GetComponent<Rigidbody>().isKinematic)
                {
                    pieces[i].transform.Translate(offsets[i] * u_speed);
                    pieces[i].transform.Rotate(offsets[i] * 25f);
                }
            }
        } else
            for (int i = 1; i < vu_db; i++)
            {
                pieces[i].GetComponent<Rigidbody>().isKinematic = true;
            }

        // change track
        if (trackChanging)
        {
            if (camBody.velocity.y != 0) transform.position = new Vector3(camBody.transform.position.x, camBody.transform.position.y + camDist2, camBody.transform.position.z);
        }
        if (camBody.velocity.y == 0 && second_0)
        {
            trackChanging = false;
            second_0 = false;
        }
        if (trackChanging)
        {
            if (camBody.velocity.y == 0)
            {
                second_0 = true;
            }
        }
    }

    // 3rd person camera
    private void camera3rd()
    {
        theta = target.transform.rotation.y + angleAroundPlayer;
        cam3rd_pt();
        yaw = theta;

        transform.rotation = Quaternion.Euler(pitch, yaw, 0);


        float minDistPly = 0.12f;
        distStep = 0.015f;
        nextDist = distanceFromPlayer;
        distanceFromPlayer = minDistPly;
        cam3rd_pt();

        RaycastHit hitInfo;

        if(Physics.Raycast(transform.position, -transform.forward, out hitInfo, 100f))
        {
            if (!hitInfo.collider.gameObject.name.Equals("figure_body"))
            {
                curDist = Vector3.Distance(transform.position, hitInfo.point);
                if (curDist < orDistPly - minDistPly && curDist > minDistPly) nextDist = curDist;
            }
        }

        distanceFromPlayer = nextDist;
        cam3rd_pt();

        if (distanceFromPlayer < orDistPly)
        {
            distanceFromPlayer += distStep;
            cam3rd_pt();

            if (Physics.Raycast(transform.position, transform.forward, out hitInfo, 100f))
            {
                if (!hitInfo.collider.gameObject.name.Equals("figure_body")) distanceFromPlayer -= distStep;
            }
            cam3rd_pt();
        }
        
    }


    /// <summary>
    /// Puts the camera behind the target along heading theta. With theta 0, pitch 0 and radius 1,
    /// the camera sits 1 unit toward negative z at the target's height.
    /// </summary>
    private void cam3rd_pt()
    {
        offsetX = horizontalDistance() * Mathf.Sin(Mathf.Deg2Rad * theta);
        offsetZ = horizontalDistance() * Mathf.Cos(Mathf.Deg2Rad * theta);
        posX = target.transform.position.x - offsetX;
        posZ = target.transform.position.z - offsetZ;
        posY = target.transform.position.y + verticalDistance();

        transform.position = new Vector3(posX,posY,posZ);
    }

    /// <summary>
    /// Casts four 0.3-unit rays level with a point half a unit below the camera. If any ray hits,
    /// the camera steps back by the last movement vector.
    /// </summary>
    private void collisionDetect()
    {
        RaycastHit hit;
        int fl = 0;
        Ray ray = new Ray(transform.position - new Vector3(0f, 0.5f, 0f), transform.forward);
        if (Physics.Raycast(ray, out hit, 0.3f)) fl = 1;
        ray = new Ray(transform.position - new Vector3(0f, 0.5f, 0f), -transform.forward);
        if (Physics.Raycast(ray, out hit, 0.3f)) fl = 1;
        ray = new Ray(transform.position - new Vector3(0f, 0.5f, 0f), transform.right);
        if (Physics.Raycast(ray, out hit, 0.3f)) fl = 1;
        ray = new Ray(transform.position - new Vector3(0f, 0.5f, 0f), -transform.right);
        if (Physics.Raycast(ray, out hit, 0.3f)) fl = 1;
        if (fl == 1)
        {
            if (phone)
            {
                posZ += (-unit.y);
                posX += (-unit.x);
            }
            else
            {
                posZ -= unit.y * speedM * Time.deltaTime;
                posX -= unit.x * speedM * Time.deltaTime;
            }
            transform.position = new Vector3(posX, posY, posZ);

        }
    }
    
    private void followControl()
    {
        transform.position = target.transform.position + followOffset;
    }

    /// <summary>
    /// In orbit mode, the scroll wheel changes both radii by 3 per unit, and pitch is kept between
    /// -5 and 90.
    /// </summary>
    private void mouseControl()
    {
        if (camTrack == -1)
        {
            distanceFromPlayer -= Input.GetAxis("Mouse ScrollWheel") * 3;
            orDistPly -= Input.GetAxis("Mouse ScrollWheel") * 3;
            pitch += Input.GetAxis("Mouse Y") * speedR * Time.deltaTime;
            if (pitch < -5) pitch = -5;
            if (pitch > 90) pitch = 90;
            angleAroundPlayer += Input.GetAxis("Mouse X") * speedR * Time.deltaTime;
        }
      
        
        if (axes == RotationAxes.MouseXAndY)
        {
            // As on the touch path, rotY is yaw and rotX is pitch; moving the mouse up looks up.
            rotY = transform.localEulerAngles.y + Input.GetAxis("Mouse X") * speedR * Time.deltaTime;

            rotX -= Input.GetAxis("Mouse Y") * speedR * Time.deltaTime;
            rotX = Mathf.Clamp(rotX, minimumY, maximumY);

            transform.localEulerAngles = new Vector3(rotX, rotY, 0);
        }
        else if (axes == RotationAxes.MouseX)
        {
            transform.Rotate(0, Input.GetAxis("Mouse X") * speedR * Time.deltaTime, 0);
        }
        else
        {
            rotX -= Input.GetAxis("Mouse Y") * speedR * Time.deltaTime;
            rotX = Mathf.Clamp(rotX, minimumY, maximumY);
            transform.localEulerAngles = new Vector3(rotX, transform.localEulerAngles.y, 0);
        }
        
        // Wraps yaw past plus or minus 360 by one turn. For example, 370 becomes 10 and -365
        // becomes -5.
        if (Mathf.Abs(rotY)>rangeY) rotY -= Mathf.Abs(rotY) / rotY * rangeY;
        

        
        
        bool mov_f = false;

        unit.x = 0;
        unit.y = 0;
        // Each key overwrites unit, so the last held key in W, S, A, D order wins. At yaw 0, W
        // gives (0,1), which is plus z, and D gives (1,0).
        if (Input.GetKey(KeyCode.W))
        {
            unit.y = Mathf.Cos(Mathf.Deg2Rad * (rotY));
            unit.x = Mathf.Sin(Mathf.Deg2Rad * (rotY));
            mov_f = true;
        }
        if (Input.GetKey(KeyCode.S))
        {
            unit.y = -Mathf.Cos(Mathf.Deg2Rad * (rotY));
            unit.x = -Mathf.Sin(Mathf.Deg2Rad * (rotY));
            mov_f = true;
        }
        if (Input.GetKey(KeyCode.A))
        {
            unit.y = -Mathf.Cos(Mathf.Deg2Rad * (rotY + 90));
            unit.x = -Mathf.Sin(Mathf.Deg2Rad * (rotY + 90));
            mov_f = true;
        }
        if (Input.GetKey(KeyCode.D))
        {
            unit.y = Mathf.Cos(Mathf.Deg2Rad * (rotY + 90));
            unit.x = Mathf.Sin(Mathf.Deg2Rad * (rotY + 90));
            mov_f = true;
        }

        // Q gives the body an upward speed of 2.5 without horizontal input, since unit stays zero.
        if (Input.GetKey(KeyCode.Q))
        {
            camBody.velocity = new Vector3(0, 2.5f, 0);
            mov_f = true;
        }
        

        if (mov_f)
        {
            posZ += unit.y * speedM * Time.deltaTime;
            posX += unit.x * speedM * Time.deltaTime;

            
            // After idle, the first moving step snaps the body back under the camera. The body is
            // then moved by MovePosition and rolled slightly against the motion, and the camera is
            // placed camDist2 above it.
            if (camTrack == 1)
            {
                if (cBodyRe)
                {
                    camBody.transform.position = new Vector3(transform.position.x, transform.position.y - camDist2, transform.position.z);
                    cBodyRe = false;
                }
                Vector3 v = new Vector3(unit.x * speedM * Time.deltaTime, 0f, unit.y * speedM * Time.deltaTime);
                camBody.MovePosition(camBody.transform.position + v);
                
                Quaternion q = Quaternion.Euler(-v);
                camBody.MoveRotation(camBody.rotation * q);

                transform.position = new Vector3(camBody.transform.position.x, camBody.transform.position.y+camDist2, camBody.transform.position.z);
            }
        }
        else
        {
            cBodyRe = true;
        }
    }
    /// <summary>
    /// True while there is no movement input, which tells the next move to resnap camBody under the
    /// camera.
    /// </summary>
    bool cBodyRe = true;

    /// <summary>
    /// Levels the camera, casts down, and shifts posY so the ground stays camDist 0.7 below. A hit
    /// 0.9 below lowers the camera by 0.2. If the ray misses, the previous curDist is reused.
    /// </summary>
    private void autoHeight()
    {
        transform.localEulerAngles = new Vector3(0, transform.localEulerAngles.y, 0);
        RaycastHit hitInfo;
        if (Physics.Raycast(transform.position, -transform.up, out hitInfo, 100f))
        {
            curDist = Vector3.Distance(transform.position, hitInfo.point);
        }
        if (curDist != camDist)
        {
            float dist = camDist - curDist;
            posY += dist;
            transform.position = new Vector3(posX, posY, posZ);
        }
        if(phone) transform.localEulerAngles = new Vector3(rotX, rotY, 0);
        else transform.localEulerAngles = new Vector3(-rotY, transform.localEulerAngles.y, 0);
    }
    /// <summary>
    /// Each call turns 2 degrees per arrow key, with pitch limited to plus or minus 90, and moves
    /// 0.1 along the yaw for WASD. Escape quits the application.
    /// </summary>
    private void basicControl()
    {
        if (Input.GetKey(KeyCode.RightArrow))
        {
            rotY += 2;
        }
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            rotY -= 2;
        }
        if (Input.GetKey(KeyCode.UpArrow) )
        {
            if(rotX >-rangeX) rotX -= 2;
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            if (rotX < rangeX) rotX += 2;
        }

        if (Mathf.Abs(rotY) > rangeY) rotY -= Mathf.Abs(rotY) / rotY * rangeY;

        transform.localEulerAngles = new Vector3(rotX, rotY, 0);

        if (Input.GetKey(KeyCode.W))
        {
            posZ += 0.1f*Mathf.Cos(Mathf.Deg2Rad * (rotY));
            posX += 0.1f*Mathf.Sin(Mathf.Deg2Rad * (rotY));
        }
        if (Input.GetKey(KeyCode.S))
        {
            posZ -= 0.1f * Mathf.Cos(Mathf.Deg2Rad * (rotY));
            posX -= 0.1f * Mathf.Sin(Mathf.Deg2Rad * (rotY));
        }
        if (Input.GetKey(KeyCode.A))
        {
            posZ -= 0.1f * Mathf.Cos(Mathf.Deg2Rad * (rotY + 90));
            posX -= 0.1f * Mathf.Sin(Mathf.Deg2Rad * (rotY + 90));
        }
        if (Input.GetKey(KeyCode.D))
        {
            posZ += 0.1f * Mathf.Cos(Mathf.Deg2Rad * (rotY + 90));
            posX += 0.1f * Mathf.Sin(Mathf.Deg2Rad * (rotY + 90));
        }
        if (Input.GetKey(KeyCode.Escape))
        {
            Application.Quit();
        }
    }


    /// <summary>
    /// Reads only Began phases. It stores the drag origins and fires the action if a finger lands
    /// in the top-left action button area, whose size comes from act and is scaled in height by
    /// sizeChange1. Touch y grows upward, so the test uses Screen.height minus that height.
    /// </summary>
    private void touchControl2()
    {
        action_e = false;
        if (Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                startP0 = Input.GetTouch(0).position;
                if (Input.GetTouch(0).position.x < act.rectTransform.sizeDelta.x &&
                    Input.GetTouch(0).position.y > Screen.height - act.rectTransform.sizeDelta.y*sizeChange1)
                {
                    action();
                    Trigger2.unlockElevator();
                }

            }
        }
        else if (Input.touchCount > 1)
        {
            Touch[] touch = Input.touches;
            if (touch[0].phase == TouchPhase.Began)
            {
                startP0 = touch[0].position;
                if (touch[0].position.x < act.rectTransform.sizeDelta.x &&
                    touch[0].position.y > Screen.height - act.rectTransform.sizeDelta.y*sizeChange1)
                {
                    action();
                    Trigger2.unlockElevator();
                }
            }
            if (touch[1].phase == TouchPhase.Began)
            {
                startP1 = touch[1].position;
                if (touch[1].position.x < act.rectTransform.sizeDelta.x &&
                    touch[1].position.y > Screen.height - act.rectTransform.sizeDelta.y*sizeChange1 )
                {
                    action();
                    Trigger2.unlockElevator();
                }
                
            }

        }
        
    }
    /// <summary>
    /// Pixel offset placing the finger stick image up and to the side of the touch point.
    /// </summary>
    float offsetF = 30;

    /// <summary>
    /// Turns drags into stick input. Drag direction is clamped to length 1 and strength is the drag
    /// length divided by sense, capped at 1. A finger on the left half moves and one on the right
    /// half rotates. Origins come from touchControl2, and the stick images are redrawn or hidden
    /// every step.
    /// </summary>
    private void touchControl()
    {
        for (int i = 0; i < 5; i++) stickImg[i].enabled = false;
        // With no fingers down, the body is marked for a resnap, so the next move starts under the
        // camera.
        if (Input.touchCount == 0) cBodyRe = true;
        else if (camTrack == 1) stickImg[4].enabled = true;

        if (Input.touchCount == 1)
        {
           

            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
               

                if (Input.GetTouch(0).position.x < act.rectTransform.sizeDelta.x &&
                    Input.GetTouch(0).position.y > Screen.height - act.rectTransform.sizeDelta.y*sizeChange1)
                {
                    action_e = true;
                }

                
            }
            if (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
            {
                if (Input.GetTouch(0).position.x < act.rectTransform.sizeDelta.x &&
                    Input.GetTouch(0).position.y > Screen.height - act.rectTransform.sizeDelta.y*sizeChange1)
                {
                    action_e = true;
                }
                dir = Vector2.ClampMagnitude(Input.GetTouch(0).position - startP0, 1);
                dis = dist(Input.GetTouch(0).position-startP0)/sense;
                if (dis > 1) dis = 1f; 

                if (Input.GetTouch(0).position.x < Screen.width / 2)
                {
                    dirM = dir;
                    disM = dis;

                    move();
                   
                    stickImg[1].transform.position = startP0;
                    stickImg[0].transform.position = new Vector2(Input.GetTouch(0).position.x + offsetF, Input.GetTouch(0).position.y + offsetF);
                    if (isShowControl == 1 && !action_e)
                    {
                        stickImg[0].enabled = true;
                        stickImg[1].enabled = true;
                    }
                    
                }
                else
                {                 
                    dirR = dir;
                    disR = dis;

                    rotate();

                    stickImg[3].transform.position = startP0;
                    stickImg[2].transform.position = new Vector2(Input.GetTouch(0).position.x - offsetF, Input.GetTouch(0).position.y + offsetF);
                    if (isShowControl == 1)
                    {
                        stickImg[2].enabled = true;
                        stickImg[3].enabled = true;
                    }
                }
            }
        }
        else if (Input.touchCount > 1)
        {
            Touch[] touch = Input.touches;
            // Only a finger on its half this step sets a direction; an earlier drag leaves none.
            disM = 0; disR = 0;
            if (touch[0].phase == TouchPhase.Began)
            {
                if (touch[0].position.x < act.rectTransform.sizeDelta.x &&
                    touch[0].position.y > Screen.height - act.rectTransform.sizeDelta.y*sizeChange1)
                {
                    action_e = true;
                }
            }
            if (touch[1].phase == TouchPhase.Began)
            {
                if (touch[1].position.x < act.rectTransform.sizeDelta.x &&
                    touch[1].position.y > Screen.height - act.rectTransform.sizeDelta.y*sizeChange1)
                {
                    action_e = true;
                }
            }
            if (touch[0].phase == TouchPhase.Moved || touch[0].phase == TouchPhase.Stationary)
            {
                if (touch[0].position.x < act.rectTransform.sizeDelta.x &&
                    touch[0].position.y > Screen.height - act.rectTransform.sizeDelta.y*sizeChange1)
                {
                    action_e = true;
                }
                // If the finger crossed the screen midline or no origin exists, the origin
                // restarts at the finger. The first step on the new half then gives zero drag.
                if ((touch[0].position.x < Screen.width / 2 && startP0.x > Screen.width / 2) ||
                    (touch[0].position.x > Screen.width / 2 && startP0.x < Screen.width / 2)||
                    startP0 == Vector2.zero) startP0 = touch[0].position;
                dir = Vector2.ClampMagnitude(touch[0].position - startP0, 1);
                dis = dist(touch[0].position - startP0) / sense;
                if (dis > 1) dis = 1;

                if (touch[0].position.x < Screen.width/2 )
                {
                    dirM = dir;
                    disM = dis;
                   
                    stickImg[1].transform.position = startP0;
                    stickImg[0].transform.position = new Vector2(touch[0].position.x + offsetF, touch[0].position.y + offsetF);
                    if (isShowControl == 1 && !action_e)
                    {
                        stickImg[0].enabled = true;
                        stickImg[1].enabled = true;
                    }
                }
                else
                {
                    dirR = dir;
                    disR = dis;

                    stickImg[3].transform.position = startP0;
                    stickImg[2].transform.position = new Vector2(touch[0].position.x - offsetF, touch[0].position.y + offsetF);
                    if (isShowControl == 1)
                    {
                        stickImg[2].enabled = true;
                        stickImg[3].enabled = true;
                    }
                }
            }
            if (touch[1].phase == TouchPhase.Moved || touch[1].phase == TouchPhase.Stationary)
            {
                if (touch[1].position.x < act.rectTransform.sizeDelta.x &&
                    touch[1].position.y > Screen.height - act.rectTransform.sizeDelta.y*sizeChange1)
                {
                    action_e = true;
                }
                if ((touch[1].position.x < Screen.width / 2 && startP1.x > Screen.width / 2) ||
                    (touch[1].position.x > Screen.width / 2 && startP1.x < Screen.width / 2) ||
                    startP1 == Vector2.zero) startP1 = touch[1].position;
                dir = Vector2.ClampMagnitude(touch[1].position - startP1, 1);
                dis = dist(touch[1].position - startP1) / sense;
                if (dis > 1) dis = 1f;
                if (touch[1].position.x < Screen.width / 2 )
                {
                    dirM = dir;
                    disM = dis;
                   
                    stickImg[1].transform.position = startP1;
                    stickImg[0].transform.position = new Vector2(touch[1].position.x + offsetF, touch[1].position.y + offsetF);
                    if (isShowControl == 1 && !action_e)
                    {
                        stickImg[0].enabled = true;
                        stickImg[1].enabled = true;
                    }
                }
                else
                {
                    dirR = dir;
                    disR = dis;

                    stickImg[3].transform.position = startP1;
                    stickImg[2].transform.position = new Vector2(touch[1].position.x - offsetF, touch[1].position.y + offsetF);
                    if (isShowControl == 1)
                    {
                        stickImg[2].enabled = true;
                        stickImg[3].enabled = true;
                    }
                }
            }
                // When the first finger lifts, its origin takes the second finger's, so the drag
                // continues if that finger is reported first afterwards.
                if (touch[0].phase == TouchPhase.Ended)
                {
                    startP0 = startP1;
                }
            // With two fingers, move and rotate run once, using the direction each finger stored
            // this step. Movement is skipped while either finger is on the action button.
            if (!action_e) move();
            rotate();
        }
    }

    /// <summary>
    /// Heading is yaw plus the stick angle. At yaw 90 with the stick pushed up (angle 0), motion is
    /// along plus x. With disM 0.5, speedM 1.6 and a 0.02 s step, that is 0.016 units. The body
    /// camera moves camBody. The orbit mode pushes the figure with 160 times that vector, damps its
    /// spin and switches to continuous collision above y 4.55.
    /// </summary>
    private void move()
    {
        

        unit.y = speedM * Mathf.Cos(Mathf.Deg2Rad*(rotY + angle(dirM))) * disM * Time.deltaTime;
        unit.x = speedM * Mathf.Sin(Mathf.Deg2Rad*(rotY + angle(dirM))) * disM * Time.deltaTime;
        mov = new Vector3(unit.x, 0f, unit.y);
        

        if (camTrack == 1)
        {
            posZ += unit.y;
            posX += unit.x;
            if (cBodyRe)
            {
                camBody.transform.position = new Vector3(transform.position.x, transform.position.y - camDist2, transform.position.z);
                cBodyRe = false;
            }
            camBody.MovePosition(camBody.transform.position + mov);
            transform.position = new Vector3(camBody.transform.position.x, camBody.transform.position.y + camDist2, camBody.transform.position.z);
        } else
        {
            if (figure_control.rb.transform.position.y > 4.55f)
                figure_control.rb.collisionDetectionMode = CollisionDetectionMode.ContinuousDynamic;
            else figure_control.rb.collisionDetectionMode = CollisionDetectionMode.Discrete;
            figure_control.rb.AddForce(mov * 160f);
            figure_control.rb.angularVelocity *= 0.85f;
        }
        figure_control.ps_off = 1;
    }

    /// <summary>
    /// The stick's x turns yaw and its y tilts pitch. A pitch change that would pass 88 in either
    /// direction is undone. Yaw outside 0 to 360 wraps by one turn, so -5 becomes 355. In orbit
    /// mode, pitch is kept between 0 and 90 and both values feed the orbit.
    /// </summary>
    private void rotate()
    {
        rotY += dirR.x * speedR * disR * Time.deltaTime;
        rotX -= dirR.y * speedR * disR * Time.deltaTime;
        if (Mathf.Abs(rotX) > 88)
        {
            rotX += dirR.y * speedR * disR * Time.deltaTime;
        }
        if (rotY > rangeY || rotY < 0) rotY -= Mathf.Abs(rotY) / rotY * rangeY;
        if (camTrack == 1)
        {
            transform.localEulerAngles = new Vector3(rotX, rotY, 0);
        } else
        {
            if (rotX < 0) rotX = 0;
            if (rotX > 90) rotX = 90;
            pitch = rotX;
            angleAroundPlayer = rotY;
        }
    }

    /// <summary>
    /// Flips between body and orbit cameras. Layer 2 is Unity's Ignore Raycast layer, so in body
    /// mode the object named cs-vaz no longer blocks rays, and in orbit mode it returns to the
    /// Default layer. Orbit mode shows the figure, starts the orbit at the current yaw and hides
    /// the action button and edge border.
    /// </summary>
    public static void changeTrack()
    {
        camTrack *= -1;
        if (camTrack == 1)
        {
            // The body takes the camera's spot, and the camera then sits camDist2 (0.52) above it.
            // trackChanging lets FixedUpdate keep it there while the body settles.
            camBody.transform.position = Camera.main.transform.position;
            Camera.main.transform.position = new Vector3(camBody.transform.position.x, camBody.transform.position.y + camDist2, camBody.transform.position.z);
            trackChanging = true;
            speedM = 1.6f;
            speedR = 75f;

            gear.color = new Color(1f, 1f, 1f, 0.5f);
            GameObject.Find("cs-vaz").layer = 2;
            act.enabled = true;
            edgeBorder.SetActive(true);
            figure_control.head.SetActive(false);
            figure_control.body.SetActive(false);
        } else
        {
            figure_control.head.SetActive(true);
            figure_control.body.SetActive(true);
            angleAroundPlayer = rotY;
            speedM = 2.3f;
            speedR = 80f;
            gear.color = new Color(1f, 1f, 1f, 0.85f);
            GameObject.Find("cs-vaz").layer = 0;
            act.enabled = false;
            edgeBorder.SetActive(false);
        }
    }

  
    /// <summary>
    /// Static so that the static changeTrack can recolor the gear and toggle the action button.
    /// </summary>
    public static float theta;
    public static Image gear, act;

    
    /// <summary>
    /// Copies break set u into the working arrays. setChosen = 1 tells action() a set was chosen
    /// and the pieces should be laid out.
    /// </summary>
    private void setAction(int u)
    {
        // The frozen flags are copied one fewer than the pieces, because piece 0 has no flag.
        vu_db = glass[u].pieces.Length;
        for (int i = 0; i < vu_db; i++)
        {
            pieces[i] = glass[u].pieces[i];
            offsets[i] = glass[u].offsets[i];
        }
        for (int i = 0; i < vu_db - 1; i++)
            frozen[i] = glass[u].frozen[i];
        setChosen = 1;
    }


    /// <summary>
    /// Casts 100 units along the main camera's view. On a name containing "_u", it plays one of
    /// three clips (never the same clip twice in a row), counts the glass, hides the object and
    /// lays out a break set. Later matching tests override earlier ones because each setAction call
    /// overwrites the working arrays. For example, a 7-character name that also contains "k" ends
    /// up with set 3, not set 0.
    /// </summary>
    public void action()
    {
        actColorDir = -1;
        action_e1 = true;
        action_e = true;
        RaycastHit hit;
        Ray ray = new Ray(Camera.main.transform.position, Camera.main.transform.forward);
        if (Physics.Raycast(ray, out hit, 100f))
        {
            hitName = hit.collider.gameObject.name;
            if (hitName.Contains("_u"))
            {
                int rand = 0;
                do
                {
                    rand = rnd.Next(1, 4);
                } while (lastSound == rand);
                lastSound = rand;
                switch (rand)
                {
                    case 1: audioSource2.PlayOneShot(audioClip2); break;
                    case 2: audioSource2.PlayOneShot(audioClip3); break;
                    case 3: audioSource2.PlayOneShot(audioClip4); break;
                }
                glassCount++;
                hit.collider.gameObject.SetActive(false);
                // For a name with "b", the name with trailing b's removed is looked up and hidden
                // too. A partner already hidden is not found and stays as it is.
                if (hitName.Contains("b"))
                {
                    hitName = hitName.TrimEnd('b');
                    GameObject.Find(hitName)?.SetActive(false);
                }

                // Parses the numeric id from the name into name_id and sets the layout angles. The
                // range tests below depend on that id.
                windowRot();
                u_speed = 0.15f;
                setChosen = 0;
                    

                if (name_id <=21 || (name_id >= 88 && name_id <= 113) || (name_id >= 218 && name_id <= 243)) {
                    if (hitName.Length == 7)
                    {
                        setAction(0); vuf_db = 3;
                    }
                    if (hitName.Contains("k"))
                    {
                        setAction(3); vuf_db = 0;
                    }
                    if (hitName.Contains("l"))
                    {
                        setAction(6); vuf_db = 1;
                    }
                    if (hitName.Contains("d"))
                    {
                        setAction(4);
                        if (name_id >= 98 && name_id <= 103)
                        {
                            setAction(1);
                        }
                        vuf_db = 1;
                    }
                }  

                if ((name_id >= 22 && name_id <= 87) || (name_id >= 114 && name_id <= 217) || (name_id >= 244 && name_id <= 347))
                {
                    if (hitName.Length == 7)
                    {
                        setAction(1); vuf_db = 5;
                    }
                    if (hitName.Contains("k"))
                    {
                        setAction(8); vuf_db = 0;
                    }
                    if (hitName.Contains("l"))
                    {
                        setAction(7); vuf_db = 1;
                    }
                    if (hitName.Contains("d"))
                    {
                        setAction(5);
                        if(name_id == 76 || name_id == 77)
                        {
                            setAction(4);
                        }
                        vuf_db = 1;
                    }
                }

                if (hitName.Contains("a"))
                {
                    setAction(2); vuf_db = 4;
                }
                if (hitName.Contains("door"))
                {
                    setAction(9); vuf_db = 2;
                    window_rot = 0; window_rot2 = 0;
                    u_speed = 0.05f;
                }
                if (hitName.Contains("ajto"))
                {
                    setAction(10); vuf_db = 0;
                    window_rot = 0; window_rot2 = 0;
                    u_speed = 0.05f;
                }
                if (hitName.Contains("in1"))
                {
                    setAction(11); vuf_db = 3;
                    windowRot2();
                    u_speed = 0.04f;
                }
                    
                if (setChosen == 1)
                {
                    int i = 0;
                    for (i = 0; i < vu_db; i++)
                        pieces[i].SetActive(true);
                    pieces[0].transform.rotation = Quaternion.Euler(-90, 0, 0);
                    for (i = 1; i < vu_db; i++)
                    {
                        pieces[i].transform.position = pieces[0].transform.position + offsets[i];
                        pieces[i].transform.rotation = Quaternion.Euler(0, 0, window_rot2);
                        pieces[i].GetComponent<Rigidbody>().velocity = Vector3.zero;
                    }
                    pieces[0].transform.position = hit.collider.gameObject.transform.position;
                    pieces[0].transform.rotation = Quaternion.Euler(-90, window_rot, 0);

                    // The number of pieces kept whole is j+1, where j is drawn from -1 to vuf_db
                    // minus 1 and must differ from the last draw. With vuf_db 3 that gives 0 to 3
                    // kept pieces, and vuf_db 0 keeps none.
                    int j = 0, k = -1;
                    if(vuf_db > 0)
                    {
                        do
                        {
                            j = rnd.Next(-1, vuf_db);
                        } while (lastCount == j);
                        lastCount = j;
                    } else
                    {
                        j = -1;
                    }
                    
                    int[] kept = new int[vu_db - 1];
                    for (int f = 0; f < vu_db - 1; f++) kept[f] = -1;
                    // Keeps drawing random pieces until j+1 distinct ones flagged as frozen are
                    // kept. The chosen set must hold at least j+1 flagged pieces (up to vuf_db),
                    // or this loop never ends.
                    while (k < j)
                    {
                        int piece = rnd.Next(1, vu_db);
                        if (frozen[piece - 1])
                        {
                            int fl = 0;
                            for (int p = 0; p < k + 1; p++)
                            {
                                if (kept[p] == piece)
                                {
                                    fl = 1;
                                }
                            }
                            if (fl == 0)
                            {
                                k++;
                                kept[k] = piece;

                                // A kept piece becomes a kinematic clone scaled by piece 0's x
                                // scale, and the original is hidden.
                                GameObject gm = Instantiate(pieces[piece], pieces[piece].transform.position, pieces[piece].transform.rotation);
                                gm.GetComponent<Rigidbody>().isKinematic = true;
                                gm.transform.localScale = pieces[piece].transform.localScale * pieces[0].transform.localScale.x;
                                pieces[piece].SetActive(false);
                            }
                        }
                    }
                    // Every piece not kept is made non-kinematic, which is what lets FixedUpdate
                    // move it.
                    for (int p = 1; p < vu_db; p++)
                    {
                        int fl = 0;
                        for (int j2 = 0; j2 < k + 1; j2++)
                        {
                            if (kept[j2] == p)
                            {
                                fl = 1;
                            }
                        }
                        if (fl == 0)
                            pieces[p].GetComponent<Rigidbody>().isKinematic = false;
                    }
                }
                    
            }
        }
    }
    /// <summary>
    /// Drops the first size characters, trims any run of the suffix letters from the end and parses
    /// the rest. For example, "wxyz57kb" with size 4 gives 57. If parsing fails, name_id becomes 0.
    /// </summary>
    private void windowRotSet(int size)
    {
        string idText = hitName.Remove(0, size);
        idText = idText.TrimEnd(nameSuffixes);
        int.TryParse(idText, out name_id);
    }

    /// <summary>
    /// Takes the id modulo 8. Values 0 to 3 use angle_in at index 3 minus the value, and 4 to 7 use
    /// the negated entry at the value minus 4. For id 13 the remainder is 5, so index 1 gives 6.45.
    /// </summary>
    private void windowRot2()
    {
        windowRotSet(6);

        modulo = name_id % 8;
        if (modulo >= 4)
        {
            modulo -= 4;
            window_rot = -angle_in[modulo];
        }
        else
        {
            modulo = 3 - modulo;
            window_rot = angle_in[modulo];
        }
        window_rot2 = 0;

    }
    /// <summary>
    /// Ids up to 87 cycle every 22. Remainders from 11 take the negated angle_out at the remainder
    /// minus 9, and lower ones take angle_out2 at 12 minus the remainder. For id 30 the remainder
    /// is 8, so index 4 gives 13.53. Higher ids cycle every 26 from 88, so id 100 gives
    /// angle_out2[0], which is 1.58. Pieces are then tilted 90 degrees about z.
    /// </summary>
    private void windowRot()
    {
        windowRotSet(4);

        if (name_id <= 87)
        {
            modulo = name_id % 22;
            if (modulo >= 11)
            {
                modulo -= 9;
                window_rot = -angle_out[modulo];
                
            }
            else
            {
                modulo = 12 - modulo;
                window_rot = angle_out2[modulo];
                
            }
        } else
        {
            modulo = (name_id-88) % 26;
            if (modulo >= 13)
            {
                modulo -= 13;
                window_rot = -angle_out[modulo];
            }
            else
            {
                modulo = 12 - modulo;
                window_rot = angle_out2[modulo];
            }
        }
        window_rot2 = 90;
    }
    private int sep = 1;
    /// <summary>
    /// Rate per second for the blur size, and half of it for menu alpha.
    /// </summary>
    private float blurSizeS = 4f;
    private Image[] instrImg = new Image[5];
    /// <summary>
    /// Working copy of the active break set. There are at most 12 pieces, and the flags are offset
    /// by one because piece 0 has none.
    /// </summary>
    private GameObject[] pieces = new GameObject[12];
    private Vector3[] offsets = new Vector3[12];
    private bool[] frozen = new bool[11];
    private Glass[] glass = new Glass[12];
    private float[] angle_out = new float[] { 1.43f, 4.44f, 7.425f, 10.43f, 13.42f, 17.4f, 17.45f, 20.4f, 23.44f, 26.4f, 29.38f, 32.4f, 35.4f };
    private float[] angle_out2 = new float[] { 1.58f, 4.57f, 7.56f, 10.58f, 13.53f, 16.62f, 16.61f, 19.58f, 22.56f, 25.6f, 28.54f, 31.58f, 34.56f };
    private float[] angle_in = new float[] { -2.73f, -6.45f, -9.45f, -12.75f };
    /// <summary>
    /// Letters trimmed from the end of a name before its id is parsed.
    /// </summary>
    private char[] nameSuffixes = new char[] { 'a', 'l', 'k', 'd', 'b' };
    /// <summary>
    /// The previous kept count and clip number, compared so neither repeats on the next break.
    /// </summary>
    private int lastCount = -1, lastSound = -1;
    /// <summary>
    /// Per-step scale of the piece offsets while pieces fly: 0.15 by default, 0.05 for door sets
    /// and 0.04 for the set chosen by "in1".
    /// </summary>
    private float u_speed = 0.15f;

    /// <summary>
    /// Heading clockwise from plus y, in the range 0 to 360. (0,1) gives 0, (1,0) gives 90, and
    /// (-1,0) gives 360 minus 90, which is 270.
    /// </summary>
    public static float angle(Vector2 vec2)
    {
        if (vec2.x < 0)
        {
            return 360 - (Mathf.Atan2(vec2.x, vec2.y) * Mathf.Rad2Deg * -1);
        }
        else
        {
            return Mathf.Atan2(vec2.x, vec2.y) * Mathf.Rad2Deg;
        }
    }
    /// <summary>
    /// Euclidean length of the vector.
    /// </summary>
    public static float dist(Vector2 vec2)
    {
        return Mathf.Sqrt(vec2.x * vec2.x + vec2.y * vec2.y);
    }

    /// <summary>
    /// Finds the base piece, whose world position is stored as offsets[0], and each numbered piece,
    /// whose offset is stored relative to that base. A piece found only under the "f" name is
    /// recorded as frozen. Every piece in the set is then hidden until action() shows it.
    /// </summary>
    private void loadGlass(int line, int u_db)
    {
        glass[line] = new Glass(u_db);
        glass[line].pieces[0] = GameObject.Find("vaz_u_t" + line + "s");
        glass[line].offsets[0] = glass[line].pieces[0].transform.position;
        for (int i = 1; i < glass[line].db; i++) {
            // Piece names carry a two-digit index. Up to slot 10 the index gets "_00", and from
            // slot 11 loadTwoDigitPiece uses "_0", so slot 11 looks for "v_u_t2_010" in set 2.
            if (i >= 11) loadTwoDigitPiece(line, i);
            else {
                glass[line].pieces[i] = GameObject.Find("v_u_t" + line + "_00" + (i - 1));
                glass[line].frozen[i - 1] = false;
                if (glass[line].pieces[i] == null)
                {
                    glass[line].pieces[i] = GameObject.Find("v_u_t" + line + "_00" + (i - 1)+"f");
                    // A piece found only under the "f" suffix starts kinematic and is flagged as
                    // frozen. Only such pieces can be kept frozen when glass breaks.
                    glass[line].pieces[i].GetComponent<Rigidbody>().isKinematic = true;
                    glass[line].frozen[i - 1] = true;
                }
            }
            glass[line].offsets[i] = glass[line].pieces[i].transform.position - glass[line].offsets[0];
            
        }
       for (int i = 0; i < glass[line].db; i++)
            glass[line].pieces[i].SetActive(false);
    }

    /// <summary>
    /// The same lookup as the single-digit branch, but with the shorter "_0" prefix, so slot 12
    /// looks for index 11.
    /// </summary>
    private void loadTwoDigitPiece(int line, int i1)
    {
        glass[line].pieces[i1] = GameObject.Find("v_u_t" + line + "_0" + (i1 - 1));
        glass[line].frozen[i1 - 1] = false;
        if (glass[line].pieces[i1] == null)
        {
            glass[line].pieces[i1] = GameObject.Find("v_u_t" + line + "_0" + (i1 - 1) + "f");
            glass[line].pieces[i1].GetComponent<Rigidbody>().isKinematic = true;
            glass[line].frozen[i1 - 1] = true;
        }

    }
}
