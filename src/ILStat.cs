/*
 * Holds statistics for each stage-category pair (personal best frames, attempts, completions and
 * playtime frames) and converts them to and from tab-separated save rows. The column count of the
 * header row picks a save format, and FromRowString sends each row to the parser for that format.
 * In every parser, the raw PB frames are replaced by the frame count parsed from the formatted PB
 * text whenever the two disagree. int.MaxValue stands for no PB and is written as MISSING_PB_STR
 * in both PB columns.
 */
using System;
using System.Linq;
using UnityEngine;
using static PModGameplay;
using static DefineEnum;

class ILStat
{
    /// <summary>
    /// The marker for no PB; any finished time below int.MaxValue beats it, so the first such
    /// completion becomes the PB.
    /// </summary>
    public static int MISSING_PB = int.MaxValue;
    public static string MISSING_PB_STR = "?:??";

    public static ILStat New(IL_ID _id)
    {
        return new ILStat { id = _id, pbFrames = MISSING_PB, attempts = 0, completions = 0, playtimeFrames = 0 };
    }

    public IL_ID id;
    public int pbFrames, attempts, completions, playtimeFrames;
    public string ToRowString()
    {
        // Columns 4 and 5 are filled below with the formatted PB and the raw PB frames.
        string[] columnVals = new string[]{
            id.mission.ToString(),
            id.category.ToString(),
            StringHelper.GetLocalMissionName(id.mission),
            StringHelper.GetLocalCategoryName(id.category),
            null,
            null,
            attempts.ToString(),
            completions.ToString(),
            playtimeFrames.ToString()
        };
        if (pbFrames == MISSING_PB)
        {
            columnVals[4] = MISSING_PB_STR;
            columnVals[5] = MISSING_PB_STR;
        }
        else
        {
            columnVals[4] = StringHelper.ConvertFramesToString(pbFrames, false);
            columnVals[5] = pbFrames.ToString();
        }
        return string.Join("\t", columnVals);
    }

    public static VERSION HeaderRowVersion(string headerRow)
    {
        string[] row = headerRow.Split('\t');
        // Formats are told apart by column count: 6 means v0_1, 7 means v0_2_0 and 9 means v0_3_0.
        // Any other count is read as v0_3_0.
        switch (row.Length)
        {
            case 6:
                return VERSION.v0_1;
            case 7:
                return VERSION.v0_2_0;
            case 9:
                return VERSION.v0_3_0;
            default:
                return VERSION.v0_3_0;
        }
    }

    public static string HeaderRowString()
    {
        return string.Join("\t",
            "Stage_ID", "Category_ID", "Stage_Name", "Category_Name", "PB_Time", "PB_Frames", "Attempts", "Completions", "Playtime");
    }

    // Track that the player started the IL and then stopped
    public void RecordEarlyExit(GameTime gameTime)
    {
        attempts++;
        // Only katamariControlFrames count toward playtime, not igtFrames.
        playtimeFrames += gameTime.katamariControlFrames;
    }

    // Track that the player started the IL and finished it
    // Ret: true if PB changed
    public bool RecordCompletedAttempt(GameTime gameTime)
    {
        attempts++;
        playtimeFrames += gameTime.katamariControlFrames;
        completions++;
        // The comparison is strict, so equalling the PB returns false. With a PB of 3600, a time
        // of 3599 sets the PB to 3599 and returns true.
        if (gameTime.igtFrames < pbFrames)
        {
            pbFrames = gameTime.igtFrames;
            return true;
        }
        return false;
    }

    public static ILStat FromRowString(string row, VERSION version)
    {
        switch (version)
        {
            case VERSION.v0_1:
                return FromRowStringV01(row);
            case VERSION.v0_2_0:
            case VERSION.v0_2_1:
                return FromRowStringV02(row);
            default:
                return FromRowStringV03(row);
        }
    }

    public static ILStat FromRowStringV03(string row)
    {
        var stat = new ILStat();
        string[] fields = row.Split('\t');
        // v0_3 rows carry mission and category in columns 0 and 1, while older formats carry only
        // the mission and default to ANY.
        stat.id = IL_ID.FromStrings(fields[0], fields[1]);
        // Column 5 holds either the raw frames or the missing marker.
        stat.pbFrames = (fields[5] == MISSING_PB_STR ? MISSING_PB : int.Parse(fields[5]));
        stat.attempts = int.Parse(fields[6]);
        stat.completions = int.Parse(fields[7]);
        stat.playtimeFrames = int.Parse(fields[8]);

        // Sanity check that the strings haven't gotten out of sync
        if (fields[4] != MISSING_PB_STR)
        {
            // The human-readable PB column wins: if it parses to a different frame count, that
            // count replaces the value from column 5.
            int pbCheck = StringHelper.ConvertStringToFrames(fields[4]);
            if (pbCheck != stat.pbFrames)
            {
                stat.pbFrames = pbCheck;
            }
        }
        return stat;
    }

    public static ILStat FromRowStringV02(string row)
    {
        var stat = new ILStat();
        string[] fields = row.Split('\t');
        // Only the mission is read, and FromStrings fills in CATEGORY_TAG.ANY.
        stat.id = IL_ID.FromStrings(fields[0]);
        // In the v0_2 layout, column 2 holds the PB text and column 3 the PB frames, followed by
        // attempts, completions and playtime in columns 4 to 6.
        stat.pbFrames = (fields[3] == MISSING_PB_STR ? MISSING_PB : int.Parse(fields[3]));
        stat.attempts = int.Parse(fields[4]);
        stat.completions = int.Parse(fields[5]);
        stat.playtimeFrames = int.Parse(fields[6]);

        // Sanity check that the strings haven't gotten out of sync
        if (fields[2] != MISSING_PB_STR)
        {
            int pbCheck = StringHelper.ConvertStringToFrames(fields[2]);
            if (pbCheck != stat.pbFrames)
            {
                stat.pbFrames = pbCheck;
            }
        }
        return stat;
    }

    public static ILStat FromRowStringV01(string row)
    {
        var stat = new ILStat();
        string[] fields = row.Split('\t');
        stat.id = IL_ID.FromStrings(fields[0]);
        stat.pbFrames = (fields[3] == MISSING_PB_STR ? MISSING_PB : int.Parse(fields[3]));
        // v0_1 rows have no counters, so these start at zero.
        stat.attempts = 0;
        stat.completions = 0;
        stat.playtimeFrames = 0;

        // Sanity check that the strings haven't gotten out of sync
        if (fields[2] != MISSING_PB_STR)
        {
            int pbCheck = StringHelper.ConvertStringToFrames(fields[2]);
            if (pbCheck != stat.pbFrames)
            {
                stat.pbFrames = pbCheck;
            }
        }
        return stat;
    }

    public string EarthDetailString()
    {
        string completionsLabel = StringHelper.GetLocalString("PMOD_002");
        string attemptsLabel = StringHelper.GetLocalString("PMOD_003");
        string playtimeLabel = StringHelper.GetLocalString("PMOD_004");

        // Gives three lines: the PB, completions over attempts, and formatted playtime.
        return string.Join("\n", new string[]
            {
                string.Format("PB = {0}", PBString()),
                string.Format("{0} {1} / {2} {3}", completions, completionsLabel, attempts, attemptsLabel),
                string.Format("{0} {1}", PlaytimeString(), playtimeLabel)
            }
        );
    }

    public bool HasPB()
    {
        return !(pbFrames == MISSING_PB);
    }

    public bool IsPB(int frames)
    {
        // True when there is no PB or frames is strictly lower; a tie is not a PB.
        return (pbFrames == MISSING_PB || pbFrames > frames);
    }

    public string PBString()
    {
        return (pbFrames == MISSING_PB ? MISSING_PB_STR : StringHelper.ConvertFramesToString(pbFrames, false));
    }

    public string PlaytimeString()
    {
        return StringHelper.ConvertFramesToString(playtimeFrames, true);
    }
}
