/*
 * Runs the menus and in-game overlays of a level-based bike game. It reads the furthest unlocked
 * level from PlayerPrefs, slides between the home and level-select panels, and loads the chosen
 * level scene behind a loading or fade panel. While a level runs it switches the pause, game-over
 * and level-complete panels. Static fields (isGameStart, currentLevel, currentLevelName) carry
 * gameplay state between these methods: LoadLevel, FadeInOut and WaitToRegenerateBike set
 * isGameStart true, and OnRepos and OnGameComplete clear it. On completion the score is counted up
 * to award stars, and the result goes to DataManager, which returns the new reached level.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System.Collections.Generic;
using NendUnityPlugin.AD;
using System;
using UnitedMarket;

public class UIManager : MonoBehaviour
{

    private const string GooglePlayURL = "https://play.google.com/store/apps/details?id=com.lanrovik.unitychanmt";
    private const string AppStoreURL = "https://itunes.apple.com/jp/app/%E3%83%A6%E3%83%8B%E3%83%86%E3%82%A3%E3%81%A1%E3%82%83%E3%82%93%E3%82%A4%E3%83%B3%E3%83%88%E3%83%AC%E3%83%BC%E3%83%A9%E3%83%BC/id1130037275";

    /// <summary>
    /// Set true once a loaded level is shown and playable. Cleared in Awake, in OnRepos until
    /// WaitToRegenerateBike ends, and in OnGameComplete.
    /// </summary>
    public  static bool isGameStart = false;

    public  UIScrollView levelScrollView;

    public  UIPanel homePanel;
    public  UIPanel levelPanel;
    public  UIPanel mainPanel;
    public  UIPanel loadingpanel;
    public  UIPanel inGamePlayPanel;
    public  UIPanel pausePanel;
    public  UIPanel levelCompletePanel;
    public  UIPanel gameOverPanel;
    public  UIPanel fadepanel;
    public  UIPanel bikeSelectionPanel;
    public  UIPanel instructionPanel;

    public GameObject setting;
    public GameObject home;


    //Temp
    public UISprite checkmarkON;
    public UISprite checkmarkOFF;

    /// <summary>
    /// minScore and coinsPerLevel are indexed by currentLevel - 1, so level 1 reads index 0.
    /// </summary>
    public GameObject[] Levels;
    public int [] minScore;
    public int [] coinsPerLevel;
    /// <summary>
    /// Every bike in this list moves together in the selection carousel. bikeCounter indexes the
    /// one in view.
    /// </summary>
    public List<Transform> Bikes;

    public UILabel flipLabel;
    public UILabel levelDisplay;
    public UILabel collectedCoins;
    public UILabel scoreDisplay;
    public Transform coinImage;


    public GameObject levelScreen1;
    public GameObject levelScreen2;
    public GameObject levelScreen3;

    public UISlider loadingSlider;

    public Transform leftArrow;
    public Transform rightArrow;
    public Transform menuArrow;

    public  Transform bikeLeftArrow;
    public  Transform bikeRightArrow;

    public  Transform play;
    public  Transform settings;
    public  Transform upgrades;

    private TweenPosition homePanelPosition;
    private TweenPosition levelPanelPosition;
    private TweenPosition playPosition;
    private TweenPosition settingsPosition;
    private TweenPosition upgradesPosition;

    /// <summary>
    /// One past the last completed level, or 1 when none is saved. DataManager.OnLevelComplete
    /// returns its new value.
    /// </summary>
    private int reachedLevelNumber;

    public GameObject NextlevelButton;


    /// <summary>
    /// A level button's name, which is also the scene name: "Level" followed by digits.
    /// currentLevel is the number parsed from the characters after the first five.
    /// </summary>
    public static string currentLevelName;
    public static int currentLevel;

    DataStore ds;
    string data;

    bool canContinueByEscape;
    /// <summary>
    /// True while the bike carousel is idle. The bike arrow handlers ignore clicks while it is
    /// false, and each moveBike coroutine sets it back to true when it ends.
    /// </summary>
    public static bool isLeftOrRight;

    /// <summary>
    /// Index of the bike in view, kept in 0..Bikes.Count-1 only because Update hides the arrow at
    /// each end.
    /// </summary>
    public int bikeCounter = 0;
    public bool isRepositionedBike = false;
    public Vector3 newBikePos = new Vector3(0, 0,0);

    public UISlider Temp;

    /// <summary>
    /// Static, so it keeps counting across scene reloads within one run.
    /// </summary>
    private static int launchCount = 0;


    public Transform LINEButton;
    public Transform twitterButton;
    public Transform facebookButton;

    [SerializeField]private Transform dammyButton;
    [SerializeField]private Transform dammyButton2;

    /// <summary>
    /// Set for the length of ShareCallCor, so a second tap during the 0.2 s animation is ignored.
    /// </summary>
    private bool moving = false;
    /// <summary>
    /// The From positions are the resting positions captured in Start. The To positions are where
    /// the share buttons sit while shown.
    /// </summary>
    private Vector3 twitterFrom;
    private Vector3 facebookFrom;
    private Vector3 LINEFrom;
    public Vector3 twitterTo;
    public Vector3 facebookTo;
    public Vector3 LINETo;

    public UIButton retry;
    public UIButton next;
    public UIButton menu;

    public UI2DSprite background;

    public Texture2D shareTexture;
    /// <summary>
    /// Incremented on each level completion. OnGameComplete returns it to 0 when it reaches 5
    /// inside its connectivity check.
    /// </summary>
    int count = 0;
    /// <summary>
    /// Cleared whenever a level finishes loading while online, and set by the first OnGameComplete
    /// after that.
    /// </summary>
    bool LevelCompleteCheck;


    public GameObject soundOnButton;

    public static UIManager instance = null;

    void OnApplicationPause(bool pauseStatus)
    {
    }
    void Awake ()
    {
        if((Application.internetReachability != NetworkReachability.NotReachable) && (Application.platform != RuntimePlatform.OSXEditor))
        {
        }
        Application.targetFrameRate = 60;
        instance = this;
        if(PlayerPrefs.HasKey("LevelCompleted"))
        {
           
            // "LevelCompleted" holds the last finished level, so a saved 4 makes level 5 the
            // reached level.
            reachedLevelNumber = PlayerPrefs.GetInt("LevelCompleted") + 1;
        }
        else
        {
            reachedLevelNumber = 1;
        }

        DataManager.OnStart(reachedLevelNumber);

        isGameStart = false;
    }
    
    // Use this for initialization
    void Start () 
    {
        // Increments only when the network is reachable and the game is not running in the macOS
        // editor.
        if((Application.internetReachability != NetworkReachability.NotReachable) && (Application.platform != RuntimePlatform.OSXEditor))
        {
            launchCount++;
        }


		// Captures the share buttons' rest positions before any animation moves them. ShareCallCor
		// interpolates between these and the To vectors.
		twitterFrom = twitterButton.localPosition;
		facebookFrom = facebookButton.localPosition;
		LINEFrom = LINEButton.localPosition;

        homePanelPosition = homePanel.GetComponent<TweenPosition>();
        levelPanelPosition =levelPanel.GetComponent<TweenPosition>();
        playPosition = play.GetComponent<TweenPosition>();
        settingsPosition = settings.GetComponent<TweenPosition>();
        upgradesPosition = upgrades.GetComponent<TweenPosition>();
        leftArrow.gameObject.SetActive(false);
        menuArrow.gameObject.SetActive(true);

        // Writes a default of "ON" on first run, so the string comparisons here, in OnGameOver and
        // in OnSoundOnOff find a value.
        if(!PlayerPrefs.HasKey("SOUND"))
        {
            PlayerPrefs.SetString("SOUND","ON");
        }
        isLeftOrRight = true;
        if(PlayerPrefs.GetString("SOUND")=="ON")
        {
            soundOnButton.SetActive(true);
        }
        else
        {
            soundOnButton.SetActive(false);
        }
	}

    void Update()
    {

        if (Input.GetKeyDown(KeyCode.Escape)) 
        {
            // On level select (home panel slid away) or in settings, Escape only goes back.
            bool backOnly = homePanel.transform.localPosition.x != 0f || setting.gameObject.activeSelf;
            if (inGamePlayPanel.gameObject.activeSelf) {
                OnPause();
                // canContinueByEscape is cleared here and stays false until AllowContinueByEscape
                // finishes. The pause-panel check below runs in this same Update and sees the panel
                // already active, so without this the same Escape press would pause and then
                // continue at once.
                canContinueByEscape = false;
                StartCoroutine("AllowContinueByEscape");
            }
            // The level panel is at alpha 1 except while LoadLevel runs, so Escape on level select
            // slides the home panel back.
            if(levelPanel.alpha==1.0f)
            {
                OnBack();
            }
            if(pausePanel.gameObject.activeSelf)
            {
                if(canContinueByEscape==true)

                {

                    OnContinue();
                    canContinueByEscape=false;
                }
            }

            if(setting.gameObject.activeSelf)
            {
                OnSettingBack();
            }
            // Escape quits only from the scene at build index 0, and not when it went back.
            if (Application.loadedLevel < 1 && !backOnly) {
                Application.Quit();
            }
            

        }
        // Refreshed every frame from the static score.
        scoreDisplay.text = BikeController.score.ToString();



        // The level pages sit 1000 apart at target.x 0, -1000 and -2000, the steps set by
        // OnLeftArrow and OnRightArrow. Above -1 is the first page, which shows the menu and right
        // arrows. Below -1900 is the last page, which shows only the left arrow. At -1000 both
        // arrows show.
        if(SpringPanel.instance.target.x>-1)
        {
            leftArrow.gameObject.SetActive(false);
            menuArrow.gameObject.SetActive(true);
            rightArrow.gameObject.SetActive(true);
        }
        else if(SpringPanel.instance.target.x<-1900)
        {
            leftArrow.gameObject.SetActive(true);
            menuArrow.gameObject.SetActive(false);
            rightArrow.gameObject.SetActive(false); 
        }
        else
        {
            leftArrow.gameObject.SetActive(true);
            menuArrow.gameObject.SetActive(false);
            rightArrow.gameObject.SetActive(true); 
        }
        // With three bikes, bikeCounter 2 hides the right arrow and 0 hides the left one.
        if(bikeCounter==Bikes.Count-1)
        {
            bikeRightArrow.gameObject.SetActive(false);
        }
        else{
            bikeRightArrow.gameObject.SetActive(true);
        }

        if(bikeCounter==0)
        {
            bikeLeftArrow.gameObject.SetActive(false);
        }
        else{
            bikeLeftArrow.gameObject.SetActive(true);
        }

	}

    /// <summary>
    /// Swaps the home panel for bike selection. OnSelectBike swaps them back.
    /// </summary>
    public void OnupGrade()
    {
        homePanel.gameObject.SetActive(false);
        bikeSelectionPanel.gameObject.SetActive(true);
    }

    IEnumerator AllowContinueByEscape()
    {
        yield return new WaitForSeconds(0.000001f);

        canContinueByEscape = true;
    }

    /// <summary>
    /// Ignores the click when the pressed button's second child is active. Otherwise "Level12"
    /// gives Substring(5) = "12", so currentLevel is 12. A name without trailing digits makes
    /// int.Parse throw.
    /// </summary>
    public void OnLevelSelect()
    {
        if(!UIButton.current.transform.GetChild(1).gameObject.activeSelf)
        {
            currentLevelName = UIButton.current.name;
            currentLevel = int.Parse(currentLevelName.Substring(5));

            loadingpanel.gameObject.SetActive(true);
            StartCoroutine("LoadLevel");

            // Hides both menus during loading. LoadLevel sets both alphas back to 1 once the level
            // is shown.
            levelPanel.alpha = 0f;
            homePanel.alpha = 0f;

        }
    }

    /// <summary>
    /// Starts loading the scene, then fills the slider by a random fraction of each frame's time.
    /// At 60 fps the average step is about 0.004, so the fill takes about four seconds. After a
    /// further 0.5 s it swaps the menus for the gameplay panel.
    /// </summary>
    IEnumerator LoadLevel()
    {
        levelDisplay.text = "Level " + currentLevel;

        AsyncOperation async = Application.LoadLevelAsync(currentLevelName);

        while(loadingSlider.value != 1.0f)
        {
            loadingSlider.value += Time.deltaTime * UnityEngine.Random.Range(0f,0.5f);
            yield return 0;
        }
        yield return new WaitForSeconds(0.5f);

        levelPanel.gameObject.SetActive(false);
        homePanel.gameObject.SetActive(false);
        loadingpanel.gameObject.SetActive(false);
        mainPanel.gameObject.SetActive(false);
        BikeController.coinsCollected=0;
        BikeController.score =0;

        levelPanel.alpha = 1f;
        homePanel.alpha = 1f;
        inGamePlayPanel.gameObject.SetActive(true);
        UIManager.isGameStart = true;
        SoundManger.instance.EngineSound();
        BikeController.score=0;
        BikeController.coinsCollected=0;
        // The coin label starts at zero over the level's total, so level 3 with coinsPerLevel[2] =
        // 15 reads "0/15".
        collectedCoins.text = 0+"/"+coinsPerLevel[UIManager.currentLevel-1];

        // Shows the instructions on the first level load only. The key persists in PlayerPrefs
        // after that.
        if(!PlayerPrefs.HasKey("isForFirstTime"))
        {
            instructionPanel.gameObject.SetActive(true);
            PlayerPrefs.SetInt("isForFirstTime",1);
        }

        if ((Application.internetReachability != NetworkReachability.NotReachable) && (Application.platform != RuntimePlatform.OSXEditor))
        {
            LevelCompleteCheck = false;
        }
    }
    public void OnHelp()
    {
        homePanel.gameObject.SetActive(false);
        instructionPanel.gameObject.SetActive(true);
        // The instruction panel's second child is shown only when help is opened from the menu.
        // OnHelpback hides it again.
        instructionPanel.transform.GetChild(1).gameObject.SetActive(true);
    }

    public void OnHelpback()
    {
        instructionPanel.transform.GetChild(1).gameObject.SetActive(false);
        homePanel.gameObject.SetActive(true);
        instructionPanel.gameObject.SetActive(false);
    }

    public void OnMoreGames()
    {

    }

    public  void OnReview()
    {
        Application.OpenURL(GooglePlayURL);
    }

    /// <summary>
    /// Goes from "Level7" to 7, then 8, then "Level8". The slider is reset to 0 so LoadLevel fills
    /// it again from the start.
    /// </summary>
    public void OnNextLevel()
    {
        BikeController.score=0;
        BikeController.coinsCollected=0;
        ResetStars();

        loadingSlider.value = 0f;
        mainPanel.gameObject.SetActive(true);
        loadingpanel.gameObject.SetActive(true);
        levelCompletePanel.alpha = 0f;
        currentLevel = int.Parse(currentLevelName.Substring(5));
        currentLevel++;
        currentLevelName = "Level" + currentLevel;
        Debug.Log("OnNext");

        StartCoroutine("LoadLevel");
    }

    public void OnBack()
    {
        Vector3 SelectPos = new Vector3 (0f, -40f, 0f);
        // Both panels wait 0.5 s, then tween for 0.3 s. OnPlay runs the same moves in reverse,
        // with home to x -1394 and the level panel to x 0.
        homePanel.transform.DOLocalMove (SelectPos, 0.3f, false).SetDelay (0.5f).SetEase (Ease.Linear);
        Vector3 LevelPos = new Vector3 (1500f, -40f, 0f);
        levelPanel.transform.DOLocalMove (LevelPos, 0.3f, false).SetDelay (0.5f).SetEase (Ease.Linear);

    }

    /// <summary>
    /// Respawns the bike without reloading the scene. Play stays stopped until WaitToRegenerateBike
    /// has waited 0.7 s.
    /// </summary>
    public void OnRepos()
    {
        UIManager.isGameStart = false;
        if (BikeController.instance != null) {
            BikeController.instance.characterRagdoll.SetActive (false);
        } else {
            Debug.LogError ("Bike Controller instance NULL!!!");
        }

        gameOverPanel.gameObject.SetActive(false);
        inGamePlayPanel.gameObject.SetActive(true);

        GameManager.instance.GenrateNewBike ();


        SoundManger.instance.EngineSound();
        StartCoroutine(WaitToRegenerateBike ());

    }

    IEnumerator WaitToRegenerateBike()
    {

        // Sums scaled deltaTime, so a lowered time scale stretches the 0.7 s wait.
        float timer = 0f;
        while(timer<0.7f)
        {
            timer += Time.deltaTime;
            yield return 0;
        }
       
        UIManager.isGameStart = true;

    }


    public void OnReset()
    {
            Application.LoadLevel(0);
    }

    public void OnSettingBack()
    {
        home.gameObject.SetActive(true);
        setting.gameObject.SetActive(false);
    }

    public void OnSetting()
    {
        home.gameObject.SetActive(false);
        setting.gameObject.SetActive(true);
    }

    public void OnPlay()
    {
        Vector3 levelSelect = new Vector3 (-1394f, -40f, 0f);
        homePanel.transform.DOLocalMove (levelSelect, 0.3f, false).SetDelay (0.5f).SetEase (Ease.Linear);
        Vector3 levelpos = new Vector3 (0f, -40f, 0f);
        levelPanel.transform.DOLocalMove (levelpos, 0.3f, false).SetDelay (0.5f).SetEase (Ease.Linear);
    }

    public void ShareCall()
    {
		if (moving) {
			return;
		}

        // Each tap toggles the share buttons, showing them if hidden and hiding them if shown.
        StartCoroutine(ShareCallCor());
    }

	/// <summary>
	/// Lasts 0.2 s of game time. At 0.1 s, current is 0.5: the buttons sit halfway between their
	/// two positions, their alpha is 0.5, and the dim background's alpha is 0.5 × 147/256 ≈ 0.29.
	/// </summary>
	IEnumerator ShareCallCor(){
		moving = true;
		float timer = Time.time;
		float moveTime = 0.2f;

		Color col = new Color(1f,1f,1f,0f);
		Color black = Color.black;

		if (twitterButton.gameObject.activeInHierarchy) {
			float current;
			while(Time.time - timer < moveTime){
				current = (Time.time - timer)/moveTime;
				// In this hiding branch the weights are swapped, so current 0 gives the To
				// position and current 1 gives the From position.
				twitterButton.localPosition = twitterFrom*current + twitterTo*(1f-current);
				facebookButton.localPosition = facebookFrom*current + facebookTo*(1f-current);
				LINEButton.localPosition = LINEFrom*current + LINETo*(1f-current);

				col.a = 1f - current;
				twitterButton.GetComponent<UI2DSprite>().color = col;
				facebookButton.GetComponent<UI2DSprite>().color = col;
				LINEButton.GetComponent<UI2DSprite>().color = col;

				black.a = (1f - current)*147f/256f;
				background.color = black;

				yield return new WaitForEndOfFrame();
			}

			col.a = 0f;
			twitterButton.GetComponent<UI2DSprite>().color = col;
			facebookButton.GetComponent<UI2DSprite>().color = col;
			LINEButton.GetComponent<UI2DSprite>().color = col;

			twitterButton.gameObject.SetActive(false);
			facebookButton.gameObject.SetActive(false);
			LINEButton.gameObject.SetActive(false);
			background.gameObject.SetActive(false);
			// The result buttons are disabled while the share buttons are shown and enabled again
			// once they are hidden.
			menu.isEnabled = true;
			retry.isEnabled = true;
			next.isEnabled = true;
		} else {
			twitterButton.gameObject.SetActive(true);
			facebookButton.gameObject.SetActive(true);
			LINEButton.gameObject.SetActive(true);
			background.gameObject.SetActive(true);

			menu.isEnabled = false;
			retry.isEnabled = false;
			next.isEnabled = false;

			float current;
			while(Time.time - timer < moveTime){
				current = (Time.time - timer)/moveTime;
				twitterButton.localPosition = twitterTo*current + twitterFrom*(1f-current);
				facebookButton.localPosition = facebookTo*current + facebookFrom*(1f-current);
				LINEButton.localPosition = LINETo*current + LINEFrom*(1f-current);

				col.a = current;
				twitterButton.GetComponent<UI2DSprite>().color = col;
				facebookButton.GetComponent<UI2DSprite>().color = col;
				LINEButton.GetComponent<UI2DSprite>().color = col;

				black.a = current*147f/256f;
				background.color = black;

				yield return new WaitForEndOfFrame();
			}
		}

		// Alpha returns to 1 after either branch. In the hiding branch the buttons are already
		// inactive, so nothing is drawn.
		col.a = 1f;
		twitterButton.GetComponent<UI2DSprite>().color = col;
		facebookButton.GetComponent<UI2DSprite>().color = col;
		LINEButton.GetComponent<UI2DSprite>().color = col;

		moving = false;
	}

	public void ShareTwitter(){
		int score = BikeController.score;
		// The post text is a fixed Japanese message with the level number, the score and the store
		// link.
		string text = "【Unity-Chan MotoTrial】ステージ " + UIManager.currentLevel + " を " + score + " 点でクリア！unityちゃんと駆け抜けよう！\n" + GooglePlayURL;

		UM_ShareUtility.TwitterShare (text, shareTexture);
	}

	public void ShareLINE(){

		int score = BikeController.score;

		string text = "【Unity-Chan MotoTrial】ステージ " + UIManager.currentLevel + " を " + score + " 点でクリア！unityちゃんと駆け抜けよう！\n" + GooglePlayURL;
		// Escapes the same message text and appends it as the query of a LINE message link, which
		// the OS opens.
		string url = "http://line.me/R/msg/text/?" + WWW.EscapeURL(text);


		Application.OpenURL (url);
	}

	public void ShareFacebook(){
		

		// Facebook share runs as a chain: Init calls Login when it is done, Login logs in with
		// LoginCallback when needed, and LoginCallback posts the feed.
		if (!FB.IsInitialized) {
			// Initialize the Facebook SDK
			FB.Init(Login, null);
		} else {
			Login();
		}
	}

	void Login(){
		// Share
		if(!FB.IsLoggedIn){
			FB.Login(string.Empty, LoginCallback);
		}else{
			//Share Call
			LoginCallback(null);
		}

	}



	#region Feed Part

	/// <summary>
	/// The feed link is fixed to the store URL. LoginCallback fills in the name and description on
	/// each share.
	/// </summary>
	private string feedLink = GooglePlayURL;
	private string feedLinkName = string.Empty;
	private string feedLinkDescription = string.Empty;
	private string feedPicture = string.Empty;

	private Dictionary<string,string[]> feedProperties = new Dictionary<string, string[]>();

	private void LoginCallback(FBResult result = null ){
		
		// Posts only when logged in, so a cancelled login posts nothing.
		if (FB.IsLoggedIn) {
			int score = BikeController.score;

			feedLinkName = "【Unity-Chan MotoTrial】";

			feedLinkDescription = "ステージ " + currentLevel + " を " + score + " 点でクリア！unityちゃんと駆け抜けよう！";

			FB.Feed(string.Empty, feedLink, feedLinkName,
				string.Empty, feedLinkDescription, "http://media.example/share/header.png"
				, string.Empty, string.Empty, string.Empty, string.Empty, feedProperties);
		}


	}
	#endregion


	/// <summary>
	/// Cross-fades home out and the level panel in at 0.5 alpha per second, about two seconds from
	/// full.
	/// </summary>
	IEnumerator ScreenChange()
    {
        while (homePanel.alpha>0)
        {
            homePanel.alpha -= Time.deltaTime * 0.5f;

            levelPanel.alpha += Time.deltaTime * 0.5f;

            yield return 0;
        }
    }
    

    public void OnLeftArrow()
    {

        rightArrow.gameObject.SetActive(true);
        // Enables the SpringPanel so it moves to the new target. This moves one page right toward
        // x 0, and the left arrow hides near the first page.
        levelScrollView.GetComponent<SpringPanel>().enabled = true;
        SpringPanel.instance.target.x += 1000f;


        if(SpringPanel.instance.target.x>-30f)
        {
            leftArrow.gameObject.SetActive(false);
        }
        
    }

    public void OnRightArrow()
    {
        leftArrow.gameObject.SetActive(true);
        levelScrollView.GetComponent<SpringPanel>().enabled = true;
        // Moves one page toward x -2000. Past -1900 the right arrow hides.
        SpringPanel.instance.target.x -= 1000f;


        if(SpringPanel.instance.target.x < -1900f)
        {
            rightArrow.gameObject.SetActive(false);
        }
    }

    public void OnPause()
    {
        // Time scale is set to a tiny value rather than zero. At 1e-6 scaled time, the 0.000001 s
        // wait in AllowContinueByEscape takes about one real second, so a pause cannot be undone
        // by Escape during that second.
        Time.timeScale = 0.000001f;
        pausePanel.gameObject.SetActive(true);
		inGamePlayPanel.gameObject.SetActive(false);
    }

    public void OnContinue()
    {
        // Undoes OnPause's near-zero time scale before hiding the pause panel.
        Time.timeScale = 1f;        
        pausePanel.gameObject.SetActive(false);
		inGamePlayPanel.gameObject.SetActive(true);
    }

    public void OnReplay()
    {
        BikeController.score=0;
        BikeController.coinsCollected=0;
        ResetStars();
        gameOverPanel.gameObject.SetActive(false);
        pausePanel.gameObject.SetActive(false);
        loadingSlider.value = 0f;

        // Time scale goes back to 1 before the fade starts, because FadeInOut steps alpha by
        // scaled deltaTime and would barely move under the pause scale.
        Time.timeScale = 1f;
        fadepanel.gameObject.SetActive(true);
        StartCoroutine(FadeInOut());
    }

    /// <summary>
    /// Fades to full alpha at 1 per second and reloads the current scene, waiting on the load. It
    /// then fades back and waits 0.5 s before showing the gameplay panel, as LoadLevel does.
    /// </summary>
    IEnumerator FadeInOut()
    {
        while(fadepanel.alpha != 1f)
        {
            fadepanel.alpha += Time.deltaTime;
            yield return 0;
        }

        AsyncOperation async = Application.LoadLevelAsync(currentLevelName);       
        yield return async;

        while(fadepanel.alpha != 0f)
        {
            fadepanel.alpha -= Time.deltaTime;
            yield return 0;
        }

        yield return new WaitForSeconds(0.5f);

        levelPanel.gameObject.SetActive(false);
        homePanel.gameObject.SetActive(false);
        loadingpanel.gameObject.SetActive(false);
        mainPanel.gameObject.SetActive(false);
        levelPanel.alpha = 1f;
        homePanel.alpha = 1f;
        inGamePlayPanel.gameObject.SetActive(true);
        UIManager.isGameStart = true;
        SoundManger.instance.EngineSound();

        if ((Application.internetReachability != NetworkReachability.NotReachable) && (Application.platform != RuntimePlatform.OSXEditor))
        {
            LevelCompleteCheck = false;
        }
    }

    public void OnMenu()
    {
        // Time scale is global and persists through scene loads, so it is reset before the start
        // scene loads.
        Time.timeScale = 1f;
        ResetStars();
        Application.LoadLevel("StartScene");
    }

    /// <summary>
    /// Shows an interstitial ad, stops play and hides the next-level button at level 30. It then
    /// shows the complete panel and starts counting the score.
    /// </summary>
    public void OnGameComplete()
    {
        NendAdInterstitial.Instance.Show();
        count++;

        if ((Application.internetReachability != NetworkReachability.NotReachable) && (Application.platform != RuntimePlatform.OSXEditor) && !LevelCompleteCheck)
        {
            LevelCompleteCheck = true;
            if (count == 5) {
                count = 0;
            }
        }
        UIManager.isGameStart = false;
        inGamePlayPanel.gameObject.SetActive(false);

        if(currentLevel==30) { NextlevelButton.SetActive(false); }


        levelCompletePanel.alpha = 1f;
		StartCoroutine ("ScoreCounting");
    }

	/// <summary>
	/// Does this only while the complete panel is active. It shrinks each of the three star images
	/// to zero scale and hides the panel by alpha.
	/// </summary>
	void ResetStars () {
		if (levelCompletePanel.gameObject.activeSelf) {
			
			for (int i = 0; i < 3; i++) {
				LevelComplete.instance.stars [i].transform.GetChild (0).localScale = Vector3.zero;
			}
			levelCompletePanel.alpha = 0f;
		}
	}

	/// <summary>
	/// Counts up 20 per frame, clamped at the score. With a score of 1530 and minScore 1000, the
	/// first star shows at 1020 and the second at 1520, and the count stops at 1530, so stars is 2.
	/// A score of 0 skips the loop and saves 0 stars.
	/// </summary>
	IEnumerator ScoreCounting(){
		int stars = 0;
		int counter = 0;
		bool played1 = false;
		bool played2 = false;
		bool played3 = false;
		while(counter != BikeController.score){

			counter += 20;

			if(counter > BikeController.score)
			{
				counter = BikeController.score;
			}

			// Bands are checked from highest to lowest, so each frame touches only the top star
			// reached. The first frame in a band plays the star-shown sound, and later frames in
			// that band play StarSound.
			if(counter > minScore[currentLevel-1]+1000)
			{
				LevelComplete.instance.stars [2].transform.GetChild (0).gameObject.SetActive(true);
				LevelComplete.instance.stars [2].transform.GetChild (0).GetComponent<TweenScale>().Play();


				if(played3)
				{
					SoundManger.instance.StarSound();
				}
				else
				{
					SoundManger.instance.PlayStarShowed();	
					played3 = true;
				}
				stars = 3;
			}
			else if(counter > minScore[currentLevel-1]+500)
			{
				LevelComplete.instance.stars [1].transform.GetChild (0).gameObject.SetActive(true);
				LevelComplete.instance.stars [1].transform.GetChild (0).GetComponent<TweenScale>().Play();

				if(played2)
				{
					SoundManger.instance.StarSound();
				}
				else
				{
					SoundManger.instance.PlayStarShowed();
					played2 = true;
				}
				stars = 2;
			}
			else if(counter > minScore[currentLevel-1])
			{
				LevelComplete.instance.stars [0].transform.GetChild (0).gameObject.SetActive(true);
				LevelComplete.instance.stars [0].transform.GetChild (0).GetComponent<TweenScale>().Play();

				if(played1)
				{
					SoundManger.instance.StarSound();
				}
				else
				{
					SoundManger.instance.PlayStarShowed();
					played1 = true;
				}
				stars = 1;
			}
			LevelComplete.instance.score.text = counter.ToString ();
			yield return 0;
		}


		// DataManager receives the old reached level, the scene name and the stars, and returns
		// the new reached level.
		reachedLevelNumber = DataManager.OnLevelComplete(reachedLevelNumber,currentLevelName,stars);

	}

    public void OnGameOver()
    {
        NendAdInterstitial.Instance.Show();
        inGamePlayPanel.gameObject.SetActive(false);
        gameOverPanel.gameObject.SetActive(true);
        // The miss sound plays only when the stored setting is "ON".
        if(PlayerPrefs.GetString("SOUND")=="ON")
        {
            SoundManger.instance.PlayMissSound();
        }
    }
    /// <summary>
    /// Flips the stored setting and the button's visibility together, matching what Start sets from
    /// the same key.
    /// </summary>
    public void OnSoundOnOff()
    {
        if(PlayerPrefs.GetString("SOUND")=="ON")
        {
            Debug.Log(soundOnButton.name);

            soundOnButton.SetActive(false);
            PlayerPrefs.SetString("SOUND","OFF");
        }
        else
        {
            Debug.Log(soundOnButton.name+1);

            soundOnButton.SetActive(true);
            PlayerPrefs.SetString("SOUND","ON");
        }

    } 
    public void OnLeftArrowBike()
    {
       
        if(isLeftOrRight)
         {
 
             
            // Each press starts one moveBike per bike and blocks further presses until a coroutine
            // sets isLeftOrRight again.
            bikeCounter--;
             isLeftOrRight = false;
             foreach (Transform item in Bikes)
             {
                 
                 StartCoroutine(moveBike(item,item.localPosition-new Vector3(1000, 0, 0)));
             }            

    }
   

    }

    public void OnRightArrowBike()
    {

        
              if(isLeftOrRight)
             {
            bikeCounter++;
            isLeftOrRight = false;
            foreach (Transform item in Bikes)
            {
                StartCoroutine(moveBike(item,item.localPosition+new Vector3(1000, 0, 0)));
            }
    }
   

    }
    

    public  void OnClickAppsBanner()
    {   
        Application.OpenURL("http://games.example/");
    }

    public  void OnSelectBike()
    {
        homePanel.gameObject.SetActive(true); 
        mainPanel.gameObject.SetActive(true); 
        bikeSelectionPanel.gameObject.SetActive(false); 
    }

    /// <summary>
    /// Lerps from the bike's current position by the elapsed time, so the bike eases toward newPos
    /// over about one second. Lerp clamps t at 1, so the last frame lands on newPos.
    /// </summary>
    IEnumerator moveBike(Transform bike,Vector3 newPos)
    {
        float timer = 0f;
        while(timer<1)
        {
            timer+=Time.deltaTime;
            bike.localPosition = Vector3.Lerp(bike.localPosition,newPos, timer);
            yield return 0;
        }
        
        
        // Each bike's coroutine sets this, so the carousel accepts input as soon as the first one
        // finishes.
        isLeftOrRight = true;
    }
}
