/*
 * Tests the core helpers of the data layer. DataSets go through a serialize and deserialize round
 * trip; byte data goes through DataCompressor and GZipCompression; SafeConvert, SimpleIntItem and
 * settings section loading are checked too. Each test builds its own data. The culture test puts
 * the thread's culture back in a finally block, so no state leaks into later tests.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using PELMEDOR.Tools.Common.Core.Configuration;
using PELMEDOR.Tools.Common.Core.Data;
using PELMEDOR.Tools.Common.Core.Helpers;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// PELMEDOR.Tools.Common.Core: the serializer and compressor the data-source layer sends its data through.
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
            // The first row fills every column type, and the second leaves all but id as DBNull,
            // so both values and nulls are checked.
            t.Rows.Add(1, "first", when, guid, new byte[] { 1, 2, 3 });
            t.Rows.Add(2, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);
            // AcceptChanges makes both rows Unchanged, so the round trip is checked without
            // pending edits.
            ds.AcceptChanges();

            var copy = new DataSet();
            // The target DataSet starts empty, so its name, tables and column types all come from
            // the serialized bytes.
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
            // After AcceptChanges, three further steps leave the four rows in four different
            // states: Unchanged, Modified, Deleted and Added.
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
            // A Modified row must come back with both versions: Original "before" and Current
            // "after".
            Assert.AreEqual("before", rows[1]["name", DataRowVersion.Original]);
            Assert.AreEqual("after", rows[1]["name"]);
            // A Deleted row can only be read through its Original version.
            Assert.AreEqual("gone", rows[2]["name", DataRowVersion.Original]);
            Assert.AreEqual("new", rows[3]["name"]);
        }

        [TestMethod]
        public void DataCompressor_KeepsGZipOnlyWhenItShrinksAndRoundTrips()
        {
            // 500 copies of a 12-character row make 6000 highly repetitive bytes, which GZip must
            // shrink.
            var text = Encoding.UTF8.GetBytes(string.Concat(Enumerable.Repeat("<row a='1'/>", 500)));
            var type = CompressionType.GZip;
            var packed = DataCompressor.Compress(text, ref type);
            Assert.AreEqual(CompressionType.GZip, type);
            Assert.IsTrue(packed.Length < text.Length);
            CollectionAssert.AreEqual(text, DataCompressor.Decompress(packed, type));

            // Random bytes from seed 1 do not shrink. The type comes back as None, and Decompress
            // with None must return the bytes unchanged.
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
            // 3000000000 is above Int32.MaxValue (2147483647), so the conversion overflows and the
            // default 7 is returned.
            Assert.AreEqual(7, SafeConvert.ToInt32(3000000000L, 7));
            Assert.AreEqual(42, SafeConvert.ToInt32("42"));
            // With no default given, a bad guid string yields Guid.Empty.
            Assert.AreEqual(Guid.Empty, SafeConvert.ToGuid("not a guid"));
        }

        [TestMethod]
        public void DataSetSerializer_LoadsKeyedTableIntoTableWithColumns()
        {
            var ds = new DataSet("set");
            var t = ds.Tables.Add("rows");
            t.Columns.Add("id", typeof(int));
            t.Columns.Add("name", typeof(string));
            t.PrimaryKey = new[] { t.Columns["id"] };
            t.Rows.Add(1, "a");
            t.Rows.Add(2, "b");
            ds.AcceptChanges();

            var copy = new DataSet();
            // The target table already exists with the same columns, so rows from the keyed source
            // must load into it and keep their order.
            var ct = copy.Tables.Add("rows");
            ct.Columns.Add("id", typeof(int));
            ct.Columns.Add("name", typeof(string));
            DataSetSerializer.Deserialize(copy, DataSetSerializer.Serialize(ds));

            Assert.AreEqual(2, ct.Rows.Count);
            Assert.AreEqual("b", ct.Rows[1]["name"]);
        }

        [TestMethod]
        public void DataSetSerializer_WritesUInt16FromReader()
        {
            var t = new DataTable("rows");
            t.Columns.Add("n", typeof(ushort));
            // 40000 is above Int16.MaxValue (32767), so the value only survives if it is written
            // as unsigned 16-bit.
            t.Rows.Add((ushort)40000);
            var copy = new DataSet();
            // Uses the IDataReader overload of Serialize rather than the DataSet one.
            using (var rd = t.CreateDataReader())
                DataSetSerializer.Deserialize(copy, DataSetSerializer.Serialize(rd));
            Assert.AreEqual((ushort)40000, copy.Tables[0].Rows[0]["n"]);
        }

        [TestMethod]
        public void GZipCompression_CompressesLargeStreamOverOwnArray()
        {
            // 2 MiB of zeros (2097152 bytes). 0.8 is passed as the second argument, and the
            // all-zero input must come out smaller and flagged as compressed.
            var data = new byte[2 * 1024 * 1024];
            bool isCompressed;
            var packed = GZipCompression.CompressData(new MemoryStream(data), 0.8, out isCompressed);
            Assert.IsTrue(isCompressed && packed.Length < data.Length);
        }

        [TestMethod]
        public void SafeConvert_ReadsDottedDecimalUnderDotGroupingCulture()
        {
            var culture = Thread.CurrentThread.CurrentCulture;
            try
            {
                // de-DE uses a comma as its decimal separator and a dot for grouping, yet "2.5"
                // must still be read as 2.5.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.AreEqual(2.5, SafeConvert.ToDouble("2.5"));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [TestMethod]
        public void SimpleItem_ItemWithIdZeroIsNotNull()
        {
            // An item with ID 0 must not compare equal to null.
            Assert.IsFalse(new SimpleIntItem(0, "none") == null);
            // Equals must not treat an item as equal to a bare int that matches its ID.
            Assert.IsFalse(new SimpleIntItem(5, "five").Equals(5));
        }

        /// <summary>
        /// A minimal section that keeps the node's inner text on load and writes nothing on save.
        /// </summary>
        class Leaf : BaseSettingsSection
        {
            public string Text;
            public Leaf(string name) : base(name) { }
            protected override void DoLoad(SafeXmlNode node, string settingsVersion, bool mergeSettings) { Text = node.Node.InnerText; }
            protected override void DoSave(SafeXmlNode node) { }
        }

        class Leaves : BaseSettingsSectionColl<Leaf>
        {
            public Leaves() : base("leaves") { }
            /// <summary>
            /// Each child node gets a Leaf named after that node, so leaves["a"] finds the section
            /// loaded from the a element.
            /// </summary>
            protected override Leaf CreateSettingsSection(string nodeName) { return new Leaf(nodeName); }
        }

        [TestMethod]
        public void SettingsSectionColl_LoadsPastCommentInCollection()
        {
            var doc = new XmlDocument();
            // The comment node comes before the only element, so loading has to pass over nodes
            // that are not elements.
            doc.LoadXml("<root><leaves><!-- note --><a>1</a></leaves></root>");
            var leaves = new Leaves();
            leaves.Load(new SafeXmlNode(doc.DocumentElement), "1", false);
            Assert.AreEqual("1", leaves["a"].Text);
        }

        [TestMethod]
        public void SimpleItem_LoadFromDataRowTakesTheNameAndDescriptionFromTheirColumns()
        {
            var t = new DataTable();
            t.Columns.Add("NAME", typeof(string));
            t.Columns.Add("DESCR", typeof(string));
            // The item starts with ID 7 and an empty name. Loading from the row must fill the name
            // and description from the named columns and leave the ID as it was.
            var item = new SimpleIntItem(7, "");
            item.LoadFromDataRow(t.Rows.Add("Москва", "столица"), "NAME", "DESCR");
            Assert.AreEqual(7, item.ID);
            Assert.AreEqual("Москва", item.Name);
            Assert.AreEqual("столица", item.Description);
        }
    }
}
