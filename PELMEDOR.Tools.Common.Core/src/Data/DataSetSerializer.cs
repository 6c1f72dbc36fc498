/*
 * Converts DataSet contents, or the result sets of a DbDataReader, to a compact binary layout
 * written with BinaryWriter, and loads that layout back into a DataSet or DataTable. Each table is
 * stored as its name, a column count, one descriptor per column, an allow-null bitmap, primary key
 * ordinals, a flag saying whether row versions follow, a row count and then the rows. Each row is
 * a null bitmap followed by the non-null values in column order. The writers and readers must keep
 * this exact field order, because the reader finds each field only by reading every field before
 * it with the right type. Loading maps stream columns to table columns by name, turns constraints
 * and notifications off for the load, and rebuilds row states when versions were stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using PELMEDOR.Tools.Common.Core.Helpers;

namespace PELMEDOR.Tools.Common.Core.Data
{
    /// <summary>
    /// Utility class to save/load a DataSet to/from a binary array.
    /// Save/load is much faster and really smaller than xml schemas.
    /// Serialization must be binary since BinaryFormatter is really slow and need the [Serializable].
    /// </summary>
    public static class DataSetSerializer
    {
        /// <summary>
        /// Row versions indexed by the iv..fv ranges of the versioned row writer and reader: index
        /// 0 is Original and index 1 is Current, so a range of 0..1 visits Original first and
        /// Current second.
        /// </summary>
        private static readonly DataRowVersion[] _dataRowVersion = new[] { DataRowVersion.Original, DataRowVersion.Current };
        /// <summary>
        /// Maps a type code read from the stream back to a column type, indexed by the numeric
        /// TypeCode value. It holds 20 slots so that TypeCode.String + 1, the code this class uses
        /// for Guid, has an entry; slots not set in the static constructor stay null.
        /// </summary>
        private static readonly Type[] _typeMap = new Type[20];

        /// <summary>
        /// Fills the type map once. TypeCode.Object is mapped to byte[] because the writers store
        /// every Object-coded value as a length-prefixed byte array. The slot after TypeCode.String
        /// stands for Guid, which has no TypeCode of its own and would otherwise report Object.
        /// </summary>
        static DataSetSerializer()
        {
            _typeMap[(int)TypeCode.Object] = typeof(byte[]);
            _typeMap[(int)TypeCode.Boolean] = typeof(Boolean);
            _typeMap[(int)TypeCode.Char] = typeof(Char);
            _typeMap[(int)TypeCode.SByte] = typeof(SByte);
            _typeMap[(int)TypeCode.Byte] = typeof(Byte);
            _typeMap[(int)TypeCode.Int16] = typeof(Int16);
            _typeMap[(int)TypeCode.UInt16] = typeof(UInt16);
            _typeMap[(int)TypeCode.Int32] = typeof(Int32);
            _typeMap[(int)TypeCode.UInt32] = typeof(UInt32);
            _typeMap[(int)TypeCode.Int64] = typeof(Int64);
            _typeMap[(int)TypeCode.UInt64] = typeof(UInt64);
            _typeMap[(int)TypeCode.Single] = typeof(Single);
            _typeMap[(int)TypeCode.Double] = typeof(Double);
            _typeMap[(int)TypeCode.Decimal] = typeof(Decimal);
            _typeMap[(int)TypeCode.DateTime] = typeof(DateTime);
            _typeMap[(int)TypeCode.String] = typeof(String);
            _typeMap[(int)TypeCode.String + 1] = typeof(Guid);
        }

        /// <summary>
        /// Serializes a DataSet to a binary array
        /// </summary>
        /// <param name="ds">The ds.</param>
        /// <returns></returns>
        public static byte[] Serialize(DataSet ds)
        {
            // The writer writes straight into this stream; ToArray is taken inside the using
            // blocks, before disposing the writer closes the stream.
            using (var ms = new NonContiguousMemoryStream())
            using (var bw = new BinaryWriter(ms))
            {
                // Header: the DataSet name and table count, which Deserialize reads back in the
                // same order before the tables.
                bw.Write(ds.DataSetName);
                bw.Write(ds.Tables.Count);

                // Tables are written in collection order; loading matches them back by position,
                // not by name.
                for (var t = 0; t < ds.Tables.Count; t++)
                    _SerializeDataTable(bw, ds.Tables[t]);

                return ms.ToArray();
            }
        }

        /// <summary>
        /// Loads the specified DataSet from an array of bytes generated with Serialize method.
        /// </summary>
        /// <param name="ds">The ds.</param>
        /// <param name="stream">The stream.</param>
        /// <param name="throwIfCancelledAction">The throw if cancelled action.</param>
        /// <remarks>
        /// Disables constraints for the operation for faster load.
        /// The data is loaded to the current dataset or existing tables.
        /// </remarks>
        public static void Deserialize(DataSet ds, Stream stream, Action throwIfCancelledAction = null)
        {
            // Disposing this reader also closes the caller's stream, since the BinaryReader is
            // created without leaveOpen.
            using (var br = new BinaryReader(stream))
            {
                // Remembered so it can be put back in finally even when reading fails or
                // throwIfCancelledAction throws; restoring true makes the DataSet check its
                // constraints against the loaded data, which can throw a ConstraintException at
                // that point.
                var enforceConstraints = ds.EnforceConstraints;
                try
                {
                    ds.EnforceConstraints = false;

                    ds.DataSetName = br.ReadString();
                    var tableCount = br.ReadInt32();
                    for (var t = 0; t < tableCount; t++)
                    {
                        // The t-th table in the stream fills the t-th existing table, and each
                        // table beyond the DataSet's count is newly added. Example: a DataSet with
                        // one table loading a stream of three tables fills the existing table and
                        // adds two.
                        var dt = t < ds.Tables.Count ? ds.Tables[t] : ds.Tables.Add();
                        _DeserializeDataTable(br, dt, throwIfCancelledAction);
                    }
                }
                finally
                {
                    ds.EnforceConstraints = enforceConstraints;
                }
            }
        }

        /// <summary>
        /// Wraps the byte array from Serialize in a MemoryStream and loads it through the Stream
        /// overload, which closes that stream when done.
        /// </summary>
        public static void Deserialize(DataSet ds, byte[] buffer, Action throwIfCancelledAction = null)
        {
            using (var ms = new MemoryStream(buffer))
                Deserialize(ds, ms, throwIfCancelledAction);
        }

        /// <summary>
        /// Loads only the first table of a serialized DataSet into dt; later tables in the buffer
        /// are left unread, and constraints on dt are not switched off here.
        /// </summary>
        public static void Deserialize(DataTable dt, byte[] buffer, Action throwIfCancelledAction = null)
        {
            using (var ms = new MemoryStream(buffer))
            using (var br = new BinaryReader(ms))
            {
                // skip the data set name and load the first table, if there is any.
                br.ReadString();
                // A zero count means the buffer holds no tables, so dt is left unchanged and
                // nothing else is read.
                if (br.ReadInt32() > 0)
                    _DeserializeDataTable(br, dt, throwIfCancelledAction);
            }
        }

        /// <summary>
        /// Writes one table in the layout that _DeserializeDataTable reads. The type codes gathered
        /// while writing column descriptors drive the per-value switch in the row writers.
        /// bitsAllowNull and byteNull are first used for the allow-null bitmap and then reused as
        /// scratch buffers for each row's null bitmap.
        /// </summary>
        private static void _SerializeDataTable(BinaryWriter bw, DataTable dt)
        {
            var dataColumnCollection = dt.Columns;
            var colCount = dataColumnCollection.Count;
            var colTypeCodes = new TypeCode[colCount];
            var bitsAllowNull = new BitArray(colCount);

            bw.Write(dt.TableName);
            bw.Write(colCount);

            for (var i = 0; i < colCount; i++)
            {
                var dataColumn = dataColumnCollection[i];
                // Guid reports TypeCode.Object, so it is given the spare code TypeCode.String + 1;
                // the row writers then store it through the default branch as a string, which the
                // readers parse back with Guid.Parse.
                var typeCode = dataColumn.DataType != typeof(Guid) ? Type.GetTypeCode(dataColumn.DataType) : TypeCode.String + 1;
                colTypeCodes[i] = typeCode;
                _PushFieldInfo(bw, dataColumn);
                bitsAllowNull[i] = dataColumn.AllowDBNull;
            }

            // One bit per column rounded up to whole bytes; for example, 10 columns need (10 + 7)
            // / 8 = 2 bytes. BitArray.CopyTo packs column 0 into the lowest bit of the first byte.
            var byteNull = new byte[(colCount + 7) / 8];
            bitsAllowNull.CopyTo(byteNull, 0);
            bw.Write(byteNull);

            // Key columns are stored as ordinals in this table's column order; the reader resolves
            // them by ordinal against the target table, and only when it creates that table's
            // columns itself.
            bw.Write(dt.PrimaryKey.Length);
            if (dt.PrimaryKey.Length > 0)
                foreach (var column in dt.PrimaryKey)
                    bw.Write(dt.Columns.IndexOf(column));

            // The flag is taken from the whole DataSet, so when any table has pending changes
            // every table is written in the versioned row format, with a state byte per row.
            var storeVersions = dt.DataSet.HasChanges() ? (byte)1 : (byte)0;
            bw.Write((Byte)storeVersions);

            // Rows.Count includes rows marked Deleted, which is why the versioned writer must
            // handle that state.
            bw.Write(dt.Rows.Count);
            if (storeVersions == 0)
                foreach (DataRow dr in dt.Rows)
                    _WriteRowWithoutVersions(bw, dr, colTypeCodes, bitsAllowNull, byteNull);
            else
                foreach (DataRow dr in dt.Rows)
                    _WriteRowWithVersions(bw, dr, colTypeCodes, bitsAllowNull, byteNull);
        }

        /// <summary>
        /// Writes a row's values in the default version: a null bitmap, then each non-null value in
        /// column order with no marker between them. The reader must use the same type codes to
        /// know how many bytes each value takes.
        /// </summary>
        private static void _WriteRowWithoutVersions(BinaryWriter bw, DataRow dr, TypeCode[] colTypeCodes,
                                          BitArray bitsNull, byte[] byteNull)
        {
            var colCount = colTypeCodes.Length;
            // Null flags are recomputed per row into the shared BitArray and byte buffer; a DBNull
            // value sets its bit and is then skipped below, so a null takes one bit and no value
            // bytes.
            for (var i = 0; i < colCount; i++)
                bitsNull.Set(i, dr[i] == DBNull.Value);

            bitsNull.CopyTo(byteNull, 0);
            bw.Write(byteNull);

            for (var i = 0; i < colCount; i++)
            {
                if (bitsNull[i])
                    continue;
                var typeCode = colTypeCodes[i];
                switch (typeCode)
                {
                    case TypeCode.Boolean:
                        bw.Write((bool)dr[i]);
                        break;
                    case TypeCode.Char:
                        bw.Write((char)dr[i]);
                        break;
                    case TypeCode.SByte:
                        bw.Write((sbyte)dr[i]);
                        break;
                    case TypeCode.Byte:
                        bw.Write((byte)dr[i]);
                        break;
                    case TypeCode.Int16:
                        bw.Write((short)dr[i]);
                        break;
                    case TypeCode.UInt16:
                        bw.Write((ushort)dr[i]);
                        break;
                    case TypeCode.Int32:
                        bw.Write((int)dr[i]);
                        break;
                    case TypeCode.UInt32:
                        bw.Write((uint)dr[i]);
                        break;
                    case TypeCode.Int64:
                        bw.Write((long)dr[i]);
                        break;
                    case TypeCode.UInt64:
                        bw.Write((ulong)dr[i]);
                        break;
                    case TypeCode.Single:
                        bw.Write((float)dr[i]);
                        break;
                    case TypeCode.Double:
                        bw.Write((double)dr[i]);
                        break;
                    case TypeCode.Decimal:
                        bw.Write((decimal)dr[i]);
                        break;
                    // Object-coded columns are expected to hold byte arrays; the length goes first
                    // as an Int64 so the reader knows how many bytes to take.
                    case TypeCode.Object:
                        var buffer = (byte[])dr[i];
                        bw.Write((long)buffer.Length);
                        bw.Write(buffer);
                        break;
                    // DateTime is stored as its Ticks count and rebuilt by the reader with new
                    // DateTime(ticks).
                    case TypeCode.DateTime:
                        bw.Write(((DateTime)dr[i]).Ticks);
                        break;
                    case TypeCode.String:
                        bw.Write((string)dr[i]);
                        break;
                    // Reached by the Guid code and any other code without a case; the value is
                    // written as its string form.
                    default:
                        bw.Write(dr[i].ToString());
                        break;
                }
            }
        }

        /// <summary>
        /// Writes a state byte and then, for each stored version, a null bitmap and values laid out
        /// as in _WriteRowWithoutVersions. Only the versions that exist for the state are stored,
        /// and the reader derives the same range from the state byte.
        /// </summary>
        private static void _WriteRowWithVersions(BinaryWriter bw, DataRow dr, TypeCode[] colTypeCodes,
                                          BitArray bitsNull, byte[] byteNull)
        {
            var colCount = colTypeCodes.Length;
            var state = (byte)0; // unch
            int iv, fv;
            var drs = dr.RowState;

            // Maps the row state to a stored code and a version range: Unchanged (0) and Deleted
            // (1) store only Original, Added (2) only Current, and Modified (3) both, Original
            // first. A deleted row has no Current version and an added row no Original one, so
            // reading those here would throw. Example: a Modified row gives iv = 0 and fv = 1, so
            // two bitmaps and two value sets follow its state byte. Any other state stops the
            // write with an ApplicationException naming the state.
            switch (drs)
            {
                case DataRowState.Unchanged: iv = 0; fv = 0; state = (byte)0; break;
                case DataRowState.Deleted: iv = 0; fv = 0; state = (byte)1; break;
                case DataRowState.Added: iv = 1; fv = 1; state = (byte)2; break;
                case DataRowState.Modified: iv = 0; fv = 1; state = (byte)3; break;
                default: throw new ApplicationException(String.Format("Недопустимое состояние строки: {0}", dr.RowState));
            }


            bw.Write(@state);

            // The bitmap and byte buffer are refilled for each version because a column may be
            // null in one version and set in the other.
            for (var v = iv; v <= fv; v++)
            {
                var dataRowVersion = _dataRowVersion[v];
                for (var i = 0; i < colCount; i++)
                    bitsNull.Set(i, dr[i, dataRowVersion] == DBNull.Value);

                bitsNull.CopyTo(byteNull, 0);
                bw.Write(byteNull);

                for (var i = 0; i < colCount; i++)
                {
                    if (bitsNull[i])
                        continue;
                    var typeCode = colTypeCodes[i];
                    switch (typeCode)
                    {
                        case TypeCode.Boolean:
                            bw.Write((bool)dr[i, dataRowVersion]);
                            break;
                        case TypeCode.Char:
                            bw.Write((char)dr[i, dataRowVersion]);
                            break;
                        case TypeCode.SByte:
                            bw.Write((sbyte)dr[i, dataRowVersion]);
                            break;
                        case TypeCode.Byte:
                            bw.Write((byte)dr[i, dataRowVersion]);
                            break;
                        case TypeCode.Int16:
                            bw.Write((short)dr[i, dataRowVersion]);
                            break;
                        case TypeCode.UInt16:
                            bw.Write((ushort)dr[i, dataRowVersion]);
                            break;
                        case TypeCode.Int32:
                            bw.Write((int)dr[i, dataRowVersion]);
                            break;
                        case TypeCode.UInt32:
                            bw.Write((uint)dr[i, dataRowVersion]);
                            break;
                        case TypeCode.Int64:
                            bw.Write((long)dr[i, dataRowVersion]);
                            break;
                        case TypeCode.UInt64:
                            bw.Write((ulong)dr[i, dataRowVersion]);
                            break;
                        case TypeCode.Single:
                            bw.Write((float)dr[i, dataRowVersion]);
                            break;
                        case TypeCode.Double:
                            bw.Write((double)dr[i, dataRowVersion]);
                            break;
                        case TypeCode.Decimal:
                            bw.Write((decimal)dr[i, dataRowVersion]);
                            break;
                        case TypeCode.Object:
                            var buffer = (byte[])dr[i, dataRowVersion];
                            bw.Write((long)buffer.Length);
                            bw.Write(buffer);
                            break;
                        case TypeCode.DateTime:
                            bw.Write(((DateTime)dr[i, dataRowVersion]).Ticks);
                            break;
                        case TypeCode.String:
                            bw.Write((string)dr[i, dataRowVersion]);
                            break;
                        default:
                            bw.Write(dr[i, dataRowVersion].ToString());
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Reads one table from the stream into dt and returns dt. Stream columns are matched to
        /// dt's columns by name through dstIdx, adding those dt lacks. Rows are collected in
        /// rawValues, which is sized to dt's full column count and reused for every row.
        /// </summary>
        private static DataTable _DeserializeDataTable(BinaryReader br, DataTable dt, Action throwIfCancelledAction)
        {
            // A table with no columns is treated as new: it takes the stream's table name, all
            // stream columns and the primary key. A table that already has columns keeps its
            // schema and only gains missing columns.
            var isNewTable = dt.Columns.Count == 0;

            var tableName = br.ReadString();
            // Only a new table whose name still begins with "Table", as default table names do, is
            // renamed; an explicitly named table keeps its name.
            if (isNewTable && dt.TableName.StartsWith("Table"))
                dt.TableName = tableName;

            var colCount = br.ReadInt32();
            // With no columns the method returns at once, without entering load mode and without
            // reading any further fields for this table; the DbDataReader writer also stops right
            // after the column count in this case.
            if (colCount == 0)
                return dt;

            // Load mode suspends notifications, index upkeep and constraint checks until
            // EndLoadData below.
            dt.BeginLoadData();
            var dstIdx = new int[colCount];
            var srcTypeCodes = new TypeCode[colCount];
            for (var i = 0; i < colCount; i++)
            {
                var column = _PopFieldInfo(br);
                srcTypeCodes[i] = column.DataType != typeof(Guid) ? Type.GetTypeCode(column.DataType) : TypeCode.String + 1;
                // When dt already has a column of that name, no column is added, so stream values
                // go into the existing column under its own type.
                if (isNewTable || !dt.Columns.Contains(column.ColumnName))
                    dt.Columns.Add(column);
                // Looking the ordinal up by name gives the target position for stream column i,
                // whether the column was just added or already existed. Example: stream columns
                // Id, Name loaded into a table with Name, Code, Id give dstIdx = {2, 0}.
                dstIdx[i] = dt.Columns[column.ColumnName].Ordinal;
            }
            // Taken after new columns are added, so rawValues has a slot for every column of dt;
            // slots for dt columns absent from the stream are never assigned and stay null.
            var maxDstIdx = dt.Columns.Count;

            // Reads the allow-null bitmap written after the column descriptors; each column's
            // AllowDBNull already came from its descriptor. The buffer is then reused for every
            // row's null bitmap, and its size fits since both use (colCount + 7) / 8 bytes.
            var byteNull = new byte[(colCount + 7) / 8];
            br.Read(byteNull, 0, byteNull.Length);
            var bitsNull = new BitArray(byteNull);
            bitsNull.Length = colCount;

            var pkCount = br.ReadInt32();
            // Key ordinals are always consumed from the stream, but the key is applied only to
            // new tables.
            if (pkCount > 0)
            {
                var pkColumns = new DataColumn[pkCount];
                for (var i = 0; i < pkCount; i++)
                {
                    var ordinal = br.ReadInt32();
                    pkColumns[i] = isNewTable ? dt.Columns[ordinal] : null;
                }
                if (isNewTable)
                    dt.PrimaryKey = pkColumns;
            }

            // The version flag chooses between the plain and versioned row readers for every row
            // of this table.
            var storingVersions = br.ReadByte();
            var rowCount = br.ReadInt32();

            var rawValues = new object[maxDstIdx];
            if (storingVersions == 0)
                for (var r = 0; r < rowCount; r++)
                {
                    // Called before each row so the caller can abort a long load by throwing from
                    // it.
                    if (throwIfCancelledAction != null)
                        throwIfCancelledAction();
                    _ReadRowWithoutVersions(br, dt, dstIdx, srcTypeCodes, rawValues, byteNull);
                }
            else
                for (var r = 0; r < rowCount; r++)
                {
                    if (throwIfCancelledAction != null)
                        throwIfCancelledAction();
                    _ReadRowWithVersions(br, dt, dstIdx, srcTypeCodes, rawValues, byteNull);
                }
            dt.EndLoadData();
            return dt;
        }

        /// <summary>
        /// Reads a row's null bitmap and its non-null values in stream column order, placing each
        /// value at its target ordinal through dstIdx; set null bits give DBNull. Each case must
        /// read exactly what the matching writer case wrote, or every later field in the stream
        /// shifts.
        /// </summary>
        private static void _ReadRowWithoutVersions(BinaryReader br, DataTable dt, int[] dstIdx,
                                                    TypeCode[] srcTypeCodes, object[] rawValues, byte[] byteNull)
        {
            var colCount = srcTypeCodes.Length;
            br.Read(byteNull, 0, byteNull.Length);

            // A fresh BitArray over the refilled buffer; setting its Length to colCount drops the
            // padding bits of the last byte.
            var bitsNull = new BitArray(byteNull);
            bitsNull.Length = colCount;
            for (var i = 0; i < colCount; i++)
                if (!bitsNull.Get(i))
                    switch (srcTypeCodes[i])
                    {
                        case TypeCode.Boolean:
                            rawValues[dstIdx[i]] = br.ReadBoolean(); break;
                        case TypeCode.Char:
                            rawValues[dstIdx[i]] = br.ReadChar(); break;
                        case TypeCode.SByte:
                            rawValues[dstIdx[i]] = br.ReadSByte(); break;
                        case TypeCode.Byte:
                            rawValues[dstIdx[i]] = br.ReadByte(); break;
                        case TypeCode.Int16:
                            rawValues[dstIdx[i]] = br.ReadInt16(); break;
                        case TypeCode.UInt16:
                            rawValues[dstIdx[i]] = br.ReadUInt16(); break;
                        case TypeCode.Int32:
                            rawValues[dstIdx[i]] = br.ReadInt32(); break;
                        case TypeCode.UInt32:
                            rawValues[dstIdx[i]] = br.ReadUInt32(); break;
                        case TypeCode.Int64:
                            rawValues[dstIdx[i]] = br.ReadInt64(); break;
                        case TypeCode.UInt64:
                            rawValues[dstIdx[i]] = br.ReadUInt64(); break;
                        case TypeCode.Single:
                            rawValues[dstIdx[i]] = br.ReadSingle(); break;
                        case TypeCode.Double:
                            rawValues[dstIdx[i]] = br.ReadDouble(); break;
                        case TypeCode.Decimal:
                            rawValues[dstIdx[i]] = br.ReadDecimal(); break;
                        // Code TypeCode.String + 1 marks a Guid, stored by the writer as its
                        // string form.
                        case TypeCode.String + 1:
                            rawValues[dstIdx[i]] = Guid.Parse(br.ReadString()); break;
                        case TypeCode.Object:
                            // The Int64 length prefix is narrowed to int for ReadBytes.
                            var length = br.ReadInt64();
                            rawValues[dstIdx[i]] = br.ReadBytes((int)length);
                            break;
                        case TypeCode.DateTime:
                            rawValues[dstIdx[i]] = new DateTime(br.ReadInt64()); break;
                        case TypeCode.String:
                            rawValues[dstIdx[i]] = br.ReadString(); break;
                        // Codes without a case are read back as the string the writer's default
                        // branch stored and converted with Convert.ChangeType.
                        default:
                            rawValues[dstIdx[i]] = Convert.ChangeType(br.ReadString(), srcTypeCodes[i]); break;
                    }
                else
                    rawValues[dstIdx[i]] = DBNull.Value;

            // Rows.Add builds a new row from the values, so rawValues can be reused for the next
            // row; AcceptChanges leaves the row Unchanged rather than Added.
            dt.Rows.Add(rawValues).AcceptChanges();
        }

        /// <summary>
        /// Reads the state byte written by _WriteRowWithVersions and rebuilds the row so its state
        /// and versions match. Unchanged rows take the same path as unversioned rows; other states
        /// are built on a new row, one pass per stored version.
        /// </summary>
        private static void _ReadRowWithVersions(BinaryReader br, DataTable dt, int[] dstIdx, TypeCode[] srcTypeCodes,
                                          object[] rawValues, byte[] byteNull)
        {
            var colCount = srcTypeCodes.Length;

            DataRow dr;
            var state = br.ReadByte();
            int iv, fv;
            DataRowState drs;
            // Uses the same codes and version ranges as the writer; a byte outside 0 to 3 means
            // the stream is not in this layout, and loading stops with an ApplicationException.
            switch (state)
            {
                case 0: iv = 0; fv = 0; drs = DataRowState.Unchanged; break;
                case 1: iv = 0; fv = 0; drs = DataRowState.Deleted; break;
                case 2: iv = 1; fv = 1; drs = DataRowState.Added; break;
                case 3: iv = 0; fv = 1; drs = DataRowState.Modified; break;
                default: throw new ApplicationException("Недопустимое состояние строки. Сбой при загрузке.");
            }

            // Unchanged rows carry a single value set, so they can be added from rawValues and
            // accepted like unversioned rows.
            if (drs == DataRowState.Unchanged)
            {
                br.Read(byteNull, 0, byteNull.Length);
                var bitsNull = new BitArray(byteNull);

                bitsNull.Length = colCount;
                for (int i = 0; i < colCount; i++)
                    if (!bitsNull.Get(i))
                        switch (srcTypeCodes[i])
                        {
                            case TypeCode.Boolean:
                                rawValues[dstIdx[i]] = br.ReadBoolean(); break;
                            case TypeCode.Char:
                                rawValues[dstIdx[i]] = br.ReadChar(); break;
                            case TypeCode.SByte:
                                rawValues[dstIdx[i]] = br.ReadSByte(); break;
                            case TypeCode.Byte:
                                rawValues[dstIdx[i]] = br.ReadByte(); break;
                            case TypeCode.Int16:
                                rawValues[dstIdx[i]] = br.ReadInt16(); break;
                            case TypeCode.UInt16:
                                rawValues[dstIdx[i]] = br.ReadUInt16(); break;
                            case TypeCode.Int32:
                                rawValues[dstIdx[i]] = br.ReadInt32(); break;
                            case TypeCode.UInt32:
                                rawValues[dstIdx[i]] = br.ReadUInt32(); break;
                            case TypeCode.Int64:
                                rawValues[dstIdx[i]] = br.ReadInt64(); break;
                            case TypeCode.UInt64:
                                rawValues[dstIdx[i]] = br.ReadUInt64(); break;
                            case TypeCode.Single:
                                rawValues[dstIdx[i]] = br.ReadSingle(); break;
                            case TypeCode.Double:
                                rawValues[dstIdx[i]] = br.ReadDouble(); break;
                            case TypeCode.Decimal:
                                rawValues[dstIdx[i]] = br.ReadDecimal(); break;
                            case TypeCode.String + 1:
                                rawValues[dstIdx[i]] = Guid.Parse(br.ReadString()); break;
                            case TypeCode.Object:
                                var length = br.ReadInt64();
                                rawValues[dstIdx[i]] = br.ReadBytes((int)length); break;
                            case TypeCode.DateTime:
                                rawValues[dstIdx[i]] = new DateTime(br.ReadInt64()); break;
                            case TypeCode.String:
                                rawValues[dstIdx[i]] = br.ReadString(); break;
                            default:
                                rawValues[dstIdx[i]] = Convert.ChangeType(br.ReadString(), srcTypeCodes[i]); break;
                        }
                    else
                        rawValues[dstIdx[i]] = DBNull.Value;

                dt.Rows.Add(rawValues).AcceptChanges();
            }
            else
            {
                // A new row starts with column defaults, and only the columns present in the
                // stream are assigned below.
                dr = dt.NewRow();
                // Each pass reads a full null bitmap and value set for one version, writing values
                // straight into dr by target ordinal rather than through rawValues; a Deleted row
                // runs only pass 0 and an Added row only pass 1.
                for (var v = iv; v <= fv; v++)
                {
                    br.Read(byteNull, 0, byteNull.Length);
                    var bitsNull = new BitArray(byteNull);
                    bitsNull.Length = colCount;
                    for (var i = 0; i < colCount; i++)
                        if (!bitsNull.Get(i))
                            switch (srcTypeCodes[i])
                            {
                                case TypeCode.Boolean:
                                    dr[dstIdx[i]] = br.ReadBoolean(); break;
                                case TypeCode.Char:
                                    dr[dstIdx[i]] = br.ReadChar(); break;
                                case TypeCode.SByte:
                                    dr[dstIdx[i]] = br.ReadSByte(); break;
                                case TypeCode.Byte:
                                    dr[dstIdx[i]] = br.ReadByte(); break;
                                case TypeCode.Int16:
                                    dr[dstIdx[i]] = br.ReadInt16(); break;
                                case TypeCode.UInt16:
                                    dr[dstIdx[i]] = br.ReadUInt16(); break;
                                case TypeCode.Int32:
                                    dr[dstIdx[i]] = br.ReadInt32(); break;
                                case TypeCode.UInt32:
                                    dr[dstIdx[i]] = br.ReadUInt32(); break;
                                case TypeCode.Int64:
                                    dr[dstIdx[i]] = br.ReadInt64(); break;
                                case TypeCode.UInt64:
                                    dr[dstIdx[i]] = br.ReadUInt64(); break;
                                case TypeCode.Single:
                                    dr[dstIdx[i]] = br.ReadSingle(); break;
                                case TypeCode.Double:
                                    dr[dstIdx[i]] = br.ReadDouble(); break;
                                case TypeCode.Decimal:
                                    dr[dstIdx[i]] = br.ReadDecimal(); break;
                                case TypeCode.String + 1:
                                    dr[dstIdx[i]] = Guid.Parse(br.ReadString()); break;
                                case TypeCode.Object:
                                    var length = br.ReadInt64();
                                    dr[dstIdx[i]] = br.ReadBytes((int)length); break;
                                case TypeCode.DateTime:
                                    dr[dstIdx[i]] = new DateTime(br.ReadInt64()); break;
                                case TypeCode.String:
                                    dr[dstIdx[i]] = br.ReadString(); break;
                                default:
                                    dr[dstIdx[i]] = Convert.ChangeType(br.ReadString(), srcTypeCodes[i]); break;
                            }
                        else
                            dr[dstIdx[i]] = DBNull.Value;

                    // After the Original values are read, the row is added and accepted, which
                    // keeps them as the Original version. For a Modified row the second pass then
                    // sets the Current values.
                    if (v == 0)
                    {
                        dt.Rows.Add(dr);
                        dr.AcceptChanges();
                    }
                }
                // A Deleted row is loaded with its Original values and then marked deleted. An
                // Added row has only Current values and is added as it is.
                if (drs == DataRowState.Deleted)
                    dr.Delete();
                else if (drs == DataRowState.Added)
                    dt.Rows.Add(dr);
            }
        }

        /// <summary>
        /// Writes one column descriptor in the order _PopFieldInfo reads it: name, type code,
        /// AllowDBNull, an optional caption, expression, MaxLength and optional extended
        /// properties. Each optional part is preceded by a Boolean flag.
        /// </summary>
        private static void _PushFieldInfo(BinaryWriter bw, DataColumn column)
        {
            var importTypeCode = column.DataType != typeof(Guid) ? Type.GetTypeCode(column.DataType) : TypeCode.String + 1;

            bw.Write(column.ColumnName);
            bw.Write((int)importTypeCode);
            bw.Write(column.AllowDBNull);
            // A caption is stored only when it is non-empty and differs from the column name;
            // otherwise only the false flag is written, and the reader leaves the caption at
            // DataColumn's default, the column name.
            if (column.Caption.Length > 0 && column.Caption != column.ColumnName)
            {
                bw.Write(true);
                bw.Write(column.Caption);
            }
            else
                bw.Write(false);

            bw.Write(column.Expression);
            bw.Write(column.MaxLength);

            // Extended property keys and values are written with ToString, so they are read back
            // as strings whatever their types were.
            if (column.ExtendedProperties != null && column.ExtendedProperties.Count > 0)
            {
                bw.Write(true);
                bw.Write(column.ExtendedProperties.Count);
                foreach (var ep in column.ExtendedProperties.Keys)
                {
                    bw.Write(ep.ToString());
                    bw.Write(column.ExtendedProperties[ep].ToString());
                }
            }
            else
                bw.Write(false);
        }


        /// <summary>
        /// Reads a column descriptor written by either _PushFieldInfo overload and builds a
        /// detached DataColumn from it. The type code selects the column type through _typeMap, so
        /// TypeCode.Object gives a byte[] column and TypeCode.String + 1 a Guid column.
        /// </summary>
        private static DataColumn _PopFieldInfo(BinaryReader br)
        {
            var columnName = br.ReadString();
            var tc = (TypeCode)br.ReadInt32();
            var type = _typeMap[(int)tc];
            var column = new DataColumn(columnName, type);

            var f = br.ReadBoolean();
            column.AllowDBNull = f;

            f = br.ReadBoolean();
            if (f)
            {
                var caption = br.ReadString();
                column.Caption = caption;
            }

            // An empty expression, as the DbDataReader path writes, leaves the column as a plain
            // data column.
            var txt = br.ReadString();
            column.Expression = txt;

            // A MaxLength of -1, written by the DbDataReader path, is DataColumn's value for no
            // limit.
            var num = br.ReadInt32();
            column.MaxLength = num;

            f = br.ReadBoolean();
            if (f)
            {
                num = br.ReadInt32();
                for (var x = 0; x < num; x++)
                {
                    txt = br.ReadString();
                    var value = br.ReadString();
                    column.ExtendedProperties.Add(txt, value);
                }
            }

            return column;
        }

        /// <summary>
        /// Copies every result set of rd into a stream in the same layout as the DataSet Serialize,
        /// so the result can be loaded with Deserialize. The returned stream is positioned at 0 and
        /// owned by the caller. If anything throws, the stream is disposed and the exception passed
        /// on. At least one table is written, since the first result set is read before NextResult
        /// is called.
        /// </summary>
        public static Stream Serialize(DbDataReader rd, Action throwIfCancelledAction = null)
        {
            var ms = new NonContiguousMemoryStream();
            try
            {
                // _SafeBinaryWriter does nothing on dispose, so leaving this using block does not
                // close ms before it is returned.
                using (var bw = new _SafeBinaryWriter(ms))
                {
                    // A fixed DataSet name fills the header slot that Deserialize reads first.
                    bw.Write("NewDataSet");

                    var tablesCountPosition = bw.BaseStream.Position;
                    var tablesCount = 0;
                    // write a dummy value so that its position can later be overwritten with the correct value
                    bw.Write(tablesCount);

                    do
                    {
                        _SerializeDataTable(bw, rd, tablesCount, throwIfCancelledAction);
                        ++tablesCount;
                    } while (rd.NextResult());

                    // overwrite the original data set count with the correct value
                    bw.BaseStream.Position = tablesCountPosition;
                    // Example: a reader with three result sets runs the loop three times, so 3
                    // replaces the placeholder 0.
                    bw.Write(tablesCount);

                    // back to the beginning
                    bw.BaseStream.Position = 0;
                }
            }
            catch
            {
                ms.Dispose();
                throw;
            }

            return ms;
        }

        /// <summary>
        /// Writes one result set as a table. The reader gives only names and types, so every column
        /// gets fixed descriptor defaults, with no primary key and no versions. The row count is
        /// patched after the rows are read, because the reader gives no count in advance.
        /// </summary>
        private static void _SerializeDataTable(BinaryWriter bw, DbDataReader rd, int tableIndex, Action throwIfCancelledAction)
        {
            var colCount = rd.FieldCount;
            var colTypeCodes = new TypeCode[colCount];
            var bitsAllowNull = new BitArray(colCount);

            // Names run Table, Table1, Table2 and so on by result index; a new target table takes
            // these names on load only if its own name also begins with "Table".
            bw.Write(tableIndex > 0 ? String.Format("Table{0}", tableIndex) : "Table");
            bw.Write(colCount);

            // A result set with no columns ends right after the count, matching the early return
            // in _DeserializeDataTable.
            if (colCount == 0)
                return;

            // compile a list of unique column names in case original column names are duplicated
            var colNames = new HashSet<string>();
            var colInfos = new List<_ColInfo>(colCount);
            for (var i = 0; i < colCount; i++)
            {
                // Guid gets the spare code TypeCode.String + 1, as in the DataSet path.
                var typeCode = rd.GetFieldType(i) != typeof(Guid) ? Type.GetTypeCode(rd.GetFieldType(i)) : TypeCode.String + 1;
                colTypeCodes[i] = typeCode;
                // Every column is marked as allowing nulls, since no schema flags are taken from
                // the reader; the descriptor written below also says true.
                bitsAllowNull[i] = true;
                var info = new _ColInfo(rd.GetName(i), typeCode);
                colInfos.Add(info);
                colNames.Add(info.Name);
            }

            // duplicated column names?
            if (colNames.Count < colInfos.Count)
            {
                // The set fills in column order, so the first use of a name keeps it and each
                // later duplicate gets the first free suffix. Example: columns Id, Id, Id_1 become
                // Id, Id_1, Id_1_1, because the renamed second column takes Id_1 before the third
                // is reached.
                var uniqueNames = new HashSet<string>();
                foreach (var info in colInfos)
                {
                    if (!uniqueNames.Contains(info.Name))
                    {
                        uniqueNames.Add(info.Name);
                        continue;
                    }

                    // column name is duplicated; find a unique replacement
                    for (var n = 1; true; ++n)
                    {
                        // n counts up from 1 until name_n is not yet in the set, and that name is
                        // taken.
                        var newName = String.Format("{0}_{1}", info.Name, n);
                        if (!uniqueNames.Contains(newName))
                        {
                            info.Name = newName;
                            uniqueNames.Add(info.Name);
                            break;
                        }
                    }
                }
            }

            // Descriptors use the possibly renamed names, so each maps to its own column when
            // loaded by name.
            foreach (var info in colInfos)
            {
                _PushFieldInfo(bw, info.Name, info.Code);
            }

            // Same allow-null bitmap as the DataSet path; with every bit set, 10 columns give the
            // two bytes 0xFF and 0x03.
            var byteNull = new byte[(colCount + 7) / 8];
            bitsAllowNull.CopyTo(byteNull, 0);
            bw.Write(byteNull);

            bw.Write(0);        // primary key count

            bw.Write((Byte)0);  // can't store versions

            // Row count placeholder, patched after the loop like the table count.
            var rowCountPosition = bw.BaseStream.Position;
            var rowCount = 0;
            bw.Write(rowCount);

            // Stops at the end of the current result set, or as soon as the reader is closed.
            while (!rd.IsClosed && rd.Read())
            {
                if (throwIfCancelledAction != null)
                    throwIfCancelledAction();
                _WriteRow(bw, rd, colTypeCodes);
                ++rowCount;
            }

            // overwrite the original row count with the correct value
            bw.BaseStream.Position = rowCountPosition;
            bw.Write(rowCount);

            // back to where we left off (end of stream)
            bw.Seek(0, SeekOrigin.End);
        }

        /// <summary>
        /// Writes the reader's current record in the same row layout as _WriteRowWithoutVersions: a
        /// null bitmap from IsDBNull, then each non-null value cast by its column's type code.
        /// Unlike the DataSet path it allocates new bitmap and value buffers for every row.
        /// </summary>
        private static void _WriteRow(BinaryWriter bw, DbDataReader rd, TypeCode[] colTypeCodes)
        {
            var colCount = colTypeCodes.Length;

            // write null flags
            var bitsNull = new BitArray(colCount);
            for (var i = 0; i < colCount; i++)
            {
                bitsNull.Set(i, rd.IsDBNull(i));
            }
            var byteNull = new byte[(colCount + 7) / 8];
            bitsNull.CopyTo(byteNull, 0);
            bw.Write(byteNull);

            // write values
            var rawValues = new object[colCount];
            // All values are fetched at once; null entries are skipped below by their bitmap bit,
            // not by checking the values.
            rd.GetValues(rawValues);

            for (var i = 0; i < colCount; i++)
            {
                if (bitsNull[i])
                    continue;

                var typeCode = colTypeCodes[i];
                switch (typeCode)
                {
                    case TypeCode.Boolean:
                        bw.Write((bool)rawValues[i]);
                        break;
                    case TypeCode.Char:
                        bw.Write((char)rawValues[i]);
                        break;
                    case TypeCode.SByte:
                        bw.Write((sbyte)rawValues[i]);
                        break;
                    case TypeCode.Byte:
                        bw.Write((byte)rawValues[i]);
                        break;
                    case TypeCode.Int16:
                        bw.Write((short)rawValues[i]);
                        break;
                    case TypeCode.UInt16:
                        bw.Write((ushort)rawValues[i]);
                        break;
                    case TypeCode.Int32:
                        bw.Write((int)rawValues[i]);
                        break;
                    case TypeCode.UInt32:
                        bw.Write((uint)rawValues[i]);
                        break;
                    case TypeCode.Int64:
                        bw.Write((long)rawValues[i]);
                        break;
                    case TypeCode.UInt64:
                        bw.Write((ulong)rawValues[i]);
                        break;
                    case TypeCode.Single:
                        bw.Write((float)rawValues[i]);
                        break;
                    case TypeCode.Double:
                        bw.Write((double)rawValues[i]);
                        break;
                    case TypeCode.Decimal:
                        bw.Write((decimal)rawValues[i]);
                        break;
                    // Object-coded columns must hold byte arrays here too: the length first as an
                    // Int64, then the bytes.
                    case TypeCode.Object:
                        var buffer = (byte[])rawValues[i];
                        bw.Write((long)buffer.Length);
                        bw.Write(buffer);
                        break;
                    case TypeCode.DateTime:
                        bw.Write(((DateTime)rawValues[i]).Ticks);
                        break;
                    case TypeCode.String:
                        bw.Write((string)rawValues[i]);
                        break;
                    default:
                        bw.Write(rawValues[i].ToString());
                        break;
                }
            }
        }

        /// <summary>
        /// Writes a descriptor for a reader column with fixed defaults, in the same field order as
        /// the DataColumn overload, so _PopFieldInfo reads both alike.
        /// </summary>
        private static void _PushFieldInfo(BinaryWriter bw, string columnName, TypeCode dataTypeCode)
        {
            bw.Write(columnName);
            bw.Write((int)dataTypeCode);
            bw.Write(true); // allows DBNull
            bw.Write(false); // no caption
            bw.Write(string.Empty); // no expression
            bw.Write(-1); // no max length
            bw.Write(false); // no extended properties
        }

        /// <summary>
        /// BinaryWriter whose Dispose leaves the underlying stream open, so Serialize(DbDataReader)
        /// can dispose the writer yet still return the stream.
        /// </summary>
        private class _SafeBinaryWriter : BinaryWriter
        {
            public _SafeBinaryWriter(Stream output) : base(output)
            {
            }

            protected override void Dispose(bool disposing)
            {
            }
        }


        /// <summary>
        /// Name and type code of a reader column; Name is a mutable field so duplicate handling can
        /// rename the entry in place before descriptors are written.
        /// </summary>
        private class _ColInfo
        {
            public string Name;
            public TypeCode Code;

            public _ColInfo(string name, TypeCode code)
            {
                Name = name;
                Code = code;
            }
        }
    }
}
