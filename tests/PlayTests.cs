using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>What the game does, each part played through the player's scenes and commands.</summary>
public class PlayTests
{
    /// <summary>
    /// Looked up on each use, so it always reads the camera of the CameraContainer that is active
    /// now.
    /// </summary>
    static Camera GameCamera { get { return Game.Active("CameraContainer").GetComponent<Camera>(); } }

    [Fact]
    public void LoaderOpensTheStartScreen()
    {
        Game game = new Game("Loader");
        Assert.Contains("scene: StartScene", game.Do("wait 0.1"));
        Assert.NotNull(Game.Active("StartButton"));
    }

    [Fact]
    public void StartScreenMakesStaticScriptsOnceTracksAndLoadsTheGameBehindTheLoadingBar()
    {
        Game game = new Game("StartScene");
        string started = game.Do("wait 0.1");
        Assert.Contains("page: queryIsInternational()", started);
        Assert.Contains("page: sCode.trackPageView('main.flash')", started);
        Assert.Contains("page: showTopLogo()", started);
        Assert.Contains("StartScreen/LoadingPopup/LoadingBar: fill 0.50", game.Do("click StartButton", "wait 1", "show"));
        Assert.Contains("scene: GameScene", game.Do("wait 1.2"));
        // Exactly one must exist once the game scene has loaded, so a second copy surviving the
        // load fails here.
        Assert.Single(Object.FindObjectsOfType<ExternalCallManager>());
        Assert.Equal("StaticScripts", Game.One<ExternalCallManager>().name);
    }

    [Fact]
    public void ARunPlaysTheIntroThenShowsTheHudAndRecyclesPassedSegments()
    {
        Game game = new Game("StartScene");
        // The intro sounds are expected within 2 s of the game scene, which is expected 2.2 s
        // after the click.
        string intro = game.Do("click StartButton", "wait 2.2", "wait 2");
        foreach (string sound in new[] { "InGameBGM", "Ambience", "IntroVoice" })
            Assert.Contains("sound: " + sound, intro);
        Assert.False(GameCamera.enabled);
        Assert.DoesNotContain("TimerLabel", game.Do("show"));
        // The HUD appears 4.1 s later, and by then the timer already reads one second.
        string hud = game.Do("wait 4.1", "show");
        Assert.True(GameCamera.enabled);
        Assert.Contains("UI/Timer/TimerLabel: 00:01", hud);
        Assert.Contains("UI/HealthWeb/HealthBar: fill 1.00", hud);
        Assert.Contains("UI/ControlHint: Use the arrow keys to steer", hud);
        // A single short press of the up arrow is enough to hide the hint.
        Assert.DoesNotContain("ControlHint", game.Do("press UpArrow", "wait 0.1", "release UpArrow", "show"));

        LevelSegment first = Game.One<LevelSegment>();
        float z = Game.Active("Character").transform.position.z;
        game.Do("wait 12");
        Assert.True(Game.Active("Character").transform.position.z > z + 100);
        // FindObjectsOfType counts active objects only, so the first segment, now inactive, is not
        // among the 4.
        Assert.Equal(4, Object.FindObjectsOfType<LevelSegment>().Length);
        Assert.False(first.gameObject.activeSelf);
    }

    [Fact]
    public void ArrowKeysSteerInsideTheAreaAndEachSwingSpendsFluidWithAWebSound()
    {
        Game game = Game.Running();
        LineRunner runner = Game.One<LineRunner>();
        float startSpeed = runner.GetCurrentSpeed();
        string played = game.Do("press LeftArrow", "press UpArrow", "wait 3", "where Character", "show");
        // Three seconds of left is expected to stop the character at x = -5.00, the edge of the
        // area, not beyond.
        Assert.Contains("Character: (-5.00,", played);
        Assert.Matches("sound: Web[12]", played);
        // Any fill below 1.00 shows that the swings spent fluid.
        Assert.DoesNotContain("WebBar: fill 1.00", played);
        Assert.True(runner.GetCurrentSpeed() > startSpeed);
    }

    [Fact]
    public void TheThirdObstacleHitEndsTheRunWithTheObstacleMessage()
    {
        Game game = Game.Running();
        string hit = game.Do("hit Obstacle", "show");
        Assert.Matches("sound: Grunt[123]", hit);
        // One hit of three leaves two thirds of health, printed as 0.67.
        Assert.Contains("HealthBar: fill 0.67", hit);
        game.Do("wait 0.15");
        Assert.False(Game.Active("CharacterModel").GetComponent<Renderer>().enabled);
        // The second hit must not end the run, even 1.2 s later.
        Assert.DoesNotContain("GameOverPopup", game.Do("hit Obstacle", "wait 1.2", "show"));
        string over = game.Do("hit Obstacle", "wait 1.1", "show");
        Assert.True(Game.One<Animator>().GetBool("FallBack"));
        Assert.Contains("UI/GameOverPopup/HitObstacleMessage: You hit too many obstacles!", over);
        Assert.DoesNotContain("NoFluidMessage", over);
        // The prefix 00:0 means the run lasted under ten seconds.
        Assert.Contains("UI/GameOverPopup/TimeLabel: 00:0", over);
        Assert.Contains("page: showSocials()", over);
        Assert.Contains("page: sCode.trackPageView('sessiontimerend.flash')", over);
        Assert.Contains("sound: ResultBGM", game.Do("wait 2.1"));
    }

    [Fact]
    public void WebFluidRefillsGivesTheStreakLineWarnsWhenLowAndEndsTheRunWhenEmpty()
    {
        Game game = Game.Running();
        int pickups = GameObject.FindGameObjectsWithTag("WebFluid").Length;
        string picked = game.Do("hit WebFluid", "hit WebFluid", "hit WebFluid");
        // Splitting on the text gives one more piece than there are matches, so this counts three
        // pickup sounds.
        Assert.Equal(3, picked.Split("sound: WebCollect").Length - 1);
        Assert.NotNull(Game.Active("RedPulseParticle"));
        string streak = game.Do("wait 0.6");
        Assert.Contains("sound: WooHoo", streak);
        Assert.Null(Game.Active("RedPulseParticle"));
        // FindGameObjectsWithTag counts active objects only.
        Assert.Equal(pickups - 1, GameObject.FindGameObjectsWithTag("WebFluid").Length);

        // With no further pickups, the low-fluid warning is expected within 21 s.
        Assert.Contains("sound: Warning", game.Do("wait 21"));
        game.Do("hit WebFluid", "hit WebFluid", "hit WebFluid", "hit WebFluid", "wait 1");
        // Four refills lift the fluid above the warning level, so the warning must stop.
        Assert.DoesNotContain("sound: Warning", game.Do("wait 1.5"));
        string empty = game.Do("wait 15", "show");
        Assert.Contains("UI/GameOverPopup/NoFluidMessage: You ran out of web fluid!", empty);
        Assert.True(Game.One<Animator>().GetBool("FallFront"));
        // Once the run is over, the warning must not sound again.
        Assert.DoesNotContain("sound: Warning", game.Do("wait 3"));
    }

    [Fact]
    public void PatternSpawnersPlaceAPatternOfTheirDifficultyAtOneOfTheirPoints()
    {
        Game.Running();
        PatternSpawner[] spawners = Object.FindObjectsOfType<PatternSpawner>();
        Assert.NotEmpty(spawners);
        foreach (PatternSpawner spawner in spawners)
        {
            // The pattern is expected to be the spawner's last child.
            Transform pattern = spawner.transform.GetChild(spawner.transform.childCount - 1);
            Assert.Equal("PatternLine", pattern.name);
            // The 0.001 margin allows for float rounding at the edge of the radius.
            Assert.Contains(spawner.spawnPoints, point => Vector3.Distance(point.point, pattern.localPosition) <= point.radius + 0.001f);
        }

        // After a difficulty change the wall goes to the centre point, with an earlier point disabled.
        PatternSpawner.SpawnPoint[] points = spawners[0].spawnPoints.Select(point => new PatternSpawner.SpawnPoint
            { point = point.point, radius = point.radius, positionType = point.positionType }).ToArray();
        points[0].enable = false;
        GameObject holder = new GameObject("CentreSpawner");
        // Inactive while the component and its points are set up, so the spawner runs only when
        // enabled below, with the difficulty flag already set.
        holder.SetActive(false);
        holder.AddComponent<PatternSpawner>().spawnPoints = points;
        // Set through reflection on the manager instance.
        typeof(GameplayManager).GetProperty("ChangedDifficulty").SetValue(GameplayManager.Instance, true);
        holder.SetActive(true);
        Assert.Equal("WallPattern", holder.transform.GetChild(0).name);
        // The wall is expected at the fifth point, index 4, which this spawner's points must
        // therefore have.
        Assert.Equal(points[4].point, holder.transform.GetChild(0).localPosition);
    }

    [Fact]
    public void CarsSpawnDriveHonkSwerveReturnToThePoolAndAreClearedOnANewRun()
    {
        Game game = Game.Running();
        Assert.Contains("sound: CarEngine", game.Do("wait 8"));
        CarLocomotion car = Game.One<CarLocomotion>();
        Assert.Contains(car.name, new[] { "VehicleGeneric1", "VehicleGeneric2", "VehicleTaxi", "VehicleTruck1" });
        Assert.Equal("CarSpawnParent", car.transform.parent.name);
        float z = car.transform.position.z;
        game.Do("wait 0.5");
        // 4 units toward the character in 0.5 s, compared to two decimals.
        Assert.Equal(z - 4f, car.transform.position.z, 2);

        CarSwerving swerving = Object.FindObjectsOfType<CarSwerving>().First(c => (bool)Game.Field(c, "isSwerving"));
        // The hit must come within 15 units in front of the character, so the test steps in 0.1 s
        // until the car is that close.
        while (swerving.transform.position.z - Game.Active("Character").transform.position.z > 15f)
            game.Do("wait 0.1");
        int cars = Object.FindObjectsOfType<CarLocomotion>().Length;
        game.Do("hit " + swerving.name);
        Assert.True(swerving.animation.IsPlaying("SwerveLeft") || swerving.animation.IsPlaying("SwerveRight"));
        Assert.False(swerving.gameObject.activeSelf);
        // The car is deactivated and, being inactive, no longer counted.
        Assert.Equal(cars - 1, Object.FindObjectsOfType<CarLocomotion>().Length);
        Assert.Contains("sound: Horn", game.Do("wait 22"));
        game.Do("click PlayAgain", "wait 0.1");
        // A new run must leave no active car from the last one.
        Assert.Empty(Object.FindObjectsOfType<CarLocomotion>());
    }

    [Fact]
    public void PauseResumeRestartPlayAgainAndBackToMain()
    {
        Game game = Game.Running();
        string paused = game.Do("send StaticScripts PauseGame", "show", "where Character");
        Assert.Contains("page: disablePauseButton()", paused);
        Assert.Contains("UI/PausedPopup: Paused", paused);
        // The character line printed while paused must be the same one second later.
        Assert.Contains(paused.Split('\n').First(line => line.StartsWith("Character:")), game.Do("wait 1", "where Character"));
        string resumed = game.Do("click Continue", "wait 0.1", "show");
        Assert.Contains("page: enablePauseButton()", resumed);
        Assert.DoesNotContain("PausedPopup", resumed);
        Assert.Contains("UI/PausedPopup: Paused", game.Do("pause on", "show"));
        string restarted = game.Do("click Restart", "wait 0.1");
        Assert.Contains("page: sCode.trackGame('endlessswing','replay')", restarted);
        // Restart goes straight back to the intro, not to a running state.
        Assert.Equal(GameplayManager.GameState.Intro, GameplayManager.Instance.CurrentState);

        game.Do("wait 5.1");
        game.EndRunOnObstacles();
        string again = game.Do("click PlayAgain", "wait 0.1");
        Assert.Contains("page: hideSocials()", again);
        Assert.Contains("page: sCode.trackPageView('sessiontimerstart.flash')", again);
        Assert.Equal(GameplayManager.GameState.Intro, GameplayManager.Instance.CurrentState);

        // The new run keeps the in-game music; the result music from the earlier game over must
        // not return.
        Assert.DoesNotContain("sound: ResultBGM", game.Do("wait 5.1"));
        Assert.Equal("InGameBGM", Game.One<InGameBGMSoundHelper>().audio.clip.name);
        Assert.Contains("UI/BackToMainPopup: Back to the main page?", game.Do("send StaticScripts BackToMain", "show"));
        Assert.DoesNotContain("BackToMainPopup", game.Do("click NoToContinue", "wait 0.1", "show"));
        string main = game.Do("send StaticScripts BackToMain", "click YesToMain", "wait 0.1");
        Assert.Contains("page: hideTopLogo()", main);
        Assert.Contains("scene: StartScene", main);
        Assert.NotNull(Game.Active("StartButton"));
    }

    [Fact]
    public void RewardsPopupFromThePagePausesTheGameAndItsButtonsCallThePage()
    {
        Game game = Game.Running();
        string shown = game.Do("send StaticScripts ShowSonyRewards", "show");
        Assert.Contains("page: sCode.trackPageView('sonyrewards.html')", shown);
        Assert.Contains("SonyRewards/SonyRewardsPopup/JoinNowSonyRewards/Label: Join now", shown);
        Assert.Contains("UI/PausedPopup: Paused", shown);
        Assert.Contains("page: joinSonyRewards()", game.Do("click JoinNowSonyRewards", "wait 0.1"));
        Assert.Contains("page: loginSonyRewards()", game.Do("click LogInSonyRewards", "wait 0.1"));
        Assert.Contains("page: shareFacebook()", game.Do("click ShareFacebook", "wait 0.1"));
        Assert.Contains("page: shareTwitter()", game.Do("click ShareTwitter", "wait 0.1"));
        Assert.DoesNotContain("SonyRewardsPopup", game.Do("click CloseSonyRewardsPopup", "wait 0.1", "show"));
    }

    [Fact]
    public void PageBridgeRegionTimeDataMuteAndForcePause()
    {
        Game game = Game.Running();
        Assert.Contains("page: setTimeData(0, 1)", game.Do("wait 1", "send StaticScripts GetTimeData"));
        // While muted, three seconds must pass with no sound at all.
        Assert.DoesNotContain("sound:", game.Do("send StaticScripts Mute", "wait 3"));
        Assert.Contains("sound:", game.Do("send StaticScripts Unmute", "wait 3"));

        string frozen = game.Do("send StaticScripts ForcePause", "show", "wait 2", "show");
        string[] timers = frozen.Split('\n').Where(line => line.Contains("TimerLabel")).ToArray();
        // Both shows must print the same timer, so the clock stands still for the 2 s of the force
        // pause.
        Assert.Equal(timers[0], timers[1]);
        Assert.False(Game.Active("Music").GetComponent<AudioSource>().isPlaying);
        Assert.Contains("sound: InGameBGM", game.Do("send StaticScripts ForceUnpause", "wait 0.1"));

        string domestic = game.EndRunOnObstacles();
        // With no region sent, the game over shows the domestic buttons.
        Assert.Contains("UI/GameOverPopup/DomesticButtons/ShowSonyRewards/Label: Rewards", domestic);
        Assert.DoesNotContain("InternationalButtons", domestic);
        Assert.Contains("page: showSonyRewards()", game.Do("click ShowSonyRewards"));

        // The new region is seen at the next run's game over.
        game.Do("send StaticScripts SetRegion international", "wait 0.1", "click PlayAgain", "wait 5.1");
        string international = game.EndRunOnObstacles();
        Assert.Contains("UI/GameOverPopup/InternationalButtons/ShareOnFacebookOrTwitter/Label: Share", international);
        Assert.DoesNotContain("DomesticButtons", international);
        Assert.Contains("page: showChallengeWindow()", game.Do("click ShareOnFacebookOrTwitter"));
    }

    [Fact]
    public void LabelsShowTheBundledTextThenThePagesTextOrTheirKey()
    {
        Game game = new Game("StartScene");
        Assert.Contains("StartScreen/StartButton/Label: Start", game.Do("wait 0.1", "show"));
        // The page's table replaces the bundled text for the key START.
        Assert.Contains("StartScreen/StartButton/Label: Play", game.Do("send StaticScripts SetLocalization {\"START\": \"Play\"}", "show"));
        Assert.Contains("StartScreen/LoadingPopup: LOADING", game.Do("click StartButton", "show"));
    }

    [Fact]
    public void FileLocationsFromThePageAreListedAndLookedUp()
    {
        Game game = new Game("StartScene");
        Assert.Contains("gui: music:http://cdn/music.ogg", game.Do("send StaticScripts SetDirectories {\"music\": \"http://cdn/music.ogg\"}", "show"));
        Assert.Equal("http://cdn/music.ogg", ExternalFileLocationManager.Instance.GetFileLocation("music"));
        // A key the page did not send gives null.
        Assert.Null(ExternalFileLocationManager.Instance.GetFileLocation("art"));
    }

    [Fact]
    public void HoveringAButtonShowsTheHandCursorAndLeavingItTheDefault()
    {
        Game game = new Game("StartScene");
        Assert.Contains("page: document.getElementById(\"unityPlayer\").style.cursor = \"pointer\"", game.Do("hover StartButton on"));
        Assert.Contains("page: document.getElementById(\"unityPlayer\").style.cursor = \"default\"", game.Do("hover StartButton off"));
    }

    [Fact]
    public void TheMouseGivesTapAndSwipeGesturesAfterStartInput()
    {
        Game game = new Game("Examples");
        // Before StartInput the mouse gives no tap.
        Assert.DoesNotContain("Tap", game.Do("wait 0.1", "mouse down 100 100", "wait 0.1", "mouse up 100 100", "wait 0.1"));
        Assert.Contains("gesture: Tap None", game.Do("send TouchInput StartInput", "mouse down 100 100", "wait 0.1"));
        // Three 20 px moves to the right, about 0.034 s apart, must give a right swipe as the
        // first line.
        string swipe = game.Do("mouse move 120 100", "wait 0.034", "mouse move 140 100", "wait 0.034", "mouse move 160 100", "wait 0.034");
        Assert.StartsWith("gesture: Swipe Right", swipe);
        Assert.DoesNotContain("Swipe None", swipe);
        Assert.Contains("gesture: None None", game.Do("mouse up 160 100", "wait 0.1"));

        System.Collections.Generic.List<TouchInput.TouchState> states = new System.Collections.Generic.List<TouchInput.TouchState>();
        TouchInput.Instance.OnChangeState += states.Add;
        game.Do("mouse down 100 100", "wait 0.01", "mouse up 100 100", "mouse down 100 100", "wait 0.1");
        // Down, up and down again within one short wait count only one Lifted.
        Assert.Equal(1, states.Count(state => state == TouchInput.TouchState.Lifted));
        game.Do("mouse up 100 100", "wait 0.1");
        // The final release must end on Lifted, making two in all.
        Assert.Equal(TouchInput.TouchState.Lifted, states.Last());
        Assert.Equal(2, states.Count(state => state == TouchInput.TouchState.Lifted));
    }

    [Fact]
    public void LaneRunnerChangesLanesJumpsDucksFliesAndFalls()
    {
        Game game = new Game("Examples");
        Assert.Contains("LaneRunner: (-2.00, 0.00, 0.00)", game.Do("send LaneRunner MoveLeft", "wait 0.5", "where LaneRunner"));
        // A second MoveLeft keeps x at -2.00, so -2 is taken as the leftmost lane.
        Assert.Contains("LaneRunner: (-2.00, 0.00, 0.00)", game.Do("send LaneRunner MoveLeft", "wait 0.5", "where LaneRunner"));
        game.Do("send LaneRunner Jump", "wait 0.3");
        Assert.True(Game.Active("LaneRunner").transform.position.y > 1f);
        Assert.Contains("LaneRunner: (-2.00, 0.00, 0.00)", game.Do("wait 1", "where LaneRunner"));
        CapsuleCollider body = Game.Active("LaneRunner").GetComponent<CapsuleCollider>();
        game.Do("send LaneRunner Duck", "wait 0.1");
        // Ducking sets the collider height to 0, and after 0.7 s in all it is back at 2.
        Assert.Equal(0f, body.height);
        game.Do("wait 0.6");
        Assert.Equal(2f, body.height);
        Assert.Contains("LaneRunner: (-2.00, 3.00, 0.00)", game.Do("send LaneRunner Fly", "wait 1", "where LaneRunner"));
        Assert.Contains("LaneRunner: (-2.00, -10.00, 0.00)", game.Do("wait 2", "send LaneRunner Fall", "wait 2", "where LaneRunner"));
    }

    [Fact]
    public void SwingControllersShootSwingApexAndFallAndTheThirdPicksItsGroupFromTheInput()
    {
        Game game = new Game("Examples");
        Assert.Contains("Character2: (20.00, -3.00, 0.00)", game.Do("send Character2 StartControl", "send Character3 StartControl", "wait 1.5", "where Character2"));
        Animator second = Game.Active("Character2").GetComponent<Animator>(), third = Game.Active("Character3").GetComponent<Animator>();
        game.Do("press UpArrow", "wait 0.04", "release UpArrow");
        Assert.True(second.GetBool("Shoot"));
        Assert.InRange(second.GetInteger("Anim"), 1, 6);
        // The third controller picks from a group chosen by the key: 1, 2 or 5 for up, 3 or 4 for
        // down, 6 for left.
        Assert.Contains(third.GetInteger("Anim"), new[] { 1, 2, 5 });
        game.Do("wait 3");
        Assert.True(second.GetBool("Apex") && third.GetBool("Apex"));
        Assert.True(second.GetBool("Swing") || second.GetBool("Thrust"));
        game.Do("wait 3", "press DownArrow", "wait 0.04", "release DownArrow");
        Assert.Contains(third.GetInteger("Anim"), new[] { 3, 4 });
        game.Do("wait 6", "press LeftArrow", "wait 0.04", "release LeftArrow");
        Assert.Equal(6, third.GetInteger("Anim"));
    }

    [Fact]
    public void EquipmentIsEquippedAtStartARandomItemOnClickAndSlotsSwap()
    {
        Game game = new Game("Examples");
        string start = game.Do("wait 0.1", "show");
        Assert.Contains("WeaponSlot: Sword", start);
        Assert.Contains("BodySlot: Armour", start);
        // FindObjectsOfType counts active objects only, so no active EquipItems may remain after
        // the start.
        Assert.Empty(Object.FindObjectsOfType<EquipItems>());
        InvEquipment equipment = Game.One<InvEquipment>();
        InvBaseItem.Slot[] slots = { InvBaseItem.Slot.Weapon, InvBaseItem.Slot.Shield, InvBaseItem.Slot.Body, InvBaseItem.Slot.Boots };
        InvGameItem[] before = slots.Select(equipment.GetItem).ToArray();
        game.Do("click EquipRandom");
        // xUnit compares the arrays element by element, so at least one of the four slots must
        // have changed.
        Assert.NotEqual(before, slots.Select(equipment.GetItem).ToArray());
        InvGameItem weapon = equipment.GetItem(InvBaseItem.Slot.Weapon);
        // Clicking the weapon slot takes the item out and leaves the slot's label empty.
        Assert.Contains("WeaponSlot: \n", game.Do("click WeaponSlot", "wait 0.1", "show"));
        game.Do("click ShieldSlot", "click WeaponSlot", "wait 0.1");
        // Same checks the very item object, not just an equal one.
        Assert.Same(weapon, equipment.GetItem(InvBaseItem.Slot.Weapon));
    }

    [Fact]
    public void TheWebFluidSoundHelperPlaysItsClip()
    {
        Assert.Contains("sound: WebFluidPickup", new Game("Examples").Do("send WebFluidSound PlayFluidPickup"));
    }

    [Fact]
    public void DontDestroyOnLoadKeepsItsObjectAcrossALoad()
    {
        Game game = new Game("Loader");
        game.Do("wait 0.1");
        Assert.NotNull(Game.Active("Persistent"));
        // The object marked to be kept survives the load, while the Loader object does not.
        Assert.Null(Game.Active("Loader"));
    }
}
