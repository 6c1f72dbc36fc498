/*
 * Holds immutable descriptions of navigable pages and history entries that pair such a page with
 * data for it.
 */
namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    using System.Drawing;

    /// <summary>
    /// Key, caption, description and image are fixed at construction; none is checked for null.
    /// </summary>
    internal class NavigationItem
    {
        internal readonly string Key;
        internal readonly string Caption;
        internal readonly string Description;
        internal readonly Image Image;
        internal NavigationItem(string key, string caption, string description, Image image)
        {
            Key = key;
            Caption = caption;
            Description = description;
            Image = image;
        }
    }

    internal class NavigationHistoryItem
    {
        internal readonly NavigationItem Page;
        /// <summary>
        /// Unlike Page, this field is writable, so the data kept for a history entry can be
        /// replaced after the entry is created.
        /// </summary>
        internal object PageData;

        internal NavigationHistoryItem(NavigationItem page, object pageData)
        {
            Page = page;
            PageData = pageData;
        }
    }
}
