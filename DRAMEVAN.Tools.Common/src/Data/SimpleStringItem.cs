using Core = PELMEDOR.Tools.Common.Core.Data;

namespace DRAMEVAN.Tools.Common.Data
{
    /// <summary>
    /// Item with a string key: the SimpleStringItem of PELMEDOR.Tools.Common.Core.
    /// </summary>
    [System.Serializable]
    public class SimpleStringItem : Core.SimpleStringItem
    {
        public SimpleStringItem() { }

        public SimpleStringItem(string id, string name, string description = "", Core.ItemState state = Core.ItemState.Unchanged)
            : base(id, name, description, state) { }
    }
}
