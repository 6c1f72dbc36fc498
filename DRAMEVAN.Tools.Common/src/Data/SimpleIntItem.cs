using Core = PELMEDOR.Tools.Common.Core.Data;

namespace DRAMEVAN.Tools.Common.Data
{
    /// <summary>
    /// Item with an integer key: the SimpleIntItem of PELMEDOR.Tools.Common.Core.
    /// </summary>
    [System.Serializable]
    public class SimpleIntItem : Core.SimpleIntItem
    {
        public SimpleIntItem() { }

        public SimpleIntItem(int id, string name, string description = "", Core.ItemState state = Core.ItemState.Unchanged)
            : base(id, name, description, state) { }
    }
}
