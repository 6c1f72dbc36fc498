/*
 * Two-state flag; False is listed first, so it is the default value.
 */
namespace PELMEDOR.Tools.Common.Core.Helpers
{
    public enum ColumnHidden
    {
        False,
        True
    };
}
