using System;
using ItemState = PELMEDOR.Tools.Common.Core.Data.ItemState;

namespace DRAMEVAN.Tools.Common.Data {
    /// <summary>
    /// abstract class of simple managed object with standard properties
    /// </summary>
    /// <typeparam name="TKey">type of ID (of the object)</typeparam>
    [Serializable]
    public abstract class SimpleItem<TKey> {

        /// <summary>
        /// unique id of the object that is primary key in database
        /// </summary>
        public TKey ID;

        /// <summary>
        /// name of the item
        /// </summary>
        public string Name;

        /// <summary>
        /// description (note) for the item
        /// </summary>
        public string Description;

        /// <summary>
        /// order number: for sorting simple items
        /// </summary>
        public int OrderNum;

        /// <summary>
        /// state of the item
        /// </summary>
        public ItemState State;

        public abstract SimpleItem<TKey> Copy();

        public abstract void CopyFrom(SimpleItem<TKey> src);

        public SimpleItem() {
            Init(default(TKey), "");
        }

        /// <summary>
        /// init all properties with simple values
        /// </summary>
        public void Init(TKey id, string name, string description = "", ItemState state = ItemState.Unchanged, int orderNum = int.MaxValue) {
            ID = id;
            Name = name;
            Description = description;
            State = state;
            OrderNum = orderNum;
        }

        /// <summary>
        /// copy values from another
        /// </summary>
        public void Init(SimpleItem<TKey> src) {
            // OrderNum is passed as well, so the copy keeps the source's sort order.
            Init(src.ID, src.Name, src.Description, src.State, src.OrderNum);
        }


        public override string ToString() {
            return Name;
        }

        public override bool Equals(object obj) {
            // Equality rests only on hash codes, which come from ID; Name, Description, OrderNum
            // and State are ignored.
            return obj != null && GetHashCode() == obj.GetHashCode();
        }

        public override int GetHashCode() {
            // For a reference-type TKey, ID must be set before hashing, since the default
            // constructor leaves it null.
            return ID.GetHashCode();
        }

        /// <summary>
        /// compare 2 items
        /// </summary>
        /// <returns>True: if not the same</returns>
        public static bool IsDiffer(SimpleItem<TKey> item1, SimpleItem<TKey> item2) {
            // Two nulls count as the same; exactly one null counts as different.
            return ((item1 == null) != (item2 == null)) || (item1 != null && !item1.Equals(item2));
        }
    }
}
