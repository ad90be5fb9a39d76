using UnityEngine;

/// <summary>
/// The rules of one category: whether a run is still valid, whether it is complete, and its score.
/// </summary>
abstract class ILCategory
{
    /// <summary>
    /// The order of category changes, and of the stats in the save file.
    /// </summary>
    public static readonly CATEGORY_TAG[] CATEGORY_ORDER = new CATEGORY_TAG[] { CATEGORY_TAG.ANY, CATEGORY_TAG.NO_BOOST };

    protected PModGameplay gameplay = SingletonMonoBehaviour<PModGameplay>.Instance;

    public abstract CATEGORY_TAG GetCategoryTag();
    public abstract string GetNameStringID();
    public abstract bool CheckValidity();
    public abstract bool CheckCompleted();
    public abstract int GetScore();
}
