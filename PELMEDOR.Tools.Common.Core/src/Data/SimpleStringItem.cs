/*
 * A string-keyed item whose constructors fill the fields through Init, and whose Copy and CopyFrom
 * duplicate the ID, name, description and state.
 */
using System;


namespace PELMEDOR.Tools.Common.Core.Data
{
    [Serializable]
    public class SimpleStringItem : SimpleItem<string>
    {
        public SimpleStringItem()
        {
        }

        public SimpleStringItem(string id, string name,
            string description = "", ItemState state = ItemState.Unchanged)
        {
            Init(id, name, description, state);
        }

        public SimpleStringItem(SimpleStringItem src)
        {
            Init(src);
        }

        #region implicit member

        public override SimpleItem<string> Copy()
        {
            return new SimpleStringItem(this);
        }

        public override void CopyFrom(SimpleItem<string> src)
        {
            Init(src);
        }

        /// <summary>
        /// Null in gives null out; otherwise it returns a new item with the same field values, cast
        /// back to the concrete type.
        /// </summary>
        public static SimpleStringItem Copy(SimpleStringItem src)
        {
            return src != null ? (SimpleStringItem)(src.Copy()) : null;
        }

        #endregion
    }
}
