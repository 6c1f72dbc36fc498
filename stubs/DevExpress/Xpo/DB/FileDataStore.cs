// Stand-in for DevExpress XPO (the database behind a connection string), written from the callers in
// this repository. Not the real provider: one file holds all tables of a data layer as an append-only
// log of committed batches; it is replayed into memory on open and compacted when mostly superseded.
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Linq;
using System.Text;
using DevExpress.Xpo.DB.Exceptions;
using DevExpress.Xpo.Exceptions;

namespace DevExpress.Xpo.DB.Helpers
{
    /// <summary>
    /// Keeps every table of a data layer as rows in memory, keyed by object key, and persists
    /// changes as length-prefixed batches of StoreOp records appended to one file after a fixed
    /// header. Open shares one instance per full path and counts references, so Dispose closes the
    /// file only when the last user releases it. Load replays the batches, truncates a cut-off tail
    /// and may compact the file. For a file-backed store, Commit rejects an insert over an existing
    /// key, writes the batch, and only then applies it in memory. Column indexes are built on the
    /// first lookup by SelectWhere or DeleteWhere and kept current by Reindex. Unlike the XPO
    /// Firebird provider, which sends SQL to a Firebird database, this stub never contacts a
    /// database server and reads only the connection string's Database entry, ignoring User and
    /// Password.
    /// </summary>
    internal enum StoreOpKind : byte { Insert = 1, Update = 2, Delete = 3, DeleteWhere = 4 }

    /// <summary>One change of a committed batch: insert or merge a row, delete a row, or delete the rows whose column holds a value.</summary>
    internal sealed class StoreOp
    {
        public StoreOpKind Kind;
        public string Table;
        public object Key;
        public Dictionary<string, object> Row;
        public string Column;
        public object Value;
    }

    internal sealed class FileDataStore : IDataStore, IDisposable
    {
        private static readonly byte[] Header = Encoding.ASCII.GetBytes("XPOSTORE1\n");
        private static readonly Dictionary<string, FileDataStore> OpenStores = new Dictionary<string, FileDataStore>(StringComparer.Ordinal);
        private static readonly object NullKey = new object();

        private readonly object _sync = new object();
        private readonly Dictionary<string, Table> _tables = new Dictionary<string, Table>(StringComparer.Ordinal);
        private readonly string _path;
        private FileStream _file;
        private int _refs;

        private sealed class Table
        {
            public readonly Dictionary<object, Dictionary<string, object>> Rows = new Dictionary<object, Dictionary<string, object>>();
            public readonly Dictionary<string, Dictionary<object, HashSet<object>>> Indexes = new Dictionary<string, Dictionary<object, HashSet<object>>>(StringComparer.Ordinal);
            public int MaxId;
        }

        public AutoCreateOption AutoCreateOption { get; }

        private FileDataStore(string path, AutoCreateOption option)
        {
            _path = path;
            AutoCreateOption = option;
        }

        /// <summary>A store kept in memory only (sessions made without a data layer).</summary>
        internal static FileDataStore CreateInMemory()
        {
            return new FileDataStore(null, AutoCreateOption.DatabaseAndSchema) { _refs = 1 };
        }

        /// <summary>Opens (or creates) the file the connection string names; one instance per file in a process.</summary>
        internal static FileDataStore Open(string connectionString, AutoCreateOption option)
        {
            string path;
            try
            {
                var builder = new DbConnectionStringBuilder { ConnectionString = connectionString };
                object database;
                if (!builder.TryGetValue("Database", out database) || string.IsNullOrEmpty(database as string))
                    throw new ArgumentException("The connection string names no database file.");
                path = Path.GetFullPath((string)database);
            }
            catch (ArgumentException ex)
            {
                throw new UnableToOpenDatabaseException(connectionString, ex);
            }

            lock (OpenStores)
            {
                FileDataStore store;
                if (!OpenStores.TryGetValue(path, out store))
                {
                    store = new FileDataStore(path, option);
                    store.Load(connectionString);
                    OpenStores[path] = store;
                }
                store._refs++;
                return store;
            }
        }

        /// <summary>Closes the file when the last data layer on it lets it go.</summary>
        public void Dispose()
        {
            lock (OpenStores)
            {
                if (_refs == 0 || --_refs > 0) return;
                if (_path != null) OpenStores.Remove(_path);
                lock (_sync)
                {
                    _file?.Dispose();
                    _file = null;
                }
            }
        }

        #region File

        private void Load(string connectionString)
        {
            var pending = _path + ".new";
            try
            {
                // A compaction that stopped between deleting the old file and renaming the new one.
                if (!File.Exists(_path) && File.Exists(pending)) File.Move(pending, _path);
                _file = new FileStream(_path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is NotSupportedException)
            {
                throw new UnableToOpenDatabaseException(connectionString, ex);
            }

            if (_file.Length == 0)
            {
                _file.Write(Header, 0, Header.Length);
                _file.Flush();
                return;
            }

            var head = new byte[Header.Length];
            if (_file.Read(head, 0, head.Length) != head.Length || !head.SequenceEqual(Header))
            {
                _file.Dispose();
                _file = null;
                throw new UnableToOpenDatabaseException(connectionString, new InvalidDataException("Not a store file: " + _path));
            }

            long length = _file.Length, position = Header.Length;
            int opCount = 0;
            var reader = new BinaryReader(_file, Encoding.UTF8);
            while (length - position >= 4)
            {
                int size = reader.ReadInt32();
                if (size <= 0 || position + 4 + size > length) break;
                List<StoreOp> ops;
                try
                {
                    ops = Decode(reader.ReadBytes(size));
                }
                catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is ArgumentException)
                {
                    break;
                }
                foreach (var op in ops) Apply(op);
                opCount += ops.Count;
                position += 4 + size;
            }

            // A batch whose write was cut off (the process ended mid-commit) is dropped.
            if (position < length) _file.SetLength(position);
            _file.Position = position;

            int rowCount = _tables.Values.Sum(t => t.Rows.Count);
            if (opCount > 1000 && opCount > 2 * rowCount) Compact();
        }

        /// <summary>Rewrites the file with the live rows only.</summary>
        private void Compact()
        {
            var pending = _path + ".new";
            using (var fs = new FileStream(pending, FileMode.Create, FileAccess.Write))
            {
                fs.Write(Header, 0, Header.Length);
                foreach (var table in _tables)
                {
                    foreach (var chunk in table.Value.Rows.Select((row, i) => new { row, i }).GroupBy(x => x.i / 500))
                    {
                        var ops = chunk.Select(x => new StoreOp { Kind = StoreOpKind.Update, Table = table.Key, Key = x.row.Key, Row = x.row.Value }).ToList();
                        WriteRecord(fs, Encode(ops));
                    }
                }
                fs.Flush(true);
            }
            _file.Dispose();
            File.Delete(_path);
            File.Move(pending, _path);
            _file = new FileStream(_path, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
            _file.Position = _file.Length;
        }

        private static void WriteRecord(Stream stream, byte[] payload)
        {
            var size = BitConverter.GetBytes(payload.Length);
            stream.Write(size, 0, size.Length);
            stream.Write(payload, 0, payload.Length);
        }

        #endregion

        #region Reading and writing rows

        private Table GetTable(string name)
        {
            Table table;
            if (!_tables.TryGetValue(name, out table)) _tables[name] = table = new Table();
            return table;
        }

        internal List<KeyValuePair<object, Dictionary<string, object>>> SelectAll(string table)
        {
            lock (_sync)
            {
                Table t;
                return _tables.TryGetValue(table, out t) ? t.Rows.ToList() : new List<KeyValuePair<object, Dictionary<string, object>>>();
            }
        }

        internal Dictionary<string, object> SelectByKey(string table, object key)
        {
            lock (_sync)
            {
                Table t;
                Dictionary<string, object> row;
                return key != null && _tables.TryGetValue(table, out t) && t.Rows.TryGetValue(key, out row) ? row : null;
            }
        }

        /// <summary>The rows whose column holds the value (through an index kept per asked column).</summary>
        internal List<KeyValuePair<object, Dictionary<string, object>>> SelectWhere(string table, string column, object value)
        {
            lock (_sync)
            {
                Table t;
                var result = new List<KeyValuePair<object, Dictionary<string, object>>>();
                if (!_tables.TryGetValue(table, out t)) return result;
                HashSet<object> keys;
                if (GetIndex(t, column).TryGetValue(value ?? NullKey, out keys))
                    foreach (var key in keys) result.Add(new KeyValuePair<object, Dictionary<string, object>>(key, t.Rows[key]));
                return result;
            }
        }

        private static Dictionary<object, HashSet<object>> GetIndex(Table t, string column)
        {
            Dictionary<object, HashSet<object>> index;
            if (!t.Indexes.TryGetValue(column, out index))
            {
                t.Indexes[column] = index = new Dictionary<object, HashSet<object>>();
                foreach (var row in t.Rows) AddToIndex(index, ColumnValue(row.Value, column), row.Key);
            }
            return index;
        }

        private static object ColumnValue(Dictionary<string, object> row, string column)
        {
            object value;
            return row != null && row.TryGetValue(column, out value) && value != null ? value : NullKey;
        }

        private static void AddToIndex(Dictionary<object, HashSet<object>> index, object value, object key)
        {
            HashSet<object> keys;
            if (!index.TryGetValue(value, out keys)) index[value] = keys = new HashSet<object>();
            keys.Add(key);
        }

        /// <summary>Reserves the next number of an auto-generated int key.</summary>
        internal int NextIdentity(string table)
        {
            lock (_sync) return ++GetTable(table).MaxId;
        }

        /// <summary>Writes a batch to the file and then applies it; an insert over an existing key fails the whole batch.</summary>
        internal void Commit(IList<StoreOp> ops)
        {
            if (ops.Count == 0) return;
            lock (_sync)
            {
                foreach (var op in ops)
                {
                    Table t;
                    if (op.Kind == StoreOpKind.Insert && _tables.TryGetValue(op.Table, out t) && t.Rows.ContainsKey(op.Key))
                        throw new DifferentObjectsWithSameKeyException(op.Table, op.Key);
                }
                if (_path != null)
                {
                    if (_file == null) throw new ObjectDisposedException(_path);
                    long start = _file.Position;
                    try
                    {
                        WriteRecord(_file, Encode(ops));
                        _file.Flush();
                    }
                    catch
                    {
                        _file.SetLength(start);
                        _file.Position = start;
                        throw;
                    }
                }
                foreach (var op in ops) Apply(op);
            }
        }

        private void Apply(StoreOp op)
        {
            var t = GetTable(op.Table);
            Dictionary<string, object> old;
            t.Rows.TryGetValue(op.Key ?? NullKey, out old);
            switch (op.Kind)
            {
                case StoreOpKind.Insert:
                case StoreOpKind.Update:
                    var row = old == null ? new Dictionary<string, object>(StringComparer.Ordinal) : new Dictionary<string, object>(old, StringComparer.Ordinal);
                    foreach (var column in op.Row) row[column.Key] = column.Value;
                    t.Rows[op.Key] = row;
                    Reindex(t, op.Key, old, row);
                    if (op.Key is int && (int)op.Key > t.MaxId) t.MaxId = (int)op.Key;
                    break;
                case StoreOpKind.Delete:
                    if (old != null)
                    {
                        t.Rows.Remove(op.Key);
                        Reindex(t, op.Key, old, null);
                    }
                    break;
                case StoreOpKind.DeleteWhere:
                    HashSet<object> keys;
                    if (GetIndex(t, op.Column).TryGetValue(op.Value ?? NullKey, out keys))
                        foreach (var key in keys.ToList())
                            Apply(new StoreOp { Kind = StoreOpKind.Delete, Table = op.Table, Key = key });
                    break;
            }
        }

        private static void Reindex(Table t, object key, Dictionary<string, object> oldRow, Dictionary<string, object> newRow)
        {
            foreach (var index in t.Indexes)
            {
                object oldValue = ColumnValue(oldRow, index.Key), newValue = ColumnValue(newRow, index.Key);
                if (oldRow != null && newRow != null && Equals(oldValue, newValue)) continue;
                HashSet<object> keys;
                if (oldRow != null && index.Value.TryGetValue(oldValue, out keys))
                {
                    keys.Remove(key);
                    if (keys.Count == 0) index.Value.Remove(oldValue);
                }
                if (newRow != null) AddToIndex(index.Value, newValue, key);
            }
        }

        #endregion

        #region Encoding

        private static byte[] Encode(IList<StoreOp> ops)
        {
            using (var ms = new MemoryStream())
            using (var w = new BinaryWriter(ms, Encoding.UTF8))
            {
                w.Write(ops.Count);
                foreach (var op in ops)
                {
                    w.Write((byte)op.Kind);
                    w.Write(op.Table);
                    if (op.Kind == StoreOpKind.DeleteWhere)
                    {
                        w.Write(op.Column);
                        WriteValue(w, op.Value);
                        continue;
                    }
                    WriteValue(w, op.Key);
                    if (op.Kind == StoreOpKind.Delete) continue;
                    w.Write(op.Row.Count);
                    foreach (var column in op.Row)
                    {
                        w.Write(column.Key);
                        WriteValue(w, column.Value);
                    }
                }
                w.Flush();
                return ms.ToArray();
            }
        }

        private static List<StoreOp> Decode(byte[] payload)
        {
            using (var r = new BinaryReader(new MemoryStream(payload), Encoding.UTF8))
            {
                int count = r.ReadInt32();
                var ops = new List<StoreOp>(count);
                for (int i = 0; i < count; i++)
                {
                    var op = new StoreOp { Kind = (StoreOpKind)r.ReadByte(), Table = r.ReadString() };
                    if (op.Kind < StoreOpKind.Insert || op.Kind > StoreOpKind.DeleteWhere) throw new InvalidDataException("Unknown operation");
                    if (op.Kind == StoreOpKind.DeleteWhere)
                    {
                        op.Column = r.ReadString();
                        op.Value = ReadValue(r);
                    }
                    else
                    {
                        op.Key = ReadValue(r);
                        if (op.Kind != StoreOpKind.Delete)
                        {
                            int columns = r.ReadInt32();
                            op.Row = new Dictionary<string, object>(columns, StringComparer.Ordinal);
                            for (int c = 0; c < columns; c++) op.Row[r.ReadString()] = ReadValue(r);
                        }
                    }
                    ops.Add(op);
                }
                return ops;
            }
        }

        private static void WriteValue(BinaryWriter w, object value)
        {
            switch (value)
            {
                case null: w.Write((byte)0); break;
                case string s: w.Write((byte)1); w.Write(s); break;
                case int i: w.Write((byte)2); w.Write(i); break;
                case long l: w.Write((byte)3); w.Write(l); break;
                case bool b: w.Write((byte)4); w.Write(b); break;
                case DateTime d: w.Write((byte)5); w.Write(d.ToBinary()); break;
                case double f: w.Write((byte)6); w.Write(f); break;
                case decimal m: w.Write((byte)7); w.Write(m); break;
                case byte[] bytes: w.Write((byte)8); w.Write(bytes.Length); w.Write(bytes); break;
                case Guid g: w.Write((byte)9); w.Write(g.ToByteArray()); break;
                case short sh: w.Write((byte)10); w.Write(sh); break;
                case byte by: w.Write((byte)11); w.Write(by); break;
                case float fl: w.Write((byte)12); w.Write(fl); break;
                case TimeSpan ts: w.Write((byte)13); w.Write(ts.Ticks); break;
                case char ch: w.Write((byte)14); w.Write(ch); break;
                default: throw new NotSupportedException("The store cannot hold a value of type " + value.GetType());
            }
        }

        private static object ReadValue(BinaryReader r)
        {
            byte tag = r.ReadByte();
            switch (tag)
            {
                case 0: return null;
                case 1: return r.ReadString();
                case 2: return r.ReadInt32();
                case 3: return r.ReadInt64();
                case 4: return r.ReadBoolean();
                case 5: return DateTime.FromBinary(r.ReadInt64());
                case 6: return r.ReadDouble();
                case 7: return r.ReadDecimal();
                case 8: return r.ReadBytes(r.ReadInt32());
                case 9: return new Guid(r.ReadBytes(16));
                case 10: return r.ReadInt16();
                case 11: return r.ReadByte();
                case 12: return r.ReadSingle();
                case 13: return new TimeSpan(r.ReadInt64());
                case 14: return r.ReadChar();
                default: throw new InvalidDataException("Unknown value tag " + tag);
            }
        }

        #endregion
    }
}
