/*
 * Builds, once at construction, a table that maps each stage-category id to an ordered array of
 * size-threshold split conditions taken from SWIRL_SIZES. The ANY and NO_BOOST ids of a stage
 * share the same array instance. Ids for stages or categories not listed get no entry, and
 * GetSplitConditions returns null for them.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static DefineEnum;

class ILSplitConditions : SingletonMonoBehaviour<ILSplitConditions>
{
    Dictionary<IL_ID, SplitCondition[]> splits;
    /// <summary>
    /// Each stage has ascending diameter thresholds, and each value becomes one SizeSplit in array
    /// order.
    /// </summary>
    public readonly Dictionary<GAMEINFO_MIS, int[]> SWIRL_SIZES = new Dictionary<GAMEINFO_MIS, int[]>
    {
        { GAMEINFO_MIS.GAMEINFO_MIS_01, new[]
            {   75, 100 }},

        { GAMEINFO_MIS.GAMEINFO_MIS_02, new[]
            {    7,  10,   15,   20 }},

        { GAMEINFO_MIS.GAMEINFO_MIS_04, new[]
            {   15,  20,  30,  50 }},

        { GAMEINFO_MIS.GAMEINFO_MIS_03, new []
            { 10, 15, 20, 30, 50, 75, 100 }},

        { GAMEINFO_MIS.GAMEINFO_MIS_05, new[]
            {   20,  30,  45,  70,  100,  150 }},

        { GAMEINFO_MIS.GAMEINFO_MIS_06, new[]
            {  75, 100, 150, 200,  300 }},

        { GAMEINFO_MIS.GAMEINFO_MIS_07, new[]
            {  75, 100, 150, 200,  300,  450,  600 }},

        { GAMEINFO_MIS.GAMEINFO_MIS_08, new[]
            { 15,  20,  30,  45,  70,  100,  150,  230,  340,  500,  770,  1200 }},

        { GAMEINFO_MIS.GAMEINFO_MIS_09, new[]
            { 100, 150, 200,  300,  500,  750, 1200, 1800, 3000 }},

        { GAMEINFO_MIS.GAMEINFO_MIS_10, new[]
            { 150, 200, 300,  500,  750, 1200, 1800, 3000, 4500, 6000, 8000, 13500, 20000, 30000}}
    };

    public ILSplitConditions()
    {
        splits = new Dictionary<IL_ID, SplitCondition[]>();

        // Generate "SWIRL_SIZE" split conditions for each stage
        foreach (KeyValuePair<GAMEINFO_MIS, int[]> pair in SWIRL_SIZES)
        {
            // There is one SizeSplit per threshold, so MIS_01, for example, gets two conditions,
            // at 75 and 100.
            SplitCondition[] s = SWIRL_SIZES[pair.Key].Select((int size) => { return new SizeSplit(size); }).ToArray();
            splits.Add(new IL_ID(pair.Key, CATEGORY_TAG.ANY), s);
            // This is the same array object as the ANY entry, so a change to one entry's
            // conditions shows in both.
            splits.Add(new IL_ID(pair.Key, CATEGORY_TAG.NO_BOOST), s);
        }
    }

    public bool SplitsExist(IL_ID id)
    {
        return splits.ContainsKey(id);
    }

    public SplitCondition[] GetSplitConditions(IL_ID id)
    {
        // Gives null for ids without conditions, which AfterPhysicsStart checks for.
        return (SplitsExist(id) ? splits[id] : null);
    }
}
