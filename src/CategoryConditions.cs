/*
 * Defines timed categories whose score is the current in-game frame count and which complete once
 * the current diameter reaches the goal size. The two concrete categories differ only in tag, name
 * string and validity rule.
 */
using UnityEngine;

// Record a timer by category
abstract class TimedGoalsizeCategory : ILCategory
{
    public override int GetScore()
    {
        return gameplay.CurrentGameTime().igtFrames;
    }

    public override bool CheckCompleted()
    {
        // A diameter exactly equal to the goal size already counts as complete, since the test is
        // >=.
        return gameplay.CurrentDiameter() >= gameplay.CurrentGoalSize();
    }
}

class ILCategoryAny : TimedGoalsizeCategory
{
    public override CATEGORY_TAG GetCategoryTag() => CATEGORY_TAG.ANY;
    public override string GetNameStringID() => "PMOD_009";
    public override bool CheckValidity() => true;
}

class ILCategoryNoBoost : TimedGoalsizeCategory
{
    public override CATEGORY_TAG GetCategoryTag() => CATEGORY_TAG.NO_BOOST;
    public override string GetNameStringID() => "PMOD_010";
    /// <summary>
    /// Validity is false whenever IsBoosting reports true.
    /// </summary>
    public override bool CheckValidity() => !gameplay.IsBoosting();
}
