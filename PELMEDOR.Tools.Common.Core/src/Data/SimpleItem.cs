/*
 * Base for keyed, named items held in public fields: an ID, a name, a description and an item
 * state. Equality and hashing go by ID alone, so two items with the same ID but different names
 * count as equal; the collection's IndexOf and the item comparisons rely on this. Derived types
 * supply Copy and CopyFrom. The ISimpleItem methods check that the argument has the same key type
 * and then pass it to IsDiffer or CopyFrom.
 */
using System;
using System.Data;
using PELMEDOR.Tools.Common.Core.Helpers;


namespace PELMEDOR.Tools.Common.Core.Data
{
    [Serializable]
    public abstract class SimpleItem<TKey> : ISimpleItem
    {
        public TKey ID;

        public string Name;

        public string Description;

        public ItemState State;


        /// <summary>
        /// The parameterless constructor is what the collection's new() constraint calls; the item
        /// starts with the default key (0 for numbers, null for strings), empty texts and state
        /// Unchanged.
        /// </summary>
        public SimpleItem()
        {
            Init(default(TKey), string.Empty, string.Empty, ItemState.Unchanged);
        }

        public void Init(TKey id, string name, string description = "", ItemState state = ItemState.Unchanged)
        {
            ID = id;
            Name = name;
            Description = description;
            State = state;
        }

        public void Init(SimpleItem<TKey> src)
        {
            Init(src.ID, src.Name, src.Description, src.State);
        }


        public abstract SimpleItem<TKey> Copy();

        public abstract void CopyFrom(SimpleItem<TKey> src);


        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {
            // Two objects count as equal when both are items with the same key type and equal IDs.
            // A null argument never counts as equal.
            var other = obj as SimpleItem<TKey>;
            return other != null && System.Collections.Generic.EqualityComparer<TKey>.Default.Equals(ID, other.ID);
        }

        public override int GetHashCode()
        {
            return ID.GetHashCode();
        }

        /// <summary>
        /// Handles nulls first: two nulls are not different, and a single null is. Otherwise only
        /// the IDs are compared, so a renamed item with ID 7 is not different from the original
        /// item with ID 7.
        /// </summary>
        public static bool IsDiffer(SimpleItem<TKey> item1, SimpleItem<TKey> item2)
        {
            if (item1 == null && item2 == null)
            {
                return false;
            }
            if (item1 == null || item2 == null)
            {
                return true;
            }
            return !item1.Equals(item2);
        }

        /// <summary>
        /// Refills the name and description from the row and resets State to Unchanged. The current
        /// ID is kept, because the row's key column is not read here.
        /// </summary>
        public void LoadFromDataRow(DataRow dr,
            string nameField, string descriptionField)
        {
            var item = new SafeDataRow(dr);

            Init(ID,
                item.ToString(nameField, ""),
                item.ToString(descriptionField, ""),
                ItemState.Unchanged);
        }

        #region ISimpleItem Members

        /// <summary>
        /// Throws ArgumentException when src is null or uses another key type, for example when an
        /// int-keyed item is passed to a string-keyed one.
        /// </summary>
        public bool IsDifferFromItem(ISimpleItem src)
        {
            var item = src as SimpleItem<TKey>;
            if (item == null)
            {
                throw new ArgumentException();
            }

            return IsDiffer(this, item);
        }

        public void CopyFromItem(ISimpleItem src)
        {
            var item = src as SimpleItem<TKey>;
            if (item == null)
            {
                throw new ArgumentException();
            }

            CopyFrom(item);
        }

        #endregion
    }
}
