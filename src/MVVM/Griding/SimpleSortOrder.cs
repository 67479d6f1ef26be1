/*
 * Sort direction of a grid column; None leaves it unsorted.
 */
namespace SOLLATRA.LibCore.MVVM.Griding
{
    public enum SimpleSortOrder
    {
        None,
        Ascending,
        Descending
    }
}
