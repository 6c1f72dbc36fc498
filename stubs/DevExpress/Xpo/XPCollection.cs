// Stand-in for DevExpress XPO (collections of persistent objects), written from the callers in this
// repository (DRAMEVAN.Reporting.Client.API sync jobs, DRAMEVAN.Reporting.Client.Desk pages and lists); the
// real library is not served by any registry here.
// A collection loads the objects of a class (or of an owner's association) on first use, keeps those
// passing Criteria, and shows those passing Filter in Sorting order; grids bind to it as a list.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    public sealed class SortProperty
    {
        public SortProperty(string propertyName, SortingDirection direction)
        {
            PropertyName = propertyName;
            Direction = direction;
        }

        public string PropertyName { get; }
        public SortingDirection Direction { get; }
    }

    /// <summary>The sort order of a collection: first property first.</summary>
    public sealed class SortingCollection : IEnumerable<SortProperty>
    {
        private readonly List<SortProperty> _items = new List<SortProperty>();

        public SortingCollection()
        {
        }

        public SortingCollection(params SortProperty[] sortProperties)
        {
            _items.AddRange(sortProperties);
        }

        internal event EventHandler Changed;

        public void Add(SortProperty sortProperty)
        {
            _items.Add(sortProperty);
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public int Count { get { return _items.Count; } }

        public SortProperty this[int index] { get { return _items[index]; } }

        public IEnumerator<SortProperty> GetEnumerator() { return _items.GetEnumerator(); }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public abstract class XPBaseCollection : IBindingList, ITypedList, ISupportInitialize, IDisposable
    {
        private readonly Session _session;
        private readonly Type _elementType;
        private readonly XPCustomObject _owner;
        private readonly XPMemberInfo _ownerMember;
        private CriteriaOperator _criteria, _filter;
        private SortingCollection _sorting;
        private List<XPCustomObject> _items, _visible;
        private int _visibleVersion;
        private Dictionary<object, XPCustomObject> _lookup;
        private List<XPCustomObject> _lookupExtra;
        private PropertyDescriptorCollection _properties;

        internal XPBaseCollection(Session session, Type elementType, CriteriaOperator criteria, SortProperty[] sorting)
        {
            _session = session ?? Session.DefaultSession;
            _elementType = elementType;
            _criteria = criteria;
            if (sorting != null && sorting.Length > 0) Sorting = new SortingCollection(sorting);
        }

        internal XPBaseCollection(Session session, Type elementType, XPCustomObject owner, XPMemberInfo ownerMember)
            : this(session, elementType, (CriteriaOperator)null, null)
        {
            _owner = owner;
            _ownerMember = ownerMember;
        }

        /// <summary>A copy of another collection's objects, in its order.</summary>
        internal XPBaseCollection(XPBaseCollection original, Type elementType)
            : this(original.Session, elementType, (CriteriaOperator)null, null)
        {
            _items = original.Visible.ToList();
        }

        public Session Session { get { return _session; } }

        /// <summary>The condition objects are loaded by; setting it loads again.</summary>
        public CriteriaOperator Criteria
        {
            get { return _criteria; }
            set
            {
                lock (_session.SyncRoot)
                {
                    _criteria = value;
                    _items = null;
                }
                OnReset();
            }
        }

        /// <summary>The condition the loaded objects are shown by.</summary>
        public CriteriaOperator Filter
        {
            get { return _filter; }
            set
            {
                lock (_session.SyncRoot)
                {
                    _filter = value;
                    _visible = null;
                }
                OnReset();
            }
        }

        public SortingCollection Sorting
        {
            get
            {
                lock (_session.SyncRoot)
                {
                    if (_sorting == null)
                    {
                        _sorting = new SortingCollection();
                        _sorting.Changed += OnSortingChanged;
                    }
                    return _sorting;
                }
            }
            set
            {
                lock (_session.SyncRoot)
                {
                    if (_sorting != null) _sorting.Changed -= OnSortingChanged;
                    _sorting = value ?? new SortingCollection();
                    _sorting.Changed += OnSortingChanged;
                    _visible = null;
                }
                OnReset();
            }
        }

        private void OnSortingChanged(object sender, EventArgs e)
        {
            lock (_session.SyncRoot) _visible = null;
            OnReset();
        }

        public bool IsLoaded { get { return _items != null; } }

        /// <summary>The objects shown (passing Filter), counted as the grid sees them.</summary>
        public int Count { get { return Visible.Count; } }

        public object this[int index] { get { return Visible[index]; } }

        /// <summary>Loads the objects again on next use.</summary>
        public void Reload()
        {
            Unload();
            OnReset();
        }

        /// <summary>The loaded object with the key (whether or not Filter shows it), or null.</summary>
        public object Lookup(object key)
        {
            var keyMember = ElementClass.KeyMember;
            try
            {
                key = keyMember.ToKey(key);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return null;
            }
            if (key == null) return null;
            lock (_session.SyncRoot)
            {
                EnsureLoaded();
                if (_lookup == null)
                {
                    _lookup = new Dictionary<object, XPCustomObject>();
                    _lookupExtra = new List<XPCustomObject>();
                    foreach (var obj in _items)
                    {
                        if (obj.StoreKey != null && !_lookup.ContainsKey(obj.StoreKey)) _lookup[obj.StoreKey] = obj;
                        else _lookupExtra.Add(obj);
                    }
                }
                XPCustomObject found;
                if (_lookup.TryGetValue(key, out found) && IsLive(found)) return found;
                return _lookupExtra.FirstOrDefault(o => IsLive(o) && Equals(ElementClass.GetKey(o), key));
            }
        }

        #region Loading

        internal XPClassInfo ElementClass { get { return _session.GetClassInfo(_elementType); } }

        private static bool IsLive(XPCustomObject obj)
        {
            return !obj.IsDeleted && !obj.IsDiscarded;
        }

        private void EnsureLoaded()
        {
            if (_items != null) return;
            var items = _owner != null ? _session.LoadAssociation(_owner, _ownerMember) : _session.LoadObjects(ElementClass);
            _items = Session.Select(items, _elementType, _criteria);
            _visible = null;
            _lookup = null;
        }

        internal void Unload()
        {
            lock (_session.SyncRoot)
            {
                _items = null;
                _visible = null;
                _lookup = null;
            }
        }

        /// <summary>The shown objects: loaded, not deleted, passing Filter, in Sorting order.</summary>
        private List<XPCustomObject> Visible
        {
            get
            {
                lock (_session.SyncRoot)
                {
                    EnsureLoaded();
                    if (_visible != null && _visibleVersion == _session.Version) return _visible;
                    IEnumerable<XPCustomObject> shown = _items.Where(IsLive);
                    if (!ReferenceEquals(_filter, null))
                    {
                        var evaluator = new ExpressionEvaluator(ItemProperties, _filter);
                        shown = shown.Where(evaluator.Fit);
                    }
                    var list = shown.ToList();
                    if (_sorting != null && _sorting.Count > 0)
                    {
                        IOrderedEnumerable<XPCustomObject> ordered = null;
                        foreach (var sort in _sorting)
                        {
                            var evaluator = new ExpressionEvaluator(ItemProperties, new OperandProperty(sort.PropertyName));
                            Func<XPCustomObject, object> key = evaluator.Evaluate;
                            var comparer = ExpressionEvaluator.ValueComparer;
                            bool ascending = sort.Direction == SortingDirection.Ascending;
                            ordered = ordered == null
                                ? (ascending ? list.OrderBy(key, comparer) : list.OrderByDescending(key, comparer))
                                : (ascending ? ordered.ThenBy(key, comparer) : ordered.ThenByDescending(key, comparer));
                        }
                        list = ordered.ToList();
                    }
                    _visible = list;
                    _visibleVersion = _session.Version;
                    return _visible;
                }
            }
        }

        /// <summary>The loaded objects, unfiltered (for cascades).</summary>
        internal List<XPCustomObject> Objects()
        {
            lock (_session.SyncRoot)
            {
                EnsureLoaded();
                return _items.Where(IsLive).ToList();
            }
        }

        private PropertyDescriptorCollection ItemProperties
        {
            get { return _properties ?? (_properties = TypeDescriptor.GetProperties(_elementType)); }
        }

        #endregion

        #region Adding and removing

        /// <summary>Adds the object; in an association collection this links it to the owner.</summary>
        internal void AddObject(XPCustomObject obj)
        {
            lock (_session.SyncRoot)
            {
                EnsureLoaded();
                if (_ownerMember != null)
                {
                    var reciprocal = _ownerMember.Reciprocal;
                    if (_ownerMember.IsManyToMany)
                    {
                        if (_items.Contains(obj)) return;
                        _session.ChangeLink(_owner, _ownerMember, obj, true);
                        obj.CachedCollection(reciprocal.Name)?.AddLoaded(_owner);
                    }
                    else if (!ReferenceEquals(reciprocal.GetValue(obj), _owner))
                    {
                        // Setting the reference moves the object between loaded collections when it is a
                        // property; a field is set here and the move done alike.
                        var oldOwner = reciprocal.GetValue(obj) as XPCustomObject;
                        reciprocal.SetValue(obj, _owner);
                        _session.MarkChanged(obj);
                        if (reciprocal.Field != null) oldOwner?.CachedCollection(_ownerMember.Name)?.RemoveLoaded(obj);
                    }
                }
                AddLoaded(obj);
            }
        }

        /// <summary>Removes the object; in an association collection this unlinks it from the owner.</summary>
        internal void RemoveObject(XPCustomObject obj)
        {
            lock (_session.SyncRoot)
            {
                EnsureLoaded();
                if (_ownerMember != null)
                {
                    var reciprocal = _ownerMember.Reciprocal;
                    if (_ownerMember.IsManyToMany)
                    {
                        if (!_items.Contains(obj)) return;
                        _session.ChangeLink(_owner, _ownerMember, obj, false);
                        obj.CachedCollection(reciprocal.Name)?.RemoveLoaded(_owner);
                    }
                    else if (ReferenceEquals(reciprocal.GetValue(obj), _owner))
                    {
                        reciprocal.SetValue(obj, null);
                        _session.MarkChanged(obj);
                    }
                }
                RemoveLoaded(obj);
            }
        }

        /// <summary>Puts the object in the loaded list (no link is made).</summary>
        internal void AddLoaded(XPCustomObject obj)
        {
            lock (_session.SyncRoot)
            {
                if (_items == null || _items.Contains(obj)) return;
                _items.Add(obj);
                _lookupExtra?.Add(obj);
                _visible = null;
            }
            OnReset();
        }

        internal void RemoveLoaded(XPCustomObject obj)
        {
            lock (_session.SyncRoot)
            {
                if (_items == null || !_items.Remove(obj)) return;
                _visible = null;
                _lookup = null;
            }
            OnReset();
        }

        #endregion

        #region Binding

        public event ListChangedEventHandler ListChanged;

        private void OnReset()
        {
            ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.Reset, -1));
        }

        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            if (listAccessors == null || listAccessors.Length == 0) return ItemProperties;
            var type = listAccessors[listAccessors.Length - 1].PropertyType;
            if (typeof(XPBaseCollection).IsAssignableFrom(type) && type.IsGenericType) type = type.GetGenericArguments()[0];
            return TypeDescriptor.GetProperties(type);
        }

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            return _elementType.Name;
        }

        /// <summary>
        /// AllowNew is fixed at false here, and AddNew below always throws NotSupportedException,
        /// so a grid bound to this stub cannot add rows through the list; in XPO, AllowNew is a
        /// settable property of XPBaseCollection.
        /// </summary>
        bool IBindingList.AllowNew { get { return false; } }
        bool IBindingList.AllowEdit { get { return true; } }
        bool IBindingList.AllowRemove { get { return true; } }
        bool IBindingList.SupportsChangeNotification { get { return true; } }
        bool IBindingList.SupportsSearching { get { return false; } }
        bool IBindingList.SupportsSorting { get { return false; } }
        bool IBindingList.IsSorted { get { return false; } }
        PropertyDescriptor IBindingList.SortProperty { get { return null; } }
        ListSortDirection IBindingList.SortDirection { get { return ListSortDirection.Ascending; } }
        object IBindingList.AddNew() { throw new NotSupportedException(); }
        void IBindingList.AddIndex(PropertyDescriptor property) { }
        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction) { throw new NotSupportedException(); }
        int IBindingList.Find(PropertyDescriptor property, object key) { throw new NotSupportedException(); }
        void IBindingList.RemoveIndex(PropertyDescriptor property) { }
        void IBindingList.RemoveSort() { throw new NotSupportedException(); }

        int IList.Add(object value)
        {
            AddObject((XPCustomObject)value);
            return IndexOf(value);
        }

        void IList.Clear()
        {
            foreach (var obj in Visible.ToList()) RemoveObject(obj);
        }

        public bool Contains(object value) { return Visible.Contains(value as XPCustomObject); }

        public int IndexOf(object value) { return Visible.IndexOf(value as XPCustomObject); }

        void IList.Insert(int index, object value) { throw new NotSupportedException(); }

        void IList.Remove(object value) { RemoveObject((XPCustomObject)value); }

        void IList.RemoveAt(int index) { RemoveObject(Visible[index]); }

        bool IList.IsReadOnly { get { return false; } }
        bool IList.IsFixedSize { get { return false; } }

        object IList.this[int index]
        {
            get { return this[index]; }
            set { throw new NotSupportedException(); }
        }

        void ICollection.CopyTo(Array array, int index) { ((ICollection)Visible.ToArray()).CopyTo(array, index); }
        object ICollection.SyncRoot { get { return _session.SyncRoot; } }
        bool ICollection.IsSynchronized { get { return false; } }

        public IEnumerator GetEnumerator() { return Visible.ToArray().GetEnumerator(); }

        void ISupportInitialize.BeginInit() { }
        void ISupportInitialize.EndInit() { }

        public void Dispose() { }

        #endregion
    }

    public class XPCollection<T> : XPBaseCollection, IList<T>
    {
        public XPCollection() : this(Session.DefaultSession) { }

        public XPCollection(Session session) : base(session, typeof(T), (CriteriaOperator)null, null) { }

        public XPCollection(Session session, CriteriaOperator theCriteria, params SortProperty[] sortProperties)
            : base(session, typeof(T), theCriteria, sortProperties) { }

        /// <summary>A collection holding the other collection's objects as they are now.</summary>
        public XPCollection(XPBaseCollection originalCollection) : base(originalCollection, typeof(T)) { }

        internal XPCollection(Session session, XPCustomObject owner, XPMemberInfo member) : base(session, typeof(T), owner, member) { }

        public new T this[int index] { get { return (T)base[index]; } }

        public new T Lookup(object key) { return (T)base.Lookup(key); }

        public void Add(T newObject) { AddObject((XPCustomObject)(object)newObject); }

        public void Remove(T theObject) { RemoveObject((XPCustomObject)(object)theObject); }

        public new IEnumerator<T> GetEnumerator()
        {
            var objects = base.GetEnumerator();
            while (objects.MoveNext()) yield return (T)objects.Current;
        }

        // IList<T>: callers cast the collection to it (e.g. ((IList<MessageFile>)message.Files).Count).
        int IList<T>.IndexOf(T item) { return IndexOf(item); }
        void IList<T>.Insert(int index, T item) { throw new NotSupportedException(); }
        void IList<T>.RemoveAt(int index) { ((IList)this).RemoveAt(index); }
        T IList<T>.this[int index] { get { return this[index]; } set { throw new NotSupportedException(); } }
        void ICollection<T>.Clear() { ((IList)this).Clear(); }
        bool ICollection<T>.Contains(T item) { return Contains(item); }
        void ICollection<T>.CopyTo(T[] array, int arrayIndex) { ((ICollection)this).CopyTo(array, arrayIndex); }
        bool ICollection<T>.Remove(T item)
        {
            if (!Contains(item)) return false;
            Remove(item);
            return true;
        }
        bool ICollection<T>.IsReadOnly { get { return false; } }
    }
}
