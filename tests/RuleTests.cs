/*
 * Checks the game's rules with xUnit in two styles. Plain classes are driven directly and their
 * state is checked: character stats, the streak trigger, the weighted randomizer, the state
 * machine, the modifier manager and pattern lists. Scene behaviour runs through the Game harness,
 * which takes text commands such as "wait", "click", "send", "hit" and "show" and returns their
 * output as text. Those tests assert on substrings of that text, on active objects, or on private
 * fields read through Game.Field.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the game rests on.</summary>
public class RuleTests
{
    [Fact]
    public void CharacterDataKeepsHealthAndFluidWithinTheirLimits()
    {
        // Health and fluid are clamped. A negative deduction still lowers health by its size (3 to
        // 2), and overdrawing stops at 0. Healing 9 stops at the maximum of 3. A negative fluid
        // increase leaves fluid at its full 10, and twelve DeductFluid calls drain it to exactly
        // 0, not below.
        CharacterData data = new CharacterData(3, 10f, 1f);
        data.DeductHealth(-1);
        Assert.Equal(2, data.CurrentHealth);
        data.DeductHealth(5);
        Assert.Equal(0, data.CurrentHealth);
        data.IncreaseHealth(9);
        Assert.Equal(3, data.CurrentHealth);
        data.IncreaseFluid(-1f);
        Assert.Equal(10f, data.CurrentWebFluid);
        for (int i = 0; i < 12; i++)
            data.DeductFluid();
        Assert.Equal(0f, data.CurrentWebFluid);
    }

    [Fact]
    public void AStreakFiresOnceWhenItEndsAndOnlyWhenItReachedTheThreshold()
    {
        Host.Reset();
        // wait runs twelve host steps, each followed by Tick, and the assertions rely on that
        // being long enough for a streak to lapse.
        int fired = 0;
        CollectionThresholdTrigger trigger = new CollectionThresholdTrigger(0.35f, 3) { actionTrigger = () => fired++ };
        System.Action wait = () => { for (int i = 0; i < 12; i++) { Host.Step(); trigger.Tick(); } };
        trigger.Collect();
        trigger.Collect();
        // Two collections are below the threshold of 3, so the lapse fires nothing.
        wait();
        Assert.Equal(0, fired);
        trigger.Collect();
        wait();
        // The single collection before the last wait does not carry over, so these two only make a
        // streak of 2 and still fire nothing.
        trigger.Collect();
        trigger.Collect();
        wait();
        Assert.Equal(0, fired);
        for (int i = 0; i < 4; i++)
            trigger.Collect();
        // Four collections pass the threshold, but nothing fires until the streak ends.
        Assert.Equal(0, fired);
        wait();
        // A second lapse with no new collections must not fire again, so the count stays at 1.
        wait();
        Assert.Equal(1, fired);
    }

    [Fact]
    public void TheWeightedRandomizerFavoursHeavyItemsAndStopsWhenAllWeightsAreZero()
    {
        // A fixed seed makes the 1000 draws repeatable. With weights 10, 10, 50 and 5 out of 75,
        // "heavy" should take about 667 picks and "lightest" about 67, which keeps both orderings
        // stable.
        UnityEngine.Random.seed = 3;
        WeightedRandomizer<string> randomizer = new WeightedRandomizer<string>();
        string[] names = { "light", "light2", "heavy", "lightest" };
        int[] weights = { 10, 10, 50, 5 };
        for (int i = 0; i < names.Length; i++)
            randomizer.AddItem(names[i], weights[i]);
        Dictionary<string, int> picks = names.ToDictionary(n => n, n => 0);
        for (int i = 0; i < 1000; i++)
            picks[randomizer.GetNextItem()]++;
        Assert.Equal("heavy", picks.OrderByDescending(p => p.Value).First().Key);
        Assert.Equal("lightest", picks.OrderBy(p => p.Value).First().Key);
        WeightedRandomizer<string> empty = new WeightedRandomizer<string>();
        empty.AddItem("a", 0);
        empty.AddItem("b", 0);
        // Even when every weight is 0, a draw must still return one of the added items.
        Assert.Contains(empty.GetNextItem(), new[] { "a", "b" });
        WeightedRandomizer<string> oneZero = new WeightedRandomizer<string>();
        oneZero.AddItem("one", 1);
        oneZero.AddItem("zero", 0);
        // A zero-weight item is never drawn while another item has weight.
        for (int i = 0; i < 4; i++)
            Assert.Equal("one", oneZero.GetNextItem());
    }

    /// <summary>
    /// Logs every callback into one shared list, prefixed with the recorder's name, so the order
    /// across several states can be compared as one sequence.
    /// </summary>
    class Recorder : ISimpleStateFunctions<int>
    {
        public readonly List<string> calls;
        readonly string name;
        public Recorder(string name, List<string> calls) { this.name = name; this.calls = calls; }
        public void Start(int oldState, int newState) { calls.Add(name + ".Start " + oldState + ">" + newState); }
        public void Update(int state) { calls.Add(name + ".Update"); }
        public void End(int oldState, int newState) { calls.Add(name + ".End " + oldState + ">" + newState); }
    }

    [Fact]
    public void TheStateMachineEndsTheOldStateStartsTheNewAndIgnoresTheCurrentOneOnceStarted()
    {
        List<string> calls = new List<string>();
        SimpleStateMachine<int> machine = new SimpleStateMachine<int>();
        machine.AddStateFunction(0, new Recorder("zero", calls));
        machine.AddStateFunction(1, new Recorder("one", calls));
        machine.AddStateFunction(1, new Recorder("ignored", calls));
        // Updating before Start must record nothing.
        machine.UpdateStateMachine();
        // Start(0) alone produces "zero.End 0>0" then "zero.Start 0>0". The following
        // ChangeState(0) adds nothing, because the machine is already in that state.
        machine.Start(0);
        machine.ChangeState(0);
        machine.UpdateStateMachine();
        machine.ChangeState(1);
        machine.UpdateStateMachine();
        // State 2 has no registered functions. The change still ends state 1 and sets CurrentState
        // to 2, and the next update logs nothing.
        machine.ChangeState(2);
        machine.UpdateStateMachine();
        // The "ignored" recorder never appears, so a second registration for state 1 does not
        // replace the first.
        Assert.Equal(new[] { "zero.End 0>0", "zero.Start 0>0", "zero.Update", "zero.End 0>1", "one.Start 0>1", "one.Update", "one.End 1>2" }, calls);
        Assert.Equal(2, machine.CurrentState);
    }

    /// <summary>
    /// Counts its own callbacks and appends itself to a shared list on End, so the end order of
    /// several modifiers can be checked.
    /// </summary>
    class Counter : IPropertyModifier
    {
        public int starts, updates, ends;
        public List<Counter> endOrder;
        public void Start() { starts++; }
        public void Update() { updates++; }
        public void End() { ends++; endOrder.Add(this); }
    }

    [Fact]
    public void ModifiersStartOnceRunWhileActiveAndClearEndsThemInOrder()
    {
        List<Counter> endOrder = new List<Counter>();
        Counter a = new Counter { endOrder = endOrder }, b = new Counter { endOrder = endOrder };
        PropertyModifierManager manager = new PropertyModifierManager();
        manager.AddPropertyModifier("a", a);
        manager.AddPropertyModifier("b", b);
        // Registering a name that is already taken throws instead of overwriting.
        Assert.Throws<System.ArgumentException>(() => manager.AddPropertyModifier("a", b));
        manager.StartPropertyModifier("b");
        manager.StartPropertyModifier("a");
        // Starting an active modifier again, or starting an unknown name, must not add a start or
        // throw.
        manager.StartPropertyModifier("a");
        manager.StartPropertyModifier("unknown");
        manager.UpdatePropertyModifier();
        Assert.Equal(1, a.starts);
        Assert.Equal(1, a.updates);
        Assert.True(manager.HasPropertyModifier("a"));
        manager.ClearPropertyModifiers();
        // Clear ends the modifiers in the order they were started, b before a.
        Assert.Equal(new[] { b, a }, endOrder);
        Assert.False(manager.HasPropertyModifier("a"));
        // After Clear the name is gone, so ending it again must not call End a second time.
        manager.EndPropertyModifier("a");
        Assert.Equal(1, a.ends);
    }

    [Fact]
    public void PatternsAreListedUnderEveryPositionAndDifficultyOfTheirMasks()
    {
        PatternSpawnerManager patterns = new PatternSpawnerManager();
        patterns.AddPattern("p", PickupProperty.PositionEnum.Top | PickupProperty.PositionEnum.Left, PickupProperty.DifficultyEnum.Easy | PickupProperty.DifficultyEnum.Hard);
        // Adding the same name again for a position and difficulty it already covers still leaves
        // "p" as the answer.
        patterns.AddPattern("p", PickupProperty.PositionEnum.Top, PickupProperty.DifficultyEnum.Easy);
        Assert.Equal("p", patterns.GetNextPattern(PickupProperty.PositionEnum.Left, PickupProperty.DifficultyEnum.Hard));
        Assert.Equal("p", patterns.GetNextPattern(PickupProperty.PositionEnum.Top, PickupProperty.DifficultyEnum.Easy));
        // Normal and Middle are outside the masks given, so there is nothing to return.
        Assert.Null(patterns.GetNextPattern(PickupProperty.PositionEnum.Top, PickupProperty.DifficultyEnum.Normal));
        Assert.Null(patterns.GetNextPattern(PickupProperty.PositionEnum.Middle, PickupProperty.DifficultyEnum.Easy));
    }

    /// <summary>
    /// Builds a one-segment path on a new object at the given position. Distances are computed
    /// before the path is returned, so callers can query by distance straight away.
    /// </summary>
    static LinePath Path(Vector3 from, Vector3 to, Vector3 position)
    {
        GameObject go = new GameObject("Path");
        go.transform.position = position;
        LinePath path = go.AddComponent<LinePath>();
        path.lineSegments = new[] { new LineSegment { fromPoint = from, toPoint = to } };
        path.UpdateLineDistances();
        return path;
    }

    [Fact]
    public void APathMeasuresItsSegmentsPassesItsControlPointAndLooksAlongItself()
    {
        Host.Reset();
        LinePath straight = Path(Vector3.zero, new Vector3(10f, 0f, 0f), Vector3.zero);
        // A straight segment from the origin to x = 10 measures 10 units.
        Assert.Equal(10f, straight.totalDistance, 3);
        // A yaw of 90 degrees means the orientation looks along +x, the segment's direction.
        Assert.Equal(90f, straight.GetOrientationInLine(5f).eulerAngles.y, 2);
        // Vectors are compared as strings, which avoids exact float equality.
        Assert.Equal(new Vector3(7f, 0f, 0f).ToString(), straight.GetPositionInLine(7f).ToString());
        // Asking for 12 on a 10-unit path yields the end point shifted by the object's position
        // (0, 0, 5), giving (10, 0, 5).
        Assert.Equal(new Vector3(10f, 0f, 5f).ToString(), Path(Vector3.zero, new Vector3(10f, 0f, 0f), new Vector3(0f, 0f, 5f)).GetPositionInLine(12f).ToString());
        LinePath curve = Path(Vector3.zero, new Vector3(10f, 0f, 0f), Vector3.zero);
        curve.lineSegments[0].type = LineSegment.SegmentType.Curve;
        curve.lineSegments[0].controllPoint = new Vector3(5f, 0f, 4f);
        // At the halfway point the curve lies on its control point (5, 0, 4). An ordinary
        // quadratic Bézier with these points would give (5, 0, 2) instead.
        Assert.Equal(new Vector3(5f, 0f, 4f).ToString(), curve.GetNormalizedPoint(0.5f).ToString());
    }

    [Fact]
    public void RemovingAPassedPathKeepsTheAgentWhereItIs()
    {
        Host.Reset();
        LinePathAgent agent = new GameObject("Agent").AddComponent<LinePathAgent>();
        // Two 5-unit paths along z, with the second starting at z = 5, so distance 7 falls 2 units
        // into the second.
        LinePath first = Path(Vector3.zero, new Vector3(0f, 0f, 5f), Vector3.zero), second = Path(Vector3.zero, new Vector3(0f, 0f, 5f), new Vector3(0f, 0f, 5f));
        agent.AddLinePath(first);
        agent.AddLinePath(second);
        agent.MoveToDistance(7f);
        Assert.Equal(1, agent.Index);
        agent.RemoveLinePath(first);
        // Removing the passed first path shifts the index from 1 to 0 without moving the agent off
        // z = 7.
        Assert.Equal(0, agent.Index);
        Assert.Equal(7f, agent.transform.position.z, 3);
        agent.MoveToDistance(4f);
        // Removing the last remaining path and then updating must not throw, and the index stays
        // at 0.
        agent.RemoveLinePath(second);
        agent.UpdatePosition();
        Assert.Equal(0, agent.Index);
    }

    [Fact]
    public void AButtonManagerTakesOneClickAFrameAndAnUnknownNameUsesItUp()
    {
        Game game = new Game("StartScene");
        game.Do("wait 0.1", "send StaticScripts ShowSonyRewards");
        // Only the first click in one frame registers, so the join event appears and the login
        // event does not.
        string clicks = game.Do("click JoinNowSonyRewards", "click LogInSonyRewards");
        Assert.Contains("joinSonyRewards", clicks);
        Assert.DoesNotContain("loginSonyRewards", clicks);
        Assert.Contains("loginSonyRewards", game.Do("wait 0.04", "click LogInSonyRewards"));
        game.Do("wait 0.04");
        // Reporting an object whose name matches no button uses up that frame's click, so the
        // share click that follows is ignored.
        Game.One<SonyRewardsButtonManager>().CallButtonClicked(new GameObject("NotAButton"));
        Assert.DoesNotContain("shareTwitter", game.Do("click ShareTwitter"));
    }

    [Fact]
    public void PanelsHideOnlyAfterTheirHideClipAndStayWhenShownAgainDuringIt()
    {
        Game game = Game.Running();
        Game.One<TimerUIHelper>().Hide();
        Game.One<HealthWebUIHelper>().Hide();
        game.Do("wait 0.2");
        // Showing again while the hide clip is still running keeps the panels active after it
        // would have finished.
        Game.One<TimerUIHelper>().Show();
        Game.One<HealthWebUIHelper>().Show();
        game.Do("wait 0.5");
        Assert.NotNull(Game.Active("Timer"));
        Assert.NotNull(Game.Active("HealthWeb"));
        game.EndRunOnObstacles();
        // The game-over popup is still active 0.4 s after Play Again and gone 0.2 s later, so it
        // hides only once its clip completes.
        game.Do("click PlayAgain", "wait 0.4");
        Assert.NotNull(Game.Active("GameOverPopup"));
        game.Do("wait 0.2");
        Assert.Null(Game.Active("GameOverPopup"));
        // With the game paused, Play Again must not emit "hideSocials".
        Assert.DoesNotContain("hideSocials", game.Do("send StaticScripts PauseGame", "click PlayAgain"));
    }

    [Fact]
    public void ASegmentInstanceGetsItsOwnPathAndItsReferencesPointIntoIt()
    {
        Game.Running();
        GameObject prefab = ((GameObject[])Game.Field(ObjectInstanceManager.Instance, "levelObjectInstance"))[1];
        GameObject instance = ObjectInstanceManager.Instance.GetObject("LEVEL_SEGMENT", "CitySegment");
        LevelSegment segment = instance.GetComponent<LevelSegment>();
        Assert.Same(instance.GetComponent<LinePath>(), segment.linePath);
        // The instance's segment array, and its first segment, are distinct objects from the
        // prefab's, so changing an instance path cannot alter the prefab.
        Assert.NotSame(prefab.GetComponent<LinePath>().lineSegments, segment.linePath.lineSegments);
        Assert.NotSame(prefab.GetComponent<LinePath>().lineSegments[0], segment.linePath.lineSegments[0]);
        // The segment's distance is already computed, 50 units, when the instance comes out of the
        // pool.
        Assert.Equal(50f, segment.linePath.lineSegments[0].distance, 3);
    }

    [Fact]
    public void PoolsReuseStoredInstancesStoreThemOnceAndKnowOnlyTheirNames()
    {
        Game.Running();
        ObjectInstanceManager pools = ObjectInstanceManager.Instance;
        GameObject pickup = pools.GetObject("POWER_UPS", "WebFluid");
        // The pooled object carries the plain key name as its name.
        Assert.Equal("WebFluid", pickup.name);
        pools.StoreObject("POWER_UPS", pickup);
        // Storing the same object twice lists it once. The first Get returns it, reactivated, and
        // the second Get must create a different object.
        pools.StoreObject("POWER_UPS", pickup);
        Assert.False(pickup.activeSelf);
        Assert.Same(pickup, pools.GetObject("POWER_UPS", "WebFluid"));
        Assert.True(pickup.activeSelf);
        Assert.NotSame(pickup, pools.GetObject("POWER_UPS", "WebFluid"));
        Assert.Null(pools.GetObject("POWER_UPS", "Nothing"));
        Assert.Null(pools.GetObject("NO_TYPE", "WebFluid"));
        // An unknown name, an unknown type or a null name yields null rather than an exception.
        Assert.Null(pools.GetObject("PATTERNS", null));
    }

    [Fact]
    public void TheLevelIsBuiltEndToEndReusesStoredSegmentsAndAnUnknownStartSegmentIsAnError()
    {
        Game.Running();
        LevelManager<int> level = (LevelManager<int>)Game.Field(GameplayManager.Instance, "levelManager");
        List<AbstractSegment<int>> segments = (List<AbstractSegment<int>>)Game.Field(level, "levelSegments");
        Assert.Equal(new[] { "ClearSegment", "ClearSegment", "CitySegment", "CitySegment" }, segments.Select(s => s.name));
        for (int i = 1; i < segments.Count; i++)
            Assert.Equal(segments[i - 1].GetTransformedEndOffset().ToString(), segments[i].GetTransformedStartOffset().ToString());
        LineRunner runner = Game.One<LineRunner>();
        // The agent holds four paths, one per built segment.
        Assert.Equal(4, ((System.Collections.ICollection)Game.Field(Game.One<LinePathAgent>(), "pathList")).Count);
        AbstractSegment<int> last = level.LastSegment;
        level.RemoveSegment(last, runner);
        Assert.False(last.gameObject.activeSelf);
        level.AddNextSegment(runner);
        // The next segment added is the one just stored, reused and active again.
        Assert.Same(last, level.LastSegment);
        Assert.True(last.gameObject.activeSelf);
        // A segment name with no pool entry makes CreateLevel throw.
        Assert.Throws<System.Exception>(() => level.CreateLevel(0, 0, "CitySegment", 0, "CitySegment", "Missing", runner));
    }

    [Fact]
    public void PauseWorksOnlyWhileRunningAndResumeOnlyWhilePaused()
    {
        Game game = new Game("StartScene");
        game.Do("click StartButton", "wait 2.2", "wait 1");
        // During the intro, a pause request sends nothing to the page and leaves the state at
        // Intro.
        Assert.DoesNotContain("disablePauseButton", game.Do("send StaticScripts PauseGame", "pause on"));
        Assert.Equal(GameplayManager.GameState.Intro, GameplayManager.Instance.CurrentState);
        game.Do("wait 4.2");
        // Once the game has reached GameStart unpaused, ResumeGame leaves the state alone and
        // sends nothing.
        GameplayManager.Instance.ResumeGame();
        Assert.Equal(GameplayManager.GameState.GameStart, GameplayManager.Instance.CurrentState);
        Assert.DoesNotContain("enablePauseButton", game.Do("wait 0.1"));
    }

    [Fact]
    public void APageMessageBeforeTheManagerHasStartedDoesNothing()
    {
        Game game = new Game("StartScene");
        // The message arrives before LocalizationManager.Instance exists, so it is dropped and the
        // button keeps its default label.
        game.Do("send StaticScripts SetLocalization {\"START\": \"Early\"}");
        Assert.Null(LocalizationManager.Instance);
        Assert.Contains("StartScreen/StartButton/Label: Start", game.Do("wait 0.1", "show"));
    }

    [Fact]
    public void TheTimerShowsWholeSecondsWithHoursFoldedIntoMinutes()
    {
        Game game = Game.Running();
        // 3725.9 s drops its fraction to 3725, which is 62 minutes (3600 + 120 seconds) and 5
        // seconds. The hour is folded into the minutes.
        Game.One<TimerUIHelper>().SetTime(3725.9f);
        Assert.Contains("UI/Timer/TimerLabel: 62:05", game.Do("show"));
    }

    [Fact]
    public void AScriptErrorIsReportedAndTheFramesGoOn()
    {
        Game game = new Game("GameScene");
        // Loading the game scene directly reports a NullReferenceException within 0.6 s. Frames
        // continue afterwards, and the timer label is still shown.
        Assert.Contains("NullReferenceException", game.Do("wait 0.6"));
        Assert.Contains("UI/Timer/TimerLabel", game.Do("wait 5", "show"));
    }

    /// <summary>
    /// Counts active objects whose name matches exactly.
    /// </summary>
    static int ActiveCount(string name) { return Host.ActiveObjects().Count(go => go.name == name); }

    [Fact]
    public void DifficultyStepsAt60And120SecondsAndEachStepServesTheWallOnce()
    {
        Game game = Game.Running();
        // A fluid pickup every second keeps the run alive long enough to cross the 60-second step
        // to Normal.
        for (int second = 0; second < 61; second++)
            game.Do("wait 1", "hit WebFluid");
        Assert.Equal(PickupProperty.DifficultyEnum.Normal, GameplayManager.Instance.CurrentDifficulty);
        Assert.Equal(0, ActiveCount("WallPattern"));
        for (int second = 0; second < 8; second++)
            game.Do("wait 1", "hit WebFluid");
        // Within eight more seconds exactly one wall pattern appears, and the change flag is
        // cleared so the wall is not served again.
        Assert.Equal(1, ActiveCount("WallPattern"));
        Assert.False(GameplayManager.Instance.ChangedDifficulty);
        for (int second = 0; second < 52; second++)
            game.Do("wait 1", "hit WebFluid");
        // At 121 seconds in total the difficulty has moved on to Hard.
        Assert.Equal(PickupProperty.DifficultyEnum.Hard, GameplayManager.Instance.CurrentDifficulty);
    }

    [Fact]
    public void TheLowFluidWarningStopsOnlyOnceFluidClimbsAboveTheThreshold()
    {
        Game game = Game.Running();
        game.Do("wait 20.5");
        // After 20.5 s fluid is low. One pickup does not lift it above the threshold, so the
        // warning keeps sounding.
        Assert.Contains("sound: Warning", game.Do("hit WebFluid", "wait 1.5"));
        // Three more pickups lift fluid above the threshold and the warning stops. Six seconds of
        // draining bring it back.
        Assert.DoesNotContain("sound: Warning", game.Do("hit WebFluid", "hit WebFluid", "hit WebFluid", "wait 1.5"));
        Assert.Contains("sound: Warning", game.Do("wait 6"));
        // Pausing and restarting stops the warning.
        Assert.DoesNotContain("sound: Warning", game.Do("send StaticScripts PauseGame", "click Restart", "wait 3"));
    }

    [Fact]
    public void ThePlayerReadsCommandLinesAndReportsWhatItCannotDo()
    {
        System.IO.StringWriter output = new System.IO.StringWriter();
        // Player.Run reads one command per line and writes results and errors to the writer. The
        // first two output lines are the Loader scene and then StartScene.
        Player.Run("Loader", new System.IO.StringReader("wait 0.1\nwhere Persistent\njump\nclick Nobody\npress Space\n"), output);
        Assert.Equal(new[] { "scene: Loader", "scene: StartScene" }, output.ToString().Split('\n').Take(2).Select(line => line.TrimEnd()));
        // "where" prints the object's position with two decimals.
        Assert.Contains("Persistent: (0.00, 0.00, 0.00)", output.ToString());
        Assert.Contains("error: unknown command: jump", output.ToString());
        // Clicking a name with no active object is reported as an error instead of being ignored.
        Assert.Contains("error: no active object Nobody", output.ToString());
        // An unknown command is reported with its whole line, arguments included.
        Assert.Contains("error: unknown command: press Space", output.ToString());
    }
}
