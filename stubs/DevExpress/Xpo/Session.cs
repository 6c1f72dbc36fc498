// Stand-in for DevExpress XPO (sessions and units of work), written from the callers in this
// repository (DRAMEVAN.Reporting.Client.API sync jobs, DRAMEVAN.Reporting.Client.Desk pages and forms); the
// real library is not served by any registry here.
// A session keeps an identity map (one object per key), tracks new, changed and deleted objects and
// many-to-many link changes, and writes them to the store as one batch on commit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using DevExpress.Data.Filtering;
using DevExpress.Data.Filtering.Helpers;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Exceptions;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    /// <summary>Optimistic locking is not done by the stand-in; the option is kept as set.</summary>
    public enum LockingOption
    {
        /// <summary>
        /// The enum has only None in this stub; XPO's also has Optimistic, which is a Session's
        /// default there.
        /// </summary>
        None,
    }

    public delegate void ObjectManipulationEventHandler(object sender, ObjectManipulationEventArgs e);

    public class ObjectManipulationEventArgs : EventArgs
    {
        public ObjectManipulationEventArgs(object theObject) { Object = theObject; }
        public object Object { get; }
    }

    public class Session : IDisposable
    {
        [ThreadStatic] private static Session _materializing;
        private static Session _default;

        internal readonly object SyncRoot = new object();
        private readonly FileDataStore _store;
        private readonly XPDictionary _dictionary;
        private readonly Dictionary<XPClassInfo, Dictionary<object, XPCustomObject>> _map = new Dictionary<XPClassInfo, Dictionary<object, XPCustomObject>>();
        private readonly List<XPCustomObject> _new = new List<XPCustomObject>();
        private readonly HashSet<XPCustomObject> _changed = new HashSet<XPCustomObject>();
        private readonly HashSet<XPCustomObject> _deleted = new HashSet<XPCustomObject>();
        private readonly List<LinkChange> _links = new List<LinkChange>();
        private int _loading, _saving;

        /// <summary>Raised on each commit, rollback and deletion; collections refilter when it moves.</summary>
        internal volatile int Version;

        private sealed class LinkChange
        {
            public XPCustomObject Owner, Other;
            public XPMemberInfo Member;
            public bool Add;
        }

        public Session(IDataLayer layer)
        {
            var threadSafe = layer as ThreadSafeDataLayer;
            if (threadSafe == null) throw new ArgumentException("The data layer must be a ThreadSafeDataLayer.", nameof(layer));
            _store = threadSafe.Store;
            _dictionary = threadSafe.Dictionary;
        }

        internal Session(FileDataStore store, XPDictionary dictionary)
        {
            _store = store;
            _dictionary = dictionary;
        }

        /// <summary>The session of objects and collections made without one: kept in memory only.</summary>
        internal static Session DefaultSession
        {
            get
            {
                lock (typeof(Session))
                    return _default ?? (_default = new UnitOfWork(FileDataStore.CreateInMemory(), new ReflectionDictionary()));
            }
        }

        public LockingOption LockingOption { get; set; }

        public event ObjectManipulationEventHandler ObjectLoaded;
        public event ObjectManipulationEventHandler ObjectSaved;

        public bool IsObjectsLoading { get { return _loading > 0; } }
        public bool IsObjectsSaving { get { return _saving > 0; } }

        /// <summary>A plain session writes each Save and Delete at once; a unit of work is always in a transaction.</summary>
        public virtual bool InTransaction { get { return false; } }

        public virtual void CommitTransaction()
        {
            Commit();
        }

        public virtual void RollbackTransaction()
        {
            Rollback();
        }

        public T GetObjectByKey<T>(object id)
        {
            return (T)(object)GetObjectByKey(GetClassInfo(typeof(T)), id);
        }

        /// <summary>True for an object made in this session and not committed yet.</summary>
        public bool IsNewObject(object theObject)
        {
            var obj = theObject as XPCustomObject;
            return obj != null && obj.Session == this && obj.IsNew && !obj.IsDiscarded;
        }

        /// <summary>The first object of the class meeting the criteria (as a store query), or null.</summary>
        public T FindObject<T>(CriteriaOperator criteria)
        {
            // This stub reads every stored row and filters in memory, and LoadObjects also adds
            // new objects not yet committed. XPO's FindObject without an evaluation behaviour
            // searches the store only, so uncommitted objects are not found there.
            var info = GetClassInfo(typeof(T));
            lock (SyncRoot)
                return (T)(object)Select(LoadObjects(info), typeof(T), criteria).FirstOrDefault();
        }

        /// <summary>Reads the object again from the store (and, when asked, the objects of its aggregated collections).</summary>
        public void Reload(object theObject, bool forceAggregatesReload)
        {
            var obj = (XPCustomObject)theObject;
            lock (SyncRoot)
            {
                ReloadObject(obj);
                if (!forceAggregatesReload) return;
                foreach (var member in obj.ClassInfo.CollectionMembers.Where(m => m.IsAggregated))
                    foreach (var child in obj.GetCollectionObject(member).Objects())
                        Reload(child, true);
            }
        }

        /// <summary>Drops what was not committed.</summary>
        public void Dispose()
        {
            lock (SyncRoot)
            {
                _new.Clear();
                _changed.Clear();
                _deleted.Clear();
                _links.Clear();
            }
        }

        /// <summary>Ends the session's work with the store: what was not committed is dropped, as on Dispose.</summary>
        public void Disconnect()
        {
            Dispose();
        }

        #region Object tracking

        internal XPClassInfo GetClassInfo(Type type)
        {
            return _dictionary.GetClassInfo(type);
        }

        /// <summary>True (once) when the object being constructed is one this session loads from the store.</summary>
        internal static bool ConsumeMaterializing(Session session)
        {
            if (_materializing != session) return false;
            _materializing = null;
            return true;
        }

        internal void RegisterNew(XPCustomObject obj)
        {
            lock (SyncRoot) _new.Add(obj);
        }

        internal void MarkChanged(XPCustomObject obj)
        {
            if (obj.IsNew || obj.IsDeleted) return;
            lock (SyncRoot) _changed.Add(obj);
        }

        internal void SaveObject(XPCustomObject obj)
        {
            MarkChanged(obj);
            if (!InTransaction) Commit();
        }

        private Dictionary<object, XPCustomObject> ClassMap(XPClassInfo info)
        {
            Dictionary<object, XPCustomObject> map;
            if (!_map.TryGetValue(info, out map)) _map[info] = map = new Dictionary<object, XPCustomObject>();
            return map;
        }

        /// <summary>The loaded and the new objects of a class.</summary>
        private IEnumerable<XPCustomObject> SessionObjects(XPClassInfo info)
        {
            return ClassMap(info).Values.Concat(_new.Where(o => o.ClassInfo == info)).ToList();
        }

        internal XPCustomObject GetObjectByKey(XPClassInfo info, object id)
        {
            object key;
            try
            {
                key = info.KeyMember.ToKey(id);
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return null;
            }
            if (key == null) return null;
            lock (SyncRoot)
            {
                XPCustomObject obj;
                if (ClassMap(info).TryGetValue(key, out obj)) return obj.IsDeleted ? null : obj;
                obj = _new.FirstOrDefault(o => o.ClassInfo == info && !o.IsDeleted && Equals(info.GetKey(o), key));
                if (obj != null) return obj;
                var row = _store.SelectByKey(info.TableName, key);
                return row == null ? null : Materialize(info, key, row);
            }
        }

        /// <summary>The object a stored reference names: the one of the identity map even when deleted in this session.</summary>
        private XPCustomObject GetReferenced(XPClassInfo info, object stored)
        {
            XPCustomObject obj;
            var key = info.KeyMember.ToKey(stored);
            return ClassMap(info).TryGetValue(key, out obj) ? obj : GetObjectByKey(info, key);
        }

        /// <summary>Makes the object of a stored row, registered in the identity map before its values are set.</summary>
        private XPCustomObject Materialize(XPClassInfo info, object key, Dictionary<string, object> row)
        {
            XPCustomObject obj;
            _loading++;
            try
            {
                _materializing = this;
                try
                {
                    obj = (XPCustomObject)Activator.CreateInstance(info.ClassType,
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { this }, CultureInfo.InvariantCulture);
                }
                catch (TargetInvocationException ex) when (ex.InnerException != null)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(ex.InnerException).Throw();
                    throw;
                }
                finally
                {
                    _materializing = null;
                }
                obj.StoreKey = key;
                ClassMap(info)[key] = obj;
                ApplyRow(obj, row);
            }
            finally
            {
                _loading--;
            }
            RaiseLoaded(obj);
            return obj;
        }

        private void RaiseLoaded(XPCustomObject obj)
        {
            obj.RaiseOnLoaded();
            ObjectLoaded?.Invoke(this, new ObjectManipulationEventArgs(obj));
        }

        /// <summary>Sets the object's stored members (delayed ones are read on first access).</summary>
        private void ApplyRow(XPCustomObject obj, Dictionary<string, object> row)
        {
            obj.PersistedRow = row;
            obj.IsLoadingState = true;
            try
            {
                foreach (var member in obj.ClassInfo.PersistentMembers)
                {
                    if (member.IsDelayed) continue;
                    object stored;
                    row.TryGetValue(member.Name, out stored);
                    object value;
                    if (member.IsReference)
                        value = stored == null ? null : GetReferenced(member.ElementClass, stored);
                    else
                        value = member.FromStore(stored);
                    member.SetValue(obj, value);
                }
            }
            finally
            {
                obj.IsLoadingState = false;
            }
            obj.ClearDelayed();
        }

        /// <summary>An object loaded here again meets its stored row: unless changed in this session, it takes the stored values.</summary>
        private XPCustomObject Refresh(XPClassInfo info, object key, Dictionary<string, object> row)
        {
            XPCustomObject obj;
            if (!ClassMap(info).TryGetValue(key, out obj)) return Materialize(info, key, row);
            if (!ReferenceEquals(obj.PersistedRow, row) && !IsModified(obj))
            {
                _loading++;
                try
                {
                    ApplyRow(obj, row);
                }
                finally
                {
                    _loading--;
                }
                RaiseLoaded(obj);
            }
            return obj;
        }

        private bool IsModified(XPCustomObject obj)
        {
            return obj.IsDeleted || _changed.Contains(obj) || FieldsChanged(obj);
        }

        /// <summary>Public fields (association ends written as fields) change without notice; they are compared with the stored row.</summary>
        private static bool FieldsChanged(XPCustomObject obj)
        {
            if (obj.PersistedRow == null) return false;
            foreach (var member in obj.ClassInfo.FieldMembers)
            {
                object stored;
                obj.PersistedRow.TryGetValue(member.Name, out stored);
                if (!Equals(stored, member.ToStore(member.GetValue(obj)))) return true;
            }
            return false;
        }

        internal void ReloadObject(XPCustomObject obj)
        {
            lock (SyncRoot)
            {
                if (obj.IsNew || obj.StoreKey == null) return;
                var row = _store.SelectByKey(obj.ClassInfo.TableName, obj.StoreKey);
                if (row == null) return;
                _changed.Remove(obj);
                _deleted.Remove(obj);
                obj.IsDeleted = false;
                _loading++;
                try
                {
                    ApplyRow(obj, row);
                }
                finally
                {
                    _loading--;
                }
                obj.ResetCollections();
                Version++;
                RaiseLoaded(obj);
            }
        }

        internal object ReadDelayed(XPCustomObject obj, string column)
        {
            if (obj.StoreKey == null) return null;
            var row = _store.SelectByKey(obj.ClassInfo.TableName, obj.StoreKey);
            object value = null;
            if (row != null) row.TryGetValue(column, out value);
            return value;
        }

        #endregion

        #region Queries

        /// <summary>All stored and new objects of a class (for a collection), minus the deleted ones.</summary>
        internal List<XPCustomObject> LoadObjects(XPClassInfo info)
        {
            lock (SyncRoot)
            {
                var result = new List<XPCustomObject>();
                foreach (var row in _store.SelectAll(info.TableName))
                {
                    var obj = Refresh(info, row.Key, row.Value);
                    if (!obj.IsDeleted) result.Add(obj);
                }
                result.AddRange(_new.Where(o => o.ClassInfo == info && !o.IsDeleted && !o.IsDiscarded));
                return result;
            }
        }

        /// <summary>The objects of an owner's association collection, as stored and as changed in this session.</summary>
        internal List<XPCustomObject> LoadAssociation(XPCustomObject owner, XPMemberInfo member)
        {
            lock (SyncRoot)
            {
                var result = new List<XPCustomObject>();
                var seen = new HashSet<XPCustomObject>();
                var element = member.ElementClass;
                var reciprocal = member.Reciprocal;
                if (member.IsManyToMany)
                {
                    if (owner.StoreKey != null)
                        foreach (var link in _store.SelectWhere(member.AssociationName, owner.ClassInfo.TableName, owner.StoreKey))
                        {
                            object otherKey;
                            link.Value.TryGetValue(element.TableName, out otherKey);
                            var other = otherKey == null ? null : GetObjectByKey(element, otherKey);
                            if (other != null && seen.Add(other)) result.Add(other);
                        }
                    foreach (var change in _links)
                    {
                        XPCustomObject other;
                        if (change.Owner == owner && change.Member == member) other = change.Other;
                        else if (change.Other == owner && change.Member.Reciprocal == member) other = change.Owner;
                        else continue;
                        if (change.Add && seen.Add(other)) result.Add(other);
                        else if (!change.Add && seen.Remove(other)) result.Remove(other);
                    }
                }
                else
                {
                    if (owner.StoreKey != null)
                        foreach (var row in _store.SelectWhere(element.TableName, reciprocal.Name, owner.StoreKey))
                        {
                            var obj = Refresh(element, row.Key, row.Value);
                            if (ReferenceEquals(reciprocal.GetValue(obj), owner) && seen.Add(obj)) result.Add(obj);
                        }
                    foreach (var obj in SessionObjects(element))
                        if (!obj.IsDiscarded && ReferenceEquals(reciprocal.GetValue(obj), owner) && seen.Add(obj)) result.Add(obj);
                }
                result.RemoveAll(o => o.IsDeleted || o.IsDiscarded);
                return result;
            }
        }

        internal void ChangeLink(XPCustomObject owner, XPMemberInfo member, XPCustomObject other, bool add)
        {
            lock (SyncRoot) _links.Add(new LinkChange { Owner = owner, Member = member, Other = other, Add = add });
        }

        #endregion

        #region Deleting

        /// <summary>Marks the object deleted: aggregated collections are deleted with it, other one-to-many collections are unlinked.</summary>
        internal void DeleteObject(XPCustomObject obj)
        {
            lock (SyncRoot) DeleteCascade(obj);
            if (!InTransaction) Commit();
        }

        private void DeleteCascade(XPCustomObject obj)
        {
            if (obj.IsDeleted) return;
            obj.IsDeleted = true;
            foreach (var member in obj.ClassInfo.CollectionMembers)
            {
                if (member.IsManyToMany) continue;
                var children = obj.GetCollectionObject(member).Objects();
                foreach (var child in children)
                {
                    if (member.IsAggregated)
                    {
                        DeleteCascade(child);
                    }
                    else if (ReferenceEquals(member.Reciprocal.GetValue(child), obj))
                    {
                        member.Reciprocal.SetValue(child, null);
                        MarkChanged(child);
                    }
                }
            }
            _changed.Remove(obj);
            if (!obj.IsNew) _deleted.Add(obj);
            Version++;
        }

        #endregion

        #region Commit and rollback

        /// <summary>Writes the new, changed and deleted objects and the link changes as one batch.</summary>
        internal void Commit()
        {
            var saved = new List<XPCustomObject>();
            lock (SyncRoot)
            {
                _saving++;
                try
                {
                    var inserts = _new.Where(o => !o.IsDeleted && !o.IsDiscarded).ToList();
                    var updates = _changed.Where(o => !o.IsDeleted)
                        .Union(_map.Where(p => p.Key.FieldMembers.Count > 0).SelectMany(p => p.Value.Values).Where(o => !o.IsDeleted && FieldsChanged(o)))
                        .ToList();
                    var deletes = _deleted.ToList();
                    if (inserts.Count == 0 && updates.Count == 0 && deletes.Count == 0 && _links.Count == 0) return;

                    foreach (var obj in inserts) AssignKey(obj);
                    var keys = new HashSet<Tuple<XPClassInfo, object>>();
                    foreach (var obj in inserts)
                    {
                        var info = obj.ClassInfo;
                        var key = info.GetKey(obj);
                        if (key == null) throw new InvalidOperationException("The key of a new " + info + " is not set.");
                        XPCustomObject other;
                        if (ClassMap(info).TryGetValue(key, out other) && other != obj && !other.IsDeleted || !keys.Add(Tuple.Create(info, key)))
                            throw new DifferentObjectsWithSameKeyException(info.ClassType.FullName, key);
                    }

                    var ops = new List<StoreOp>();
                    var rows = new Dictionary<XPCustomObject, Dictionary<string, object>>();
                    foreach (var obj in deletes)
                    {
                        ops.Add(new StoreOp { Kind = StoreOpKind.Delete, Table = obj.ClassInfo.TableName, Key = obj.StoreKey });
                        foreach (var member in obj.ClassInfo.CollectionMembers.Where(m => m.IsManyToMany))
                            ops.Add(new StoreOp { Kind = StoreOpKind.DeleteWhere, Table = member.AssociationName, Column = obj.ClassInfo.TableName, Value = obj.StoreKey });
                    }
                    foreach (var obj in inserts)
                    {
                        rows[obj] = BuildRow(obj, true);
                        ops.Add(new StoreOp { Kind = StoreOpKind.Insert, Table = obj.ClassInfo.TableName, Key = obj.ClassInfo.GetKey(obj), Row = rows[obj] });
                    }
                    foreach (var obj in updates)
                    {
                        rows[obj] = BuildRow(obj, false);
                        ops.Add(new StoreOp { Kind = StoreOpKind.Update, Table = obj.ClassInfo.TableName, Key = obj.StoreKey, Row = rows[obj] });
                    }
                    foreach (var change in _links)
                    {
                        if (change.Owner.IsDeleted || change.Owner.IsDiscarded || change.Other.IsDeleted || change.Other.IsDiscarded) continue;
                        ops.Add(LinkOp(change));
                    }

                    _store.Commit(ops);

                    foreach (var obj in inserts)
                    {
                        obj.IsNew = false;
                        obj.StoreKey = obj.ClassInfo.GetKey(obj);
                        ClassMap(obj.ClassInfo)[obj.StoreKey] = obj;
                    }
                    foreach (var pair in rows)
                    {
                        if (pair.Key.PersistedRow == null)
                        {
                            pair.Key.PersistedRow = pair.Value;
                            continue;
                        }
                        var merged = new Dictionary<string, object>(pair.Key.PersistedRow, StringComparer.Ordinal);
                        foreach (var column in pair.Value) merged[column.Key] = column.Value;
                        pair.Key.PersistedRow = merged;
                    }
                    foreach (var obj in deletes)
                    {
                        ClassMap(obj.ClassInfo).Remove(obj.StoreKey);
                        obj.PersistedRow = null;
                    }
                    saved.AddRange(inserts);
                    saved.AddRange(updates);
                    _new.Clear();
                    _changed.Clear();
                    _deleted.Clear();
                    _links.Clear();
                    Version++;
                }
                finally
                {
                    _saving--;
                }
            }
            foreach (var obj in saved) ObjectSaved?.Invoke(this, new ObjectManipulationEventArgs(obj));
        }

        /// <summary>Auto-generated keys: the store's next number for int keys, a new Guid for Guid keys.</summary>
        private void AssignKey(XPCustomObject obj)
        {
            var key = obj.ClassInfo.KeyMember;
            if (!key.AutoGenerate) return;
            var value = key.GetValue(obj);
            var type = Nullable.GetUnderlyingType(key.MemberType) ?? key.MemberType;
            if (type == typeof(int) && (value == null || (int)value == 0))
                key.SetValue(obj, _store.NextIdentity(obj.ClassInfo.TableName));
            else if (type == typeof(Guid) && (value == null || (Guid)value == Guid.Empty))
                key.SetValue(obj, Guid.NewGuid());
        }

        private static Dictionary<string, object> BuildRow(XPCustomObject obj, bool all)
        {
            var row = new Dictionary<string, object>(StringComparer.Ordinal);
            foreach (var member in obj.ClassInfo.PersistentMembers)
            {
                if (member.IsDelayed)
                {
                    object value;
                    // A delayed value never read or set keeps what the store holds.
                    if (obj.TryGetValue(member.Name, out value)) row[member.Name] = member.ToStore(value);
                    else if (all) row[member.Name] = null;
                    continue;
                }
                row[member.Name] = member.ToStore(member.GetValue(obj));
            }
            return row;
        }

        private static StoreOp LinkOp(LinkChange change)
        {
            var a = change.Owner;
            var b = change.Other;
            if (string.CompareOrdinal(a.ClassInfo.TableName, b.ClassInfo.TableName) > 0)
            {
                var t = a;
                a = b;
                b = t;
            }
            object aKey = a.ClassInfo.GetKey(a), bKey = b.ClassInfo.GetKey(b);
            var key = LinkKeyPart(aKey) + "\u001F" + LinkKeyPart(bKey);
            if (!change.Add)
                return new StoreOp { Kind = StoreOpKind.Delete, Table = change.Member.AssociationName, Key = key };
            var row = new Dictionary<string, object>(StringComparer.Ordinal)
            {
                [a.ClassInfo.TableName] = aKey,
                [b.ClassInfo.TableName] = bKey,
            };
            return new StoreOp { Kind = StoreOpKind.Update, Table = change.Member.AssociationName, Key = key, Row = row };
        }

        private static string LinkKeyPart(object key)
        {
            return key.GetType().Name + ":" + Convert.ToString(key, CultureInfo.InvariantCulture);
        }

        /// <summary>Forgets what was not committed: new objects are dropped, changed and deleted ones take their stored values again.</summary>
        internal void Rollback()
        {
            lock (SyncRoot)
            {
                foreach (var obj in _new) obj.IsDiscarded = true;
                var restore = _changed.Union(_deleted)
                    .Union(_map.Where(p => p.Key.FieldMembers.Count > 0).SelectMany(p => p.Value.Values).Where(FieldsChanged))
                    .ToList();
                _new.Clear();
                _changed.Clear();
                _deleted.Clear();
                _links.Clear();
                _loading++;
                try
                {
                    foreach (var obj in restore)
                    {
                        obj.IsDeleted = false;
                        if (obj.PersistedRow != null) ApplyRow(obj, obj.PersistedRow);
                    }
                }
                finally
                {
                    _loading--;
                }
                foreach (var obj in _map.Values.SelectMany(m => m.Values)) obj.ResetCollections();
                Version++;
            }
        }

        #endregion

        /// <summary>The objects meeting a collection's criteria, with null compared as a store query does.</summary>
        internal static List<XPCustomObject> Select(List<XPCustomObject> objects, Type type, CriteriaOperator criteria)
        {
            if (ReferenceEquals(criteria, null)) return objects;
            var evaluator = new ExpressionEvaluator(System.ComponentModel.TypeDescriptor.GetProperties(type), criteria, true);
            return objects.Where(evaluator.Fit).ToList();
        }
    }

    /// <summary>A session whose changes stay pending until CommitChanges (or CommitTransaction).</summary>
    public class UnitOfWork : Session
    {
        public UnitOfWork(IDataLayer layer) : base(layer) { }

        internal UnitOfWork(FileDataStore store, XPDictionary dictionary) : base(store, dictionary) { }

        public override bool InTransaction { get { return true; } }

        public void CommitChanges()
        {
            Commit();
        }
    }
}
