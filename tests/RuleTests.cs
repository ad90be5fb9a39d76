/*
 * Tests with xUnit the conversions the save data relies on: frame counts to time and delta strings
 * and back, stat rows of each version read by their header's column count, and where the splits
 * table places its columns. The table test sets a mission name and hooks the table to a fresh
 * StartsMover before showing it.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that the save file and the splits table rest on: time strings, the row layouts of
/// older versions, and the table's columns.
/// </summary>
public class RuleTests
{
    [Fact]
    public void FramesAndTimeStrings_RoundTripExactly()
    {
        // At 30 frames a second, 1861 frames are 62.03 seconds, written as one minute and 2.03.
        Assert.Equal("1:02.03", StringHelper.ConvertFramesToString(1861, false));
        // With the flag set, the hundredths are dropped.
        Assert.Equal("1:02", StringHelper.ConvertFramesToString(1861, true));
        // 2100 frames are 70 seconds, so the round trip also crosses the minute mark.
        for (int frames = 0; frames < 30 * 70; frames++)
        {
            Assert.Equal(frames, StringHelper.ConvertStringToFrames(StringHelper.ConvertFramesToString(frames, false)));
        }
    }

    [Fact]
    public void Deltas_AreSignedSeconds_GreenWhenAhead()
    {
        // 45 frames are 1.50 seconds, and a negative delta, being ahead, is green.
        Assert.Equal("<color=#40e040>-1.50</color>", StringHelper.ConvertFramesToDelta(-45));
        Assert.Equal("<color=red>+0.03</color>", StringHelper.ConvertFramesToDelta(1));
    }

    [Fact]
    public void StatRows_OfEachVersion_AreReadByTheirHeaderWidth()
    {
        Assert.Equal(PModGameplay.VERSION.v0_1, ILStat.HeaderRowVersion("a\tb\tc\td\te\tf"));
        Assert.Equal(PModGameplay.VERSION.v0_2_0, ILStat.HeaderRowVersion("a\tb\tc\td\te\tf\tg"));
        Assert.Equal(PModGameplay.VERSION.v0_3_0, ILStat.HeaderRowVersion(ILStat.HeaderRowString()));

        // A v0_2_0 row has no category column, so its id gets the category ANY.
        ILStat v02 = ILStat.FromRowString("GAMEINFO_MIS_03\tname\t0:10.00\t300\t5\t2\t900", PModGameplay.VERSION.v0_2_0);
        Assert.Equal(new IL_ID(DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_03, CATEGORY_TAG.ANY), v02.id);
        Assert.Equal((300, 5, 2, 900), (v02.pbFrames, v02.attempts, v02.completions, v02.playtimeFrames));

        // "?:??" stands for no time, so the stat has no PB.
        ILStat v03 = ILStat.FromRowString("GAMEINFO_MIS_03\tNO_BOOST\tname\tcat\t?:??\t?:??\t1\t0\t30", PModGameplay.VERSION.v0_3_0);
        Assert.Equal(CATEGORY_TAG.NO_BOOST, v03.id.category);
        Assert.False(v03.HasPB());
        Assert.Equal((1, 30), (v03.attempts, v03.playtimeFrames));
    }

    [Fact]
    public void SplitsTable_ColumnsDivideTheWidthOfTheDescriptionBox()
    {
        SingletonMonoBehaviour<GlobalWork>.Instance.missionNames[DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_01] = "Stage 1";
        StartsMover startsMover = new GameObject("StartsMover").AddComponent<StartsMover>();
        ILSplitsTable table = new ILSplitsTable();
        table.AfterOverworldStarts(startsMover);
        table.ShowNoSplits(new IL_ID(DefineEnum.GAMEINFO_MIS.GAMEINFO_MIS_01, CATEGORY_TAG.ANY), true);

        // The box runs from x -800 to 500, and the table keeps 88% of it: 1144 wide.
        Transform cells = startsMover._uiCommon._text_title.transform.parent.Find("splits_table");
        // Three columns of 1144 / 3, about 381.3 each, start at -800, -418.7 and -37.3, which
        // round to these values.
        Assert.Equal(new double[] { -800, -419, -37 }, cells.Cast<Transform>().Select(cell => Math.Round(cell.position.x)).OrderBy(x => x));
    }
}
