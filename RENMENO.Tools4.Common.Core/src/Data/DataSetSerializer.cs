/*
 * Converts a DataSet, or the result sets of a DbDataReader, into a compact binary layout written
 * with BinaryWriter, and loads that layout back into a DataSet or a single DataTable. Each table
 * holds a name, column descriptors, a column null mask, primary key ordinals, a flag for per-row
 * state and versions, a row count and the rows. Each row is a null bitmap followed by the values
 * of its non-null columns only. Both Serialize overloads emit the same layout, so either
 * Deserialize overload can read them, and the readers check counts, blob lengths and type codes
 * against the stream before allocating.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using RENMENO.Tools4.Common.Core.Helpers;


namespace RENMENO.Tools4.Common.Core.Data
{
    public static class DataSetSerializer
    {
        /// <summary>
        /// Maps the version index used by the row writer and reader to a DataRowVersion: 0 is
        /// Original and 1 is Current. Because the version loops always count upward, a Modified row
        /// stores its Original values before its Current ones.
        /// </summary>
        private static readonly DataRowVersion[] _dataRowVersion = new[] { DataRowVersion.Original, DataRowVersion.Current };
        
        /// <summary>
        /// Indexed by the numeric TypeCode read from a column descriptor. A null entry, or a code
        /// outside the array, makes _PopFieldInfo reject the stream. TypeCode.Object resolves to
        /// byte[], which matches the writers casting Object values to byte[] and the readers
        /// loading them with _ReadBytes.
        /// </summary>
        private static readonly Type[] _typeMap = {
            /*   0 */ null,
            /*   1 */ typeof(byte[]),
            /*   2 */ null, 
            /*   3 */ typeof(bool),
            /*   4 */ typeof(char),
            /*   5 */ typeof(sbyte),
            /*   6 */ typeof(byte),
            /*   7 */ typeof(short),
            /*   8 */ typeof(ushort),
            /*   9 */ typeof(int),
            /*  10 */ typeof(uint),
            /*  11 */ typeof(long),
            /*  12 */ typeof(ulong),
            /*  13 */ typeof(float),
            /*  14 */ typeof(double),
            /*  15 */ typeof(decimal),
            /*  16 */ typeof(DateTime),
            /*  17 */ null,
            /*  18 */ typeof(string)
        };

        /// <summary>
        /// Сериализует <see cref="DataSet"/> со всем его содержимым в поток
        /// </summary>
        /// <param name="ds">Сериализуемый объект</param>
        /// <returns>Поток</returns>
        public static byte[] Serialize(DataSet ds)
        { 
            using (var ms = new NonContiguousMemoryStream())
            {
                using (var bw = new BinaryWriter(ms))
                {
                    // The stream starts with the DataSet name and the table count, then each table
                    // in Tables order as written by _SerializeDataTable.
                    bw.Write(ds.DataSetName);
                    bw.Write(ds.Tables.Count);
                    for (int ixTable = 0; ixTable < ds.Tables.Count; ixTable++)
                    {
                        _SerializeDataTable(bw, ds.Tables[ixTable]);
                    }
                    // The content is taken out as a byte array while the writer and stream are
                    // still open, before the using blocks dispose them.
                    return ms.ToArray();
                }
            }
        }

        /// <summary>
        /// Десериализует данные в <paramref name="ds"/>
        /// </summary>
        /// <param name="ds">Объект, в который загружаются данные</param>
        /// <param name="stream">Поток, из которого осуществляется загрузка</param>
        public static void Deserialize(DataSet ds, Stream stream, Action throwIfCancelledAction = null)
        {
            // Disposing the BinaryReader also closes the stream passed in, so the caller's stream
            // cannot be used after this call.
            using (var br = new BinaryReader(stream))
            {
                // Constraints are switched off while tables and rows are loaded, so that
                // intermediate states, such as a child table loaded before its parent, raise no
                // constraint errors. The finally block restores the caller's setting even if
                // loading throws.
                var enforceConstraints = ds.EnforceConstraints;
                try
                {
                    ds.EnforceConstraints = false;
                    ds.DataSetName = br.ReadString();
                    for (int ixTable = 0, numTables = br.ReadInt32(); ixTable < numTables; ixTable++)
                    {
                        // Tables are matched by position, not by name: the n-th stored table fills
                        // the n-th existing table. Extra stored tables get new tables from
                        // Tables.Add(), whose default names _DeserializeDataTable may replace with
                        // the stored name.
                        var dt = ixTable < ds.Tables.Count ? ds.Tables[ixTable] : ds.Tables.Add();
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
        /// Десериализует данные в <paramref name="ds"/>
        /// </summary>
        /// <param name="ds">Объект, в который загружаются данные</param>
        /// <param name="buffer">Поток, из которого осуществляется загрузка</param>
        public static void Deserialize(DataSet ds, byte[] buffer, Action throwIfCancelledAction = null)
        {
            // Wraps the buffer so the stream overload can read it, passing the cancel callback
            // through unchanged.
            using (var ms = new MemoryStream(buffer))
            {
                Deserialize(ds, ms, throwIfCancelledAction);
            }
        }
        
        /// <summary>
        /// Десериализует первый <see cref="DataTable"/> из широкого <see cref="DataSet"/> в "тонкий" <see cref="DataTable"/>
        /// </summary>
        /// <param name="dt">Объект, в который загружаются данные</param>
        /// <param name="buffer">Поток, из которого осуществляется загрузка</param>
        public static void Deserialize(DataTable dt, byte[] buffer, Action throwIfCancelledAction = null)
        {
            using (var ms = new MemoryStream(buffer))
            using (var br = new BinaryReader(ms))
            {
                // The stored DataSet name is read only to move the reader past it, since a lone
                // table has no DataSet name to take.
                br.ReadString();
                var numTables = br.ReadInt32();
                // With a table count of zero the target table is left untouched. Otherwise only
                // the first stored table is read, and any further tables in the buffer are
                // ignored.
                if (numTables > 0)
                {
                    _DeserializeDataTable(br, dt, throwIfCancelledAction);
                }
            }
        }
        
        /// <summary>
        /// Writes one table: name, column count, a descriptor per column, a mask of each column's
        /// AllowDBNull, primary key ordinals, the version flag, the row count and the rows.
        /// colTypeCodes fixes how every row's values are encoded. bitsNull and byteNull are
        /// allocated once here and reused as scratch buffers for every row.
        /// </summary>
        private static void _SerializeDataTable(BinaryWriter bw, DataTable dt)
        {
            var cc = dt.Columns;
            var numCols = cc.Count;
            var colTypeCodes = new TypeCode[numCols];
            var bitsNull = new BitArray(numCols);

            bw.Write(dt.TableName);
            bw.Write(numCols);
            
            for (int ixCol = 0; ixCol < numCols; ixCol++)
            {
                var col = cc[ixCol];
                var code = Type.GetTypeCode(col.DataType);
                colTypeCodes[ixCol] = code;

                _PushFieldInfo(bw, col);
                // At this stage bitsNull carries AllowDBNull per column for the header mask; the
                // row writers later overwrite it with per-row null flags.
                bitsNull[ixCol] = col.AllowDBNull;
            }

            // One bit per column, rounded up to whole bytes. For example, 10 columns need (10 + 7)
            // / 8 = 2 bytes.
            var byteNull = new byte[(numCols + 7) / 8];
            bitsNull.CopyTo(byteNull, 0);

            bw.Write(byteNull);

            // The key is stored as its column count followed by each key column's ordinal in
            // Columns. The reader can therefore rebuild it only when it builds the columns in this
            // same order.
            bw.Write(dt.PrimaryKey.Length);
            if (dt.PrimaryKey.Length > 0)
            {
                foreach (var ky in dt.PrimaryKey)
                {
                    bw.Write(dt.Columns.IndexOf(ky));
                }
            }

            {
                // The version flag is chosen for the whole owning DataSet, not per table. If any
                // table there has pending changes, every table is written with per-row state and
                // versions; otherwise rows are written as plain current values.
                var haveVersions = (byte)(dt.DataSet.HasChanges() ? 1 : 0);
                bw.Write(haveVersions);
                bw.Write(dt.Rows.Count);
                if (haveVersions == 0)
                {
                    foreach (DataRow x in dt.Rows)
                    {
                        _WriteRowWithoutVersions(bw, x, colTypeCodes, bitsNull, byteNull);
                    }
                }
                else
                {
                    foreach (DataRow x in dt.Rows)
                    {
                        _WriteRowWithVersions(bw, x, colTypeCodes, bitsNull, byteNull);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one row as a null bitmap, then each non-null column's value in column order,
        /// using the encoding fixed by its TypeCode. Null columns take no bytes beyond their bit.
        /// </summary>
        private static void _WriteRowWithoutVersions(BinaryWriter bw, DataRow dr, TypeCode[] colTypeCodes, BitArray bitsNull, byte[] byteNull)
        {
            int numCols = colTypeCodes.Length;
            for (int ixCol = 0; ixCol < numCols; ixCol++)
            {
                // Rebuilds the shared bitsNull for this row. Because byteNull keeps the header's
                // size, the bitmap has the same length in every row.
                bitsNull[ixCol] = dr[ixCol] == DBNull.Value;
            }
            bitsNull.CopyTo(byteNull, 0);
            bw.Write(byteNull);

            for (int ixCol = 0; ixCol < numCols; ixCol++)
            {
                if (!bitsNull[ixCol])
                {
                    switch (colTypeCodes[ixCol])
                    {
                        case TypeCode.Boolean:
                            bw.Write((bool)dr[ixCol]); break;
                        case TypeCode.Char:
                            bw.Write((char)dr[ixCol]); break;
                        case TypeCode.SByte:
                            bw.Write((sbyte)dr[ixCol]); break;
                        case TypeCode.Byte:
                            bw.Write((byte)dr[ixCol]); break;
                        case TypeCode.Int16:
                            bw.Write((short)dr[ixCol]); break;
                        case TypeCode.UInt16:
                            bw.Write((ushort)dr[ixCol]); break;
                        case TypeCode.Int32:
                            bw.Write((int)dr[ixCol]); break;
                        case TypeCode.UInt32:
                            bw.Write((uint)dr[ixCol]); break;
                        case TypeCode.Int64:
                            bw.Write((long)dr[ixCol]); break;
                        case TypeCode.UInt64:
                            bw.Write((ulong)dr[ixCol]); break;
                        case TypeCode.Single:
                            bw.Write((float)dr[ixCol]); break;
                        case TypeCode.Double:
                            bw.Write((double)dr[ixCol]); break;
                        case TypeCode.Decimal:
                            bw.Write((decimal)dr[ixCol]); break;
                        // Object columns are cast to byte arrays and written as a 64-bit length
                        // followed by the raw bytes, which _ReadBytes reverses.
                        case TypeCode.Object:
                            var val = (byte[])dr[ixCol];
                            bw.Write((long)val.Length);
                            bw.Write(val);
                            break;
                        case TypeCode.DateTime:
                            // Only Ticks are stored, so a value read back through new
                            // DateTime(ticks) has DateTimeKind.Unspecified whatever its original
                            // Kind.
                            bw.Write(((DateTime)dr[ixCol]).Ticks); break;
                        case TypeCode.String:
                            bw.Write((string)dr[ixCol]); break;
                        default:
                            bw.Write(dr[ixCol].ToString()); break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes one row prefixed by a state byte: 0 Unchanged and 1 Deleted store only Original
        /// values, 2 Added stores only Current, and 3 Modified stores Original then Current. Each
        /// stored version is a full null bitmap plus values, laid out as in
        /// _WriteRowWithoutVersions. These codes must match the switch in _ReadRowWithVersions.
        /// </summary>
        private static void _WriteRowWithVersions(BinaryWriter bw, DataRow dr, TypeCode[] colTypeCodes, BitArray bitsNull, byte[] byteNull)
        {
            int numCols = colTypeCodes.Length;

            byte writeVersionsOption = 0;
            int versionStartIndex;
            int versionEndIndex;
            DataRowState rowState;

            // versionStartIndex and versionEndIndex select an inclusive range in _dataRowVersion.
            // For example, Modified gives 0..1 and writes two versions, while Added gives 1..1 and
            // writes only Current, since an added row has no Original version.
            switch (dr.RowState)
            {
                case DataRowState.Unchanged:
                    versionStartIndex = 0;
                    versionEndIndex = 0;
                    rowState = DataRowState.Unchanged;
                    writeVersionsOption = 0;
                    break;
                case DataRowState.Deleted:
                    versionStartIndex = 0;
                    versionEndIndex = 0;
                    rowState = DataRowState.Deleted;
                    writeVersionsOption = 1;
                    break;
                case DataRowState.Added:
                    versionStartIndex = 1;
                    versionEndIndex = 1;
                    rowState = DataRowState.Added;
                    writeVersionsOption = 2;
                    break;
                case DataRowState.Modified:
                    versionStartIndex = 0;
                    versionEndIndex = 1;
                    rowState = DataRowState.Modified;
                    writeVersionsOption = 3;
                    break;
                default:
                    // Any other state, such as Detached, aborts serialization of the whole DataSet
                    // with an exception.
                    throw new ApplicationException(string.Format("Недопустимое состояние строки: {0}", dr.RowState));
            }

            bw.Write(writeVersionsOption);

            for (int ixVer = versionStartIndex; ixVer <= versionEndIndex; ixVer++)
            {
                var drv = _dataRowVersion[ixVer];

                for (int ixCol = 0; ixCol < numCols; ixCol++)
                {
                    // Values are read through the version-aware indexer. Deleted rows are mapped
                    // to Original only because their Current version cannot be read.
                    bitsNull[ixCol] = dr[ixCol, drv] == DBNull.Value;
                }
                bitsNull.CopyTo(byteNull, 0);
                bw.Write(byteNull);

                for (int ixCol = 0; ixCol < numCols; ixCol++)
                {
                    if (!bitsNull[ixCol])
                    {
                        switch (colTypeCodes[ixCol])
                        {
                            case TypeCode.Boolean:
                                bw.Write((bool)dr[ixCol, drv]);
                                break;
                            case TypeCode.Char:
                                bw.Write((char)dr[ixCol, drv]);
                                break;
                            case TypeCode.SByte:
                                bw.Write((sbyte)dr[ixCol, drv]);
                                break;
                            case TypeCode.Byte:
                                bw.Write((byte)dr[ixCol, drv]);
                                break;
                            case TypeCode.Int16:
                                bw.Write((short)dr[ixCol, drv]);
                                break;
                            case TypeCode.UInt16:
                                bw.Write((ushort)dr[ixCol, drv]);
                                break;
                            case TypeCode.Int32:
                                bw.Write((int)dr[ixCol, drv]);
                                break;
                            case TypeCode.UInt32:
                                bw.Write((uint)dr[ixCol, drv]);
                                break;
                            case TypeCode.Int64:
                                bw.Write((long)dr[ixCol, drv]);
                                break;
                            case TypeCode.UInt64:
                                bw.Write((ulong)dr[ixCol, drv]);
                                break;
                            case TypeCode.Single:
                                bw.Write((float)dr[ixCol, drv]);
                                break;
                            case TypeCode.Double:
                                bw.Write((double)dr[ixCol, drv]);
                                break;
                            case TypeCode.Decimal:
                                bw.Write((decimal)dr[ixCol, drv]);
                                break;
                            case TypeCode.Object:
                                var val = (byte[])dr[ixCol, drv];
                                bw.Write((long)val.Length);
                                bw.Write(val);
                                break;
                            case TypeCode.DateTime:
                                bw.Write(((DateTime)dr[ixCol, drv]).Ticks);
                                break;
                            case TypeCode.String:
                                bw.Write((string)dr[ixCol, drv]);
                                break;
                            default:
                                bw.Write(dr[ixCol, drv].ToString());
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads one stored table into dt. If dt has no columns yet, the stored descriptors become
        /// its schema, its primary key and possibly its name; otherwise stored columns are matched
        /// to existing ones by name and missing ones are appended. fieldIndex maps each stored
        /// column position to its ordinal in dt, so stored and target column orders need not agree.
        /// Returns dt itself.
        /// </summary>
        private static DataTable _DeserializeDataTable(BinaryReader br, DataTable dt, Action throwIfCancelledAction)
        {
            bool dtFrameEmpty = dt.Columns.Count == 0;

            var tableName = br.ReadString();
            // The stored name is taken only by an empty table whose current name begins with
            // "Table", such as a default name from Tables.Add(). A table with another name, or one
            // that already has columns, keeps its name.
            if (dtFrameEmpty && dt.TableName.StartsWith("Table")) dt.TableName = tableName;

            // Each descriptor takes at least one byte, so a count larger than the remaining bytes
            // of a seekable stream is rejected before any array is sized from it.
            int numCols = _ReadCount(br, 1);
            // A stored table with no columns has nothing after its count, as the reader-based
            // _SerializeDataTable writes for a result without fields. Reading stops here, and the
            // next table starts right after.
            if (numCols == 0) return dt;

            // BeginLoadData turns off notifications, index maintenance and constraint checks until
            // EndLoadData, which is reached after all rows have been read.
            dt.BeginLoadData();

            var fieldIndex = new int[numCols];
            var srcTypeCodes = new TypeCode[numCols];

            DataColumn col;

            for (int ixCol = 0; ixCol < numCols; ixCol++)
            {
                col = _PopFieldInfo(br);
                srcTypeCodes[ixCol] = Type.GetTypeCode(col.DataType);
                // Example: stored columns Id and Name read into a table that already has Name, Id
                // and Extra give fieldIndex [1, 0]. A stored column X that the table lacks is
                // appended and gets ordinal 3.
                if (dtFrameEmpty || !dt.Columns.Contains(col.ColumnName))
                {
                    dt.Columns.Add(col);
                }
                fieldIndex[ixCol] = dt.Columns[col.ColumnName].Ordinal;
            }
            
            var numFrameColumns = dt.Columns.Count;

            // The header null mask is read so that the stream stays aligned. The BitArray is
            // trimmed to numCols, dropping the padding bits of the last byte.
            var byteNull = new byte[(numCols + 7) / 8];
            br.Read(byteNull, 0, byteNull.Length);
            var bitsNull = new BitArray(byteNull);
            bitsNull.Length = numCols;

            // Each key entry is a four-byte ordinal, hence the item size passed for the length
            // check.
            var primaryKeyLength = _ReadCount(br, sizeof(int));
            if (primaryKeyLength > 0)
            {
                var primaryKey = new DataColumn[primaryKeyLength];
                for (int ixPKey = 0; ixPKey < primaryKeyLength; ixPKey++)
                {
                    var keyOrdinal = br.ReadInt32();
                    // The ordinals are always read to keep the stream aligned. They are applied
                    // only when the columns were just built from the stream, because only then do
                    // stored ordinals equal target ordinals.
                    if (dtFrameEmpty) primaryKey[ixPKey] = dt.Columns[keyOrdinal];
                }
                if (dtFrameEmpty) dt.PrimaryKey = primaryKey;
            }

            // Zero means every row is plain values. Any other value means each row starts with a
            // state byte, as written by _WriteRowWithVersions.
            byte haveVersions = br.ReadByte();
            var numRows = br.ReadInt32();
            // One buffer is shared by all rows of the table, and each row overwrites the slots of
            // stored columns before it is added. Slots of columns that only the target has are
            // never assigned and stay null.
            var rowData = new object[numFrameColumns];
            if (haveVersions == 0)
            {
                for (int ixRow = 0; ixRow < numRows; ixRow++)
                {
                    // The callback runs before each row and can stop the load only by throwing. A
                    // null callback means the load cannot be cancelled.
                    if (throwIfCancelledAction != null) throwIfCancelledAction();
                    _ReadRowWithoutVersions(br, dt, fieldIndex, srcTypeCodes, rowData, byteNull);
                }
            }
            else
            {
                for (int ixRow = 0; ixRow < numRows; ixRow++)
                {
                    if (throwIfCancelledAction != null) throwIfCancelledAction();
                    _ReadRowWithVersions(br, dt, fieldIndex, srcTypeCodes, rowData, byteNull);
                }
            }

            dt.EndLoadData();

            return dt;
        }

        /// <summary>
        /// Reads one row written by _WriteRowWithoutVersions and fills rawValues at the target
        /// ordinals given by dstIdx. The row is then added and committed.
        /// </summary>
        private static void _ReadRowWithoutVersions(BinaryReader br, DataTable dt, int[] dstIdx, TypeCode[] srcTypeCodes, object[] rawValues, byte[] byteNull)
        {
            int numCols = srcTypeCodes.Length;

            // byteNull was sized in _DeserializeDataTable to (numCols + 7) / 8 bytes. The BitArray
            // built from it has eight bits per byte, for example 16 bits for 10 columns, so its
            // Length is cut back to numCols.
            br.Read(byteNull, 0, byteNull.Length);
            var bitsNull = new BitArray(byteNull);
            bitsNull.Length = numCols;

            for (int ixCol = 0; ixCol < numCols; ixCol++)
            {
                if (!bitsNull.Get(ixCol))
                {
                    switch (srcTypeCodes[ixCol])
                    {
                        case TypeCode.Boolean:
                            rawValues[dstIdx[ixCol]] = br.ReadBoolean(); break;
                        case TypeCode.Char:
                            rawValues[dstIdx[ixCol]] = br.ReadChar(); break;
                        case TypeCode.SByte:
                            rawValues[dstIdx[ixCol]] = br.ReadSByte(); break;
                        case TypeCode.Byte:
                            rawValues[dstIdx[ixCol]] = br.ReadByte(); break;
                        case TypeCode.Int16:
                            rawValues[dstIdx[ixCol]] = br.ReadInt16(); break;
                        case TypeCode.UInt16:
                            rawValues[dstIdx[ixCol]] = br.ReadUInt16(); break;
                        case TypeCode.Int32:
                            rawValues[dstIdx[ixCol]] = br.ReadInt32(); break;
                        case TypeCode.UInt32:
                            rawValues[dstIdx[ixCol]] = br.ReadUInt32(); break;
                        case TypeCode.Int64:
                            rawValues[dstIdx[ixCol]] = br.ReadInt64(); break;
                        case TypeCode.UInt64:
                            rawValues[dstIdx[ixCol]] = br.ReadUInt64(); break;
                        case TypeCode.Single:
                            rawValues[dstIdx[ixCol]] = br.ReadSingle(); break;
                        case TypeCode.Double:
                            rawValues[dstIdx[ixCol]] = br.ReadDouble(); break;
                        case TypeCode.Decimal:
                            rawValues[dstIdx[ixCol]] = br.ReadDecimal(); break;
                        case TypeCode.Object:
                            rawValues[dstIdx[ixCol]] = _ReadBytes(br); break;
                        case TypeCode.DateTime:
                            rawValues[dstIdx[ixCol]] = new DateTime(br.ReadInt64()); break;
                        case TypeCode.String:
                            rawValues[dstIdx[ixCol]] = br.ReadString(); break;
                        default:
                            rawValues[dstIdx[ixCol]] = Convert.ChangeType(br.ReadString(), srcTypeCodes[ixCol]); break;
                    }
                }
                else rawValues[dstIdx[ixCol]] = DBNull.Value;
            }

            // AcceptChanges right after Add marks the row Unchanged instead of Added, so these
            // loaded rows show no pending changes.
            dt.Rows.Add(rawValues).AcceptChanges();
        }

        /// <summary>
        /// Reads one row written by _WriteRowWithVersions and recreates its state. The state byte
        /// selects which versions follow, using the same 0 to 3 codes and inclusive version ranges
        /// as the writer.
        /// </summary>
        private static void _ReadRowWithVersions(BinaryReader br, DataTable dt, int[] dstIdx, TypeCode[] srcTypeCodes, object[] rawValues, byte[] byteNull)
        {
            int numCols = srcTypeCodes.Length;

            DataRow dr;

            var writeVersionsOption = br.ReadByte();
            int versionStartIndex;
            int versionEndIndex;
            DataRowState rowState;
            switch (writeVersionsOption)
            {
                case 0: 
                    versionStartIndex = 0; 
                    versionEndIndex = 0; 
                    rowState = DataRowState.Unchanged; 
                    break;
                case 1: 
                    versionStartIndex = 0; 
                    versionEndIndex = 0; 
                    rowState = DataRowState.Deleted; 
                    break;
                case 2: 
                    versionStartIndex = 1; 
                    versionEndIndex = 1; 
                    rowState = DataRowState.Added; 
                    break;
                case 3: 
                    versionStartIndex = 0; 
                    versionEndIndex = 1; 
                    rowState = DataRowState.Modified; 
                    break;
                default: 
                    // An unknown state byte means the stream is not in this layout or is out of
                    // step, so loading stops.
                    throw new ApplicationException("Недопустимое состояние строки. Сбой при загрузке.");
            }

            #region optimization

            // Unchanged rows hold a single version, so they take the same path as
            // _ReadRowWithoutVersions: fill the shared buffer, then add and commit the row,
            // skipping the edit sequence below.
            if (rowState == DataRowState.Unchanged)
            {
                br.Read(byteNull, 0, byteNull.Length);
                var bitsNull = new BitArray(byteNull);
                bitsNull.Length = numCols;

                for (int ixCol = 0; ixCol < numCols; ixCol++)
                {
                    if (!bitsNull.Get(ixCol))
                    {
                        var sourceTypeCode = srcTypeCodes[ixCol];
                        switch (sourceTypeCode)
                        {
                            case TypeCode.Boolean:
                                rawValues[dstIdx[ixCol]] = br.ReadBoolean(); break;
                            case TypeCode.Char:
                                rawValues[dstIdx[ixCol]] = br.ReadChar(); break;
                            case TypeCode.SByte:
                                rawValues[dstIdx[ixCol]] = br.ReadSByte(); break;
                            case TypeCode.Byte:
                                rawValues[dstIdx[ixCol]] = br.ReadByte(); break;
                            case TypeCode.Int16:
                                rawValues[dstIdx[ixCol]] = br.ReadInt16(); break;
                            case TypeCode.UInt16:
                                rawValues[dstIdx[ixCol]] = br.ReadUInt16(); break;
                            case TypeCode.Int32:
                                rawValues[dstIdx[ixCol]] = br.ReadInt32(); break;
                            case TypeCode.UInt32:
                                rawValues[dstIdx[ixCol]] = br.ReadUInt32(); break;
                            case TypeCode.Int64:
                                rawValues[dstIdx[ixCol]] = br.ReadInt64(); break;
                            case TypeCode.UInt64:
                                rawValues[dstIdx[ixCol]] = br.ReadUInt64(); break;
                            case TypeCode.Single:
                                rawValues[dstIdx[ixCol]] = br.ReadSingle(); break;
                            case TypeCode.Double:
                                rawValues[dstIdx[ixCol]] = br.ReadDouble(); break;
                            case TypeCode.Decimal:
                                rawValues[dstIdx[ixCol]] = br.ReadDecimal(); break;
                            case TypeCode.Object:
                                rawValues[dstIdx[ixCol]] = _ReadBytes(br); break;
                            case TypeCode.DateTime:
                                rawValues[dstIdx[ixCol]] = new DateTime(br.ReadInt64()); break;
                            case TypeCode.String:
                                rawValues[dstIdx[ixCol]] = br.ReadString(); break;
                            default:
                                rawValues[dstIdx[ixCol]] = Convert.ChangeType(br.ReadString(), srcTypeCodes[ixCol]); break;
                        }
                    }
                    else rawValues[dstIdx[ixCol]] = DBNull.Value;
                }

                dt.Rows.Add(rawValues).AcceptChanges();

                return;
            }

            #endregion

            // Other states are rebuilt on a new detached row in edit mode, so that the versions
            // can be set one after another before the row enters the table.
            dr = dt.NewRow();
            dr.BeginEdit();

            // For Modified, version 0 is loaded and committed as Original, then version 1 becomes
            // Current. For Added, only version 1 is loaded and never committed. For Deleted, only
            // version 0 is loaded before the row is deleted.
            for (int ixVersion = versionStartIndex; ixVersion <= versionEndIndex; ixVersion++)
            {
                br.Read(byteNull, 0, byteNull.Length);
                var bitsNull = new BitArray(byteNull);
                bitsNull.Length = numCols;

                for (int ixCol = 0; ixCol < numCols; ixCol++)
                {
                    if (!bitsNull.Get(ixCol))
                    {
                        switch (srcTypeCodes[ixCol])
                        {
                            case TypeCode.Boolean:
                                dr[dstIdx[ixCol]] = br.ReadBoolean(); break;
                            case TypeCode.Char:
                                dr[dstIdx[ixCol]] = br.ReadChar(); break;
                            case TypeCode.SByte:
                                dr[dstIdx[ixCol]] = br.ReadSByte(); break;
                            case TypeCode.Byte:
                                dr[dstIdx[ixCol]] = br.ReadByte(); break;
                            case TypeCode.Int16:
                                dr[dstIdx[ixCol]] = br.ReadInt16(); break;
                            case TypeCode.UInt16:
                                dr[dstIdx[ixCol]] = br.ReadUInt16(); break;
                            case TypeCode.Int32:
                                dr[dstIdx[ixCol]] = br.ReadInt32(); break;
                            case TypeCode.UInt32:
                                dr[dstIdx[ixCol]] = br.ReadUInt32(); break;
                            case TypeCode.Int64:
                                dr[dstIdx[ixCol]] = br.ReadInt64(); break;
                            case TypeCode.UInt64:
                                dr[dstIdx[ixCol]] = br.ReadUInt64(); break;
                            case TypeCode.Single:
                                dr[dstIdx[ixCol]] = br.ReadSingle(); break;
                            case TypeCode.Double:
                                dr[dstIdx[ixCol]] = br.ReadDouble(); break;
                            case TypeCode.Decimal:
                                dr[dstIdx[ixCol]] = br.ReadDecimal(); break;
                            case TypeCode.Object:
                                dr[dstIdx[ixCol]] = _ReadBytes(br); break;
                            case TypeCode.DateTime:
                                dr[dstIdx[ixCol]] = new DateTime(br.ReadInt64()); break;
                            case TypeCode.String:
                                dr[dstIdx[ixCol]] = br.ReadString(); break;
                            default:
                                dr[dstIdx[ixCol]] = Convert.ChangeType(br.ReadString(), srcTypeCodes[dstIdx[ixCol]]); break;
                        }
                    }
                    else dr[dstIdx[ixCol]] = DBNull.Value;
                }

                // AcceptChanges after the Original values makes them the row's committed values.
                // Any further values must then go through a new edit to become the Current version
                // on top of them.
                if (ixVersion == 0)
                {
                    dr.AcceptChanges();
                    if (versionEndIndex > 0)
                    {
                        // после устанвки значений версии, которой уже нет, на строку наложится новая только в режиме редактирования
                        dr.BeginEdit();
                    }
                }
            }

            // A deleted row is first given its stored Original values and then deleted, so it
            // carries those values as its deleted data.
            if (rowState == DataRowState.Deleted)
            {
                dr.Delete();
            }

            dr.EndEdit();

            // The row is appended only if the preceding calls left it detached. An Added row,
            // never committed, always reaches this point and enters the table in the Added state.
            if (dr.RowState == DataRowState.Detached)
            {
                dt.Rows.Add(dr);
            }
        }

        /// <summary>
        /// Reads an int32 count and rejects it when it is negative. On a seekable stream, it also
        /// rejects the count when that many items of at least minItemSize bytes would not fit in
        /// the remaining bytes. The product is computed as long, so that, for example, int.MaxValue
        /// items of 4 bytes do not overflow. On a non-seekable stream only the sign is checked.
        /// </summary>
        private static int _ReadCount(BinaryReader br, int minItemSize)
        {
            var count = br.ReadInt32();
            var stream = br.BaseStream;
            if (count < 0 || (stream.CanSeek && (long)count * minItemSize > stream.Length - stream.Position))
            {
                throw new InvalidDataException("Недопустимая длина данных. Сбой при загрузке.");
            }
            return count;
        }

        /// <summary>
        /// Reads a 64-bit length, then that many bytes. Lengths below zero, above int.MaxValue (the
        /// largest count ReadBytes accepts), or, on a seekable stream, beyond the remaining bytes
        /// are rejected.
        /// </summary>
        private static byte[] _ReadBytes(BinaryReader br)
        {
            var cb = br.ReadInt64();
            var stream = br.BaseStream;
            if (cb < 0 || cb > int.MaxValue || (stream.CanSeek && cb > stream.Length - stream.Position))
            {
                throw new InvalidDataException("Недопустимая длина данных. Сбой при загрузке.");
            }
            return br.ReadBytes((int)cb);
        }

        /// <summary>
        /// Writes a column descriptor: the name, an int TypeCode, AllowDBNull, a caption flag with
        /// the caption, the expression, MaxLength, and an extended-properties flag with a count and
        /// key/value pairs. The field order must match _PopFieldInfo and the reader-based overload
        /// below.
        /// </summary>
        private static void _PushFieldInfo(BinaryWriter bw, DataColumn column)
        {
            var dataType = Type.GetTypeCode(column.DataType);

            bw.Write(column.ColumnName);
            bw.Write((int)dataType);
            bw.Write(column.AllowDBNull);
            // A caption is stored only when it is non-empty and differs from the column name.
            // Otherwise the flag is false, and the reader leaves the new column's default caption.
            if (column.Caption.Length != 0 && column.Caption != column.ColumnName)
            {
                bw.Write(true);
                bw.Write(column.Caption);
            }
            else bw.Write(false);
            bw.Write(column.Expression);
            bw.Write(column.MaxLength);
            // Keys and values are stored through ToString, so every property value comes back as a
            // string after a round trip.
            if (column.ExtendedProperties != null && column.ExtendedProperties.Count > 0)
            {
                bw.Write(true);
                bw.Write(column.ExtendedProperties.Count);
                foreach (var k in column.ExtendedProperties.Keys)
                {
                    bw.Write(k.ToString());
                    bw.Write(column.ExtendedProperties[k].ToString());
                }
            }
            else bw.Write(false);
        }

        /// <summary>
        /// Reads one descriptor written by either _PushFieldInfo overload and builds a new
        /// DataColumn from it. The column is not added to any table here.
        /// </summary>
        private static DataColumn _PopFieldInfo(BinaryReader br)
        {
            DataColumn col;
            string strBuffer;
            string key;
            bool haveBufEx;

            var columnName = br.ReadString();
            var code = (TypeCode)br.ReadInt32();
            // The type code is checked before _typeMap is indexed, so an unknown or corrupted code
            // raises InvalidDataException instead of an index error or a column with no type.
            if ((int)code < 0 || (int)code >= _typeMap.Length || _typeMap[(int)code] == null)
            {
                throw new InvalidDataException("Недопустимый тип столбца. Сбой при загрузке.");
            }
            var dataType = _typeMap[(int)code];

            col = new DataColumn(columnName, dataType);

            haveBufEx = br.ReadBoolean();
            // The first flag read is AllowDBNull itself, not a presence flag. haveBufEx is then
            // reused for the caption and property flags that follow.
            col.AllowDBNull = haveBufEx;

            haveBufEx = br.ReadBoolean();
            if (haveBufEx)
            {
                strBuffer = br.ReadString();
                col.Caption = strBuffer;
            }

            strBuffer = br.ReadString();
            col.Expression = strBuffer;

            var intBuffer = br.ReadInt32();
            col.MaxLength = intBuffer;
            
            haveBufEx = br.ReadBoolean();
            if (haveBufEx)
            {
                intBuffer = br.ReadInt32();
                // Each pair is read with the key first, into strBuffer, and the value second, into
                // key, matching the write order.
                for (int ixItem = 0; ixItem < intBuffer; ixItem++)
                {
                    strBuffer = br.ReadString();
                    key = br.ReadString();
                    col.ExtendedProperties.Add(strBuffer, key);
                }
            }

            return col;
        }

        /// <summary>
        /// Сериализует <see cref="DbDataReader"/> и всё остальное в поток
        /// </summary>
        /// <param name="rd">Serialized object</param>
        /// <returns>MemoryStream</returns>
        public static Stream Serialize(DbDataReader rd, Action throwIfCancelledAction = null)
        {
            // Streams a DbDataReader into the same layout, one table per result set, and returns
            // the stream positioned at 0. Counts not known in advance are written as placeholders
            // and rewritten by seeking back, so the stream must allow setting Position. On success
            // the caller owns and must dispose the returned stream; on failure it is disposed here
            // and the exception is rethrown.
            var ms = new NonContiguousMemoryStream();
            try
            {
                // A plain BinaryWriter would close ms when this using block ends.
                // _SafeBinaryWriter's empty Dispose keeps it open so that it can be returned.
                using (var bw = new _SafeBinaryWriter(ms))
                {
                    // A fixed DataSet name, which Deserialize into a DataSet assigns as
                    // DataSetName.
                    bw.Write("NewDataSet");
                    // The position of the table count is remembered so the real count can be
                    // written once all result sets are consumed.
                    var streamPosition = bw.BaseStream.Position;
                    var resultsSetsCounter = 0;
                    bw.Write(resultsSetsCounter);
                    // The do-while writes the current result set before asking for the next, so
                    // the output holds at least one table, possibly with zero columns.
                    do
                    {
                        _SerializeDataTable(bw, rd, resultsSetsCounter, throwIfCancelledAction);
                        resultsSetsCounter++;
                    }
                    while (rd.NextResult());
                    bw.BaseStream.Position = streamPosition;
                    bw.Write(resultsSetsCounter);
                    // Rewinds to the start so the caller can read the stream from the beginning.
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
        /// A BinaryWriter whose Dispose does nothing, so disposing it never closes or disposes the
        /// underlying stream.
        /// </summary>
        private class _SafeBinaryWriter : BinaryWriter
        {
            public _SafeBinaryWriter(Stream output) : base(output)
            {}

            protected override void Dispose(bool disposing)
            {}
        }

        /// <summary>
        /// Writes the current result set of rd as one table in the layout of the DataSet-based
        /// overload, with fixed metadata: every column is nullable, there is no primary key and
        /// there are no row versions. Rows are counted while they are read, so the row count is
        /// written afterwards at a remembered position.
        /// </summary>
        private static void _SerializeDataTable(BinaryWriter bw, DbDataReader rd, int tableIndex, Action throwIfCancelledAction)
        {
            var numCols = rd.FieldCount;
            var colTypeCodes = new TypeCode[numCols];
            var bitsNull = new BitArray(numCols);

            // Names follow the result set index: Table, Table1, Table2 and so on.
            bw.Write(tableIndex > 0 ? string.Format("Table{0}", tableIndex) : "Table");
            bw.Write(numCols);

            // A result set without fields writes only its name and a zero count, which
            // _DeserializeDataTable treats as a complete table.
            if (numCols == 0) return;

            var colNames = new HashSet<string>();
            var colInfo = new List<_ColInfo>(numCols);

            for (int ixCol = 0; ixCol < numCols; ixCol++)
            {
                var code = Type.GetTypeCode(rd.GetFieldType(ixCol));
                colTypeCodes[ixCol] = code;
                // Every column is marked nullable in the header mask, matching the AllowDBNull
                // value of true written in each descriptor.
                bitsNull[ixCol] = true;

                var col = new _ColInfo(rd.GetName(ixCol), code);
                colInfo.Add(col);
                colNames.Add(col.Name);
            }

            // The renaming pass runs only when the set is smaller than the list, that is, when
            // some name occurs twice. The loader looks columns up by name, so duplicates get a
            // numeric suffix. For example, A, A, A becomes A, A_1, A_2, and A, A_1, A becomes A,
            // A_1, A_2 because A_1 is already taken.
            if (colNames.Count < colInfo.Count)
            {
                var content = new HashSet<string>();
                foreach (var col in colInfo)
                {
                    if (!content.Contains(col.Name)) content.Add(col.Name);
                    else
                    {
                        var uniqueIndex = 1;
                        while (true)
                        {
                            var expectedName = string.Format("{0}_{1}", col.Name, uniqueIndex);
                            if (!content.Contains(expectedName))
                            {
                                col.Name = expectedName;
                                content.Add(col.Name);
                                break;
                            }
                            uniqueIndex++;
                        }
                    }
                }
            }
            
            foreach (var col in colInfo)
            {
                _PushFieldInfo(bw, col.Name, col.Code);
            }

            // All bits are set, so, for example, 3 columns give the single byte 0x07.
            var byteNull = new byte[(numCols + 7) / 8];
            bitsNull.CopyTo(byteNull, 0);

            bw.Write(byteNull);

            // An empty primary key: a zero count and no ordinals.
            bw.Write(0); // no primary key

            // Version flag 0: the rows below carry no state byte and load as Unchanged.
            bw.Write((byte)0); // no changes

            // Remembers where the row count goes, since rows are counted as they are read.
            var streamPosition = bw.BaseStream.Position;
            var numRows = 0;

            bw.Write(numRows); // будет перезаписано позднее

            // The IsClosed check stops the loop without calling Read on a closed reader.
            while (!rd.IsClosed && rd.Read())
            {
                if (throwIfCancelledAction != null) throwIfCancelledAction();
                
                _WriteRow(bw, rd, colTypeCodes);
                numRows++;
            }

            // перезаписываем количество строк
            bw.BaseStream.Position = streamPosition;
            bw.Write(numRows);
            // Moves back to the end so the next table starts after this table's rows, not after
            // the rewritten count.
            bw.Seek(0, SeekOrigin.End);
        }

        /// <summary>
        /// Writes the reader's current row in the same form as _WriteRowWithoutVersions: a null
        /// bitmap, then the values of non-null columns. Unlike the DataSet path, it allocates its
        /// bitmap and value buffers for each row.
        /// </summary>
        private static void _WriteRow(BinaryWriter bw, DbDataReader rd, TypeCode[] colTypeCodes) 
        {
            var bitsNull = new BitArray(colTypeCodes.Length);
            int ixCol;
            for (ixCol = 0; ixCol < colTypeCodes.Length; ixCol++)
            {
                // Nulls are decided by IsDBNull for each column, before GetValues copies the row
                // into rawValues.
                bitsNull.Set(ixCol, rd.IsDBNull(ixCol));
            }

            var byteNull = new byte[(colTypeCodes.Length + 7) / 8];
            bitsNull.CopyTo(byteNull, 0);

            bw.Write(byteNull);
            
            var rawValues = new object[colTypeCodes.Length];
            rd.GetValues(rawValues);

            for (ixCol = 0; ixCol < colTypeCodes.Length; ixCol++)
            {
                if (!bitsNull[ixCol])
                {
                    switch (colTypeCodes[ixCol])
                    {
                        case TypeCode.Boolean:
                            bw.Write((bool)rawValues[ixCol]); break;
                        case TypeCode.Char:
                            bw.Write((char)rawValues[ixCol]); break;
                        case TypeCode.SByte:
                            bw.Write((sbyte)rawValues[ixCol]); break;
                        case TypeCode.Byte:
                            bw.Write((byte)rawValues[ixCol]); break;
                        case TypeCode.Int16:
                            bw.Write((short)rawValues[ixCol]); break;
                        case TypeCode.UInt16:
                            bw.Write((ushort)rawValues[ixCol]); break;
                        case TypeCode.Int32:
                            bw.Write((int)rawValues[ixCol]); break;
                        case TypeCode.UInt32:
                            bw.Write((uint)rawValues[ixCol]); break;
                        case TypeCode.Int64:
                            bw.Write((long)rawValues[ixCol]); break;
                        case TypeCode.UInt64:
                            bw.Write((ulong)rawValues[ixCol]); break;
                        case TypeCode.Single:
                            bw.Write((float)rawValues[ixCol]); break;
                        case TypeCode.Double:
                            bw.Write((double)rawValues[ixCol]); break;
                        case TypeCode.Decimal:
                            bw.Write((decimal)rawValues[ixCol]); break;
                        case TypeCode.Object:
                            var val = (byte[])rawValues[ixCol];
                            bw.Write((long)val.Length);
                            bw.Write(val);
                            break;
                        case TypeCode.DateTime:
                            bw.Write(((DateTime)rawValues[ixCol]).Ticks); break;
                        case TypeCode.String:
                            bw.Write((string)rawValues[ixCol]); break;
                        default:
                            bw.Write(rawValues[ixCol].ToString()); break;
                    }
                }
            }
        }

        /// <summary>
        /// Writes a descriptor in the field order of the DataColumn overload with fixed values, so
        /// _PopFieldInfo reads both forms alike.
        /// </summary>
        private static void _PushFieldInfo(BinaryWriter bw, string columnName, TypeCode dataTypeCode)
        {
            bw.Write(columnName);
            bw.Write((int)dataTypeCode);
            bw.Write(true);// AllowDBNull
            bw.Write(false);// HaveCaption
            bw.Write(string.Empty);// Expression
            // -1 is DataColumn's MaxLength value for no length limit.
            bw.Write(-1);// MaxLength
            bw.Write(false);// ExtendedProperties
        }

        /// <summary>
        /// Name is a mutable field so that the duplicate-name pass can rename columns in place in
        /// colInfo before the descriptors are written.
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
