/*
 * Runs a round-based driving game. Start reads the saved round and high score from PlayerPrefs,
 * then either plays a 3-2-1 countdown for round 1 or goes straight to Round_Manager for a later
 * round. Each round spawns the player car and a set of enemy prefabs chosen by round number, and a
 * once-per-second timer drains fuel while play is on. AddScore counts collected flags: the tenth
 * ends the round, and Game_Passed then Level_Up move on, up to round 20. Game_Status is a shared
 * int state that most steps set through Invoke by method name, so renaming those methods breaks
 * the calls without a compile error.
 */
using UnityEngine;
using UnityEngine.UI;

public class Game_Manager : MonoBehaviour {

	//Views
	public GUISkin skin;
	public GameObject Player;
	public GameObject MyCamera;
	public GameObject BlueCar;
	
    public GameObject Enemy;
    public GameObject Enemy2;
    public GameObject Enemy3;
    public GameObject Enemy4;
    public GameObject Enemy5;
    public GameObject Enemy6;
	
	public Text UI_HiScore;
	public Text UI_PScore;
	public Text UI_Round;
	public Text UITempScore;
	public Text UI_SysInfo;
	
	public Image DialogGameOver;
	public Text DialogText;
	public Button DialogBut1;
	public Button DialogBut2;
    public Image UI_life1;
    public Image UI_life2;
    public Image UI_life3;
    public Image UI_life4;
    public Image UI_life5;

    public GameObject Wall1;
    public GameObject Wall2;
    public GameObject Wall3;

    public GameObject Tree1;
    public GameObject Tree2;
    public GameObject Tree3;

    public Sprite Dpad1;
    public Sprite Dpadp;

    public GameObject Upbut;
    public GameObject Dnbut;
    public GameObject Leftbut;
    public GameObject Rightbut;

    public GameObject joystic_controller;
    public GameObject uppad;
    public GameObject dnpad;
    public GameObject leftpad;
    public GameObject rightpad;

    public bool is_up;
    public bool is_dn;
    public bool is_right;
    public bool is_left;

    //sound fx
    public AudioClip sound_scored;
    public AudioClip sound_eat_special;
    public AudioClip sound_passed;
    public AudioClip sound_do;
    public AudioClip sound_start;
    public AudioClip sound_bg;
    AudioSource audioSource;
    AudioSource audioBG;

    public RawImage backgnd;
    public Texture2D gui_hpgood;
    public Texture2D gui_hplow;
    public Texture2D gui_hpbot;

    //Game helping

	private int Game_HiScore = 50000;
	private int Game_PScore = 0;
	private int Game_Lifes = 3;
    public int Game_Round = 1;

    private Vector2 PlayerStartPosition = new Vector2(-3f, 0f);
    private Vector3 CameraStartPosition = new Vector3(-3f, 3f, -10f);

    /// <summary>
    /// Round_Manager sets this on challenging stages; Game_1Stimer clears it when fuel runs out,
    /// and PlayerDead_Game_Reset clears it on a death that respawns the car.
    /// </summary>
    public bool redcar_freeze;
    /// <summary>
    /// Round_Manager sets this on challenging stages, so a death there moves to the next round
    /// instead of respawning.
    /// </summary>
    private bool go_next_after_dead;

    /// <summary>
    /// Counts flags collected in the current round. Round_Manager resets it, but a respawn does
    /// not, and it sets both the per-flag score and the ten-flag round end.
    /// </summary>
    private int Game_Flags = 0;
    /// <summary>
    /// Once a special flag turns this on, every later flag in the round scores double; only
    /// Round_Manager and a fresh round 1 clear it.
    /// </summary>
    private bool Game_scoreDouble;
    //Game Status
    public static int GAME_PREPARE = 0;
    public static int GAME_READYGO = 1;
    public static int GAME_PLAYING = 2;
    public static int GAME_PASSING = 3;
    public static int GAME_PASSED = 4;
    public static int GAME_RESET = 5;
    public static int GAME_PAUSE = 6;
    public static int GAME_OVER = 7;
    /// <summary>
    /// Plain static ints, not an enum, so any int can be stored here; the listed values are the
    /// only ones the code compares against.
    /// </summary>
    public int Game_Status = GAME_PREPARE;
    /// <summary>
    /// Holds the state in effect before the quit dialog opened, so Dialog_Cancel_But can restore
    /// it.
    /// </summary>
    private int Game_Status_Paused = GAME_PREPARE;

    /// <summary>
    /// Seconds left for the floating "+score" text; AddScore sets it to 2 and Update counts it
    /// down.
    /// </summary>
    private float GUIscoreDisplayTime = 0;
    private Vector2 UItempscorePosition;
	// Use this for initialization
	void Start () {

        audioSource = GetComponent<AudioSource>();
        audioBG = gameObject.AddComponent<AudioSource>();

        // MenuStart.Input_Dpad selects the control scheme: either the joystick or the four
        // separate pads is active, never both.
        if (MenuStart.Input_Dpad)
        {
            joystic_controller.gameObject.SetActive(false);
            uppad.gameObject.SetActive(true); 
            dnpad.gameObject.SetActive(true);
            leftpad.gameObject.SetActive(true);
            rightpad.gameObject.SetActive(true);

        }
        else
        {
            joystic_controller.gameObject.SetActive(true);
            uppad.gameObject.SetActive(false);
            dnpad.gameObject.SetActive(false);
            leftpad.gameObject.SetActive(false);
            rightpad.gameObject.SetActive(false);
        }

        // The handle is kept in a field because Game_Over, Game_Finish and Dialog_OK_But later
        // make static calls through it to show an interstitial.
        cls_TheActivity = new AndroidJavaClass("com.mygame.pupucar.AdsStart");
        cls_TheActivity.CallStatic("LoadAd");

		UI_PScore.text  = Game_PScore.ToString();
        // PlayerPrefs.GetInt returns 0 for a missing key, so a first launch reads round 0 and high
        // score 0; the checks below raise them to 1 and 50000.
        Game_Round = PlayerPrefs.GetInt("Game_Round");
        Game_HiScore = PlayerPrefs.GetInt("Game_HiScore");
        if(Game_HiScore < 50000)
        {
            Game_HiScore = 50000;
        }
        UI_HiScore.text = Game_HiScore.ToString();
        if (Game_Round <= 1)
        {
            Game_Round = 1;
        }
            UI_Round.text = "Round " + Game_Round;

        UI_SysInfo.text = "3";

        life_up4 = false;
        life_up5 = false;

        UItempscorePosition = UITempScore.transform.position;
        UITempScore.gameObject.SetActive(false);


        // Fuel bar layout: the frame is 15% of the screen width and 1/25 of its height, pinned top
        // right. On a 1920x1080 screen, lifepw = 288, lifeph = 43.2 and lifepx = 1920 - 288 - 8.64
        // = 1623.36.
        lifepw = Screen.width * 0.15f;
        lifeph = Screen.height / 25f;
        lifepy = 5;
        lifepx = (Screen.width - lifepw) - lifeph * 0.2f;

        // The inner bar is 80% of the frame's height and 90% of its width, centred in it. For the
        // screen above: lifeph2 = 34.56, lifepw2 = 259.2, lifepy2 = 5 + 21.6 - 17.28 = 9.32 and
        // lifepx2 = 1623.36 + 144 - 129.6 = 1637.76.
        lifeph2 = lifeph * 0.8f;
        lifepw2 = lifepw * 0.9f;

        lifepy2 = lifepy + lifeph / 2 - lifeph2 / 2;
        lifepx2 = lifepx + lifepw / 2 - lifepw2 / 2;

        

        // Round 1 is a full new game with lives, flags and fuel set here and a countdown. A saved
        // later round goes through Round_Manager, which keeps the field initial values of 3 lives
        // and a score of 0.
        if (Game_Round <=1)
        {
            Game_Status = GAME_PREPARE;
            Game_Round = 1;
            
            Game_Flags = 0;
            Game_Lifes = 3;

            Game_scoreDouble = false;
            game_fuel = MAX_FUEL;

            Draw_Rest_Cars();
            

            //Start Car
            Player = Instantiate(BlueCar, PlayerStartPosition, transform.rotation);

            MyCamera.transform.position = CameraStartPosition;

           Enemies_Genrator();

            //Start countdown
            Invoke("DownCount3", 0);
            // BroadcastMessage reaches components on this GameObject and its children. Unity's
            // default option logs an error if none of them handles Re_Gnenerator_Flags.
            // Round_Manager sends 1f instead of 2f.
            BroadcastMessage("Re_Gnenerator_Flags", 2f);
        }
        else
        {
            Round_Manager();
            Invoke("PlackMusic", 1);
        }
    }

    private void Update()
    {
        // GetKey is true on every frame the key is held. Saving Game_Status_Paused only when not
        // already paused stops later frames from overwriting the remembered state with GAME_PAUSE.
        // Once the game is over, Escape no longer opens the dialog.
        if (Input.GetKey(KeyCode.Escape) && Game_Status != GAME_OVER)
        {
            if (Game_Status != GAME_PAUSE) Game_Status_Paused = Game_Status;
            Game_Status = GAME_PAUSE;
            DialogGameOver.gameObject.SetActive(true);
            DialogBut2.gameObject.SetActive(true);
            DialogText.text = "Are you sure want to quit?";
        }

        // The floating score rises 80 units per second while time remains: 2 seconds lifts it 160
        // units. After that it is hidden, and AddScore moves it back to its start position.
        if(GUIscoreDisplayTime > 0)
        {
            GUIscoreDisplayTime = GUIscoreDisplayTime - Time.deltaTime;
            UITempScore.transform.position = new Vector2(UITempScore.transform.position.x, UITempScore.transform.position.y + 80 * Time.deltaTime);
        }
        else
        {
            UITempScore.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Game_1Stimer takes one unit per tick, so a full tank lasts 120 seconds of play. Each
    /// Cloud_is_Out call takes 3 more.
    /// </summary>
    const int MAX_FUEL = 120;
    public int game_fuel = MAX_FUEL;
    /// <summary>
    /// The denominator for the fuel bar width and percentage; it is never changed from MAX_FUEL.
    /// </summary>
    int total_fuel = MAX_FUEL;

    float lifepx;
    float lifepy;
    float lifeph;
    float lifepw;
    float lifepy2;
    float lifeph2;
    float lifepx2;
    float lifepw2;
    bool life_up4;
    bool life_up5;
    private void OnGUI()
    {
        //set style
        GUI.skin = skin;
        // Clamping keeps the bar inside its frame even if game_fuel ever goes outside
        // 0..total_fuel.
        int fuellevel = Mathf.Clamp(game_fuel, 0, total_fuel);


        //<<< Lifepower bar
        float fuelwidth = fuellevel * lifepw2 / total_fuel;
        float percent = ((float)fuellevel)/total_fuel;
    
        // The frame texture is drawn first so the fill is painted over it.
        GUI.DrawTexture(new Rect(lifepx, lifepy, lifepw, lifeph), gui_hpbot);


            
        if (percent > 0.3f)
            GUI.DrawTexture(new Rect(lifepx2, lifepy2, fuelwidth, lifeph2), gui_hpgood);
        else
            GUI.DrawTexture(new Rect(lifepx2, lifepy2, fuelwidth, lifeph2), gui_hplow);
        
        //<<< dpad
        if (is_right)
        {
            Rightbut.GetComponent<Image>().sprite = Dpadp;
            Leftbut.GetComponent<Image>().sprite = Dpad1;
            Upbut.GetComponent<Image>().sprite = Dpad1;
            Dnbut.GetComponent<Image>().sprite = Dpad1;
        }
        else if (is_left)
        {
            Rightbut.GetComponent<Image>().sprite = Dpad1;
            Leftbut.GetComponent<Image>().sprite = Dpadp;
            Upbut.GetComponent<Image>().sprite = Dpad1;
            Dnbut.GetComponent<Image>().sprite = Dpad1;
        }
        else if (is_up)
        {
            Rightbut.GetComponent<Image>().sprite = Dpad1;
            Leftbut.GetComponent<Image>().sprite = Dpad1;
            Upbut.GetComponent<Image>().sprite = Dpadp;
            Dnbut.GetComponent<Image>().sprite = Dpad1;
        }
        else if (is_dn)
        {
            Rightbut.GetComponent<Image>().sprite = Dpad1;
            Leftbut.GetComponent<Image>().sprite = Dpad1;
            Upbut.GetComponent<Image>().sprite = Dpad1;
            Dnbut.GetComponent<Image>().sprite = Dpadp;
        }
        else
        {
            Rightbut.GetComponent<Image>().sprite = Dpad1;
            Leftbut.GetComponent<Image>().sprite = Dpad1;
            Upbut.GetComponent<Image>().sprite = Dpad1;
            Dnbut.GetComponent<Image>().sprite = Dpad1;
        }

    }


    /// <summary>
    /// Snaps the analog vector to one direction by its larger axis. A tie goes to vertical: (0.5,
    /// -0.5) gives movx 0.5, which is not greater than movy 0.5, so down. (-0.8, 0.3) gives left. A
    /// zero vector releases all four directions.
    /// </summary>
    public void Joystic_Move(Vector2 joysticmov)
    {
        if (joysticmov.x == 0 && joysticmov.y == 0)
        {
            is_up = false;
            is_dn = false;
            is_right = false;
            is_left = false;
            return;
        }
        float movx = joysticmov.x;
        float movy = joysticmov.y;
        if (movx < 0)
        {
            movx = movx * -1;
        }
        if (movy < 0)
        {
            movy = movy * -1;
        }

        if (movx > movy)
        {
            if (joysticmov.x > 0)
            {
                is_right = true;
                is_left = false;
                is_up = false;
                is_dn = false;

            }
            else
            {
                is_left = true;
                is_right = false;
                is_up = false;
                is_dn = false;
            }
        }
        else
        {
            if (joysticmov.y > 0)
            {
                is_right = false;
                is_left = false;
                is_up = true;
                is_dn = false;
            }
            else
            {
                is_left = false;
                is_right = false;
                is_up = false;
                is_dn = true;
            }

        }

    }
    public void Joystic_End()
    {
        is_up = false;
        is_dn = false;
        is_right = false;
        is_left = false;

    }


    /// <summary>
    /// Each pad press sets one direction and restarts a 0.15-second Joystic_End. The pad must be
    /// pressed again within that time or the direction is released. CancelInvoke stops an earlier
    /// pending release from clearing the new press too soon.
    /// </summary>
    public void Up_Pressed()
    {
        is_right = false;
        is_left = false;
        is_up = true;
        is_dn = false;
        CancelInvoke("Joystic_End");
        Invoke("Joystic_End", 0.15f);
    }
    public void Dn_Pressed()
    {
        is_right = false;
        is_left = false;
        is_up = false;
        is_dn = true;
        CancelInvoke("Joystic_End");
        Invoke("Joystic_End", 0.15f);
    }
    public void Left_Pressed()
    {
        is_right = false;
        is_left = true;
        is_up = false;
        is_dn = false;
        CancelInvoke("Joystic_End");
        Invoke("Joystic_End", 0.15f);
    }
    public void Right_Pressed()
    {
        is_right = true;
        is_left = false;
        is_up = false;
        is_dn = false;
        CancelInvoke("Joystic_End");
        Invoke("Joystic_End", 0.15f);
    }

    /// <summary>
    /// Fuel only drains in READYGO and PLAYING, so pause, passing and reset states freeze it. At
    /// zero it no longer drains but clears redcar_freeze on each tick. DownCount0 and Round_Ready
    /// schedule it, and AddScore cancels it at ten flags.
    /// </summary>
    void Game_1Stimer()
    {
        if (Game_Status == GAME_READYGO || Game_Status == GAME_PLAYING)
        {
            if (game_fuel > 0) game_fuel--;
            else
            {
                if (redcar_freeze) redcar_freeze = false;
            }
        }
    }

    /// <summary>
    /// Scheduled one second after DownCount0 or two seconds after Round_Ready, so READYGO lasts
    /// that long before enemies are told play has begun.
    /// </summary>
    void Enemy_Start()
    {
        Game_Status = GAME_PLAYING;
        UI_SysInfo.gameObject.SetActive(false);
    }

    void PlackMusic()
    {
        // Plays on audioBG, the extra AudioSource added in Start, so looping music is separate
        // from the one-shot effects on audioSource.
        audioBG.loop = true;
        audioBG.volume = 0.8f;
        audioBG.clip = sound_bg;
        audioBG.Play();
    }
    //Start new game
    void DownCount0()
    {
        audioSource.PlayOneShot(sound_start);
        // Reached only from the round-1 countdown. Unlike Round_Ready, it does not cancel an
        // existing Game_1Stimer before starting one.
        Game_Status = GAME_READYGO;

        UI_SysInfo.gameObject.SetActive(false);
        InvokeRepeating("Game_1Stimer", 1f, 1);
        Invoke("Enemy_Start", 1);
        Invoke("PlackMusic", 1);
    }
    //Start new game
    void DownCount1()
    {
        audioSource.PlayOneShot(sound_do);
        UI_SysInfo.text = "1";
        Invoke("DownCount0", 1);
    }
    //Start new game
    void DownCount2()
    {
        audioSource.PlayOneShot(sound_do);
        UI_SysInfo.text = "2";
        Invoke("DownCount1", 1);
    }
    //Start new game
    void DownCount3()
    {
        audioSource.PlayOneShot(sound_do);
        UI_SysInfo.text = "3";
        Invoke("DownCount2", 1);
    }

    /// <summary>
    /// Hides every life icon, then shows the first Game_Lifes of them. Zero lives shows none, and
    /// more than five still shows five.
    /// </summary>
    void Draw_Rest_Cars()
    {
        UI_life1.gameObject.SetActive(false);
        UI_life2.gameObject.SetActive(false);
        UI_life3.gameObject.SetActive(false);
        UI_life4.gameObject.SetActive(false);
        UI_life5.gameObject.SetActive(false);
        if (Game_Lifes >= 1) UI_life1.gameObject.SetActive(true);
        if (Game_Lifes >= 2) UI_life2.gameObject.SetActive(true);
        if (Game_Lifes >= 3) UI_life3.gameObject.SetActive(true);
        if (Game_Lifes >= 4) UI_life4.gameObject.SetActive(true);
        if (Game_Lifes >= 5) UI_life5.gameObject.SetActive(true);   
    }

    /// <summary>
    /// Clearing the direction flags keeps input held before a death or round change from steering
    /// the new car.
    /// </summary>
    void Enemies_Genrator()
    {
        is_up = false;
        is_dn = false;
        is_right = false;
        is_left = false;

        // Rounds 11 to 20 reuse the layout of the round ten lower, sometimes with extra
        // Enemy5/Enemy6 cars far ahead at y = 62. A round outside 1..20 matches no branch, so
        // walls and trees keep their current state and nothing spawns.
        if (Game_Round == 1 || Game_Round == 11)
        {
            Wall1.gameObject.SetActive(true);
            Wall2.gameObject.SetActive(false);
            Wall3.gameObject.SetActive(false);
            Tree1.gameObject.SetActive(true);
            Tree2.gameObject.SetActive(false);
            Tree3.gameObject.SetActive(false);

            Instantiate(Enemy, new Vector3(-3, -6, 0), transform.rotation);

            if(Game_Round == 11)
            {
                Instantiate(Enemy5, new Vector3(-13, 62, 0), transform.rotation);
                Instantiate(Enemy6, new Vector3(12, 62, 0), transform.rotation);
            }

        }
        else if (Game_Round == 2 || Game_Round == 12)
        {
            Wall1.gameObject.SetActive(true);
            Wall2.gameObject.SetActive(false);
            Wall3.gameObject.SetActive(false);
            Tree1.gameObject.SetActive(true);
            Tree2.gameObject.SetActive(false);
            Tree3.gameObject.SetActive(false);

            Instantiate(Enemy, new Vector3(-3, -6, 0), transform.rotation);
            Instantiate(Enemy2,new Vector3(-6,-6,0), transform.rotation);
            if (Game_Round == 12)
            {
                Instantiate(Enemy5, new Vector3(-13, 62, 0), transform.rotation);
                Instantiate(Enemy6, new Vector3(12, 62, 0), transform.rotation);
            }

        }
        else if (Game_Round == 3 || Game_Round == 13)
        {
            Wall1.gameObject.SetActive(true);
            Wall2.gameObject.SetActive(false);
            Wall3.gameObject.SetActive(false);
            Tree1.gameObject.SetActive(true);
            Tree2.gameObject.SetActive(false);
            Tree3.gameObject.SetActive(false);

            Instantiate(Enemy, new Vector3(3, -6, 0), transform.rotation);
            Instantiate(Enemy2, new Vector3(0, -6, 0), transform.rotation);
            Instantiate(Enemy3, new Vector3(-3, -6, 0), transform.rotation);
            Instantiate(Enemy4, new Vector3(-6, -6, 0), transform.rotation);

            // Rounds 3 and 13 always add the two far cars, unlike rounds 1 and 2, which add them
            // only in the 11+ repeat.
            Instantiate(Enemy5, new Vector3(-13, 62, 0), transform.rotation);
            Instantiate(Enemy6, new Vector3(12, 62, 0), transform.rotation);

        }
        else if (Game_Round == 4 || Game_Round == 5 || Game_Round == 14 || Game_Round == 15)
        {
            Wall1.gameObject.SetActive(false);
            Wall2.gameObject.SetActive(true);
            Wall3.gameObject.SetActive(false);
            Tree1.gameObject.SetActive(false);
            Tree2.gameObject.SetActive(true);
            Tree3.gameObject.SetActive(false);
            Instantiate(Enemy, new Vector3(0, -6, 0), transform.rotation);
            Instantiate(Enemy2, new Vector3(-3, -6, 0), transform.rotation);
            Instantiate(Enemy3, new Vector3(-6, -6, 0), transform.rotation);
        }
        else if (Game_Round == 6  || Game_Round == 16)
        {
            Wall1.gameObject.SetActive(false);
            Wall2.gameObject.SetActive(true);
            Wall3.gameObject.SetActive(false);
            Tree1.gameObject.SetActive(false);
            Tree2.gameObject.SetActive(true);
            Tree3.gameObject.SetActive(false);
            Instantiate(Enemy, new Vector3(3, -6, 0), transform.rotation);
            Instantiate(Enemy2, new Vector3(0, -6, 0), transform.rotation);
            Instantiate(Enemy3, new Vector3(-3, -6, 0), transform.rotation);
            Instantiate(Enemy4, new Vector3(-6, -6, 0), transform.rotation);
        }
        else if (Game_Round == 7 || Game_Round == 17)
        {
            Wall1.gameObject.SetActive(false);
            Wall2.gameObject.SetActive(true);
            Wall3.gameObject.SetActive(false);
            Tree1.gameObject.SetActive(false);
            Tree2.gameObject.SetActive(true);
            Tree3.gameObject.SetActive(false);

            Instantiate(Enemy, new Vector3(3, -6, 0), transform.rotation);
            Instantiate(Enemy2, new Vector3(0, -6, 0), transform.rotation);
            Instantiate(Enemy3, new Vector3(-3, -6, 0), transform.rotation);
            Instantiate(Enemy4, new Vector3(-6, -6, 0), transform.rotation);

            // Rounds 7 and 17 spawn seven cars, including a second copy of the Enemy prefab at (0,
            // 56) along with the one at (3, -6).
            Instantiate(Enemy5, new Vector3(-9, -6, 0), transform.rotation);
            Instantiate(Enemy6, new Vector3(-3, 56, 0), transform.rotation);
            Instantiate(Enemy, new Vector3(0, 56, 0), transform.rotation);
            
        }
        else if (Game_Round == 8 || Game_Round == 18)
        {
            Wall1.gameObject.SetActive(false);
            Wall2.gameObject.SetActive(false);
            Wall3.gameObject.SetActive(true);
            Tree1.gameObject.SetActive(false);
            Tree2.gameObject.SetActive(false);
            Tree3.gameObject.SetActive(true);

            Instantiate(Enemy, new Vector3(3, -6, 0), transform.rotation);
            Instantiate(Enemy2, new Vector3(0, -6, 0), transform.rotation);
            Instantiate(Enemy3, new Vector3(-3, -6, 0), transform.rotation);
            Instantiate(Enemy4, new Vector3(-6, -6, 0), transform.rotation);
            
        }
        else if (Game_Round == 9 || Game_Round == 19)
        {
            Wall1.gameObject.SetActive(false);
            Wall2.gameObject.SetActive(false);
            Wall3.gameObject.SetActive(true);
            Tree1.gameObject.SetActive(false);
            Tree2.gameObject.SetActive(false);
            Tree3.gameObject.SetActive(true);

            Instantiate(Enemy, new Vector3(3, -6, 0), transform.rotation);
            Instantiate(Enemy2, new Vector3(0, -6, 0), transform.rotation);
            Instantiate(Enemy3, new Vector3(-3, -6, 0), transform.rotation);
            Instantiate(Enemy4, new Vector3(-6, -6, 0), transform.rotation);
            Instantiate(Enemy5, new Vector3(-9, -6, 0), transform.rotation);
        }
        else if (Game_Round == 10 || Game_Round == 20)
        {
            Wall1.gameObject.SetActive(false);
            Wall2.gameObject.SetActive(false);
            Wall3.gameObject.SetActive(true);
            Tree1.gameObject.SetActive(false);
            Tree2.gameObject.SetActive(false);
            Tree3.gameObject.SetActive(true);
            Instantiate(Enemy, new Vector3(3, -6, 0), transform.rotation);
            Instantiate(Enemy2, new Vector3(0, -6, 0), transform.rotation);
            Instantiate(Enemy3, new Vector3(-3, -6, 0), transform.rotation);
            Instantiate(Enemy4, new Vector3(-6, -6, 0), transform.rotation);
            Instantiate(Enemy5, new Vector3(-9, -6, 0), transform.rotation);
            
        }
    }

    /// <summary>
    /// Respawns after a death without changing round, score, collected flags or the doubling flag.
    /// Only fuel is refilled, and flags are not rebroadcast. Round_Ready then restarts the timers
    /// after 1.5 s.
    /// </summary>
    void Game_Reseting()
    {
        Game_Status = GAME_PREPARE;
        game_fuel =  MAX_FUEL;
        Player = Instantiate(BlueCar, PlayerStartPosition, transform.rotation);
        MyCamera.transform.position = CameraStartPosition;
        Enemies_Genrator();
        Invoke("Round_Ready", 1.5f);
    }

    /// <summary>
    /// Reached 1 s after Player_Explosion when lives remain. On a challenging stage the death
    /// counts as passing, so the round goes up through Level_Up instead of respawning.
    /// </summary>
    void PlayerDead_Game_Reset()
    {
        Game_Status = GAME_RESET;
        if(go_next_after_dead)
        {
            Game_Status = GAME_PASSED;
            go_next_after_dead = false;
            Invoke("Level_Up", 0.5f);
        }
        else
        {
            Debug.Log ("player dead");
            if(redcar_freeze)
            {
                Debug.Log ("redcar_freeze ");
                redcar_freeze = false;

            }


            Invoke("Game_Reseting", 1f);
        }
    }

    /// <summary>
    /// GAME_OVER blocks the Escape dialog and makes Dialog_OK_But go straight to the menu. The
    /// cancel button is hidden, so the only way out is OK.
    /// </summary>
    void Game_Over()
    {
        audioBG.Stop();
        DialogGameOver.gameObject.SetActive(true);
        DialogBut2.gameObject.SetActive(false);
        DialogText.text = "Game Over";
        Game_Status = GAME_OVER;
        cls_TheActivity.CallStatic("displayInterstitial");
    }
    /// <summary>
    /// Shares the game-over dialog and state; only the text differs.
    /// </summary>
    void Game_Finish()
    {
        audioBG.Stop();
        DialogGameOver.gameObject.SetActive(true);
        DialogBut2.gameObject.SetActive(false);
        DialogText.text = "You Win";
        Game_Status = GAME_OVER;
        cls_TheActivity.CallStatic("displayInterstitial");
    }

    /// <summary>
    /// Example: 1 life drops to 0 and Game_Over runs 2 s later. With 3 lives it drops to 2,
    /// PlayerDead_Game_Reset runs 1 s later, and Game_Reseting runs a further 1 s after that. A
    /// death on the last life ends the game even on a challenging stage.
    /// </summary>
    public void Player_Explosion()
    {
        
        Game_Lifes--;
        if (Game_Lifes < 0) Game_Lifes = 0;
        Draw_Rest_Cars();
        if (Game_Lifes <= 0)
        {
            // game Over
            Invoke("Game_Over", 2f);
        }
        else
        {

            Invoke("PlayerDead_Game_Reset", 1f);

        }
      
    }

    /// <summary>
    /// Charges 3 fuel only when at least 3 is left and reports whether it did. With 5 fuel it
    /// leaves 2 and returns true; with 2 it returns false and changes nothing.
    /// </summary>
    public bool Cloud_is_Out()
    {
        if(game_fuel >=3)
        {
            game_fuel = game_fuel - 3;
            return true;
        }

        return false;
    }

    /// <summary>
    /// The nth flag in a round is worth n * 100, so ten plain flags give 100 + 200 + ... + 1000 =
    /// 5500. A special flag (true) turns on doubling, which applies to that flag and every later
    /// one in the round.
    /// </summary>
    public void AddScore(bool flagtype)
    {
        if (flagtype == true)
        {
            Game_scoreDouble = true;
            audioSource.PlayOneShot(sound_eat_special);
        }
        else
        {
            audioSource.PlayOneShot(sound_scored);
        }

        Game_Flags++;
        
        int tempscore = Game_Flags * 100;

        // Example: a special flag taken as the 4th adds 400 * 2 = 800 and shows "+ 400 x2".
        if (Game_scoreDouble)
        {
            Game_PScore = Game_PScore + tempscore * 2;
        }
        else
        {
            Game_PScore = Game_PScore + tempscore;
        }

        // Each bonus life is given once per scene, because life_up4 and life_up5 are reset only in
        // Start. Once the score is above 50000, only the first branch is tested, so the 25000
        // bonus is not given after that.
        if(Game_PScore > 50000)
        {
            if(!life_up5)
            {
                life_up5 = true;
                Game_Lifes++;
                Draw_Rest_Cars();
                audioSource.PlayOneShot(sound_eat_special);
            }
        }
        else
        if(Game_PScore > 25000 && !life_up4)
        {
            life_up4 = true;
            Game_Lifes++;
            Draw_Rest_Cars();
            audioSource.PlayOneShot(sound_eat_special);
        }

        // The label shows the larger of the two. The stored high score is only written when
        // Round_Manager starts a round.
        if (Game_PScore > Game_HiScore)
        {
            UI_HiScore.text = Game_PScore.ToString();
        }
        else
        {
            UI_HiScore.text = Game_HiScore.ToString();
        }
      
        UI_PScore.text = Game_PScore.ToString();

        if (Game_scoreDouble)
        {
            UITempScore.text = "+ " + tempscore + " x2";
        }
        else
        {
            UITempScore.text = "+ " + tempscore;
        }
        UITempScore.transform.position = UItempscorePosition;
        GUIscoreDisplayTime = 2;
        UITempScore.gameObject.SetActive(true);

        // The tenth flag ends the round: status goes to PASSING and fuel stops draining.
        // Game_Passed runs 1.5 s later, and Level_Up 0.5 s after that.
        if (Game_Flags >= 10 )
        {
            Game_Status = GAME_PASSING;
            CancelInvoke("Game_1Stimer");
            audioSource.PlayOneShot(sound_passed);

            Debug.Log ("Game Passed");

            Invoke("Game_Passed",1.5f);
        }
    }

    void Game_Passed()
    {
        Game_Status = GAME_PASSED;
        Invoke("Level_Up", 0.5f);
        
    }

    /// <summary>
    /// CancelInvoke first stops a second repeating timer from stacking, which would drain fuel
    /// twice per second. The first tick and PLAYING both come 2 s after READYGO.
    /// </summary>
    void Round_Ready()
    {   
        Game_Status = GAME_READYGO;
        UI_SysInfo.gameObject.SetActive(false);
        CancelInvoke("Game_1Stimer");
        InvokeRepeating("Game_1Stimer", 2f, 1);
        Invoke("Enemy_Start", 2);

    }

    /// <summary>
    /// Saves the round and any higher score before anything else, so a relaunch resumes at this
    /// round. Rounds 3, 7, 13 and 17 are challenging stages. Flags, fuel and doubling reset here,
    /// but lives and score carry over.
    /// </summary>
    void Round_Manager()
    {
        Draw_Rest_Cars();
        PlayerPrefs.SetInt("Game_Round", Game_Round);
        if(Game_PScore > Game_HiScore) PlayerPrefs.SetInt("Game_HiScore", Game_PScore);

        if(Game_Round == 3 || Game_Round == 7 || Game_Round == 13 || Game_Round == 17)
        {
            redcar_freeze = true;
            go_next_after_dead = true;
            UI_SysInfo.gameObject.SetActive(true);
            UI_SysInfo.text = "Challenging Stage";
        }
        else
        {
            redcar_freeze = false;
            go_next_after_dead = false;
            UI_SysInfo.gameObject.SetActive(true);
            UI_SysInfo.text = "Round " + Game_Round;
        }
        Game_Flags = 0;
  
        game_fuel = MAX_FUEL;
        Game_scoreDouble = false;
        UI_Round.text = "Round " + Game_Round;
        Game_Status = GAME_PREPARE;
        
        Player = Instantiate(BlueCar, PlayerStartPosition, transform.rotation);
        BroadcastMessage("Re_Gnenerator_Flags", 1f);
      
        MyCamera.transform.position = CameraStartPosition;
        Enemies_Genrator();
        Invoke("Round_Ready", 1.5f);
    }


    /// <summary>
    /// Passing round 20 makes Game_Round 21 and runs Game_Finish. Round_Manager is not called then,
    /// so the saved round stays at 20.
    /// </summary>
    void Level_Up()
    {
        Game_Round ++;

        if (Game_Round <= 20)
        {
            Round_Manager();
        }
        else
        {
            Invoke("Game_Finish", 1);
        }
    }

    /// <summary>
    /// Both branches load the Menu scene by name. Only the quit path shows an interstitial here,
    /// because Game_Over and Game_Finish already showed one.
    /// </summary>
    public void Dialog_OK_But()
    {
 
        if(Game_Status == GAME_OVER)
        {
            Application.LoadLevel("Menu");
        }
        else
        {
            Game_Status = GAME_PLAYING;
            DialogGameOver.gameObject.SetActive(false);
            Application.LoadLevel("Menu");
            cls_TheActivity.CallStatic("displayInterstitial");
        }
       
            
    }
    /// <summary>
    /// Restores the pre-pause status. While paused, Game_1Stimer's status check means no fuel
    /// drains.
    /// </summary>
    public void Dialog_Cancel_But()
    {
        DialogGameOver.gameObject.SetActive(false);
        if (Game_Status == GAME_PAUSE) Game_Status = Game_Status_Paused;
    }


    private AndroidJavaClass cls_TheActivity;
}
