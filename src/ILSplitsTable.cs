/*
 * Draws a split table beside the overworld planet title as a GameObject hierarchy that is rebuilt
 * on every load. LoadSplits stores the attempt and comparison times. It then shows either a single
 * message row, when the stage has no split conditions or no saved times, or one row per comparison
 * split with its time and delta. AfterOverworldStarts must supply the StartsMover first; until
 * then, loads only store data and draw nothing. Layout positions are derived again from existing
 * UI elements each time the table object is rebuilt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

class ILSplitsTable : MonoBehaviour
{
    // Helpers
    static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;
    static ILSplitConditions splitConditions = SingletonMonoBehaviour<ILSplitConditions>.Instance;

    // UI
    StartsMover startsMover;
    /// <summary>
    /// The planet title text, whose text properties and position anchor the table.
    /// </summary>
    Text _planetNameText;
    GameObject tableObj;
    Text titleText;

    // Data
    ILSplitTimes oldTimes, newTimes;

    // Positioning
    Vector3 TITLE_POS, TABLE_START_POS;
    /// <summary>
    /// Vertical spacing, equal to one thirtieth of the height from the title down to the
    /// description box bottom.
    /// </summary>
    float ROW_HEIGHT;
    /// <summary>
    /// The x coordinate of each column, set in InitTableObject.
    /// </summary>
    Dictionary<TABLE_COLUMN, float> COL_XPOS;
    enum TABLE_COLUMN
    {
        SPLIT_ID,
        DELTA,
        TIME
    }

    public void AfterOverworldStarts(StartsMover startsMover)
    {
        this.startsMover = startsMover;
    }

    public void ShowNoSplits(IL_ID id, bool canSplitsExist)
    {
        // Without the mover there is no UI to attach to, so nothing is drawn.
        if (startsMover == null)
        {
            return;
        }

        // Builds a single message row: PMOD_007 when the stage has split conditions but no saved
        // times, and PMOD_008 when it has none.
        string[] ids = new[]{ StringHelper.GetLocalString(canSplitsExist ? "PMOD_007" : "PMOD_008") };
        // The time and delta columns get an empty string in that single row.
        var missing = new[] { "" };
        CreateTableEntries(ids, missing, missing);
        titleText.text = StringHelper.GetLocalILIDName(id);
    }

    public void LoadSplits(IL_ID id, ILSplitTimes newTimes, ILSplitTimes oldTimes)
    {
        // These are stored before the early return, so LoadedILID reflects the latest request even
        // before any UI exists.
        this.newTimes = newTimes;
        this.oldTimes = oldTimes;
        if (startsMover == null)
        {
            return;
        }

        bool splitsExist = splitConditions.SplitsExist(id);
        if (!splitsExist)
        {
            ShowNoSplits(id, false);
        }
        else if (oldTimes == null)
        {
            ShowNoSplits(id, true);
        }
        else
        {
            // Rows follow the comparison's split ids, and newTimes is read at the same indices, so
            // both are expected to have the same length.
            int numSplits = oldTimes.splitIds.Length;
            string[] ids = new string[numSplits], times = new string[numSplits], deltas = new string[numSplits];
            for (int i = 0; i < numSplits; i++)
            {
                ids[i] = oldTimes.splitIds[i];
                // Splits the attempt reached show its time and delta, while unreached ones show
                // the comparison time in grey with a dash.
                if (newTimes != null && newTimes.times[i] != null)
                {
                    var newTime = newTimes.times[i];
                    times[i] = newTime.IGTAndControlString();
                    // The delta is ControlDelta against the comparison time at the same index,
                    // formatted by ConvertFramesToDelta.
                    deltas[i] = StringHelper.ConvertFramesToDelta(newTime.ControlDelta(oldTimes.times[i]));
                    // A split counts as after disqualification when dqTime is set and IsBefore
                    // this split's time, and then its time is marked in red with (DQ).
                    bool after_dq = (newTimes.dqTime != null && newTimes.dqTime.IsBefore(newTime));
                    if (after_dq)
                    {
                        times[i] = StringHelper.AddColor("red", string.Format("{0} (DQ)", times[i]));
                    }
                }
                else
                {
                    times[i] = StringHelper.AddColor("grey", oldTimes.times[i].IGTAndControlString());
                    deltas[i] = StringHelper.AddColor("grey", "-");
                }
            }
            CreateTableEntries(ids, times, deltas);
            // The title uses the comparison's id, not the id argument.
            titleText.text = StringHelper.GetLocalILIDName(oldTimes.id);
            // Any disqualification in the attempt also appends the PMOD_011 label in red to the
            // title.
            if (newTimes != null && newTimes.dqTime != null)
            {
                titleText.text += StringHelper.AddColor("red", string.Format(" ({0})", StringHelper.GetLocalString("PMOD_011")));
            }
        }

    }

    public IL_ID LoadedILID()
    {
        // The comparison's id takes priority over the attempt's. When both are null the result is
        // null, which OnRequestCategoryChange treats as nothing to switch.
        if (oldTimes != null)
        {
            return oldTimes.id;
        }
        if (newTimes != null)
        {
            return newTimes.id;
        }
        return null; // no splits
    }

    public bool GetVisibility()
    {
        // No table has been built before the first CreateTableEntries, and none is visible.
        return tableObj != null && tableObj.activeSelf;
    }

    public void SetVisibility(bool visibility)
    {
        if (tableObj != null)
        {
            tableObj.SetActive(visibility);
        }
    }

    void InitTableObject()
    {
        // Both the anchor text and its parent group come from the mover's common UI, so
        // startsMover must already be set.
        _planetNameText = startsMover._uiCommon._text_title;
        Transform guiGroup = _planetNameText.gameObject.transform.parent;

        tableObj = new GameObject("splits_table");
        tableObj.transform.SetParent(guiGroup);

        titleText = tableObj.AddComponent<Text>();
        // The title copies the planet title's text properties and then is changed to left
        // alignment.
        gameplay.CopyTextProps(_planetNameText, titleText);
        titleText.alignment = TextAnchor.MiddleLeft;

        // Dimensions of planet description text box
        TITLE_POS = new Vector3(
                guiGroup.Find("go_earchUI/Text_L1<<").transform.position.x,
                _planetNameText.transform.position.y,
                _planetNameText.transform.position.z
                );
        titleText.transform.position = TITLE_POS;
        // The bottom-right corner of the description text limits the table on the right and at the
        // bottom.
        var descTextBottomRight = guiGroup.Find("go_earchUI/GO_moonMode/Text_sentaku").transform.position;

        // Lay out table rows and columns
        float top = TITLE_POS.y, // left/top is shared with planet description table
                left = TITLE_POS.x, 
                right_lim = descTextBottomRight.x, 
                bottom = descTextBottomRight.y;
        // The usable width is shrunk to 88%; with left at 100 and right at 600, right_lim becomes
        // 540.
        right_lim = left + (right_lim - left) * 0.88f; // shrink for a bit of padding

        int totalRows = 30; // this should be enough
        // The full height is divided by 30 rows; for example, a height of 600 gives 20 per row.
        // With the extra offsets in EntryTextPosition, row indices up to 28 stay at or above
        // bottom.
        ROW_HEIGHT = (top - bottom) / totalRows;
        // The table starts one row below the title.
        TABLE_START_POS = new Vector3(TITLE_POS.x, TITLE_POS.y - ROW_HEIGHT, TITLE_POS.z);

        // Three equal bands across the shrunk width hold the id, the delta and the time, in that
        // order.
        COL_XPOS = new Dictionary<TABLE_COLUMN, float> { 
            { TABLE_COLUMN.SPLIT_ID,    left },
            { TABLE_COLUMN.DELTA,       left + (right_lim - left) * 1f / 3f },
            { TABLE_COLUMN.TIME,        left + (right_lim - left) * 2f / 3f }
        };

        titleText.text = "";
    }

    // Row: 0-indexed. Row 0 is one step below the top
    Vector3 EntryTextPosition(TABLE_COLUMN col, int row)
    {
        // Row r lies r+2 row heights below the title: one step from TABLE_START_POS and one more
        // here. For example, with the title at y 0 and a row height of 20, row 0 sits at -40.
        return new Vector3(COL_XPOS[col], TABLE_START_POS.y - ((row+1) * ROW_HEIGHT), TABLE_START_POS.z);
    }

    GameObject CreateEntryText(TABLE_COLUMN col, int row, string value)
    {
        GameObject textObj = new GameObject();
        textObj.transform.SetParent(tableObj.transform);
        
        Text text = textObj.AddComponent<Text>();
        // Entries copy the title's properties, so InitTableObject must have run first.
        gameplay.CopyTextProps(titleText, text);
        text.transform.position = EntryTextPosition(col, row);
        // A fixed size of 25 overrides the copied font size.
        text.fontSize = 25;
        text.text = value;

        return textObj;
    }

    void CreateTableEntries(string[] ids, string[] times, string[] deltas)
    {
        int numSplits = ids.Length;
        // Each load throws away the whole previous table and rebuilds it, which also recomputes
        // the layout. Unity removes the old object at the end of the frame, while the new one is
        // created at once.
        if (tableObj != null)
        {
            UnityEngine.Object.Destroy(tableObj);
        }
        InitTableObject();

        for (int i = 0; i < numSplits; i++)
        {
            // ID's and IGT's should never be null/missing
            CreateEntryText(TABLE_COLUMN.SPLIT_ID, i, ids[i]);
            CreateEntryText(TABLE_COLUMN.TIME, i, times[i]);
            // A null deltas array leaves out the delta column entirely.
            if (deltas != null)
            {
                CreateEntryText(TABLE_COLUMN.DELTA, i, deltas[i]);
            }
        }
    }
}
