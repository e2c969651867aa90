/*
 * Runs one play session as a state machine over GameState. Initialize builds or resets the runner
 * and level, and Intro waits five seconds. GameStart advances the timer, difficulty, level
 * segments and web-fluid warnings each frame, and Stopped shows the game-over popup. Pause and
 * Unpause freeze and then restore control. Other scripts reach this manager through the static
 * Instance to report collisions, web use and swing checks, and the pattern spawner reads and
 * clears its difficulty-change flag. The nested state classes hold a reference back to the manager
 * and read and write its private fields directly.
 */
using UnityEngine;
using System.Collections;

public class GameplayManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy, so Instance is null before Awake runs or after
    /// destruction.
    /// </summary>
    private static GameplayManager _instance;

    public enum GameState { Initialize, Intro, GameStart, Stopped, Restart, End, Pause, Unpause }

    [SerializeField]
    private ObjectInstanceManager objectInstanceManager;
    [SerializeField]
    private GameObject runnerCharacterPrefab;
    [SerializeField]
    private TimerUIHelper timerUI;
    [SerializeField]
    private HealthWebUIHelper healthWeb;
    [SerializeField] 
    private GameOverPopupUIHelper gameOverPopupUI;
    [SerializeField]
    private PausedPopupUIHelper pausedPopupUI;
    [SerializeField]
    private SpiderManSounds spideyVoice;
    [SerializeField]
    private InGameBGMSoundHelper inGameBGM;
    [SerializeField]
    private OverlayTextUIHelper overlayTextUI;
    [SerializeField]
    private BackToMainUIHelper backToMainUI;

    [SerializeField]
    private AudioClip gameOverClip;

    [SerializeField]
    private WarningSoundRepeater warningSoundRepeater;

    [SerializeField]
    private AudioClip webCollectClip;

    private Animator characterAnimator;

    private RunnerSegmentManager segmentManager;
    private LevelManager<int> levelManager;

    /// <summary>
    /// The runner and the components below are looked up on it in the first InitializeGame and
    /// reused on every restart.
    /// </summary>
    private GameObject runnerCharacter;
    private LineRunner lineRunner;
    private AbstractRunnerController runnerController;
    private RunnerCamera runnerCamera;

    private CinematicCameraSystem cinematicCamera;

    private CarSpawner carSpawner;

    /// <summary>
    /// Counts web-fluid pickups in quick bursts; InitializeGame binds its callback to a voice line.
    /// </summary>
    private CollectionThresholdTrigger collectionThreshold;

    private SimpleStateMachine<GameState> stateMachine;

    private CharacterData characterData;

    /// <summary>
    /// Never reset after Awake, so the intro voice line plays only in the first intro of this
    /// manager's life.
    /// </summary>
    private bool hasPlayedIntro;
    /// <summary>
    /// Also kept across restarts: once an arrow key hides the control hint, the hint is not shown
    /// again.
    /// </summary>
    private bool hasShownOverlay;

    /// <summary>
    /// Set by PauseGame and read by both Pause and Unpause, so the popup that was shown is the one
    /// that gets hidden.
    /// </summary>
    private bool goingToMain;

    /// <summary>
    /// Edge flag for the low-fluid warning. It is true while fluid is above the threshold, so the
    /// warning starts once per drop instead of every frame.
    /// </summary>
    private bool isGreaterThanThreshold;

    /// <summary>
    /// Fraction of the maximum web fluid. With a maximum of 10 and 0.2, the warning starts below
    /// 2.0 and is stopped by a pickup that lifts fluid above 2.0.
    /// </summary>
    [SerializeField]
    private float webThreshold = 0.2f;

    public static GameplayManager Instance
    {
        get { return _instance; }
    }

    /// <summary>
    /// Advanced only in GameStart, so the intro, pauses and the stop screen add nothing; it is
    /// zeroed on each initialize.
    /// </summary>
    public float PlayTime { get; private set; }

    public GameState CurrentState
    {
        get { return stateMachine.CurrentState; }
    }

    public Transform CharacterTransform
    {
        // Usable only after the first InitializeGame has created the runner.
        get { return runnerController.transform; }
    }

    public PickupProperty.DifficultyEnum CurrentDifficulty { get; private set; }

    /// <summary>
    /// Set in GameStart when difficulty steps up; ObjectInstanceManager.GetNextPattern consumes it.
    /// </summary>
    public bool ChangedDifficulty { get; private set; }

	void Awake()
	{
        _instance = this;

        // Three hits of health, 10 units of fluid, and 1 unit removed per DeductFluid call.
        characterData = new CharacterData(3, 10.0f, 1.0f);

        segmentManager = new RunnerSegmentManager();
        // Segment names are registered before the level manager is built on the same segment
        // manager.
        objectInstanceManager.SetLevelSelections(segmentManager);

        // Three pickups, each within 0.35 s of the previous one, make a burst.
        collectionThreshold = new CollectionThresholdTrigger(0.35f, 3);

        levelManager = new LevelManager<int>(objectInstanceManager, segmentManager);

        stateMachine = new SimpleStateMachine<GameState>();

        // Each state object receives this manager so it can call private members and trigger its
        // own transitions.
        stateMachine.AddStateFunction(GameState.Initialize, new InitializeState(this));
        stateMachine.AddStateFunction(GameState.Intro, new IntroState(this));
        stateMachine.AddStateFunction(GameState.GameStart, new GameStartState(this));
        stateMachine.AddStateFunction(GameState.Stopped, new StopState(this));
        stateMachine.AddStateFunction(GameState.Pause, new PauseState(this));
        stateMachine.AddStateFunction(GameState.Unpause, new UnpauseState(this));

        hasPlayedIntro = false;
        hasShownOverlay = false;

        goingToMain = false;

        isGreaterThanThreshold = true;
	}

    void Start()
    {
        // The pause button is shown through ExternalCallManager half a second after Start.
        StartCoroutine(DelayShowPauseButton());

        stateMachine.Start(GameState.Initialize);
    }

    private IEnumerator DelayShowPauseButton()
    {
        yield return new WaitForSeconds(0.5f);
        ExternalCallManager.Instance.ShowPauseButton();
    }

    void Update()
    {
        stateMachine.UpdateStateMachine();
    }

    public void StartGame()
    {
        // Restarting goes through Initialize, which reuses the existing runner and resets data,
        // level and UI.
        stateMachine.ChangeState(GameState.Initialize);
    }

    public void HandleCollision(Collision collision)
    {
        // Collisions are ignored outside play, for example during the intro, a pause or after the
        // run has stopped.
        if (stateMachine.CurrentState != GameState.GameStart)
            return;

        // Untagged objects count as obstacles, and each one costs one health point.
        if (collision.gameObject.tag == "Untagged")
        {
            characterData.DeductHealth(1);
            // With a maximum of 3, one hit sets the bar to 2/3, about 0.67.
            healthWeb.SetHealth((float)characterData.CurrentHealth / characterData.MaxHealth);

            // Reaching zero ends the run; otherwise the controller's Blink is called.
            if (characterData.CurrentHealth == 0)
            {
                stateMachine.ChangeState(GameState.Stopped);
            }
            else
            {
                (runnerController as SwingRunnerControllerOption1).Blink();
            }

            spideyVoice.PlayGrunts();
        }
        else if (collision.gameObject.tag == "WebFluid")
        {
            // Each pickup adds 0.75 fluid, capped at the maximum of 10.
            characterData.IncreaseFluid(0.75f);

            // This test uses > while CheckBelowWebThreshold uses <, so a ratio of exactly the
            // threshold neither starts nor stops the warning.
            if (characterData.CurrentWebFluid / characterData.MaxWebFluid > webThreshold)
            {
                warningSoundRepeater.StopWarningSound();
                isGreaterThanThreshold = true;
            }

            AudioSource.PlayClipAtPoint(webCollectClip, Vector3.zero);

            // Feeds the burst counter; the voice callback fires later, from Tick.
            collectionThreshold.Collect();

            // The collided object must carry MedalionPickup, because the GetComponent result is
            // used directly.
            collision.gameObject.GetComponent<MedalionPickup>().Pickup();
        }
    }

    public void PauseGame(bool goingToMain)
    {
        // Pausing is accepted only during play; requests in any other state are ignored.
        if (stateMachine.CurrentState != GameState.GameStart)
            return;

        // True selects the back-to-main popup instead of the paused popup.
        this.goingToMain = goingToMain;

        stateMachine.ChangeState(GameState.Pause);

        ExternalCallManager.Instance.DisablePauseButton();
    }

    public void ResumeGame()
    {
        if (stateMachine.CurrentState != GameState.Pause)
            return;

        // Unpause hides the popup and moves straight back to GameStart on its first Update.
        stateMachine.ChangeState(GameState.Unpause);
    }

    public void ReduceWebFluid()
    {
        if (stateMachine.CurrentState == GameState.GameStart)
        {
            // Outside play this does nothing, so calls during the intro or a pause cost no fluid.
            characterData.DeductFluid();
        }
    }

    public bool CheckSwingPossible()
    {
        // Running dry ends the run, and callers also receive false.
        if (characterData.CurrentWebFluid == 0.0f)
        {
            stateMachine.ChangeState(GameState.Stopped);
        }

        return characterData.CurrentWebFluid > 0.0f;
    }

    /// <summary>
    /// Clears the flag so only one wall pattern is served per difficulty change.
    /// </summary>
    public void ClearChangedDifficulty()
    {
        ChangedDifficulty = false;
    }

    private void CheckBelowWebThreshold()
    {
        // The warning fires once per drop. For example, with a maximum of 10, fluid falling from
        // 2.1 to 1.9 starts the warning and clears the flag until a pickup restores it.
        bool playWarning = isGreaterThanThreshold && (characterData.CurrentWebFluid / characterData.MaxWebFluid < webThreshold);

        if(playWarning)
        {
            warningSoundRepeater.PlayWarningSound();
            isGreaterThanThreshold = false;
        }
    }

    private void ChangeWarningSpeed()
    {
        // Above half the threshold (a ratio of 0.1, i.e. 1.0 of 10) the warning repeats slowly,
        // and below it quickly. This runs every GameStart frame, even when no warning is playing.
        if(characterData.CurrentWebFluid/characterData.MaxWebFluid > webThreshold*0.5f)
        {
            warningSoundRepeater.SetSlowDelay();
        }
        else
        {
            warningSoundRepeater.SetFastDelay();
        }
    }

    /// <summary>
    /// Runs InitializeGame on entry and moves to Intro on the first update.
    /// </summary>
    private class InitializeState : ISimpleStateFunctions<GameState>
    {
        private GameplayManager gameplayManager;

        public InitializeState(GameplayManager gameplayManager)
        {
            this.gameplayManager = gameplayManager;
        }

        public void Start(GameState oldState, GameState newState)
        {
            gameplayManager.InitializeGame();
        }

        public void Update(GameState state)
        {
            gameplayManager.stateMachine.ChangeState(GameState.Intro);
        }

        public void End(GameState oldState, GameState newState)
        {

        }
    }

    private class IntroState : ISimpleStateFunctions<GameState>
    {
        private GameplayManager gameplayManager;

        private float duration;

        public IntroState(GameplayManager gameplayManager)
        {
            this.gameplayManager = gameplayManager;
        }

        public void Start(GameState oldState, GameState newState)
        {
            // Every run, including restarts, spends five seconds here while the cinematic started
            // by InitializeGame plays.
            duration = 5.0f;

            if(!gameplayManager.hasPlayedIntro)
            {
                gameplayManager.hasPlayedIntro = true;

                gameplayManager.spideyVoice.PlayIntroMessage();
            }
        }

        public void Update(GameState state)
        {
            duration -= Time.deltaTime;

            if (duration <= 0.0f)
            {
                gameplayManager.stateMachine.ChangeState(GameState.GameStart);
            }
        }

        public void End(GameState oldState, GameState newState)
        {

        }
    }

    private class GameStartState : ISimpleStateFunctions<GameState>
    {
        private GameplayManager gameplayManager;

        public GameStartState(GameplayManager gameplayManager)
        {
            this.gameplayManager = gameplayManager;
        }

        public void Start(GameState oldState, GameState newState)
        {
            // Returning from Unpause skips this setup, because UnpauseState.End already re-enabled
            // controls and the HUD was never hidden.
            if (oldState == GameState.Unpause)
                return;

            // Controls turn on here, after the intro, since InitializeGame leaves them disabled.
            gameplayManager.runnerCharacter.GetComponent<PlayerControls>().enabled = true;

            gameplayManager.timerUI.Show();
            gameplayManager.healthWeb.Show();

            if (!gameplayManager.hasShownOverlay)
            {
                gameplayManager.overlayTextUI.ShowText();
            }
        }

        public void Update(GameState state)
        {
            // PlayTime drives both the timer display and the difficulty steps below.
            gameplayManager.PlayTime += Time.deltaTime;

            gameplayManager.timerUI.SetTime(gameplayManager.PlayTime);

            gameplayManager.collectionThreshold.Tick();

            gameplayManager.healthWeb.SetWeb(gameplayManager.characterData.CurrentWebFluid / gameplayManager.characterData.MaxWebFluid);

            gameplayManager.ChangeWarningSpeed();
            
            // Difficulty rises at most one step per frame. After 60 s Easy becomes Normal, after
            // 120 s Normal becomes Hard, and each step flags one wall pattern.
            if (gameplayManager.PlayTime > 60.0f && gameplayManager.CurrentDifficulty == PickupProperty.DifficultyEnum.Easy)
            {
                gameplayManager.CurrentDifficulty = PickupProperty.DifficultyEnum.Normal;
                gameplayManager.ChangedDifficulty = true;
            }
            else if (gameplayManager.PlayTime > 120.0f && gameplayManager.CurrentDifficulty == PickupProperty.DifficultyEnum.Normal)
            {
                gameplayManager.CurrentDifficulty = PickupProperty.DifficultyEnum.Hard;

                gameplayManager.ChangedDifficulty = true;
            }

            // Once the line runner reports more than one passed segment, the level's first segment
            // is removed and a next one is appended.
            if (gameplayManager.lineRunner.GetPassedSegments() > 1)
            {
                gameplayManager.levelManager.RemoveSegment(gameplayManager.levelManager.FirstSegment, gameplayManager.lineRunner);
                gameplayManager.levelManager.AddNextSegment(gameplayManager.lineRunner);
            }

            // Any arrow key hides the control hint for the rest of this manager's life.
            if(!gameplayManager.hasShownOverlay)
            {
                if (Input.GetKey(KeyCode.UpArrow) ||
                    Input.GetKey(KeyCode.DownArrow) ||
                    Input.GetKey(KeyCode.LeftArrow) ||
                    Input.GetKey(KeyCode.RightArrow))
                {
                    gameplayManager.hasShownOverlay = true;
                    gameplayManager.overlayTextUI.HideText();
                }
            }

            gameplayManager.CheckBelowWebThreshold();

        }

        public void End(GameState oldState, GameState newState)
        {

        }
    }

    /// <summary>
    /// Plays a fall animation and stops control and sound at once. After one second it shows the
    /// game-over popup and switches the music, exactly once.
    /// </summary>
    private class StopState : ISimpleStateFunctions<GameState>
    {
        private GameplayManager gameplayManager;

        private float duration;
        bool shownPopup;

        public StopState(GameplayManager gameplayManager)
        {
            this.gameplayManager = gameplayManager;
        }

        public void Start(GameState oldState, GameState newState)
        {
            // Health is checked first, so if health and fluid both reach zero, the obstacle fall
            // and obstacle message are used.
            if (gameplayManager.characterData.CurrentHealth == 0)
            {
                gameplayManager.characterAnimator.SetTrigger("FallBack");
            }
            else if(gameplayManager.characterData.CurrentWebFluid == 0)
            {
                gameplayManager.characterAnimator.SetTrigger("FallFront");
            }

            gameplayManager.overlayTextUI.HideText();

            gameplayManager.runnerController.EndControl();
            gameplayManager.runnerCharacter.GetComponent<PlayerControls>().enabled = false;
            gameplayManager.runnerCamera.enabled = false;
            
            gameplayManager.audio.Stop();
            gameplayManager.audio.clip = null;
            gameplayManager.warningSoundRepeater.StopWarningSound();

            // Sets a one-second delay before the popup; shownPopup keeps the popup block from
            // repeating on later frames.
            duration = 1.0f;
            shownPopup = false;
        }

        public void Update(GameState state)
        {
            if (!shownPopup)
            {
                duration -= Time.deltaTime;

                if (duration < 0.0f)
                {
                    TrackingSystem.Instance.SessionEndTrack();

                    AudioSource.PlayClipAtPoint(gameplayManager.gameOverClip, Vector3.zero);

                    gameplayManager.gameOverPopupUI.ShowPopup(gameplayManager.PlayTime, ExternalCallManager.Instance.IsInternational);

                    if (gameplayManager.characterData.CurrentHealth == 0)
                    {
                        gameplayManager.gameOverPopupUI.ShowHitObstacleMessage();
                    }
                    else if (gameplayManager.characterData.CurrentWebFluid == 0)
                    {
                        gameplayManager.gameOverPopupUI.ShowNoFluidMessage();
                    }
                    gameplayManager.timerUI.Hide();
                    gameplayManager.healthWeb.Hide();

                    gameplayManager.inGameBGM.PlayResultBGM();

                    AmbientSoundHelper.Instance.StopAmbient();
                    // Disables the audio of every CarLocomotion present in the scene at that
                    // moment.
                    gameplayManager.MuteVehicles();

                    shownPopup = true;
                }
            }
        }

        public void End(GameState oldState, GameState newState)
        {

        }
    }

    /// <summary>
    /// Freezes input, camera, runner and web-fluid animations, and pauses the manager's audio if it
    /// has a clip. This state never leaves on its own; ResumeGame moves on to Unpause.
    /// </summary>
    private class PauseState : ISimpleStateFunctions<GameState>
    {
        private GameplayManager gameplayManager;

        public PauseState(GameplayManager gameplayManager)
        {
            this.gameplayManager = gameplayManager;
        }

        public void Start(GameState oldState, GameState newState)
        {
            if (gameplayManager.goingToMain)
            {
                gameplayManager.backToMainUI.ShowPopup();
            }
            else
            {
                gameplayManager.pausedPopupUI.ShowPopup();
            }

            gameplayManager.runnerCharacter.GetComponent<PlayerControls>().enabled = false;
            gameplayManager.runnerCamera.enabled = false;
            gameplayManager.runnerController.Pause();
            gameplayManager.PauseWebFluid(true);

            if (gameplayManager.audio.clip != null)
            {
                gameplayManager.audio.Pause();
            }
        }

        public void Update(GameState state)
        {

        }

        public void End(GameState oldState, GameState newState)
        {

        }
    }

    /// <summary>
    /// A one-frame pass-through: entry hides the popup, the first Update returns to GameStart, and
    /// leaving restores input, camera, runner, fluid animations, the pause button and audio.
    /// </summary>
    private class UnpauseState : ISimpleStateFunctions<GameState>
    {
        private GameplayManager gameplayManager;

        public UnpauseState(GameplayManager gameplayManager)
        {
            this.gameplayManager = gameplayManager;
        }

        public void Start(GameState oldState, GameState newState)
        {
            if (gameplayManager.goingToMain)
            {
                gameplayManager.backToMainUI.HidePopup();
            }
            else
            {
                gameplayManager.pausedPopupUI.HidePopup();
            }
        }

        public void Update(GameState state)
        {
            gameplayManager.stateMachine.ChangeState(GameState.GameStart);
        }

        public void End(GameState oldState, GameState newState)
        {
            gameplayManager.runnerCharacter.GetComponent<PlayerControls>().enabled = true;
            gameplayManager.runnerCamera.enabled = true;
            gameplayManager.runnerController.Unpause();
            gameplayManager.PauseWebFluid(false);

            ExternalCallManager.Instance.EnablePauseButton();

            if (gameplayManager.audio.clip != null)
            {
                gameplayManager.audio.Play();
            }
        }
    }

    /// <summary>
    /// The runner prefab is instantiated only when any of the three cached references is missing.
    /// Later calls reuse it and only reset its state.
    /// </summary>
    private void InitializeGame()
    {
        if (runnerCharacter == null || lineRunner == null || runnerCamera == null)
        {
            runnerCharacter = Instantiate(runnerCharacterPrefab, Vector3.zero, Quaternion.identity) as GameObject;
            lineRunner = runnerCharacter.GetComponent<LineRunner>();
            // Depends on the prefab's child layout: a Character child whose first child holds the
            // Animator, plus CameraContainer, VehicleSpawner and CinematicCamera children.
            characterAnimator = runnerCharacter.transform.FindChild("Character").GetChild(0).GetComponent<Animator>();
            runnerController = runnerCharacter.transform.FindChild("Character").GetComponent<AbstractRunnerController>();
            runnerCamera = runnerCharacter.transform.FindChild("CameraContainer").GetComponent<RunnerCamera>();
            carSpawner = runnerCharacter.transform.FindChild("VehicleSpawner").GetComponent<CarSpawner>();
            cinematicCamera = runnerCharacter.transform.FindChild("CinematicCamera").GetComponent<CinematicCameraSystem>();

            // Bound only when the runner is first created; OnDestroy unbinds it.
            collectionThreshold.actionTrigger = spideyVoice.PlayWooHoo;
        }

        CurrentDifficulty = PickupProperty.DifficultyEnum.Easy;
        ChangedDifficulty = false;

        // Resets the warning edge flag and silences any warning left over from the previous run.
        isGreaterThanThreshold = true;
        warningSoundRepeater.StopWarningSound();

        // The old path is cleared before a fresh level is built on the same line runner.
        lineRunner.ClearPath();
        levelManager.CreateLevel(2, 1, "ClearSegment", 0, "ClearSegment", "ClearSegment", lineRunner);

        PlayTime = 0.0f;

        // Input stays off through the intro until GameStartState.Start enables it.
        runnerCharacter.GetComponent<PlayerControls>().enabled = false;
        runnerController.Reset();
        characterData.Reset();

        runnerCamera.enabled = true;

        timerUI.SetTime(0.0f);
        healthWeb.SetHealth((float)characterData.CurrentHealth / characterData.MaxHealth);
        healthWeb.SetWeb(characterData.CurrentWebFluid / characterData.MaxWebFluid);

        pausedPopupUI.HidePopup();
        backToMainUI.HidePopup();

        // Control starts here while the HUD is hidden; the HUD reappears when GameStart begins.
        runnerController.StartControl();

        timerUI.Hide();
        healthWeb.Hide();

        carSpawner.ClearCars();

        // The cinematic starts here and plays through the five-second IntroState that follows.
        cinematicCamera.PlayCinematic();

        inGameBGM.PlayInGameBGM();
        AmbientSoundHelper.Instance.StartAmbient();
    }

    private void PauseWebFluid(bool isPaused)
    {
        foreach (GameObject obj in GameObject.FindGameObjectsWithTag("WebFluid"))
        {
            // Speed 0 freezes each WebFluid object's default animation in place, and speed 1
            // resumes it.
            obj.animation[obj.animation.clip.name].speed = isPaused ? 0 : 1;
        }
    }

    private void MuteVehicles()
    {
        foreach (CarLocomotion car in FindObjectsOfType<CarLocomotion>())
        {
            car.audio.enabled = false;
        }
    }
    
    void OnDestroy()
    {
        // ExternalCallManager may already be gone during teardown, so it is checked before use.
        if (ExternalCallManager.Instance != null)
        {
            ExternalCallManager.Instance.HidePauseButton();
        }

        _instance = null;

        // Drops the delegate reference to the voice component.
        collectionThreshold.actionTrigger = null;
    }

    void OnApplicationPause(bool isPaused)
    {
        // Every application pause notification, either way, goes through PauseGame. That acts only
        // during GameStart and always shows the paused popup, not the back-to-main one.
        PauseGame(false);
    }
}
