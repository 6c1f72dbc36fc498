/*
 * Keeps keyed items in two stores at once: a dictionary for lookup by ID and a list that holds the
 * order used by the index, IndexOf and enumeration. Add, Remove and Clear each change both stores
 * so that they hold the same items. Derived collections fix the key type by saying how a raw data
 * value becomes a key and which key counts as empty; LoadFrom uses the first and GetOrAdd the
 * second. The copy and compare methods work on whole collections of the same item type, and the
 * ISimpleItemColl methods check that type before passing the call on.
 */
using System;
using System.Collections.Generic;
using System.Data;
using PELMEDOR.Tools.Common.Core.Helpers;


namespace PELMEDOR.Tools.Common.Core.Data
{
    [Serializable]
    public abstract class SimpleItemColl<TKey, TValue> : IEnumerable<TValue>, ISimpleItemColl
        where TValue : SimpleItem<TKey>, new()
    {
        /// <summary>
        /// Lookup by ID; its size is what Count reports.
        /// </summary>
        private Dictionary<TKey, TValue> _dic = new Dictionary<TKey, TValue>();
        /// <summary>
        /// Holds the same items as _dic, in insertion order until SortByName or Sort reorders it.
        /// </summary>
        private List<TValue> _list = new List<TValue>();

        protected abstract TKey ToKeyValue(object keyValue);

        protected abstract bool IsEmptyKey(TKey keyValue);

        /// <summary>
        /// The argument is a position in the list order, not an ID, so the item at a given position
        /// changes after sorting.
        /// </summary>
        public TValue this[int index]
        {
            get { return _list[index]; }
        }

        /// <summary>
        /// A missing ID throws KeyNotFoundException from the dictionary lookup.
        /// </summary>
        public TValue GetByID(TKey id)
        {
            return _dic[id];
        }

        public TValue GetByID(TKey id, string notFoundErrorText)
        {
            if (_dic.ContainsKey(id))
            {
                return _dic[id];
            }

            // A missing ID raises ArgumentException with the given text, or with the built-in
            // message when that text is empty.
            throw new ArgumentException(!notFoundErrorText.IsEmpty() ? notFoundErrorText : "Элемент коллекции не найден.");
        }

        public TValue GetByID(TKey id, TValue defItem)
        {
            if (!_dic.ContainsKey(id))
            {
                return defItem;
            }

            return _dic[id];
        }

        /// <summary>
        /// Looks up by the passed item's ID, so a different instance with the same ID returns the
        /// stored instance.
        /// </summary>
        public TValue GetByID(TValue item, TValue defItem)
        {
            if (!_dic.ContainsKey(item.ID))
            {
                return defItem;
            }

            return _dic[item.ID];
        }

        /// <summary>
        /// List.IndexOf uses the items' ID-based Equals, so any item with a matching ID is found,
        /// not only the stored instance.
        /// </summary>
        public int IndexOf(TValue value)
        {
            return _list.IndexOf(value);
        }

        public int Count
        {
            get { return _dic.Count; }
        }

        public bool Contains(TKey id)
        {
            return _dic.ContainsKey(id);
        }

        /// <summary>
        /// The dictionary is filled first: a duplicate ID makes Dictionary.Add throw before the
        /// list changes, so the two stores stay in step.
        /// </summary>
        public TValue Add(TValue item)
        {
            _dic.Add(item.ID, item);
            _list.Add(item);
            return item;
        }

        public TValue Add(TKey id, string name,
            string description = "", ItemState state = ItemState.Unchanged)
        {
            var item = new TValue();
            item.Init(id, name, description, state);
            return Add(item);
        }

        public void Clear()
        {
            _dic.Clear();
            _list.Clear();
        }

        /// <summary>
        /// An unknown ID throws KeyNotFoundException from the lookup before either store is
        /// changed.
        /// </summary>
        public void Remove(TKey id)
        {
            var item = _dic[id];
            _dic.Remove(id);
            _list.Remove(item);
        }

        /// <summary>
        /// Clears the collection, then adds one item per row with State set to Unchanged. Any
        /// failure, including two rows with the same key, is wrapped in a general Exception, and
        /// the rows added before the failure stay in the collection.
        /// </summary>
        public void LoadFrom(DataTable dt, string keyField,
            string nameField, string descField = "")
        {
            try
            {
                Clear();
                for (var i = 0; i < dt.Rows.Count; i++)
                {
                    var r = new SafeDataRow(dt.Rows[i]);
                    var item = new TValue();
                    item.Init(ToKeyValue(r.ToObject(keyField)),
                             r.ToString(nameField, ""),
                             r.ToString(descField, ""),
                             ItemState.Unchanged);
                    Add(item);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Ошибка загрузки списка элементов.", ex);
            }
        }

        /// <summary>
        /// Works like the DataTable overload but walks the view's rows, so the view's filter and
        /// sort decide which rows are loaded and in what order.
        /// </summary>
        public void LoadFrom(DataView dv, string keyField,
            string nameField, string descField = "")
        {
            try
            {
                Clear();
                for (var i = 0; i < dv.Count; i++)
                {
                    var r = new SafeDataRow(dv[i].Row);
                    var item = new TValue();
                    item.Init(ToKeyValue(r.ToObject(keyField)),
                             r.ToString(nameField, ""),
                             r.ToString(descField, ""),
                             ItemState.Unchanged);
                    Add(item);
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Ошибка загрузки списка элементов.", ex);
            }
        }

        /// <summary>
        /// Clears this collection, then adds new item instances filled through CopyFrom, in the
        /// source's list order.
        /// </summary>
        public void CopyFrom(SimpleItemColl<TKey, TValue> src)
        {
            Clear();
            foreach (var item in src)
            {
                var item2 = new TValue();
                item2.CopyFrom(item);
                Add(item2);
            }
        }

        /// <summary>
        /// Compares only the sets of IDs: when the counts match and every ID here is also in val,
        /// the result is false even if names or descriptions differ. For example, {1,2} against
        /// {2,1} gives false, and {1,2} against {1,3} gives true.
        /// </summary>
        public bool IsDifferFrom(SimpleItemColl<TKey, TValue> val)
        {
            if (Count != val.Count)
            {
                return true;
            }

            foreach (var item in _dic.Values)
            {
                if (!val.Contains(item.ID))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the existing item when the ID is present; otherwise it adds a new item with an
        /// empty description. An empty key yields null unless considerEmptyKey is set: GetOrAdd(0,
        /// "x") on an int collection returns null and adds nothing.
        /// </summary>
        public TValue GetOrAdd(TKey id, string name, bool considerEmptyKey = false)
        {
            if (considerEmptyKey || !IsEmptyKey(id))
            {
                if (Contains(id))
                {
                    return GetByID(id);
                }
                var item = new TValue();
                item.Init(id, name, "", ItemState.Unchanged);
                return Add(item);
            }
            return null;
        }

        /// <summary>
        /// Reorders only the list, comparing names without regard to case. Lookups by ID are
        /// unaffected, while the index and enumeration follow the new order.
        /// </summary>
        public void SortByName()
        {
            _list.Sort(new _NameComparer());
        }

        protected void Sort(IComparer<TValue> comparer)
        {
            _list.Sort(comparer);
        }

        #region IEnumerable<TValue> Members

        /// <summary>
        /// Enumerates the list, so callers see list order; changing the collection during
        /// enumeration makes the list enumerator throw.
        /// </summary>
        public IEnumerator<TValue> GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _list.GetEnumerator();
        }

        #endregion

        private class _NameComparer : IComparer<TValue>
        {
            #region IComparer<TValue> Members

            public int Compare(TValue x, TValue y)
            {
                return string.Compare(x.Name, y.Name, true);
            }

            #endregion
        }

        #region ISimpleItemColl Members

        public bool IsDifferFromColl(ISimpleItemColl src)
        {
            var coll = src as SimpleItemColl<TKey, TValue>;
            if (coll == null)
            {
                throw new ArgumentException();
            }

            return IsDifferFrom(coll);
        }

        public void CopyFromColl(ISimpleItemColl src)
        {
            var coll = src as SimpleItemColl<TKey, TValue>;
            if (coll == null)
            {
                throw new ArgumentException();
            }

            CopyFrom(coll);
        }

        #endregion
    }
}
