/*
 * Holds the game's shared static state and drives the flow between menu, level intro, play and
 * death. On Android and iOS builds it shows a banner and loads interstitial ads through Google
 * Mobile Ads, stopping time and muting audio while one is shown. A one-second timer starts
 * nextLevel once no aliens remain; nextLevel shows the level number, tries an interstitial, then
 * builds the formation with setupFormation. When playerCon sets gameState to 4 on the last death,
 * Update saves the high score, queues an interstitial and returns to the menu state.
 */
using UnityEngine;
using System.Collections;
using GoogleMobileAds.Api;

public class setup : MonoBehaviour
{
    public static int platformVersion = 0; // 0 for Android, 1 for Android OUYA, 2 MOGA, 3 for iOS, 4 for iOS Mediatemple, 5 for Amazon Fire
    public static int controls = 1; // 0 for keyboard, 1 for tilt, 2 for left, 3 for right
    public static int soundOn = 1; // playing sound 0/1
    public static int gameState = 2; // 0 for main menu, 1 for playing, 2 for level intro, 3 for settings, 4 for player died
    public static int level = 1;
    public static int highScore = 0;
    public static float timeDied = 0.0f;
    public static int lives = 3;
    /// <summary>
    /// setupFormation derives shootTime and diveTime from the level, and Start calls it, so these
    /// initial values are soon replaced.
    /// </summary>
    public static int shootTime = 2000;
    public static int diveTime = 2000;
    public static float[] rowSpeed = new float[5];
    public static int score;
    public GameObject startButton;
    public GameObject levelText;
    public GameObject levelValue;
    public GameObject scoreValue;
    public GameObject player;
    public GameObject controlsGroup;
    public GameObject pause;
    public GameObject alien;
    private GameObject alienClone;
    public Sprite[] alienSprites;
    private AdRequest banner_request;
    private BannerView bannerView;
    private AdRequest inter_request;
    /// <summary>
    /// The interstitial is static, and it is only assigned on platforms 0 and 3.
    /// </summary>
    static InterstitialAd interstitial;
    void Awake()
    {

        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        // Aspect is width over height, so the view is fixed at 0.7 whatever the device screen.
        Camera.main.aspect = 0.7f;
    }

    void Start ()
    {

        // Only platforms 0 and 3 create ads; showBanner, hideBanner and showInter also act only on
        // listed platforms.
        switch (platformVersion)
        {
        case 0:
            bannerView = new BannerView("YOUR_ANDROID_BANNER_AD_UNIT_ID", AdSize.SmartBanner, AdPosition.Top);
            banner_request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
            // Make the request through the previously created BannerView object
            bannerView.LoadAd(banner_request);		
            showBanner();

            interstitial = new InterstitialAd ("YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID");
            interstitial.OnAdClosed += (object sender, System.EventArgs args) => {OnInterstitialClosed();};
            interstitial.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => {OnInterstitialFailedToLoad();};
            interstitial.OnAdLeavingApplication += (object sender, System.EventArgs args) => {OnInterstitialLeaveApp();};

            inter_request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
            // The first interstitial load waits 30 seconds.
            Invoke("startToLoadInterstitials", 30.0f);
            break;

        case 3:	// iOS
            bannerView = new BannerView("YOUR_IOS_BANNER_AD_UNIT_ID", AdSize.SmartBanner, AdPosition.Top);
            banner_request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
            // Make the request through the previously created BannerView object
            bannerView.LoadAd(banner_request);		
            showBanner();

            // On iOS this first object gets no handlers; startToLoadInterstitials destroys it and
            // makes a new one with handlers before loading.
            interstitial = new InterstitialAd ("");
            Invoke("startToLoadInterstitials", 30.0f);
            break;	
        }


        level = 1;
        setupFormation();
        gameState = 0;
        // 1650 is the high score used until the player beats it.
        highScore = PlayerPrefs.GetInt("high",1650);
        InvokeRepeating("checkNextLevel",1.0f,1.0f);
    }

    private void showInter()
    {	
        switch (setup.platformVersion)
        {
        case 0:
        case 3:
        case 5:


            // Nothing happens if no ad has loaded yet; Start makes none on platform 5.
            if (interstitial != null && interstitial.IsLoaded())
            {
                // Time and audio stop while the ad is up, and the ad handlers set them back.
                Time.timeScale = 0.0f;
                AudioListener.volume = 0.0f;
                interstitial.Show();
            }
            break;
        }
    }
    /// <summary>
    /// Restores time and sound and schedules the next load 30 seconds later. Only a closed ad
    /// schedules another load; a failed load leaves none scheduled.
    /// </summary>
    public void OnInterstitialClosed()
    {
        Time.timeScale = 1.0f;
        AudioListener.volume = 1.0f;
        Invoke("startToLoadInterstitials", 30.0f);
    }

    public void OnInterstitialFailedToLoad()
    {
        Time.timeScale = 1.0f;
        AudioListener.volume = 1.0f;
    }
    
    public void OnInterstitialLeaveApp()
    {
        Time.timeScale = 1.0f;
        AudioListener.volume = 1.0f;
    }
    
    /// <summary>
    /// This handler is attached only in the iOS branch of startToLoadInterstitials.
    /// </summary>
    public void OnInterstitialOpening()
    {
        Time.timeScale = 0.0f;
        AudioListener.volume = 0.0f;
    }

    private void startToLoadInterstitials()
    {
        switch (platformVersion)
        {
        case 0:
            // Android reloads the same object with the request built in Start.
            interstitial.LoadAd(inter_request);
            break;
        case 3:
            // The previous ad is done with, so its native object is released first.
            interstitial.Destroy();
            interstitial = new InterstitialAd ("YOUR_IOS_INTERSTITIAL_AD_UNIT_ID");
            interstitial.OnAdClosed += (object sender, System.EventArgs args) => {OnInterstitialClosed();};
            interstitial.OnAdFailedToLoad += (object sender, AdFailedToLoadEventArgs args) => {OnInterstitialFailedToLoad();};
            interstitial.OnAdLeavingApplication += (object sender, System.EventArgs args) => {OnInterstitialLeaveApp();};
            interstitial.OnAdOpening += (object sender, System.EventArgs args) => {OnInterstitialOpening();};

            inter_request = new GoogleMobileAds.Api.AdRequest.Builder().Build();
            interstitial.LoadAd (inter_request);
            break;
        }
    }

    public void showBanner ()
    {
        switch (platformVersion)
        {
        case 0:
        case 3:
            bannerView.Show();
            break;
        }
    }

    public void hideBanner ()
    {
        switch (platformVersion)
        {
        case 0:
        case 3:
            bannerView.Hide();
            break;
        }

    }
    void checkNextLevel ()
    {
        // nextLevel sets gameState to 2 before its first wait, so the check a second later does
        // not start it again.
        if (gameState == 1 && GameObject.FindGameObjectsWithTag ("alien").Length == 0)
            StartCoroutine(nextLevel());

        // The score display redraws on the numbers component's own 1.5 second timer.
        scoreValue.GetComponent<numbers>().value = score;
    }

    void Update ()
    {

        // Resetting to 0 makes this block run once per death.
        if (gameState == 4) // player died
        {
            // A beaten high score is kept for the settings screen and the next start.
            if (score > highScore)
            {
                highScore = score;
                PlayerPrefs.SetInt("high", highScore);
            }
            // Invoke uses scaled time, so this waits while the game is paused.
            Invoke("showInter",1);
            gameState = 0;
        }
        if (Input.GetKeyDown (KeyCode.Escape))
        {

            // The settings view puts the camera at x -19, so Escape there goes back to the game
            // view.
            if (Camera.main.transform.position.x < -10.0f)
                Camera.main.transform.position = new Vector3(0.0f,0.0f, -9.31f);

            else if (gameState == 1)
            {	
                // In play, the first Escape pauses like the pause button. The second resumes and
                // ends the run, returning to the menu with the start button shown.
                if (Time.timeScale == 1.0f)
                {
                    pause.transform.position = new Vector3 (0.0f,0.0f,0.0f);
                    pause.transform.localScale = new Vector3 (4.0f,4.0f,1.0f);
                    Time.timeScale = 0.0f;
                }
                else
                {
                    pause.transform.position = new Vector3 (5.5f,6.4f,0.0f);
                    pause.transform.localScale = new Vector3 (1.15f,1.15f,1.0f);
                    Time.timeScale = 1.0f;
                    startButton.SetActive(true);
                    gameState = 0;
                }
            }

            else
                Application.Quit();
        }	
    }

    IEnumerator nextLevel ()
    {

        GameObject[] del = GameObject.FindGameObjectsWithTag("planet");
        foreach (GameObject item in del) 
            Destroy(item);
        
        level++;
        // The ship is repositioned only when level was 0 before the increment.
        if (level == 1)
            player.transform.position = new Vector3(0,-7.32f,-2.0f);


        // Brings back the ship if playerCon deactivated it on death.
        player.SetActive(true);
        levelValue.GetComponent<numbers>().value = level;
        levelValue.GetComponent<numbers>().showValue();
        // State 2 makes the pause button ignore clicks during the intro.
        gameState = 2;
        levelText.SetActive(true);
        // WaitForSeconds uses scaled time, so an interstitial that sets the time scale to 0 holds
        // the coroutine until it closes.
        yield return new WaitForSeconds(2);
        showInter();
        yield return new WaitForSeconds(1);
        setupFormation();
        levelText.SetActive(false);
        gameState = 1;

    }


    void setupFormation ()
    {
        // Timers drop 30 and 20 per level, with floors of 200 and 100. Level 5 gives 850 and 400.
        // Diving reaches its floor at level 20, and shooting at level 27 (1000 - 810 = 190, raised
        // to 200).
        shootTime = 1000 - (level * 30);
        diveTime = 500 - (level * 20);
        if (shootTime < 200)
            shootTime = 200;
        if (diveTime < 100)
            diveTime = 100;
        rowSpeed[0] = -11.0f;
        rowSpeed[1] = -13.0f;
        rowSpeed[2] = -15.0f;
        rowSpeed[3] = -17.0f;

        // Destroy takes effect at the end of the frame, and each list is gathered before anything
        // new is made, so objects created below are not removed.
        GameObject[] del = GameObject.FindGameObjectsWithTag ("level");
        foreach (GameObject item in del) 
            Destroy (item);

        del = GameObject.FindGameObjectsWithTag ("grav");
        foreach (GameObject item in del) 
            Destroy (item);

        del = GameObject.FindGameObjectsWithTag ("planet");
        foreach (GameObject item in del) 
            Destroy (item);

        switch (level)
        {
        // Levels 1 to 4 use fixed layouts and row speeds. Level 4 adds two gravity objects chosen
        // from grav0 to grav11, one on each side.
        case 1:
            Instantiate(Resources.Load("level1"));	
            rowSpeed[0] = -11.0f;
            rowSpeed[1] = -13.0f;
            rowSpeed[2] = -15.0f;
            rowSpeed[3] = -17.0f;
            Instantiate(Resources.Load("grav8"),new Vector3(Random.Range(-3.0f,3.0f), Random.Range(-2.0f,-1.0f), 1), Quaternion.identity);       	
            break;
        case 2:
            Instantiate(Resources.Load("level2"));	
            rowSpeed[0] = 15.0f;
            rowSpeed[1] = -10.0f;
            rowSpeed[2] = 15.0f;
            rowSpeed[3] = 10.0f;
            Instantiate(Resources.Load("grav9"),new Vector3(Random.Range(-3.0f,3.0f), Random.Range(-2.0f,-1.0f), 1), Quaternion.identity);       	
            break;
        case 3:
            Instantiate(Resources.Load("level3"));	
            rowSpeed[0] = 5.0f;
            rowSpeed[1] = 10.0f;
            rowSpeed[2] = 15.0f;
            rowSpeed[3] = 20.0f;
            Instantiate(Resources.Load("grav2"),new Vector3(Random.Range(-3.0f,3.0f), Random.Range(-2.0f,-1.0f), 1), Quaternion.identity);       	
            break;
        case 4:
            Instantiate(Resources.Load("level4"));	
            rowSpeed[0] = 30.0f;
            rowSpeed[1] = -15.0f;
            rowSpeed[2] = 15.0f;
            rowSpeed[3] = 30.0f;
            Instantiate(Resources.Load("grav" + Random.Range(0,12)),new Vector3(Random.Range(1.0f,3.0f), Random.Range(-4.0f,4.0f), 1), Quaternion.identity);       	
            Instantiate(Resources.Load("grav" + Random.Range(0,12)),new Vector3(Random.Range(-3.0f,-1.0f), Random.Range(-2.0f,4.0f), 1), Quaternion.identity);       	
            break;			
        default:
            // Integer Random.Range excludes its maximum, so later levels pick from level1 to
            // level9, with row speeds from -35 to 35.
            Instantiate(Resources.Load("level" + Random.Range(1,10)));	
            rowSpeed[0] = Random.Range(-5.0f,5.0f) * 7.0f;
            rowSpeed[1] = Random.Range(-5.0f,5.0f) * 7.0f;
            rowSpeed[2] = Random.Range(-5.0f,5.0f) * 7.0f;
            rowSpeed[3] = Random.Range(-5.0f,5.0f) * 7.0f;
            // The bound is drawn again on each test. The first test always passes (0 < 1 or 2) and
            // the second only when 2 is drawn, so one or two gravity objects appear.
            for (int i=0; i<Random.Range(1,3); i++)
                Instantiate(Resources.Load("grav" + Random.Range(0,12)),new Vector3(Random.Range(-5.0f,5.0f), Random.Range(-4.0f,4.0f), 1), Quaternion.identity);
            break;
        }

    }
}
