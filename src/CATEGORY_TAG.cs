/// <summary>
/// The two categories a run is timed under; ILCategory.CATEGORY_ORDER sets the order that category
/// changes cycle through.
/// </summary>
public enum CATEGORY_TAG
{
    ANY,
    NO_BOOST
}
