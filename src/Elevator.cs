/*
 * Runs a three-floor elevator: a car that is summoned to the player's floor, carries the player
 * between floors, and slides its doors together with the matching landing doors. It also checks a
 * four-digit keypad entry. Update works as a per-frame state machine on flags: doorOff and doorOn
 * step the doors, a new requestLevel chosen inside the car starts closing them, a closed door with
 * the player inside sets liftON, and lift_action then moves car and camera until the target floor
 * is reached and reopens. Trigger callbacks use the camera's x to decide whether the player is
 * inside, and they summon the car. Floor numbers come from camera height via levels or levels2,
 * and the public static methods calling and pressButton change static state that Update reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class Elevator : MonoBehaviour
{
    /// <summary>
    /// Car object; its y is copied from liftY whenever the car moves.
    /// </summary>
    private GameObject lift;

    /// <summary>
    /// doorOff asks for closing and doorOn for opening; DoorClose and DoorOpen clear them when the
    /// motion ends, and wherever one is set the other is cleared in the same step.
    /// </summary>
    private bool doorOff = false;
    private bool doorOn = false;

    /// <summary>
    /// Seconds the fully open doors have been held while the player is outside; they close after
    /// 2.0. DoorClose resets it when it finishes, and OnTriggerExit resets it too.
    /// </summary>
    private float holdTime;

    /// <summary>
    /// Car floor height; the 0.7 camera offset links it to the player's height in every arrival
    /// test.
    /// </summary>
    private float liftY;
    /// <summary>
    /// Current z of the two car door leaves; DoorTranslate also gives them to the landing door of
    /// the current level, so car and landing doors move together.
    /// </summary>
    private float door0Z;
    private float door1Z;

    /// <summary>
    /// True while the car travels to the player's floor after a summon from OnTriggerEnter.
    /// </summary>
    private bool liftCall = false;
    /// <summary>
    /// Alpha of the in-car call panel, moved by 0.06 per frame (not per second) toward 0.75 while
    /// in_lift and toward 0 otherwise.
    /// </summary>
    private float liftCallPs = 0.0f;
    /// <summary>
    /// Alpha of the two arriving indicators, raised by 0.06 per frame up to 0.6 during a summon and
    /// lowered to 0 afterwards.
    /// </summary>
    private float liftIndPs = 0.0f;

    Button lift_select_button;

    public static Canvas numPad;
    private float numPadTime = 0.0f;

    /// <summary>
    /// Index 0 holds the car door leaves and indices 1 to 3 the landing doors of levels 0 to 2, so
    /// a level maps to index level + 1.
    /// </summary>
    private GameObject[] door0 = new GameObject[4];
    private GameObject[] door1 = new GameObject[4];
    /// <summary>
    /// Start positions of the door0 leaves; landing doors use only their x and y, for both leaves.
    /// </summary>
    private Vector3[] doorP = new Vector3[4];
    /// <summary>
    /// Opening progress from 0 (closed) to 0.2 (fully open), changed by speed per second.
    /// </summary>
    public static float door_pos = 0.0f;

    /// <summary>
    /// Becomes true only when DoorClose finishes; Update starts a ride only when this is true and
    /// the player is inside.
    /// </summary>
    private bool doorClosed = true;

    /// <summary>
    /// Door speed in units per second, so a full 0.2 opening takes about one second.
    /// </summary>
    private float speed = 0.2f;
    /// <summary>
    /// Direction of a summon trip, +1 up or -1 down; liftDirC is the direction of a ride with the
    /// player inside.
    /// </summary>
    private float liftDir = 1.0f;

    /// <summary>
    /// Set by OnTriggerExit when the player goes into the car and cleared by OnTriggerStay.
    /// </summary>
    public static bool in_lift = false;
    /// <summary>
    /// True while lift_action moves the car; the door, summon and keypad branch of Update and the
    /// trigger handlers are skipped then.
    /// </summary>
    public static bool liftON = false;
    public static float liftDirC = 1.0f;

    /// <summary>
    /// level is the floor 0 to 2 computed from camera height; newLevel is the ride target copied
    /// from requestLevel.
    /// </summary>
    public static int level = 0;
    public static int newLevel = 1;
    /// <summary>
    /// Blue channel used to tint the chosen button: 0.55 gives the held highlight and 1.0 plain
    /// white; at 0.05 per frame each way takes about nine frames.
    /// </summary>
    private float requestPs = 1.0f;

    /// <summary>
    /// requestLevel is the floor chosen in the car; lastrequestLevel is the previous choice, kept
    /// until its highlight has faded back to white.
    /// </summary>
    public static int requestLevel = 1;
    public static int lastrequestLevel = 1;

    /// <summary>
    /// Indices 0 to 2 are the floor buttons and 3 is their background; all four fade together.
    /// </summary>
    public static Image[] liftCallImage = new Image[4];
    /// <summary>
    /// Keypad buttons for digits 1 to 9, at index digit - 1.
    /// </summary>
    public static Image[] numButton = new Image[9];
    /// <summary>
    /// Digits entered so far; door_codedb is the index of the last digit stored, and -1 means no
    /// entry is in progress.
    /// </summary>
    private static int[] door_code = new int[4];
    public static int door_codedb = -1;
    /// <summary>
    /// Three candidate codes; codeIndex, chosen in Start, picks the one that is accepted.
    /// </summary>
    private static int[] door_code0 = new int[] { 9, 6, 1, 8 };
    private static int[] door_code1 = new int[] { 5, 3, 4, 7 };
    private static int[] door_code2 = new int[] { 2, 1, 3, 5 };
    /// <summary>
    /// Set after a correct code so that Update hides the keypad one second later.
    /// </summary>
    private static bool numPadHiding = false;

    /// <summary>
    /// When true, AllDoorOpen slides every landing door at once and DoorTranslate leaves the
    /// landing doors alone.
    /// </summary>
    public static bool openAllDoor = false;

    /// <summary>
    /// Progress and leaf z for the all-doors motion, kept apart from door_pos so it doesn't move
    /// the car doors.
    /// </summary>
    private float door_posAll = 0.0f;
    private float door0ZAll;
    private float door1ZAll;
    /// <summary>
    /// Set instead of in_lift when the player enters the car while openAllDoor is true; a summon
    /// then also ends once the car is above the player's floor height.
    /// </summary>
    private bool in_lift2 = false;

    private Image[] liftInd = new Image[2];

    /// <summary>
    /// codeIndex selects the accepted code; failNum counts wrong entries up to 5.
    /// </summary>
    public static int codeIndex;
    public static int failNum = 0;
    public static Image doorHintImg;
    private int liftComingCount = 0;

    public static GameObject sticker;
    /// <summary>
    /// Object names under Canvas looked up in Start; their order sets the index in menuElement and
    /// menuSelect.
    /// </summary>
    private string[] menuNames = new string[] { "menu_backg", "info", "player", "quit", "back", "smash", "creator", "creator1", "show0", "show1" };
    private string[] selectNames = new string[] { "menu_backg1","backg1", "backg2", "backg3", "backg1p", "backg2p", "backg3p", "option0", "option1", "option2", "option3", "backg1l", "backg2l", "backg3l", "active" };
    public static Image[] menuElement = new Image[10];
    public static Image[] menuCounter = new Image[5];
    public static Image[] menuSelect = new Image[15];

    // Start is called before the first frame update
    void Start()
    {
        // GameObject.Find returns null for a name it can't find, so every name here must exist in
        // the scene or the access right after it throws.
        door0[0] = GameObject.Find("lf_a0");
        door1[0] = GameObject.Find("lf_a1");
        doorP[0] = door0[0].transform.position;

        for (int i = 1; i < 4; i++) {
            // Landing doors are numbered from 0, so loop index i picks the door of level i - 1.
            door0[i] = GameObject.Find("l" + (i - 1) + "_ajto0");
            door1[i] = GameObject.Find("l" + (i - 1) + "_ajto1");
            doorP[i] = door0[i].transform.position;
        }

        lift = GameObject.Find("lift");
        liftY = lift.transform.position.y;

        // The second leaf moves at twice the speed, so a full opening of door_pos 0 to 0.2 shifts
        // the leaves by 0.2 and 0.4.
        door0Z = door0[0].transform.position.z;
        door1Z = door1[0].transform.position.z;

        // The all-doors motion starts from the same z values as the car doors.
        door0ZAll = door0Z;
        door1ZAll = door1Z;      

        for (int i = 0; i < 3; i++) {
            liftCallImage[i] = GameObject.Find("Canvas/liftCall" + i).GetComponent<Image>();
        }

        liftCallImage[3] = GameObject.Find("Canvas/lift_background").GetComponent<Image>();
        
        liftInd[0] = GameObject.Find("Canvas_Sub/elevator_coming").GetComponent<Image>();
        liftInd[1] = GameObject.Find("Canvas_Sub/elevator_coming1").GetComponent<Image>();

        numPad = GameObject.Find("Canvas_NumPad").GetComponent<Canvas>();
        // The keypad starts hidden; after a correct code the numPadHiding timer hides it again.
        numPad.enabled = false;

        for (int i = 1; i < 10; i++) {
            numButton[i - 1] = GameObject.Find("Canvas_NumPad/num" + i).GetComponent<Image>();
        }

        for(int i = 0; i < 4; i++) {
            // -1 marks an empty slot; pressButton fills the slots in order.
            door_code[i] = -1; 
        }

        for (int i = 0; i < 10; i++) {
            menuElement[i] = GameObject.Find("Canvas/" + menuNames[i]).GetComponent<Image>();
            menuElement[i].enabled = false;
        }

        for (int i = 0; i < 5; i++) {
            menuCounter[i] = GameObject.Find("Canvas/counter" + i).GetComponent<Image>();
            menuCounter[i].enabled = false;
        }

        // Only the values 0, 1 and 2 select a code in pressButton; any other value would make
        // every entry wrong.
        codeIndex = CameraControll.rnd.Next(0, 3);

        doorHintImg = GameObject.Find("Canvas_NumPad/hint1").GetComponent<Image>();
        doorHintImg.enabled = false;

        for(int i = 0; i < 15; i++) {
            menuSelect[i] = GameObject.Find("Canvas/" + selectNames[i]).GetComponent<Image>();
        }
        for (int i = 0; i < 15; i++) {
            menuSelect[i].enabled = false;
        }

        sticker = GameObject.Find("sticker");
        sticker.SetActive(false);
    }

    /// <summary>
    /// Places all three landing doors at the shared all-doors z values and keeps their start x and
    /// y.
    /// </summary>
    void AllDoorTranslate() {
        door0[1].transform.position = new Vector3(doorP[1].x, doorP[1].y, door0ZAll);
        door1[1].transform.position = new Vector3(doorP[1].x, doorP[1].y, door1ZAll);

        door0[2].transform.position = new Vector3(doorP[2].x, doorP[2].y, door0ZAll);
        door1[2].transform.position = new Vector3(doorP[2].x, doorP[2].y, door1ZAll);

        door0[3].transform.position = new Vector3(doorP[3].x, doorP[3].y, door0ZAll);
        door1[3].transform.position = new Vector3(doorP[3].x, doorP[3].y, door1ZAll);
    }

    /// <summary>
    /// Called every frame; it steps door_posAll toward 0.2 while openAllDoor is set and back toward
    /// closed when it is cleared, moving the leaves like DoorOpen and DoorClose, and does nothing
    /// once a limit is reached.
    /// </summary>
    void AllDoorOpen() {
        if (openAllDoor) {
            if (door_posAll < 0.2f) {
                door_posAll += speed * Time.deltaTime;

                door0ZAll -= speed * Time.deltaTime;
                door1ZAll -= (2 * speed) * Time.deltaTime;

                AllDoorTranslate();
            }
        } else {
            // Closing stops at or below 0.005 rather than exactly at 0, because each step of speed
            // * deltaTime seldom lands on 0; the final value is at most one step lower.
            if (door_posAll > 0.005f)
            {
                door_posAll -= speed * Time.deltaTime;

                door0ZAll += speed * Time.deltaTime;
                door1ZAll += (2 * speed) * Time.deltaTime;

                AllDoorTranslate();
            }
        }
    }

    /// <summary>
    /// Moves the car leaves to door0Z and door1Z and, unless openAllDoor controls the landing
    /// doors, the landing door of the current level too. level must be set beforehand by levels or
    /// levels2; for example, level 1 moves door0[2] and door1[2].
    /// </summary>
    void DoorTranslate() {
        door0[0].transform.position = new Vector3(door0[0].transform.position.x, door0[0].transform.position.y, door0Z);
        door1[0].transform.position = new Vector3(door1[0].transform.position.x, door1[0].transform.position.y, door1Z);

        if (!openAllDoor) {
            if (level == 0)
            {
                door0[1].transform.position = new Vector3(doorP[1].x, doorP[1].y, door0Z);
                door1[1].transform.position = new Vector3(doorP[1].x, doorP[1].y, door1Z);
            }
            else if (level == 1)
            {
                door0[2].transform.position = new Vector3(doorP[2].x, doorP[2].y, door0Z);
                door1[2].transform.position = new Vector3(doorP[2].x, doorP[2].y, door1Z);
            }
            else
            {
                door0[3].transform.position = new Vector3(doorP[3].x, doorP[3].y, door0Z);
                door1[3].transform.position = new Vector3(doorP[3].x, doorP[3].y, door1Z);
            }
        }
    }

    /// <summary>
    /// Advances the opening by one frame while doorOn is set and clears doorOn at 0.2. doorClosed
    /// drops on the first step, so Update can't start a ride until DoorClose has finished.
    /// </summary>
    void DoorOpen() {
        if (door_pos < 0.2f)
        {
            doorClosed = false;
            door_pos += speed * Time.deltaTime;

            door0Z -= speed * Time.deltaTime;
            door1Z -= (2 * speed) * Time.deltaTime;

            DoorTranslate();
        }
        else
        {
            doorOn = false;
        }
    }

    /// <summary>
    /// Reverses DoorOpen one frame at a time. When it finishes it clears doorOff and holdTime and
    /// sets doorClosed, which lets Update start a ride if the player is inside.
    /// </summary>
    void DoorClose() {
        if (door_pos > 0.005f)
        {
            door_pos -= speed * Time.deltaTime;

            door0Z += speed * Time.deltaTime;
            door1Z += (2 * speed) * Time.deltaTime;

            DoorTranslate();
        }
        else
        {
            holdTime = 0.0f;
            doorOff = false;
            doorClosed = true;
        }
    }

    /// <summary>
    /// Moves the car one frame toward newLevel while liftON is true. levels2 recomputes level from
    /// camera height with thresholds that depend on liftDirC, and the car stops on the first frame
    /// that level equals newLevel.
    /// </summary>
    void lift_action() {
        // Going up from level 0, camera y is liftY + 0.7, so level becomes 1 once camera y reaches
        // 2.20, when liftY is about 1.5, and the car stops there.
        levels2();

        if (level != newLevel)
        {
            liftY += 0.5f * Time.deltaTime * liftDirC;

            // A step that takes liftY below -0.1 or above 3.1 is undone, so the car holds at those
            // limits.
            if (liftY < -0.1f) {
                liftY -= 0.5f * Time.deltaTime * liftDirC;
            }

            if (liftY > 3.1f) {
                liftY -= 0.5f * Time.deltaTime * liftDirC;
            }

            // The camera rides 0.7 above the car floor. The other checks compare liftY with camera
            // y - 0.7 on that basis.
            Camera.main.transform.position = new Vector3(Camera.main.transform.position.x, liftY + 0.7f, Camera.main.transform.position.z);
            lift.transform.position = new Vector3(lift.transform.position.x, liftY, lift.transform.position.z);
        }
        else
        {
            // On arrival, levels recomputes level with the standing thresholds. The doors open
            // only if the car is at requestLevel, and that button then turns green; calling tests
            // the red value 0.5 to undo this green.
            liftON = false;
            levels();
            doorOn = true;
            doorOff = false;

            if(requestLevel != level) {
                doorOn = false;
            } else {
                liftCallImage[requestLevel].color = new Color(0.5f, 1.0f, 0.0f, 1.0f);
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While the car is riding, lift_action replaces the door, summon and keypad handling in
        // the else branch.
        if (liftON)
        {
            lift_action();
        }
        else
        {
            if (doorOff)
            {
                // k = 1 means close now. That happens at once when the doors aren't fully open or
                // the player is inside, and otherwise after holdTime reaches 2 seconds.
                int k = 0;
                if (door_pos >= 0.2f && !in_lift)
                {
                    if (holdTime < 2.0f)
                    {
                        holdTime += Time.deltaTime;
                    }
                    else {
                        k = 1;
                    }
                }
                else {
                    k = 1;
                }

                if (k == 1) {
                    DoorClose();
                }
            }

            // newLevel was set from requestLevel in the previous frame; a different target starts
            // closing the doors, and the ride waits for doorClosed below.
            if (in_lift && newLevel != level) {
                levels();
                doorOff = true;
                doorOn = false;
            }

            // Once the doors are shut with the player inside, the next frame runs lift_action
            // instead of this branch.
            if (doorClosed && in_lift)
            {
                liftON = true;
            }

            if (doorOn) {
                DoorOpen();
            }

            // During a summon the car moves at 0.6 per second in liftDir toward the player's floor
            // height, which is camera y - 0.7.
            if (liftCall)
            {
                if (openAllDoor == false) {
                    // The fade is counted per frame: steps of 0.06 reach 0.6 in about ten frames
                    // at any frame rate.
                    if (liftIndPs < 0.6f)
                    {
                        liftIndPs += 0.06f;

                        for (int i = 0; i < 2; i++)
                        {
                            liftInd[i].color = new Color(1.0f, 1.0f, 1.0f, liftIndPs);
                        }
                    }
                }

                liftY += 0.6f * Time.deltaTime * liftDir;

                bool reache = false;

                // With in_lift2 set, the summon also ends whenever liftY is above the player's
                // floor height, in either direction.
                if (in_lift2) {
                    if (liftY > Camera.main.transform.position.y - 0.7f)
                    {
                        reache = true;
                    }
                }

                // At 3.75 or above, or once reached, the car object stops following liftY and the
                // summon ends; the doors open only if the test below also finds the floor passed.
                if (liftY < 3.75f && (!reache)) {
                    lift.transform.position = new Vector3(lift.transform.position.x, liftY, lift.transform.position.z);
                }
                else
                {
                    liftCall = false;
                }

                // && binds tighter than ||, so this reads as two cases, one per direction: the car
                // has passed the player's floor height. For a camera at y 2.9, an upward summon
                // stops on the first frame liftY exceeds 2.2.
                if (liftDir == -1.0f && liftY < Camera.main.transform.position.y - 0.7f || liftDir == 1.0f && liftY > Camera.main.transform.position.y - 0.7f)
                {
                    liftCall = false;
                    levels();
                    doorOn = true;
                    doorOff = false;
                }

            }
            else {
                if (liftIndPs > 0.0f)
                {
                    liftIndPs -= 0.06f;

                    for (int i = 0; i < 2; i++)
                    {
                        liftInd[i].color = new Color(1.0f, 1.0f, 1.0f, liftIndPs);
                    }
                }
            }

            // Hides the keypad one second after a correct code, timed by numPadTime.
            if (numPadHiding) {
                if (numPadTime < 1.0f)
                {
                    numPadTime += Time.deltaTime;
                }
                else {
                    numPad.enabled = false;
                    numPadHiding = false;
                }   
            }
        }

        // This runs during rides as well; fading writes plain white to all four images, so the
        // tints below show only once liftCallPs has reached 0.75.
        if (in_lift)
        {
            if (liftCallPs < 0.75f)
            {
                liftCallPs += 0.06f;

                for (int i = 0; i < 4; i++)
                {
                    liftCallImage[i].color = new Color(1.0f, 1.0f, 1.0f, liftCallPs);
                }
            }
        }
        else
        {
            if (liftCallPs > 0.0f)
            {
                liftCallPs -= 0.06f;

                for (int i = 0; i < 4; i++)
                {
                    liftCallImage[i].color = new Color(1.0f, 1.0f, 1.0f, liftCallPs);
                }
            }
        }

        // Only while standing in the car is the floor choice turned into newLevel and a direction.
        // When CameraControll.phone is false, R, T and Z choose floors 0, 1 and 2; calling sets
        // requestLevel in the same way.
        if (!liftON) {
            if(in_lift) {
                levels();

                if (!CameraControll.phone)
                {
                    if (Input.GetKeyDown(KeyCode.R))
                    {
                        Elevator.requestLevel = 0;

                        if (Elevator.requestLevel <= Elevator.level)
                        {
                            liftDirC = -1.0f;
                        }
                        else
                        {
                            liftDirC = 1.0f;
                        }
                    }

                    if (Input.GetKeyDown(KeyCode.T))
                    {
                        Elevator.requestLevel = 1;
                        if (Elevator.requestLevel <= Elevator.level)
                        {
                            liftDirC = -1.0f;
                        }
                        else
                        {
                            liftDirC = 1.0f;
                        }
                    }

                    if (Input.GetKeyDown(KeyCode.Z))
                    {
                        Elevator.requestLevel = 2;

                        if (Elevator.requestLevel <= Elevator.level)
                        {
                            liftDirC = -1.0f;
                        }
                        else
                        {
                            liftDirC = 1.0f;
                        }
                    }
                }
                
                // Recomputed every frame, so a requestLevel set by calling also gets a direction;
                // a request at or below the current floor counts as down.
                if (Elevator.requestLevel <= Elevator.level)
                {
                    liftDirC = -1.0f;
                }
                else
                {
                    liftDirC = 1.0f;
                }
                
                // A newLevel that differs from level makes the check near the top of the next
                // frame start closing the doors.
                newLevel = Elevator.requestLevel;
            }
        }

        if (in_lift) {
            if (liftCallPs >= 0.75f) {
                // Highlight handover after a new choice: requestPs climbs to 1 and turns the old
                // button white again, then lastrequestLevel catches up and requestPs falls back to
                // 0.55, tinting the new button. Starting at 0.55, each leg takes about nine
                // frames.
                if (lastrequestLevel != requestLevel)
                {
                    if (requestPs < 1.0f)
                    {
                        requestPs += 0.05f;

                        if (liftCallImage[lastrequestLevel].color.b < 1.0f)
                        {
                            liftCallImage[lastrequestLevel].color = new Color(1.0f, 1.0f, requestPs, 1.0f);
                        }
                    }
                    else
                    {
                        lastrequestLevel = requestLevel;
                    }
                }
                else
                {
                    if (requestPs > 0.55f)
                    {
                        requestPs -= 0.05f;
                        liftCallImage[requestLevel].color = new Color(1.0f, 1.0f, requestPs, 1.0f);
                    }
                }
            }
        }

        // Runs every frame, so the landing doors follow openAllDoor even during a ride.
        AllDoorOpen();
    }

    /// <summary>
    /// Records a floor chosen in the car and does nothing while the player is outside. A szint
    /// other than 0, 1 or 2 leaves requestLevel unchanged but still copies it into
    /// lastrequestLevel.
    /// </summary>
    public static void calling(int szint) {
        if (in_lift)
        {
            // The exact comparison with 0.5f works because lift_action writes that same float to
            // mark an arrival; the green is cleared before the choice changes.
            if (liftCallImage[requestLevel].color.r == 0.5f)
            {
                liftCallImage[requestLevel].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }

            // The old choice is stored first so that Update can fade its highlight back to white.
            lastrequestLevel = requestLevel;

            if (szint == 0)
            {
                requestLevel = 0;
            }
            if (szint == 1)
            {
                requestLevel = 1;
            }
            if (szint == 2)
            {
                requestLevel = 2;
            }
        }
    }

    /// <summary>
    /// number must be 1 to 9, because it indexes numButton at number - 1. The digit is stored, and
    /// when the fourth slot is filled the entry is checked and reset for the next one.
    /// </summary>
    public static void pressButton(int number) {
        // A door_codedb of -1 means a new entry, so the colours from the previous result are
        // cleared.
        if (door_codedb == -1) {
            for (int i = 0; i < 9; i++) {
                numButton[i].color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            }
        }

        numButton[number - 1].color = new Color(0.0f, 1.0f, 1.0f, 1.0f);

        door_codedb++;

        // Pressing the same digit twice in a row stores it once, because the slot index steps back
        // and is overwritten. For example, 9, 9, 6 fills only slots 0 and 1.
        if(door_codedb > 0 && door_code[door_codedb - 1] == number) {
            door_codedb--;
        }

        door_code[door_codedb] = number;

        if (door_codedb == 3){
            bool correct = false;
            int num = -1;

            // num counts code digits found among the entered ones, from -1, so num == 3 means all
            // four were entered. With distinct code digits the order of entry doesn't matter.
            if (codeIndex == 0)
            {
                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (door_code[j] == door_code0[i])
                        {
                            num++;
                            break;
                        }
                    }
                }
            }

            if (num == 3)
            {
                correct = true;
            }

            // The same count is repeated for each codeIndex against its own code.
            if (codeIndex == 1)
            {
                num = -1;

                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (door_code[j] == door_code1[i])
                        {
                            num++;
                            break;
                        }
                    }
                }

                if (num == 3)
                {
                    correct = true;
                }
            }

            if (codeIndex == 2)
            {
                num = -1;

                for (int i = 0; i < 4; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (door_code[j] == door_code2[i])
                        {
                            num++;
                            break;
                        }
                    }
                }

                if (num == 3)
                {
                    correct = true;
                }
            }

            // A correct code sets lockedDoor in the shared GameData and writes it to disk with
            // SaveData.Save, then colours the keys green and schedules the keypad to hide.
            if (correct)
            {
                GameData.current.lockedDoor = true;
                SaveData.Save();

                for (int i = 0; i < 4; i++) {
                    numButton[door_code[i] - 1].color = new Color(0.0f, 1.0f, 0.0f, 1.0f);
                }

                numPadHiding = true;
            }
            else {
                for (int i = 0; i < 4; i++)
                {
                    numButton[door_code[i] - 1].color = new Color(1.0f, 0.0f, 0.0f, 1.0f);
                }

                // failNum stops at 5, so every wrong entry from the sixth onward shows the hint
                // image.
                if(failNum < 5) {
                    failNum++;
                } else {
                    doorHintImg.enabled = true;
                }
            }

            // Resets for the next entry; the old digits stay in door_code but are overwritten in
            // order before the next check.
            door_codedb = -1;
        }
    }

    /// <summary>
    /// Summons the car when something enters the trigger, but only when CameraControll.selectedOpt
    /// is 0, the car isn't riding and the player is outside. A car at or above the player's floor
    /// height comes down, and one below goes up.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (CameraControll.selectedOpt == 0 && !liftON) {
            levels();
            
            if (!in_lift)
            {
                if (liftY >= Camera.main.transform.position.y - 0.7f)
                {
                    liftDir = -1.0f;
                }
                else {
                    liftDir = 1.0f;
                }

                liftCall = true;
            }
        }
    }
    
    /// <summary>
    /// Called each physics step while a collider stays inside. Camera x above -2.0 counts as
    /// outside the car. in_lift2 is cleared every time, so it stays true only between an exit and
    /// the next stay.
    /// </summary>
    private void OnTriggerStay(Collider other)
    {
        if (Camera.main.transform.position.x > -2.0f)
        {
            in_lift = false;
        }

        in_lift2 = false;
    }

    /// <summary>
    /// Ignored during a ride. Camera x below -2.2 means the player went into the car; otherwise,
    /// including exits between -2.2 and -2.0, the player counts as leaving and the doors close
    /// after the usual hold.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (!liftON)
        {
            if (Camera.main.transform.position.x < -2.2f)
            {
                if (!openAllDoor)
                {
                    in_lift = true;
                }
                else {
                    in_lift2 = true;
                }
            }
            else {
                levels();

                doorOff = true;
                doorOn = false;
                holdTime = 0.0f;
            }
        }
    }

    /// <summary>
    /// Returns +1 or -1 by the sign of sz; an sz of 0 gives NaN, from 0/0.
    /// </summary>
    private float abs2(double sz)
    {
        return (float)(System.Math.Abs(sz) / sz);
    }

    /// <summary>
    /// Floor from camera height: below 2.19 is 0, below 3.7 is 1, and anything higher is 2. For
    /// example, camera y 3.0 gives level 1.
    /// </summary>
    public void levels() {
        if (Camera.main.transform.position.y < 2.19f)
        {
            level = 0;
        }
        else if (Camera.main.transform.position.y < 3.7f)
        {
            level = 1;
        }
        else
        {
            level = 2;
        }
    }

    /// <summary>
    /// Going up, the standing thresholds are used with 2.20 in place of 2.19. Going down, 0.7 and
    /// 2.2 are used; for example, descending from floor 2 to floor 1, level becomes 1 when camera y
    /// drops below 2.2.
    /// </summary>
    private void levels2() {
        if (liftDirC == 1.0f) {
            if (Camera.main.transform.position.y < 2.20f)
            {
                level = 0;
            }
            else if (Camera.main.transform.position.y < 3.7f)
            {
                level = 1;
            }
            else
            {
                level = 2;
            }
        }
        else {
            if (Camera.main.transform.position.y < 0.7f)
            {
                level = 0;
            }
            else if (Camera.main.transform.position.y < 2.2f)
            {
                level = 1;
            }
            else
            {
                level = 2;
            }
        }
    }
}
