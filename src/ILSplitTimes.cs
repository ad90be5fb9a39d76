using System.Linq;
using UnityEngine;

/// <summary>
/// The split times of one run of a stage and category; an unreached split has no time.
/// </summary>
class ILSplitTimes
{
    /// <summary>
    /// Lines of a saved block: the id, the split ids, the in-game frames and the control frames,
    /// each row tab-separated.
    /// </summary>
    public const int LINES = 4;

    public IL_ID id;
    public string[] splitIds;
    public GameTime[] times;
    public GameTime dqTime = null;

    public ILSplitTimes(IL_ID id, string[] splitIds, GameTime[] times)
    {
        this.id = id;
        this.splitIds = splitIds;
        this.times = times;
    }

    public bool IsComplete()
    {
        return times.All(time => time != null);
    }

    public GameTime FinalTime()
    {
        return times[times.Length - 1];
    }

    public override string ToString()
    {
        return string.Join("\n",
            id.ToSplitsLine(),
            string.Join("\t", splitIds),
            string.Join("\t", times.Select(time => time.igtFrames)),
            string.Join("\t", times.Select(time => time.katamariControlFrames)));
    }

    /// <summary>
    /// Null for a block whose split ids are not the stage's current split conditions.
    /// </summary>
    public static ILSplitTimes FromLines(string[] lines)
    {
        IL_ID id = IL_ID.FromSplitsLine(lines[0]);
        string[] splitIds = lines[1].Split('\t');
        SplitCondition[] conditions = SingletonMonoBehaviour<ILSplitConditions>.Instance.GetSplitConditions(id);
        if (conditions == null || !conditions.Select(condition => condition.id).SequenceEqual(splitIds))
        {
            return null;
        }

        int[] igtFrames = lines[2].Split('\t').Select(int.Parse).ToArray();
        int[] controlFrames = lines[3].Split('\t').Select(int.Parse).ToArray();
        GameTime[] times = igtFrames.Select((frames, i) => new GameTime(frames, controlFrames[i])).ToArray();
        return new ILSplitTimes(id, splitIds, times);
    }
}
