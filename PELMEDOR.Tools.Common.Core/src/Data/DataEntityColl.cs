using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;

namespace PELMEDOR.Tools.Common.Core.Data
{
    /// <summary>
    /// Коллекция универсальных сущностей данных.
    /// </summary>
    [Serializable]
    public class DataEntityColl<TKey, TValue> : IEnumerable<TValue>, IEnumerable, IList<TValue>, ICollection<TValue>, IList, ICollection where TValue : IDataEntity<TKey>, new()
    {
        /// <summary>
        /// _dic and _list hold the same items. _dic serves key lookups, and _list keeps insertion
        /// order and positions. Every add and remove below touches both, so Count, read from _dic,
        /// matches the list length.
        /// </summary>
        private readonly Dictionary<TKey, TValue> _dic = new Dictionary<TKey, TValue>();
        private readonly List<TValue> _list = new List<TValue>();

        /// <summary> Число элементов в наборе данных. </summary>
        public int Count {
            get {
                lock (this)
                    return _dic.Count; }
        }

        /// <summary> Получить по индексу. </summary>
        public TValue this[int index] {
            get {
                lock (this)
                    return _list[index]; }
        }

        /// <summary> Получить по ключу. </summary>
        /// <param name="key"> Ключ. </param>
        public TValue GetByKey(TKey key) {
            lock (this)
                return _dic[key];
        }

        /// <summary> Попытаться получить по ключу. </summary>
        /// <param name="key">   Ключ. </param>
        /// <param name="value"> Значение. </param>
        public bool TryGetValue(TKey key, out TValue value) {
            lock (this)
                return _dic.TryGetValue(key, out value);
        }

        /// <summary> Попытаться получить по ключу. </summary>
        /// <param name="key">   Ключ. </param>
        public TValue TryGetValue(TKey key) {
            lock (this) {
                TValue value;
                _dic.TryGetValue(key, out value);
                // A missing key returns default(TValue), which is null for reference types.
                return value;
            }
        }

        /// <summary> Наличие записи по ключу. </summary>
        /// <param name="key"> Ключ. </param>
        public bool Contains(TKey key) {
            lock (this)
                return (_dic.ContainsKey(key));
        }

        /// <summary>
        /// Добавить объект в набор данных.
        /// Если такой объект есть в наборе, 
        /// будет сгенерировано исключение.
        /// </summary>
        /// <param name="item"> Объект. </param>
        public virtual TValue Add(TValue item) {
            lock (this) {
                // The key goes into _dic first. A duplicate or null key throws there, before _list
                // is touched, so a failed Add leaves the collection unchanged.
                _dic.Add(item.Key, item);
                _list.Add(item);
                return item;
            }
        }

        /// <summary> Очистить. </summary>
        public virtual void Clear() {
            lock (this) {
                // Items that implement IDisposable are disposed before removal. References handed
                // out earlier must not be used after Clear, and the same holds for Remove and
                // Replace.
                foreach (var itm in this) {
                    var entity = (IDataEntity<TKey>)itm;
                    if (entity is IDisposable)
                        ((IDisposable)entity).Dispose();
                }
                _dic.Clear();
                _list.Clear();
            }
        }

        /// <summary> Создать новый элемент. </summary>
        public virtual TValue CreateNewItem() {
            // CopyFrom and LoadFrom create every item here. Override it to produce a derived item
            // type.
            return new TValue();
        }

        /// <summary>
        /// Убрать объект из набора данных.
        /// Если такого объекта нет в наборе, 
        /// будет сгенерировано исключение.
        /// </summary>
        /// <param name="key"> Ключ. </param>
        public virtual void Remove(TKey key) {
            lock (this) {
                var oldItem = _dic[key];
                _dic.Remove(key);
                _list.Remove(oldItem);
                if (oldItem is IDisposable) {
                    ((IDisposable)oldItem).Dispose();
                }
            }
        }

        /// <summary>
        /// Убрать объект из набора данных.
        /// </summary>
        /// <param name="item"> Объект. </param>
        public virtual void Remove(TValue item) {
            lock (this) {
                TValue stored;
                if (_dic.TryGetValue(item.Key, out stored))
                    item = stored;
                else
                    // An item moved by ReplaceKey is stored under a key other than its own.
                    foreach (var pair in _dic)
                        if (EqualityComparer<TValue>.Default.Equals(pair.Value, item)) {
                            _dic.Remove(pair.Key);
                            break;
                        }
                _dic.Remove(item.Key);
                _list.Remove(item);
                if (item is IDisposable) {
                    ((IDisposable)item).Dispose();
                }
            }
        }

        /// <summary> Заменить значение по ключу. </summary>
        public virtual TValue Replace(TValue item) {
            lock (this) {
                // A missing key throws KeyNotFoundException here, so Replace never adds an item.
                var oldItem = _dic[item.Key];
                _dic[item.Key] = item;
                // The new item takes the old item's position. For example, with [A, B, C],
                // replacing B with B2 under the same key gives [A, B2, C].
                _list[_list.IndexOf(oldItem)] = item;
                if (oldItem is IDisposable) {
                    ((IDisposable)oldItem).Dispose();
                }
                return item;
            }
        }

        /// <summary> Заменить значение по новому ключу. </summary>
        /// <param name="oldKey"> Старый ключ. </param>
        /// <param name="newKey"> Новый ключ. </param>
        public virtual void ReplaceKey(TKey oldKey, TKey newKey) {
            lock (this) {
                var item = _dic[oldKey];
                if (_dic.Comparer.Equals(oldKey, newKey)) return;
                _dic.Add(newKey, item);
                _dic.Remove(oldKey);
            }
        }

        /// <summary>
        /// Добавить объект или Заменить значение.
        /// </summary>
        /// <param name="item">Объект.</param>
        public TValue AddOrReplace(TValue item)
        {
            // Monitor locks are reentrant, so the nested Contains, Replace and Add take the same
            // lock again. The key check and the chosen action happen as one step.
            lock (this)
                return Contains(item.Key) ? Replace(item) : Add(item);
        }

        /// <summary>
        /// Получить объект или Добавить объект.
        /// </summary>
        /// <param name="item"> Объект. </param>
        /// <returns> Искомый или добавленный объект. </returns>
        public TValue GetOrAdd(TValue item)
        {
            lock (this)
                return Contains(item.Key) ? GetByKey(item.Key) : Add(item);
        }

        /// <summary> Скопировать из. </summary>
        /// <param name="src"> Источник. </param>
        public virtual void CopyFrom(DataEntityColl<TKey, TValue> src) {
            lock (this) {
                Clear();
                foreach (TValue itm in src) {
                    var entity = (IDataEntity<TKey>)itm;
                    // Each source item is copied into a new item from CreateNewItem, so this
                    // collection shares no item objects with src.
                    var newEntity = CreateNewItem();
                    newEntity.CopyFrom(entity);
                    Add(newEntity);
                }
            }
        }

        /// <summary> Отличается ли от. </summary>
        /// <param name="src"> Источник. </param>
        public bool IsDifferFrom(DataEntityColl<TKey, TValue> src) {
            lock (this) {
                // Equal counts plus every src key found here mean both hold the same key set.
                // After that, only the per-item comparison can report a difference.
                if (Count != src.Count) return true;
                foreach (TValue itm in src) {
                    var entity = (IDataEntity<TKey>)itm;
                    if (!Contains(entity.Key)) return true;
                    if (GetByKey(entity.Key).IsDifferFrom(entity)) return true;
                }
                return false;
            }
        }

        /// <summary> Отличаются ли 2 коллекции. </summary>
        public static bool IsDiffer(DataEntityColl<TKey, TValue> coll1, DataEntityColl<TKey, TValue> coll2) {
            // Two nulls count as equal, and exactly one null counts as different.
            if (coll1 == null && coll2 == null) return false;
            if (coll1 == null && coll2 != null) return true;
            if (coll1 != null && coll2 == null) return true;
            return coll1.IsDifferFrom(coll2);
        }

        /// <summary> Загрузить из записей БД </summary>
        /// <param name="dt"> Таблица записей БД. </param>
        /// <param name="auxiliaryParams"> Дополнительные параметры. </param>
        public void LoadFrom(DataTable dt, params object[] auxiliaryParams) {
            lock (this) {
                try {
                    // The old items are cleared and disposed first. If a row fails to load or
                    // repeats a key, the items added so far stay, and the error is rethrown
                    // wrapped with the original as its inner exception.
                    Clear();
                    for (int i = 0; i < dt.Rows.Count; i++) {
                        var item = CreateNewItem();
                        item.LoadFrom(dt.Rows[i], auxiliaryParams);
                        Add(item);
                    }
                }
                catch (Exception ex) {
                    throw new Exception("Ошибка загрузки списка данных.", ex);
                }
            }
        }

        /// <summary> Загрузить из записей БД </summary>
        /// <param name="dv"> Представление записей БД. </param>
        /// <param name="auxiliaryParams"> Дополнительные параметры. </param>
        public void LoadFrom(DataView dv, params object[] auxiliaryParams) {
            lock (this) {
                try {
                    Clear();
                    for (int i = 0; i < dv.Count; i++) {
                        var item = CreateNewItem();
                        // Rows are read in the view's order, so the view's sort and filter decide
                        // the order and membership.
                        item.LoadFrom(dv[i].Row, auxiliaryParams);
                        Add(item);
                    }
                }
                catch (Exception ex) {
                    throw new Exception("Ошибка загрузки списка данных.", ex);
                }
            }
        }

        /// <summary> Загрузить из записей БД </summary>
        /// <param name="drs"> Записи БД. </param>
        /// <param name="auxiliaryParams"> Дополнительные параметры. </param>
        public void LoadFrom(DataRow[] drs, params object[] auxiliaryParams) {
            lock (this) {
                try {
                    Clear();
                    for (int i = 0; i < drs.Length; i++) {
                        var item = CreateNewItem();
                        item.LoadFrom(drs[i], auxiliaryParams);
                        Add(item);
                    }
                }
                catch (Exception ex) {
                    throw new Exception("Ошибка загрузки списка данных.", ex);
                }
            }
        }

        /// <summary> Отсортировать. </summary>
        /// <param name="comparer"> Компаратор. </param>
        protected void Sort(IComparer<TValue> comparer) {
            // Only _list is reordered. Positions change, while key lookups stay the same.
            lock (this)
                _list.Sort(comparer);
        }

        #region IEnumerable, IList, IList<>

        IEnumerator<TValue> IEnumerable<TValue>.GetEnumerator() {
            // The lock covers only getting the enumerator, not the iteration. Callers that
            // enumerate while other threads may change the collection should lock SyncRoot for the
            // whole loop.
            lock (this)
                return _list.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            lock (this)
                return _list.GetEnumerator();
        }

        int IList<TValue>.IndexOf(TValue item) {
            lock (this) {
                return _list.IndexOf(item);
            }
        }

        void IList<TValue>.Insert(int index, TValue item) {
            lock (this) {
                // The key is added first, so a duplicate key throws before the list changes.
                _dic.Add(item.Key, item);
                _list.Insert(index, item);
            }
        }

        void IList<TValue>.RemoveAt(int index) {
            // This goes through Remove, so the removed item is also disposed.
            Remove(this[index]);
        }

        TValue IList<TValue>.this[int index] {
            get { return this[index]; }
            // The index is not used. The value replaces the stored item with the same key,
            // wherever that item sits.
            set { Replace(value); }
        }

        void ICollection<TValue>.Add(TValue item) {
            Add(item);
        }

        void ICollection<TValue>.Clear() {
            Clear();
        }

        bool ICollection<TValue>.Contains(TValue item) {
            // Membership is by key, not by reference. A different object with an equal key counts
            // as contained.
            return Contains(item.Key);
        }

        void ICollection<TValue>.CopyTo(TValue[] array, int arrayIndex) {
            lock (this)
                _list.CopyTo(array, arrayIndex);
        }

        int ICollection<TValue>.Count {
            get { return Count; }
        }

        bool ICollection<TValue>.IsReadOnly {
            get { return false; }
        }

        bool ICollection<TValue>.Remove(TValue item) {
            lock (this) {
                // A missing key returns false instead of throwing.
                if (!Contains(item.Key)) return false;
                Remove(item);
                return true;
            }
        }

        int IList.Add(object value) {
            // A value of the wrong type throws InvalidCastException before anything is added.
            lock (this)
                return _list.IndexOf(Add((TValue)value));
        }

        void IList.Clear() {
            Clear();
        }

        bool IList.Contains(object value) {
            return Contains(((TValue)value).Key);
        }

        int IList.IndexOf(object value) {
            lock (this) {
                return _list.IndexOf((TValue)value);
            }
        }

        void IList.Insert(int index, object value) {
            lock (this) {
                var val = (TValue)value;
                _dic.Add(val.Key, val);
                _list.Insert(index, val);
            }
        }

        bool IList.IsFixedSize {
            get { return false; }
        }

        bool IList.IsReadOnly {
            get { return false; }
        }

        void IList.Remove(object value) {
            Remove((TValue)value);
        }

        void IList.RemoveAt(int index) {
            Remove(this[index]);
        }

        object IList.this[int index] {
            get { return this[index]; }
            set { Replace((TValue)value); }
        }

        void ICollection.CopyTo(Array array, int index) {
            lock (this)
                ((ICollection)_list).CopyTo(array, index);
        }

        int ICollection.Count {
            get { return Count; }
        }

        bool ICollection.IsSynchronized {
            // True because every member locks on this instance, the same object SyncRoot returns.
            get { return true; }
        }

        object ICollection.SyncRoot {
            get { return this; }
        }

        #endregion

        /// <summary> Для каждого элемента. </summary>
        /// <param name="action"> The action. </param>
        public void ForEach(Action<TValue> action) {
            // The action runs while the lock is held, so other threads wait until it returns.
            // Adding or removing items inside the action changes _list during the foreach, and the
            // List<T> enumerator then throws InvalidOperationException.
            lock (this)
                foreach (TValue value in _list)
                    action(value);
        }
    }
}
