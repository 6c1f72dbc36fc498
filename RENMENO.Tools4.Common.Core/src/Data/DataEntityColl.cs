/*
 * Keeps each data entity both in a dictionary by its Key and in a list by position, so lookups go
 * by key while indexing, enumeration and sorting go by position. Members that change the stores
 * update both under a lock on the collection instance itself, and that instance is exposed as
 * SyncRoot. Removal, replacement and Clear dispose the dropped items when they implement
 * IDisposable. CopyFrom and the LoadFrom overloads clear first, then make fresh items through
 * CreateNewItem and fill them through the entity's own CopyFrom or LoadFrom before adding them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Security.Permissions;

namespace RENMENO.Tools4.Common.Core.Data
{
    [Serializable]
    public class DataEntityColl<TKey, TValue> : IList<TValue>, IList where TValue : IDataEntity<TKey>, new()
    {
        #region Construct
        public DataEntityColl()
        {
        }
        #endregion Construct
        
        #region fields
        /// <summary>
        /// Key index that must hold the same items as _list, so each add, insert, remove or replace
        /// touches both; Count is read from here.
        /// </summary>
        private readonly Dictionary<TKey, TValue> _dic = new Dictionary<TKey, TValue>();
        /// <summary>
        /// Positional order of the same items, which is insertion order unless Sort or an Insert
        /// changes it.
        /// </summary>
        private readonly List<TValue> _list =new List<TValue>();
        #endregion
        #region public property

        /// <summary>
        /// Positional access only; an index outside 0..Count-1 throws from the list. Setting
        /// through the interface indexers replaces by the value's Key, not by position.
        /// </summary>
        public TValue this[int index]
        {
            get
            {
                lock (this)
                {
                    return _list[index];
                }
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException for an absent key; TryGetValue is the form that does not
        /// throw.
        /// </summary>
        public TValue GetByKey(TKey key)
        {
            lock (this)
            {
                return _dic[key];
            }
        }

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (this)
            {
                return _dic.TryGetValue(key, out value);
            }
        }

        /// <summary>
        /// Returns default(TValue) when the key is absent, which is null for reference-type
        /// entities.
        /// </summary>
        public TValue TryGetValue(TKey key)
        {
            lock (this)
            {
                TValue value;
                _dic.TryGetValue(key, out value);
                return value;
            }
        }
        
        public int Count
        {
            get
            {
                lock (this)
                {
                    return _dic.Count;
                }
            }
        }
        
        public bool Contains(TKey key)
        {
            lock (this)
            {
                return _dic.ContainsKey(key);
            }
        }


        /// <summary>
        /// The dictionary add comes first, so a duplicate key throws before the list is touched and
        /// the two stores stay in step. The same item is returned for chaining.
        /// </summary>
        public virtual TValue Add(TValue item)
        {
            lock (this)
            {
                _dic.Add(item.Key, item);
                _list.Add(item);
                return item;
            }
        }

        /// <summary>
        /// The loop walks the list, so items are disposed in positional order before both stores
        /// are emptied; Monitor locks are re-entrant, so the lock taken again during enumeration
        /// does not block.
        /// </summary>
        public virtual void Clear()
        {
            lock (this)
            {
                foreach (TValue value in this)
                {
                    object disposable = value;
                    (disposable as IDisposable)?.Dispose();
                }
                _dic.Clear();
                _list.Clear();
            }
        }

        /// <summary>
        /// A value-type default is already a usable instance, so it is returned as is; a reference
        /// type gets a fresh object from the parameterless constructor that the new() constraint
        /// requires. CopyFrom and LoadFrom use this to make every item they add.
        /// </summary>
        public virtual TValue CreateNewItem()
        {
            // Note, value types are never null
            if (default(TValue) != null)
                return default(TValue);
            return System.Activator.CreateInstance<TValue>();
        }

        /// <summary>
        /// The indexer lookup throws for an absent key before anything changes; the list removal
        /// uses default equality and drops the first matching entry.
        /// </summary>
        public virtual void Remove(TKey key)
        {
            lock (this)
            {
                TValue value = _dic[(key)];
                _dic.Remove(key);
                _list.Remove(value);
                object disposable = value;
                (disposable as IDisposable)?.Dispose();
            }
        }

        public virtual void Remove(TValue item)
        {
            lock (this)
            {
                // A different instance with a stored key removes the stored item; nothing is
                // removed or disposed when neither the item nor its key is stored.
                TKey key;
                // The stored item is found by equality and not only by its Key, so an item moved
                // by ReplaceKey is still found under its current dictionary key.
                if (!TryFindKey(item, out key))
                {
                    TValue stored;
                    if (!_dic.TryGetValue(item.Key, out stored))
                        return;
                    key = item.Key;
                    item = stored;
                }
                _dic.Remove(key);
                _list.Remove(item);
                object disposable = item;
                (disposable as IDisposable)?.Dispose();
            }
        }

        /// <summary>
        /// The fast path checks the entry under item.Key; otherwise every entry is scanned.
        /// Equality is the default comparer, so it is reference identity unless TValue overrides
        /// Equals. Example: an item whose Key is 5 but which is stored under 7 after ReplaceKey(5,
        /// 7) misses the fast path, and the scan returns 7.
        /// </summary>
        private bool TryFindKey(TValue item, out TKey key)
        {
            TValue stored;
            if (_dic.TryGetValue(item.Key, out stored) && EqualityComparer<TValue>.Default.Equals(stored, item))
            {
                key = item.Key;
                return true;
            }
            foreach (KeyValuePair<TKey, TValue> pair in _dic)
            {
                if (EqualityComparer<TValue>.Default.Equals(pair.Value, item))
                {
                    key = pair.Key;
                    return true;
                }
            }
            key = default(TKey);
            return false;
        }

        /// <summary>
        /// Throws if item.Key is absent. The new item takes the old one's list position, so order
        /// is kept, and the old item is disposed afterwards.
        /// </summary>
        public virtual TValue Replace(TValue item)
        {
            lock (this)
            {
                TValue value = _dic[(item.Key)];
                _dic[item.Key] = item;
                _list[_list.IndexOf(value)] = item;
                object disposable = value;
                (disposable as IDisposable)?.Dispose();
                return item;
            }
        }

        /// <summary>
        /// The lookup runs before the equality check, so an absent oldKey throws even when newKey
        /// equals it. The list is not touched, so the item keeps its position.
        /// </summary>
        public virtual void ReplaceKey(TKey oldKey, TKey newKey)
        {
            lock (this)
            {
                TValue value = _dic[(oldKey)];
                if (_dic.Comparer.Equals(oldKey, newKey))
                    return;
                // A new key that another item already uses throws before anything changes.
                _dic.Add(newKey, value);
                _dic.Remove(oldKey);
                // Only the dictionary changes, so the item's own Key property still holds the old
                // value; Remove(TValue) finds the item by its stored entry, while Replace looks up
                // by item.Key and so uses the old key.
            }
        }

        /// <summary>
        /// Lock re-entry lets the nested Contains, Replace and Add calls run inside one critical
        /// section, so no other caller can change the key between the check and the change.
        /// </summary>
        public TValue AddOrReplace(TValue item)
        {
            lock (this)
            {
                return Contains(item.Key) ? Replace(item) : Add(item);
            }
        }
        /// <summary>
        /// When the key exists, the stored item is returned instead of the argument, and the
        /// argument is neither added nor disposed.
        /// </summary>
        public TValue GetOrAdd(TValue item)
        {
            lock (this)
            {
                return Contains(item.Key) ? GetByKey(item.Key) : Add(item);
            }
        }
        /// <summary>
        /// Each destination item is a new instance from CreateNewItem, filled by the entity's
        /// CopyFrom, so for reference types the two collections share no item objects.
        /// </summary>
        public virtual void CopyFrom(DataEntityColl<TKey, TValue> src)
        {
            lock (this)
            {
                Clear();
                foreach (TValue valueSrc in src)
                {
                    IDataEntity<TKey> dataEntitySrc = valueSrc;
                    TValue valueDst = CreateNewItem();
                    valueDst.CopyFrom(dataEntitySrc);
                    Add(valueDst);
                }
            }
        }

        /// <summary>
        /// Equal counts plus every source key being present means both hold the same key set, since
        /// keys are unique; each pair is then compared with the entity's IsDifferFrom. Example:
        /// both counts are 3 and source key 9 is missing here, so the result is true at once. Order
        /// is ignored.
        /// </summary>
        public bool IsDifferFrom(DataEntityColl<TKey, TValue> src)
        {
            lock (this)
            {
                if (Count != src.Count)
                    return true;
                foreach (TValue valueSrc in src)
                {
                    IDataEntity<TKey> dataEntitySrc = valueSrc;
                    if (!Contains((dataEntitySrc).Key))
                        return true;
                    if (GetByKey(dataEntitySrc.Key).IsDifferFrom(dataEntitySrc))
                        return true;
                }
                return false;
            }
        }

        public static bool IsDiffer(DataEntityColl<TKey, TValue> coll1, DataEntityColl<TKey, TValue> coll2)
        {
            //Если один из контейнеров равен null, а другой нет - возвращаем true
            if ((coll1 == null && coll2 != null) || (coll1 != null && coll2 == null))
                return true;

            //Если оба контейнера не равны null, то проверяем их
            if (coll1 != null && coll2 != null)
                return coll1.IsDifferFrom(coll2);

            //Если не выполнили ни одного условия, то объекты равны
            return false;
        }

        /// <summary>
        /// Clear runs first, so a failure part-way leaves only the rows loaded before it. Any
        /// error, including a duplicate key from Add, is rethrown wrapped, with the original as the
        /// inner exception. auxiliaryParams go unchanged to each item's LoadFrom.
        /// </summary>
        public void LoadFrom(DataTable dt, params object[] auxiliaryParams)
        {
            lock (this)
            {
                try
                {
                    Clear();
                    for (int i = 0; i < dt.Rows.Count; i++)
                    {
                        TValue item = CreateNewItem();
                        item.LoadFrom(dt.Rows[i], auxiliaryParams);
                        Add(item);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Ошибка загрузки списка данных.", ex);
                }
            }
        }

        /// <summary>
        /// Walks the view, so rows arrive in the view's sort and filter order and not in the
        /// table's.
        /// </summary>
        public void LoadFrom(DataView dv, params object[] auxiliaryParams)
        {
            lock (this)
            {
                try
                {
                    Clear();
                    for (int i = 0; i < dv.Count; i++)
                    {
                        TValue item = CreateNewItem();
                        item.LoadFrom(dv[i].Row, auxiliaryParams);
                        Add(item);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Ошибка загрузки списка данных.", ex);
                }
            }
        }

        /// <summary>
        /// Same flow over a plain row array; an empty array leaves the collection empty.
        /// </summary>
        public void LoadFrom(DataRow[] drs, params object[] auxiliaryParams)
        {
            lock (this)
            {
                try
                {
                    Clear();
                    for (int i = 0; i < drs.Length; i++)
                    {
                        TValue item = CreateNewItem();
                        item.LoadFrom(drs[i], auxiliaryParams);
                        Add(item);
                    }
                }
                catch (Exception ex)
                {
                    throw new Exception("Ошибка загрузки списка данных.", ex);
                }
            }
        }
        #endregion

        /// <summary>
        /// Only the list is reordered, so key lookups are unaffected while indexes and enumeration
        /// order change.
        /// </summary>
        protected void Sort(IComparer<TValue> comparer)
        {
            lock (this)
            {
                _list.Sort(comparer);
            }
        }

        #region IList<TValue> Members


        /// <summary>
        /// Enumeration follows _list, so it reflects Sort and Insert order rather than dictionary
        /// order.
        /// </summary>
        IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator()
        {
            lock (this)
            {
                return _list.GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            lock (this)
            {
                return _list.GetEnumerator();
            }
        }

        int IList<TValue>.IndexOf(TValue item)
        {
            lock (this)
            {
                return _list.IndexOf(item);
            }
        }

        /// <summary>
        /// Inserts at a position instead of appending; the dictionary add comes first, so a
        /// duplicate key throws before the list changes.
        /// </summary>
        void IList<TValue>.Insert(int index, TValue item)
        {
            lock (this)
            {
                _dic.Add(item.Key, item);
                _list.Insert(index, item);
            }
        }

        /// <summary>
        /// Takes the item at the index and removes it through Remove(TValue), which also disposes
        /// it.
        /// </summary>
        void IList<TValue>.RemoveAt(int index)
        {
            Remove(this[index]);
        }

        TValue IList<TValue>.this[int index]
        {
            get { return this[index]; }
            set { Replace(value); }
        }

        #endregion

        #region ICollection<TValue> Members


        void ICollection<TValue>.Add(TValue item)
        {
            Add(item);
        }

        void ICollection<TValue>.Clear()
        {
            Clear();
        }

        /// <summary>
        /// Membership is by key only, so a different instance with a stored key counts as
        /// contained.
        /// </summary>
        bool ICollection<TValue>.Contains(TValue item)
        {
            return Contains(item.Key);
        }

        void ICollection<TValue>.CopyTo(TValue[] array, int arrayIndex)
        {
            lock (this)
            {
                _list.CopyTo(array, arrayIndex);
            }
        }

        int ICollection<TValue>.Count
        {
            get { return Count; }
        }

        bool ICollection<TValue>.IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Returns true when either the key or the instance is found, then hands over to
        /// Remove(TValue), which disposes the removed item.
        /// </summary>
        bool ICollection<TValue>.Remove(TValue item)
        {
            lock (this)
            {
                if(!Contains(item.Key) && !_list.Contains(item))
                    return false;
                Remove(item);
                return true;
            }
        }

        #endregion
        #region IList Members

        /// <summary>
        /// Returns the new item's index; because Add appends, this is normally Count-1, though
        /// IndexOf reports the first equal entry.
        /// </summary>
        int IList.Add(object value)
        {
            lock (this)
            {
                return _list.IndexOf(Add((TValue) value));
            }
        }

        void IList.Clear()
        {
            Clear();
        }

        bool IList.Contains(object value)
        {
            return Contains(((TValue) value).Key);
        }

        int IList.IndexOf(object value)
        {
            lock (this)
            {
                return _list.IndexOf((TValue)value);
            }
        }

        /// <summary>
        /// Same as the generic Insert after the cast; a value of another type throws
        /// InvalidCastException.
        /// </summary>
        void IList.Insert(int index, object value)
        {
            lock (this)
            {
                TValue item = (TValue)value;
                _dic.Add(item.Key, item);
                _list.Insert(index, item);
            }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        void IList.Remove(object value)
        {
            Remove((TValue) value);
        }

        void IList.RemoveAt(int index)
        {
            Remove(this[index]);
        }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { Replace((TValue) value); }
        }

        #endregion
        #region ICollection Members

        void ICollection.CopyTo(Array array, int index)
        {
            lock (this)
            {
                ((ICollection)_list).CopyTo(array, index);
            }
        }

        int ICollection.Count
        {
            get { return Count; }
        }

        /// <summary>
        /// Reports true because the members that touch the stores lock on this instance, which is
        /// also SyncRoot, so external code that locks SyncRoot excludes those operations.
        /// </summary>
        bool ICollection.IsSynchronized
        {
            get { return true; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        #endregion
    }
}
