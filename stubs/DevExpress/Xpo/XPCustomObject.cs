// Stand-in for DevExpress XPO (the persistent object base class), written from the callers in this
// repository (the DRAMEVAN.Reporting.Client.API and DRAMEVAN.Reporting.Client.DataSource entities); the real
// library is not served by any registry here.
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    /// <summary>
    /// Base of the persistent classes. Property values live in a per-object bag (GetPropertyValue /
    /// SetPropertyValue); the session saves every public read-write property and public field that is
    /// not [NonPersistent], and [Association] collections come from GetCollection.
    /// </summary>
    public class XPCustomObject
    {
        private readonly Session _session;
        private readonly Dictionary<string, object> _values = new Dictionary<string, object>(StringComparer.Ordinal);
        private Dictionary<string, XPBaseCollection> _collections;
        private XPClassInfo _classInfo;

        internal bool IsNew = true;
        internal bool IsDeleted;
        /// <summary>A new object dropped by a rollback.</summary>
        internal bool IsDiscarded;
        /// <summary>Set while the session writes stored values into the object (no change is recorded).</summary>
        internal bool IsLoadingState;
        /// <summary>The key the object is stored under (null until first committed).</summary>
        internal object StoreKey;
        /// <summary>The row as last read or written.</summary>
        internal Dictionary<string, object> PersistedRow;

        public XPCustomObject(Session session)
        {
            _session = session ?? Session.DefaultSession;
            if (Session.ConsumeMaterializing(_session))
            {
                IsNew = false;
                return;
            }
            _session.RegisterNew(this);
            AfterConstruction();
        }

        public Session Session { get { return _session; } }

        internal XPClassInfo ClassInfo
        {
            get { return _classInfo ?? (_classInfo = _session.GetClassInfo(GetType())); }
        }

        /// <summary>Called once for an object made by code (not for one loaded from the store).</summary>
        public virtual void AfterConstruction()
        {
        }

        /// <summary>Called after the object's values were read from the store (load and reload).</summary>
        protected virtual void OnLoaded()
        {
        }

        internal void RaiseOnLoaded()
        {
            OnLoaded();
        }

        #region Values

        protected T GetPropertyValue<T>(string propertyName)
        {
            object value;
            lock (_values)
                return _values.TryGetValue(propertyName, out value) && value != null ? (T)value : default(T);
        }

        protected bool SetPropertyValue<T>(string propertyName, T newValue)
        {
            object oldValue;
            lock (_values)
            {
                if (_values.TryGetValue(propertyName, out oldValue) ? Equals(oldValue, newValue) : EqualityComparer<T>.Default.Equals(newValue, default(T)))
                    return false;
                _values[propertyName] = newValue;
            }
            OnChanged(propertyName, oldValue, newValue);
            return true;
        }

        protected bool SetPropertyValue<T>(string propertyName, ref T propertyValueHolder, T newValue)
        {
            if (EqualityComparer<T>.Default.Equals(propertyValueHolder, newValue)) return false;
            object oldValue = propertyValueHolder;
            propertyValueHolder = newValue;
            OnChanged(propertyName, oldValue, newValue);
            return true;
        }

        /// <summary>A [Delayed] value: read from the store the first time it is asked for.</summary>
        protected T GetDelayedPropertyValue<T>(string propertyName)
        {
            object value;
            if (TryGetValue(propertyName, out value)) return value == null ? default(T) : (T)value;
            if (IsNew) return default(T);
            var member = ClassInfo.PersistentMembers.FirstOrDefault(m => m.Name == propertyName);
            var stored = _session.ReadDelayed(this, propertyName);
            value = member != null ? member.FromStore(stored) : XPMemberInfo.ConvertTo(stored, typeof(T));
            lock (_values)
            {
                object current;
                if (_values.TryGetValue(propertyName, out current)) value = current;
                else _values[propertyName] = value;
            }
            return value == null ? default(T) : (T)value;
        }

        protected bool SetDelayedPropertyValue<T>(string propertyName, T newValue)
        {
            object oldValue;
            lock (_values)
            {
                if (_values.TryGetValue(propertyName, out oldValue) && Equals(oldValue, newValue)) return false;
                _values[propertyName] = newValue;
            }
            OnChanged(propertyName, oldValue, newValue);
            return true;
        }

        internal bool TryGetValue(string propertyName, out object value)
        {
            lock (_values) return _values.TryGetValue(propertyName, out value);
        }

        /// <summary>Forgets delayed values, so they are read from the store again.</summary>
        internal void ClearDelayed()
        {
            lock (_values)
                foreach (var member in ClassInfo.PersistentMembers)
                    if (member.IsDelayed) _values.Remove(member.Name);
        }

        private void OnChanged(string propertyName, object oldValue, object newValue)
        {
            if (IsLoadingState) return;
            _session.MarkChanged(this);
            // A reference of an association moves the object between its owners' loaded collections.
            var member = ClassInfo.PersistentMembers.FirstOrDefault(m => m.Name == propertyName);
            if (member == null || !member.IsReference || member.AssociationName == null) return;
            var collection = member.FindReciprocal();
            if (collection == null) return;
            (oldValue as XPCustomObject)?.CachedCollection(collection.Name)?.RemoveLoaded(this);
            (newValue as XPCustomObject)?.CachedCollection(collection.Name)?.AddLoaded(this);
        }

        #endregion

        #region Collections

        /// <summary>The association collection of the named property (one instance per object).</summary>
        protected XPCollection<T> GetCollection<T>(string propertyName)
        {
            var member = ClassInfo.FindCollection(propertyName);
            if (member == null)
                throw new InvalidOperationException(GetType() + "." + propertyName + " is not an [Association] collection.");
            return (XPCollection<T>)GetCollectionObject(member);
        }

        internal XPBaseCollection GetCollectionObject(XPMemberInfo member)
        {
            lock (_values)
            {
                if (_collections == null) _collections = new Dictionary<string, XPBaseCollection>(StringComparer.Ordinal);
                XPBaseCollection collection;
                if (!_collections.TryGetValue(member.Name, out collection))
                {
                    var type = typeof(XPCollection<>).MakeGenericType(member.ElementType);
                    collection = (XPBaseCollection)Activator.CreateInstance(type,
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null,
                        new object[] { _session, this, member }, null);
                    _collections[member.Name] = collection;
                }
                return collection;
            }
        }

        /// <summary>The named association collection if it was made and loaded.</summary>
        internal XPBaseCollection CachedCollection(string propertyName)
        {
            lock (_values)
            {
                XPBaseCollection collection;
                return _collections != null && _collections.TryGetValue(propertyName, out collection) && collection.IsLoaded ? collection : null;
            }
        }

        internal void ResetCollections()
        {
            List<XPBaseCollection> collections;
            lock (_values)
            {
                if (_collections == null) return;
                collections = _collections.Values.ToList();
            }
            foreach (var collection in collections) collection.Unload();
        }

        #endregion

        /// <summary>Marks the object to be saved; a plain session (not in a transaction) writes it at once.</summary>
        public void Save()
        {
            _session.SaveObject(this);
        }

        /// <summary>Deletes the object, its aggregated collections with it; the other one-to-many collections are unlinked.</summary>
        public void Delete()
        {
            _session.DeleteObject(this);
        }

        /// <summary>Reads the stored values again, dropping changes not committed.</summary>
        public void Reload()
        {
            _session.ReloadObject(this);
        }
    }
}
