using System;
using System.Data;
using System.Linq;
using System.Text;
using PELMEDOR.Tools.Common.Core.Data;
using PELMEDOR.Tools.Common.Core.Helpers;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// 016 PELMEDOR.Tools.Common.Core: the serializer and compressor the data-source layer sends its data through.
    /// </summary>
    [TestClass]
    public class CommonCoreTests
    {
        [TestMethod]
        public void DataSetSerializer_RoundTripKeepsTypesValuesAndNulls()
        {
            var ds = new DataSet("set");
            var t = ds.Tables.Add("rows");
            t.Columns.Add("id", typeof(int));
            t.Columns.Add("name", typeof(string));
            t.Columns.Add("when", typeof(DateTime));
            t.Columns.Add("key", typeof(Guid));
            t.Columns.Add("blob", typeof(byte[]));
            var guid = Guid.NewGuid();
            var when = new DateTime(2020, 5, 6, 7, 8, 9);
            t.Rows.Add(1, "first", when, guid, new byte[] { 1, 2, 3 });
            t.Rows.Add(2, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
            ds.AcceptChanges();

            var copy = new DataSet();
            DataSetSerializer.Deserialize(copy, DataSetSerializer.Serialize(ds));

            Assert.AreEqual("set", copy.DataSetName);
            var ct = copy.Tables[0];
            Assert.AreEqual(2, ct.Rows.Count);
            Assert.AreEqual(typeof(Guid), ct.Columns["key"].DataType);
            Assert.AreEqual(1, ct.Rows[0]["id"]);
            Assert.AreEqual("first", ct.Rows[0]["name"]);
            Assert.AreEqual(when, ct.Rows[0]["when"]);
            Assert.AreEqual(guid, ct.Rows[0]["key"]);
            CollectionAssert.AreEqual(new byte[] { 1, 2, 3 }, (byte[])ct.Rows[0]["blob"]);
            Assert.IsTrue(ct.Rows[1].IsNull("name") && ct.Rows[1].IsNull("key"));
        }

        [TestMethod]
        public void DataSetSerializer_RoundTripKeepsRowStatesAndBothVersions()
        {
            var ds = new DataSet("set");
            var t = ds.Tables.Add("rows");
            t.Columns.Add("id", typeof(int));
            t.Columns.Add("name", typeof(string));
            t.Rows.Add(1, "kept");
            t.Rows.Add(2, "before");
            t.Rows.Add(3, "gone");
            ds.AcceptChanges();
            t.Rows[1]["name"] = "after";
            t.Rows[2].Delete();
            t.Rows.Add(4, "new");

            var copy = new DataSet();
            DataSetSerializer.Deserialize(copy, DataSetSerializer.Serialize(ds));

            var rows = copy.Tables[0].Rows;
            Assert.AreEqual(4, rows.Count);
            CollectionAssert.AreEqual(
                new[] { DataRowState.Unchanged, DataRowState.Modified, DataRowState.Deleted, DataRowState.Added },
                rows.Cast<DataRow>().Select(r => r.RowState).ToArray());
            Assert.AreEqual("kept", rows[0]["name"]);
            Assert.AreEqual("before", rows[1]["name", DataRowVersion.Original]);
            Assert.AreEqual("after", rows[1]["name"]);
            Assert.AreEqual("gone", rows[2]["name", DataRowVersion.Original]);
            Assert.AreEqual("new", rows[3]["name"]);
        }

        [TestMethod]
        public void DataCompressor_KeepsGZipOnlyWhenItShrinksAndRoundTrips()
        {
            var text = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("<row a='1'/>", 500)));
            var type = CompressionType.GZip;
            var packed = DataCompressor.Compress(text, ref type);
            Assert.AreEqual(CompressionType.GZip, type);
            Assert.IsTrue(packed.Length < text.Length);
            CollectionAssert.AreEqual(text, DataCompressor.Decompress(packed, type));

            var noise = new byte[1000];
            new Random(1).NextBytes(noise);
            type = CompressionType.GZip;
            var kept = DataCompressor.Compress(noise, ref type);
            Assert.AreEqual(CompressionType.None, type);
            CollectionAssert.AreEqual(noise, DataCompressor.Decompress(kept, type));
        }

        [TestMethod]
        public void SafeConvert_FallsBackToDefaultInsteadOfThrowing()
        {
            Assert.AreEqual(7, SafeConvert.ToInt32("x", 7));
            Assert.AreEqual(7, SafeConvert.ToInt32(DBNull.Value, 7));
            Assert.AreEqual(7, SafeConvert.ToInt32(3000000000L, 7));
            Assert.AreEqual(42, SafeConvert.ToInt32("42"));
            Assert.AreEqual(Guid.Empty, SafeConvert.ToGuid("not a guid"));
        }
    }
}
