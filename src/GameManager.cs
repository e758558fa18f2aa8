/*
 * Runs one level of a helicopter cargo game. StartFnc reads the chosen level and control mode from
 * PlayerPrefs, copies that level's time limit and weather flags, builds its terrain, and then
 * starts MoveHeli to place the helicopter and drop in the cargo. While the run is started, each
 * frame counts down the timer and refreshes the HUD. Other scripts end a run by setting GameOver
 * or GameFinish; Update sees the flag, clears it, stops the run and opens the matching window.
 * Button callbacks pause, replay, advance or leave, and each one adjusts Time.timeScale before a
 * scene loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class GameManager : Singleton<GameManager>
{
    public GameObject myhelikopter;
    public GameObject oyunBittiWin;
    public GameObject gameOverWin;
    public GameObject pauseWin;

    public GameObject KaranlikWin;

    public Material skyBoxMat;

    private Transform HeliPos;

    public GEAnim levelText;

    public Text TimeValue;
    public Text SpeedValue;
    public Text HeightValue;
    public Text GroundValue;

    public Text WindValue;
    private GameObject cloneCargo;

    public Transform cargoPosition;
    public GameObject JoysticBtn;
    /// <summary>
    /// NextLevelCtrl hides its button once lastLevelCompleted reaches this count.
    /// </summary>
    public int TotalLevel = 5;

    /// <summary>
    /// Update polls these flags each frame. KargoCheck sets GameOver and PlatformCheck sets
    /// GameFinish, and Update clears each one after handling it.
    /// </summary>
    private bool gameOver = false;
    private bool gameFinish = false;
    private bool gameStart = false;
    private bool _rain;
    private bool _lightning;
    private bool _snow;
    private bool _night;
    public bool NightStatus
    {
        get { return _night; }
        set { _night = value; }
    }

    public bool RainStatus
    {
        get { return _rain; }
        set { _rain = value; }
    }
    public bool LightningStatus
    {
        get { return _lightning; }
        set { _lightning = value; }
    }
    public bool SnowStatus
    {
        get { return _snow; }
        set { _snow = value; }
    }
    public int Speed
    {
        get { return _speed; }
        set { _speed = value; }
    }
    public int Height
    {
        get { return _height; }
        set { _height = value; }
    }
    public int Ground
    {
        get { return _ground; }
        set { _ground = value; }
    }
    public int Wind
    {
        get { return _wind; }
        set { _wind = value; }
    }
    public float TimeRemaining
    {
        get { return _timeRemaining; }
        set { _timeRemaining = value; }
    }

    public bool GameOver
    {
        get { return gameOver; }
        set { gameOver = value; }
    }
    public bool GameFinish
    {
        get { return gameFinish; }
        set { gameFinish = value; }
    }
    public bool GameStart
    {
        get { return gameStart; }
        set { gameStart = value; }
    }
    public bool Tilt
    {
        get { return tilt; }
        set { tilt = value; }
    }
    private float _timeRemaining;
    private int _speed;
    private int _height;
    private int _ground;
    /// <summary>
    /// These values are set through the public properties and are only read here, by HudUpdate.
    /// </summary>
    private int _wind;

    /// <summary>
    /// Levels are numbered from 1, so level n reads Levels[n - 1]. The saved level must lie between
    /// 1 and Levels.Length.
    /// </summary>
    private int CurrentLevel;
    private bool tilt;


    public LevelsDesign[] Levels;
    [System.Serializable]
    public struct LevelsDesign
    {
        public GameObject cargo;
        public GameObject startTerrain;
        public Transform startTerrainPos;
        public float maxlevelTime;
        public bool lightning;
        public bool rain;
        public bool snow;
        public bool night;
    };

    /// <summary>
    /// gameStart is set here, so the timer and HUD run from the first frame, including the MoveHeli
    /// setup time.
    /// </summary>
    void Awake()
    {
        GEAnimSystem.Instance.m_AutoAnimation = false;
        gameOver = gameFinish = false;
        gameStart = true;
    }

    void Start()
    {
        StartFnc();

    }

    void Update()
    {
        if (gameStart == true)
        {
            HudUpdate();
            // Time.deltaTime is 0 while Time.timeScale is 0, so pausing also stops the countdown.
            TimeRemaining -= Time.deltaTime;
            if (TimeRemaining <= 0)
            {
                gameOver = true;
            }
        }

        // Each flag is cleared before its handler is called, so the window opens once rather than
        // every frame.
        if (gameOver == true)
        {
            gameStart = false;
            gameOver = false;
            GameOverFnc();
        }

        if (gameFinish == true)
        {
            gameFinish = false;
            gameStart = false;
            GameFinishFnc();
        }

    }

    void HudUpdate()
    {
        if (_timeRemaining < 60)
        {
            TimeValue.color = Color.red;
        }
        else
        {
            TimeValue.color = Color.green;
        }
        // For example, 75.4 seconds left rounds to 75 and shows as "1:15".
        TimeValue.text = GetTimeString(GetRemainingTime());

        SpeedValue.text = _speed.ToString() + " km/h";

        HeightValue.text = _height.ToString() + " m";

        // A ground reading of 99999 or more shows as "<sea>" instead of a distance.
        if (_ground < 99999f)
        {
            GroundValue.text = _ground.ToString() + " m";
        }
        else
        {
            GroundValue.text = "<sea>";
        }
        WindValue.text = _wind.ToString() + " km/h";
    }

    void StartFnc()
    {
        Time.timeScale = 1;

        PilotSound.pilotSoundSource.volume = 0.25f;

        HeliVelZero(true);
        if (oyunBittiWin)
        {
            oyunBittiWin.SetActive(false);
        }
        if (JoysticBtn)
        {
            JoysticBtn.SetActive(false);
        }
        // A missing key reads as 0, so the default is joystick mode with its button shown.
        if (PlayerPrefs.GetInt("HeliControl") == 1)
        {
            tilt = true;
        }
        else
        {
            tilt = false;
            if (JoysticBtn)
            {
                JoysticBtn.SetActive(true);
            }
        }


        CurrentLevel = PlayerPrefs.GetInt("CurrentLevel");


        levelText.GetComponent<Text>().text = "Level : " + CurrentLevel.ToString();
        levelText.MoveIn(eGUIMove.SelfAndChildren);
        TimeRemaining = Levels[CurrentLevel - 1].maxlevelTime;
        LightningStatus = Levels[CurrentLevel - 1].lightning;
        RainStatus = Levels[CurrentLevel - 1].rain;
        SnowStatus = Levels[CurrentLevel - 1].snow;
        NightStatus = Levels[CurrentLevel - 1].night;

        // The terrain is built first because TerrainOlustur finds HeliPos by tag afterwards, and
        // MoveHeli moves the helicopter to HeliPos.
        TerrainOlustur();
        StartCoroutine(MoveHeli());

    }

    public void PauseClicked()
    {
        PilotSound.pilotSoundSource.volume = 0.0f;
        // Freezes physics and the countdown; CloseWinClicked sets the scale back to 1.
        Time.timeScale = 0;
        KaranlikWinFnc(true);
        pauseWin.SetActive(true);

        LoadXML.instance.ShowMoreGames(true);
    }
    public void ReplayGameFnc()
    {
        Time.timeScale = 1;
        Application.LoadLevel(Application.loadedLevel);
    }
    public void GameFinishFnc()
    {
        PilotSound.pilotSoundSource.volume = 0;

        // Keeps the highest level completed. For example, finishing level 2 after level 4 leaves
        // 4, and LockLevel unlocks a level button n when this value is at least n - 1.
        PlayerPrefs.SetInt("lastLevelCompleted", Mathf.Max(CurrentLevel, PlayerPrefs.GetInt("lastLevelCompleted")));
        CargoVelZero(true);
        HeliVelZero(true);

        myhelikopter.GetComponent<GAircraft>().MotorFun();




        KaranlikWinFnc(true);
        oyunBittiWin.SetActive(true);
        // Time.timeScale stays 1 here, so the one-second Invoke fires.
        Invoke("ShowVideoAds", 1);
    }
    public void NextLevelClicked()
    {
        CurrentLevel++;
        // The saved level is read by StartFnc when the scene reloads.
        PlayerPrefs.SetInt("CurrentLevel", CurrentLevel);
        KaranlikWinFnc(false);
        oyunBittiWin.SetActive(false);
        RestartGameClickedFnc();
    }
    public void GameOverFnc()
    {
        PilotSound.pilotSoundSource.volume = 0.0f;
        Time.timeScale = 0;
        KaranlikWinFnc(true);
        gameOverWin.SetActive(true);

        // Invoke would wait for ever while time is frozen, so the interstitial shows at once.
        ShowAds();
    }
    /// <summary>
    /// Saves the control mode under the same key that StartFnc and Options read, then closes the
    /// pause window through CloseWinClicked.
    /// </summary>
    public void TildJoysticClickedFnc(bool whichctrl)
    {
        Time.timeScale = 1;
        if (whichctrl == true)
        {
            PlayerPrefs.SetInt("HeliControl", 1);
            JoysticBtn.SetActive(false);
            tilt = true;
        }
        else
        {
            PlayerPrefs.SetInt("HeliControl", 0);
            JoysticBtn.SetActive(true);
            tilt = false;
        }
        CloseWinClicked();
    }
    public void ExitGameClickedFnc()
    {
        Application.Quit();
    }
    public void RestartGameClickedFnc()
    {
        Application.LoadLevel(Application.loadedLevel);
    }
    public void CloseWinClicked()
    {
        Time.timeScale = 1;
        PilotSound.pilotSoundSource.volume = 0.25f;

        KaranlikWinFnc(false);
        pauseWin.SetActive(false);

        LoadXML.instance.ShowMoreGames(false);
        LoadXML.instance.FindRandomGame();
    }

    public void LevelMenuClickedFnc()
    {
        // Time.timeScale carries over between scene loads, so it is reset before leaving a paused
        // game.
        Time.timeScale = 1;
        Application.LoadLevel("level");
    }
    public void MainMenuClickedFnc()
    {
        Time.timeScale = 1;
        Application.LoadLevel("menu");
    }

    void KaranlikWinFnc(bool onoff)
    {
        KaranlikWin.SetActive(onoff);
    }

    void HeliVelZero(bool status)
    {
        if (status)
        {
            myhelikopter.rigidbody.velocity = Vector3.zero;
            myhelikopter.rigidbody.angularVelocity = Vector3.zero;
            myhelikopter.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
        }
        else
        {
            myhelikopter.rigidbody.WakeUp();
            myhelikopter.rigidbody.constraints = RigidbodyConstraints.None;
        }
    }
    /// <summary>
    /// Only direct children of the cargo that have a rigidbody are frozen or released. Nothing
    /// happens before the cargo is spawned.
    /// </summary>
    void CargoVelZero(bool status)
    {
        if (cloneCargo)
        {

            foreach (Transform child in cloneCargo.transform)
            {
                if (child.gameObject.rigidbody != null)
                {
                    if (status)
                    {
                        child.gameObject.rigidbody.constraints = RigidbodyConstraints.FreezeAll;
                        child.gameObject.rigidbody.Sleep();
                    }
                    else
                    {
                        child.gameObject.rigidbody.constraints = RigidbodyConstraints.None;
                        child.gameObject.rigidbody.WakeUp();
                    }
                }
            }
        }
    }

    void HeliMovePos()
    {
        myhelikopter.transform.position = HeliPos.transform.position;
        myhelikopter.transform.rotation = HeliPos.transform.rotation;
    }
    /// <summary>
    /// Steps are half a second apart: the helicopter is frozen and placed at 0 s, released at 0.5
    /// s, the cargo is spawned frozen at 1.0 s and released at 1.5 s. WaitForSeconds uses scaled
    /// time, so a pause stretches these steps.
    /// </summary>
    IEnumerator MoveHeli()
    {
        HeliVelZero(true);
        HeliMovePos();
        yield return new WaitForSeconds(0.5f);
        HeliVelZero(false);
        yield return new WaitForSeconds(0.5f);
        CargoOlustur();
        yield return new WaitForSeconds(0.5f);
        CargoVelZero(false);


    }

    void CargoOlustur()
    {
        cloneCargo = Instantiate(Levels[CurrentLevel - 1].cargo, cargoPosition.position, cargoPosition.transform.rotation) as GameObject;
        // The cargo stays frozen until MoveHeli releases it.
        CargoVelZero(true);
    }
    void TerrainOlustur()
    {
        Instantiate(Levels[CurrentLevel - 1].startTerrain, Levels[CurrentLevel - 1].startTerrainPos.position, Levels[CurrentLevel - 1].startTerrainPos.rotation);
        // HeliPos is only assigned when an object tagged HeliPos exists.
        if (GameObject.FindWithTag("HeliPos"))
        {
            HeliPos = GameObject.FindWithTag("HeliPos").transform;
        }
    }
    public int GetRemainingTime()
    {
        // Negative time reads as 0, and the rest rounds to the nearest second.
        return _timeRemaining > 0 ? Mathf.RoundToInt(_timeRemaining) : 0;
    }
    /// <summary>
    /// For example, 125 gives "2" and "5", padded to "2:05".
    /// </summary>
    string GetTimeString(int timeRemaining)
    {
        string minutes = (timeRemaining / 60).ToString();
        string seconds = (timeRemaining % 60).ToString();
        if (seconds.Length == 1)
        {
            seconds = "0" + seconds;
        }
        return minutes + ":" + seconds;
    }

    void ShowAds()
    {
        HZInterstitialAd.show("default");
    }

    /// <summary>
    /// A video is shown only if one is already available when checked.
    /// </summary>
    void ShowVideoAds()
    {
        HZVideoAd.fetch("default");
        if (HZVideoAd.isAvailable("default"))
        {
            HZVideoAd.show("default");
        }
    }
}
