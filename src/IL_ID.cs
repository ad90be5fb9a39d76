/*
 * Identifies a stage-category pair and serves as a dictionary key through value equality on both
 * fields. Ids are parsed from, and written as, tab-separated enum names.
 */
using System;
using System.Linq;
using UnityEngine;
using static DefineEnum;

public class IL_ID
{
    public GAMEINFO_MIS mission;
    public CATEGORY_TAG category;
    public IL_ID(GAMEINFO_MIS mission, CATEGORY_TAG category)
    {
        this.mission = mission;
        this.category = category;
    }

    public override bool Equals(object other)
    {
        // An exact type match is required, so an instance of a subclass never equals an IL_ID.
        if (other == null || this.GetType() != other.GetType())
        {
            return false;
        }
        var otherID = (IL_ID)other;
        return mission == otherID.mission && category == otherID.category;
    }

    public override int GetHashCode()
    {
        // For example, mission 3 with category 1 gives 301, so pairs stay distinct while category
        // values are below 100.
        return (100 * (int)mission) + (int)category;
    }

    public static IL_ID FromSplitsLine(string line)
    {
        string[] fields = line.Split(new char[] { '\t' });
        // A line without a tab holds only a mission and defaults to ANY, and any fields after the
        // second are ignored.
        return fields.Length == 1 ? FromStrings(fields[0], CATEGORY_TAG.ANY.ToString()) : FromStrings(fields[0], fields[1]);
    }

    public static IL_ID FromStrings(string missionStr)
    {
        return FromStrings(missionStr, CATEGORY_TAG.ANY.ToString());
    }

    public static IL_ID FromStrings(string missionStr, string categoryStr)
    {
        // Enum.Parse throws ArgumentException for a string that matches no member.
        GAMEINFO_MIS missionEnum = (GAMEINFO_MIS)System.Enum.Parse(typeof(GAMEINFO_MIS), missionStr);
        CATEGORY_TAG categoryEnum = (CATEGORY_TAG)System.Enum.Parse(typeof(CATEGORY_TAG), categoryStr);
        return new IL_ID(missionEnum, categoryEnum);
    }

    // So that classes other than IL_ID itself don't have to know how to parse IDs from tab-separated values
    public string ToSplitsLine()
    {
        // The output has the same two-field form that FromSplitsLine reads.
        return string.Format("{0}\t{1}", mission.ToString(), category.ToString());
    }
}
