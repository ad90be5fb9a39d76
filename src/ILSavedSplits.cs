/*
 * Keeps one list of best split times per stage-category id and stores it as a save-file section.
 * The section is made of blocks of ILSplitTimes.LINES lines, with blank lines between blocks.
 * RecordSplitTimes replaces an entry only when the new final time is lower, and it rewrites the
 * whole save file through PModSave when anything changed. InitNewSection or ParseSectionBody must
 * run before the other methods, since only they create the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static PModGameplay;

class ILSavedSplits : SingletonMonoBehaviour<ILSavedSplits>, PModSave.SaveFileSectionManager
{
    static PModSave save = SingletonMonoBehaviour<PModSave>.Instance;

    List<ILSplitTimes> splits;

    void WriteSaveFile()
    {
        save.WriteSaveFile();
    }

    public void InitNewSection()
    {
        splits = new List<ILSplitTimes>();
    }

    public string ToSectionBody()
    {
        string[] lines = splits.Select((ILSplitTimes s) => { return s.ToString(); }).ToArray();
        // Entries are joined with single newlines, and the parser accepts any run of blank lines
        // between blocks.
        return string.Join("\n", lines);
    }

    public void ParseSectionBody(string[] lines)
    {
        // Each of multiple stats stored sequentially
        splits = new List<ILSplitTimes>();
        string[] subset = new string[ILSplitTimes.LINES];
        int l = 0;

        // Initial blank lines before the first stage-category pair
        while (l < lines.Length && lines[l].Length == 0) { l++; }

        while (l < lines.Length)
        {
            // Read actual lines
            for (int i = 0; i < ILSplitTimes.LINES; i++) { subset[i] = lines[l + i]; }
            ILSplitTimes splitTimes = ILSplitTimes.FromLines(subset);
            // Blocks that FromLines rejects with null are dropped, but l still moves past the full
            // block.
            if (splitTimes != null)
            {
                splits.Add(splitTimes);
            }
            l += ILSplitTimes.LINES;

            // Final newline for each stage-category pair
            while (l < lines.Length && lines[l].Length == 0) { l++; }
        }
    }

    // Will save split times if they are completed and faster than what we've got.
    public void RecordSplitTimes(ILSplitTimes newSplits)
    {
        // Matching uses IL_ID.Equals, so both mission and category must match.
        int ind = splits.FindIndex((s) => s.id.Equals(newSplits.id));
        bool changed = false;
        if (ind == -1)
        {
            // An id with no saved entry is added as it is.
            splits.Add(newSplits);
            changed = true;
        } else {
            var old = splits[ind];
            // Only a strictly lower igtFrames replaces the entry, and ties keep the old one. For
            // example, a saved 3600 and a new 3590 cause a replacement.
            if (old.FinalTime().igtFrames > newSplits.FinalTime().igtFrames)
            {
                splits[ind] = newSplits;
                changed = true;
            }
        }
        if (changed) WriteSaveFile();
    }

    public ILSplitTimes GetSavedSplitTimes(IL_ID id)
    {
        int ind = splits.FindIndex((ILSplitTimes s) => s.id.Equals(id));
        return (ind == -1 ? null : splits[ind]);
    }
}
