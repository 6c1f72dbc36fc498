/*
 * An int-keyed item with constructors that fill the fields through Init, copy methods that
 * duplicate all four fields, and == and != operators that compare the same way as Equals, by ID
 * only.
 */
using System;


namespace RENMENO.Tools4.Common.Core.Data
{
    [Serializable]
    public class SimpleIntItem : SimpleItem<int>
    {
        public SimpleIntItem()
        {
        }

        public SimpleIntItem(int id, string name,
            string description = "", ItemState state = ItemState.Unchanged)
        {
            Init(id, name, description, state);
        }

        public SimpleIntItem(SimpleIntItem src)
        {
            Init(src);
        }

        #region implicit member

        public override SimpleItem<int> Copy()
        {
            return new SimpleIntItem(this);
        }

        public override void CopyFrom(SimpleItem<int> src)
        {
            Init(src);
        }

        public static SimpleIntItem Copy(SimpleIntItem src)
        {
            return src != null ? (SimpleIntItem)(src.Copy()) : null;
        }

        #endregion

        #region operator

        /// <summary>
        /// Two nulls are equal, and null never equals an item. Otherwise the IDs decide, so items
        /// (5, "a") and (5, "b") are equal.
        /// </summary>
        public static bool operator ==(SimpleIntItem item1, SimpleIntItem item2)
        {
            if (ReferenceEquals(item1, null))
            {
                return ReferenceEquals(item2, null);
            }

            return item1.Equals(item2);
        }

        public static bool operator !=(SimpleIntItem item1, SimpleIntItem item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        /// Both overrides only pass the call to the base, which keeps Equals and GetHashCode
        /// consistent with the ID-based operators.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return base.Equals(obj);
        }

        #endregion
    }
}
