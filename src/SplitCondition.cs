/// <summary>
/// One split of a stage: its id as the splits table shows it, and whether the run has reached it.
/// </summary>
abstract class SplitCondition
{
    public string id;

    public abstract bool ConditionMet();
}
