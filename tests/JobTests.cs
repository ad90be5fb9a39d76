/*
 * Each test opens a Session, disposed at its end, runs event lines through it and checks either
 * the printed screen or the files it leaves, such as the save file's rows and splits blocks. Times
 * in the expectations follow StringHelper at 30 frames a second: 201 frames are 6 s and 21 frames,
 * and 21 * 100 / 30 = 70 hundredths gives 0:06.70. State that carries from one Run call to the
 * next is checked through those files.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>
/// One test a job of shared/JOBS.md, each through PModHandlers as the example drives it.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Flattens its arguments into one list of lines: a part that is an IEnumerable&lt;string&gt;
    /// is spliced in, and any other part is cast to string. A string is only
    /// IEnumerable&lt;char&gt;, so it takes the cast branch.
    /// </summary>
    static string[] Lines(params object[] parts) =>
        parts.SelectMany(part => part is IEnumerable<string> lines ? lines : new[] { (string)part }).ToArray();

    [Fact]
    public void SaveFile_IsSeededFromTheMainSave_LoadedAndWrittenBackUnchanged()
    {
        using var s = new Session();
        s.Run("overworld");
        string text = s.Read(Session.SAVE);
        Assert.Contains("===\nPBS\n===\n", text);
        Assert.Contains("======\nSPLITS\n======\n", text);
        Assert.EndsWith("==========\nPB_HISTORY\n==========\n\n\n", text);
        Assert.Equal(21, text.Split('\n').Count(line => line.StartsWith("GAMEINFO_MIS_") || line.StartsWith("Stage_ID")));

        // With no save present, the save is seeded from practice-mod-save.txt. The history body
        // "kept", a blank line, "history" must come back whole, since PBHistoryManager trims only
        // the newlines around its body and keeps the blank line inside.
        File.Delete(Path.Combine(s.dir, Session.SAVE));
        string seeded = text.TrimEnd('\n') + "\n\nkept\n\nhistory\n";
        s.Write("practice-mod-save.txt", seeded);
        s.Run("overworld");
        Assert.Equal(seeded, s.Read(Session.SAVE));
    }

    [Fact]
    public void OlderSave_WithoutSplitsAndHistory_LoadsWithDefaults()
    {
        using var s = new Session();
        s.Run(Lines("overworld", Session.Stage1(100, 100)));
        string text = s.Read(Session.SAVE);
        // Cutting the text before SPLITS removes the SPLITS and PB_HISTORY sections; both must
        // come back with empty bodies.
        s.Write(Session.SAVE, text.Substring(0, text.IndexOf("======\nSPLITS")));
        s.Run("overworld");
        // A row holds the PB, its frames, the attempts, the completions and the frames played.
        Assert.Equal("0:06.70\t201\t1\t1\t201", s.Row("GAMEINFO_MIS_01"));
        Assert.Contains("======\nSPLITS\n======\n\n\n\n==========\nPB_HISTORY", s.Read(Session.SAVE));
    }

    [Fact]
    public void CorruptedSave_IsBackedUpAndANewSaveBegins()
    {
        using var s = new Session();
        s.Write(Session.SAVE, "not a save\n");
        Assert.Contains("title: Sum of ILs = ?:??", s.Run("overworld", "show"));
        Assert.Equal("not a save\n", s.Read("CORRUPTED-SAVE.txt"));
        Assert.Equal("?:??\t?:??\t0\t0\t0", s.Row("GAMEINFO_MIS_01"));
        s.Write(Session.SAVE, "again not a save\n");
        Assert.Contains("title: Sum of ILs = ?:??", s.Run("overworld", "show"));
        Assert.Equal("again not a save\n", s.Read("CORRUPTED-SAVE.txt"));
    }

    [Fact]
    public void OldStats_AreImportedAndRenamed_ThePBStringWinningOverTheFrames()
    {
        using var s = new Session();
        s.Write("il-stats.txt", "id\tname\tpb\tframes\tx\ty\nGAMEINFO_MIS_02\tStage 2\t0:10.00\t299\tx\ty\n");
        s.Run("overworld");
        // The PB string wins: ConvertStringToFrames("0:10.00") = 10 * 30 + (0 * 30 + 50) / 100 =
        // 300, in place of the file's 299.
        Assert.Equal("0:10.00\t300\t0\t0\t0", s.Row("GAMEINFO_MIS_02"));
        Assert.False(s.Exists("il-stats.txt"));
        Assert.True(s.Exists("il-stats-YOU-CAN-DELETE-THIS.txt"));
    }

    [Fact]
    public void Runs_SetThePBOnlyWhenStrictlyFaster_AndCountAttemptsAndPlaytime()
    {
        using var s = new Session();
        s.Run(Lines("overworld", Session.Stage1(100, 100)));
        Assert.Equal("0:06.70\t201\t1\t1\t201", s.Row("GAMEINFO_MIS_01"));
        s.Run(Lines("overworld", Session.Stage1(100, 100), "play GAMEINFO_MIS_01", "roll 10 80", "overworld"));
        // A tie at 201 frames keeps the PB. The early exit after ten rolled frames adds an attempt
        // and its frames: 201 + 201 + 10 = 412.
        Assert.Equal("0:06.70\t201\t3\t2\t412", s.Row("GAMEINFO_MIS_01"));
        s.Run(Lines("overworld", Session.Stage1(50, 100)));
        // 151 frames beat 201. They are 5 s and 1 frame, and 1 * 100 / 30 = 3 hundredths gives
        // 0:05.03; play time grows to 412 + 151 = 563.
        Assert.Equal("0:05.03\t151\t4\t3\t563", s.Row("GAMEINFO_MIS_01"));
    }

    [Fact]
    public void SumOfILs_ShowsOnceEveryStageHasAPB_WithTheOldSumGreyed()
    {
        using var s = new Session();
        s.Run("overworld");
        // Gives every ANY row except stage 1's a PB of 0:10.50 (315 frames), so that stage 1's run
        // completes the set. The sum is then shown in green, with the old, unknown sum in grey.
        string[] rows = s.Read(Session.SAVE).Split('\n').Select(line =>
            line.Contains("\tANY\t") && !line.StartsWith("GAMEINFO_MIS_01") ? line.Replace("?:??\t?:??", "0:10.50\t315") : line).ToArray();
        s.Write(Session.SAVE, string.Join("\n", rows));
        string shown = s.Run(Lines("overworld", "show", Session.Stage1(100, 100), "show"));
        Assert.Contains("title: Sum of ILs = ?:??\n", shown);
        Assert.Contains("title: Sum of ILs = <color=#40e040>1:36</color> <color=grey>(?:??)</color>\n", shown);
    }

    [Fact]
    public void PlanetDetails_ShowTheStageStats_UntilThePlanetIsLeft()
    {
        using var s = new Session();
        string shown = s.Run(Lines("overworld", Session.Stage1(100, 100), "planet GAMEINFO_MIS_01", "show", "leave", "category", "show"));
        string detail = "detail: PB = 0:06.70 / 1 completions / 1 attempts / 0:06 time played\n";
        // Splitting on the detail line gives one more piece than there are occurrences, so two
        // occurrences are expected. 201 frames without hundredths read 0:06.
        Assert.Equal(2, shown.Split(detail).Length - 1);
    }

    [Fact]
    public void CategoryChange_CyclesAndTheDetailsAndTableFollow()
    {
        using var s = new Session();
        // The first category event moves to NO_BOOST before the run, so the PB is recorded under
        // no boost. The next change goes to ANY, which has no PB, and the third goes back to
        // NO_BOOST.
        string shown = s.Run(Lines("overworld", "category", Session.Stage1(100, 100), "planet GAMEINFO_MIS_01", "show",
            "category", "show", "category", "show"));
        // Every show begins with the title line, so splitting on it and skipping the text before
        // the first gives one piece per show.
        string[] shows = shown.Split("title: ").Skip(1).ToArray();
        Assert.Contains("PB = 0:06.70", shows[0]);
        Assert.Contains("table: Stage 1 - Any% (no boost)\n", shows[0]);
        Assert.Contains("PB = ?:??", shows[1]);
        Assert.Contains("table: Stage 1 - Any%\n  No splits saved yet.\n", shows[1]);
        Assert.Contains("PB = 0:06.70", shows[2]);
    }

    [Fact]
    public void NoBoost_IsDisqualifiedByBoosting_UnlessTheRunHasCompleted()
    {
        using var s = new Session();
        s.Run(Lines("overworld", "category", Session.Stage1(100, 100, "boost")));
        Assert.Equal("?:??\t?:??\t1\t0\t202", s.Row("GAMEINFO_MIS_01", "NO_BOOST"));
        Assert.DoesNotContain("NO_BOOST\n", s.Read(Session.SAVE));

        // Boosting only after the goal event leaves the no-boost run valid, so it is recorded as a
        // completion. The next category change goes to ANY, whose row gets its own 201-frame run.
        s.Run(Lines("overworld", "category", Session.Stage1(100, 100).Take(5), "roll 5 100 boost", "goal", "overworld",
            "category", Session.Stage1(100, 100, "boost")));
        Assert.Equal("0:06.70\t201\t2\t1\t403", s.Row("GAMEINFO_MIS_01", "NO_BOOST"));
        Assert.Equal("0:06.70\t201\t1\t1\t201", s.Row("GAMEINFO_MIS_01", "ANY"));
    }

    [Fact]
    public void LiveDelta_ShowsUnderTheTimerAfterASplit_For120Frames()
    {
        using var s = new Session();
        string shown = s.Run(Lines("overworld", Session.Stage1(300, 300),
            "play GAMEINFO_MIS_01", "roll 200 50", "roll 1 80", "show", "roll 120 50", "show", "roll 1 50", "show"));
        string[] shows = shown.Split("title: ").Skip(1).ToArray();
        // -3.33 means 100 frames ahead: 3 s and 10 frames, and 10 * 100 / 30 = 33 hundredths. It
        // is green because the sign is negative, and it still shows 120 frames on but not one
        // frame later.
        Assert.Contains("delta: <color=#40e040>-3.33</color>\n", shows[0]);
        Assert.Contains("delta: <color=#40e040>-3.33</color>\n", shows[1]);
        Assert.DoesNotContain("delta:", shows[2]);
    }

    [Fact]
    public void SavedSplits_AreReplacedOnlyByAStrictlyFasterRun_AndReadBackAfterARestart()
    {
        using var s = new Session();
        s.Run(Lines("overworld", Session.Stage1(300, 300)));
        // A splits block holds the stage and category, the split ids, then the in-game and control
        // frames of each split. SizeSplit names 75 cm "75cm" and 100 cm "1m".
        string saved = "GAMEINFO_MIS_01\tANY\n75cm\t1m\n300\t601\n300\t601\n";
        Assert.Contains(saved, s.Read(Session.SAVE));
        s.Run(Lines("overworld", Session.Stage1(200, 400), Session.Stage1(400, 300)));
        Assert.Contains(saved, s.Read(Session.SAVE));
        // The block is replaced only when the run's final split is faster: 600 frames beat 601,
        // even though the first split comes later, at 400.
        s.Run(Lines("overworld", Session.Stage1(400, 199)));
        string faster = "GAMEINFO_MIS_01\tANY\n75cm\t1m\n400\t600\n400\t600\n";
        Assert.Contains(faster, s.Read(Session.SAVE));

        string shown = s.Run("overworld", "planet GAMEINFO_MIS_01", "show");
        // Saved times with no current run show in grey with no delta. 0:13.33 is 400 frames: 13 s
        // and 10 frames, which give 33 hundredths.
        Assert.Contains("  75cm | <color=grey>-</color> | <color=grey>0:13.33 (0:13.33)</color>\n", shown);
        Assert.Contains(faster, s.Read(Session.SAVE));
    }

    [Fact]
    public void SavedSplits_ThatNoLongerFitTheStage_AreDropped()
    {
        using var s = new Session();
        s.Run(Lines("overworld", Session.Stage1(300, 300)));
        // Renaming a split id makes the block differ from the stage's split conditions, so
        // ILSplitTimes.FromLines gives null and the block is not written back.
        s.Write(Session.SAVE, s.Read(Session.SAVE).Replace("75cm\t1m", "75cm\t2m"));
        s.Run("overworld");
        Assert.DoesNotContain("GAMEINFO_MIS_01\tANY\n", s.Read(Session.SAVE));
    }

    [Fact]
    public void SplitsTable_ShowsDeltasUnreachedAndDQSplits_AndItsMessages()
    {
        using var s = new Session();
        string shown = s.Run(Lines("overworld", Session.Stage1(300, 300), Session.Stage1(200, 300), "show",
            "play GAMEINFO_MIS_01", "roll 10 80", "overworld", "show",
            "category", Session.Stage1(300, 300), Session.Stage1(200, 300, "boost"), "show",
            "planet GAMEINFO_MIS_02", "show", "planet GAMEINFO_MIS_11", "show", "leave", "show"));
        string[] shows = shown.Split("title: ").Skip(1).ToArray();
        // Split times are cut, not rounded: 200 frames are 6 s and 20 frames, and 20 * 100 / 30 =
        // 66 hundredths; 501 frames read 0:16.70.
        Assert.Contains("table: Stage 1 - Any%\n"
            + "  75cm | <color=#40e040>-3.33</color> | 0:06.66 (0:06.66)\n"
            + "  1m | <color=#40e040>-3.33</color> | 0:16.70 (0:16.70)\n", shows[0]);
        Assert.Contains("  75cm | <color=#40e040>-6.66</color> | 0:00.00 (0:00.00)\n"
            + "  1m | <color=grey>-</color> | <color=grey>0:16.70 (0:16.70)</color>\n", shows[1]);
        Assert.Contains("table: Stage 1 - Any% (no boost)<color=red> (DQ)</color>\n"
            + "  75cm | <color=#40e040>-3.33</color> | 0:06.66 (0:06.66)\n"
            + "  1m | <color=#40e040>-3.33</color> | <color=red>0:16.70 (0:16.70) (DQ)</color>\n", shows[2]);
        Assert.Contains("table: Stage 2 - Any% (no boost)\n  No splits saved yet.\n", shows[3]);
        // GAMEINFO_MIS_11 has no split conditions, unlike stage 2, which only lacks a saved block.
        Assert.Contains("table: Stage 11 - Any% (no boost)\n  This stage has no splits.\n", shows[4]);
        Assert.DoesNotContain("table:", shows[5]);
    }

    [Fact]
    public void SplitsTable_HidesOnPlanetChangeAndMissionSelection()
    {
        using var s = new Session();
        string shown = s.Run("overworld", "planet GAMEINFO_MIS_02", "switch", "show", "planet GAMEINFO_MIS_02", "play GAMEINFO_MIS_02", "show");
        Assert.DoesNotContain("table:", shown);
    }

    [Fact]
    public void StageWithoutSplits_RecordsNoSplitTimes()
    {
        using var s = new Session();
        s.Run(Lines("overworld", Session.Stage1(300, 300), "play GAMEINFO_MIS_11", "roll 10 100", "goal", "overworld"));
        Assert.DoesNotContain("GAMEINFO_MIS_11", s.Read(Session.SAVE));
    }

    [Fact]
    public void Strings_FollowTheLanguage_AndTheInfoBoxNamesThePB()
    {
        using var s = new Session();
        string shown = s.Run(Lines("overworld", "show", Session.Stage1(100, 100), "language JAPANESE", "overworld", "show"));
        Assert.Contains("info: Just try your best.\n", shown);
        Assert.Contains("info: Try to beat {#6}0:06.70{#0}.\n", shown);
        Assert.Contains("title: ベストタイムの合計 = ?:??\n", shown);
        Assert.Contains("detail: PB = 0:06.70 / 1 completions / 1 attempts / 0:06 time played", s.Run(Lines("overworld", "language JAPANESE", "planet GAMEINFO_MIS_01", "show")));
    }

    [Fact]
    public void Hotkeys_ToggleTheFPSDisplay_AndMoveTheDebugTransform()
    {
        using var s = new Session();
        string shown = s.Run("overworld", "key F10", "key F2", "key F6", "key F4", "key F7", "key F7", "key F3", "key F5", "show", "key F10", "show");
        Assert.Contains("fps: on\nmoved: (1.0, 2.0, 0.0)\n", shown);
        Assert.Contains("fps: off\n", shown);
    }

    [Fact]
    public void PlayerOnOff_ShowsOnePlayersObjects_AndDisablingHidesBoth()
    {
        using var s = new Session();
        // Player -1 leaves both objects as they were, while "off" disables the component and both
        // objects then show off.
        Assert.Equal("1P: on, 2P: off\n1P: off, 2P: on\n1P: off, 2P: on\n1P: off, 2P: off\n",
            s.Run("players 0", "players 1", "players -1", "players off"));
    }

    [Fact]
    public void PpsChange_FollowsTheQualitySettings()
    {
        using var s = new Session();
        Assert.Equal("ambient occlusion: on, vignette: off, depth of field: on\nambient occlusion: off, vignette: on, depth of field: off\n",
            s.Run("postfx 1 0 1", "postfx 0 1 0"));
    }
}
