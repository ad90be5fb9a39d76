using System.Globalization;
using UnityEngine;

/// <summary>
/// Met once the ball's diameter reaches the size in cm; the id reads "75cm" below a metre and "1.5m"
/// from there on.
/// </summary>
class SizeSplit : SplitCondition
{
    static PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

    int size;

    public SizeSplit(int size)
    {
        this.size = size;
        id = size < 100 ? size + "cm" : (size / 100f).ToString("0.##", CultureInfo.InvariantCulture) + "m";
    }

    public override bool ConditionMet()
    {
        return gameplay.CurrentDiameter() >= size;
    }
}
