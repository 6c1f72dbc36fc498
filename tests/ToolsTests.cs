/*
 * Checks the shared helpers of DRAMEVAN.Tools.Common and the client tools. RegHelper must store
 * and read back bools, ints, strings, int arrays and versions, and must return the caller's
 * default when a value is missing or was stored as another kind. Further tests check a
 * certificate's signature, compare hashes by content, compress and decompress strings and bytes,
 * read XML attributes with defaults, and make sure WaitControl refuses a second task while one is
 * still running.
 */
using System;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using DRAMEVAN.Tools.Common.FileManagement;
using DRAMEVAN.Tools.Common.Helpers;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Microsoft.Win32;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// DRAMEVAN.Tools.Common: settings in the registry, transfer hashes, compressed strings, XML attributes.
    /// </summary>
    [TestClass]
    public class ToolsTests
    {
        [TestMethod]
        public void RegHelper_RoundTripsEachKindAndFallsBackToDefault()
        {
            // A random subkey keeps runs apart. The finally block deletes the whole tree, and
            // passing false means no error is raised if the key was never created.
            var path = @"Software\DRAMEVAN.Tests\" + Guid.NewGuid().ToString("N");
            try
            {
                using (var key = Registry.CurrentUser.CreateSubKey(path))
                {
                    RegHelper.SetRegValue(key, "flag", true);
                    RegHelper.SetRegValue(key, "port", 8081);
                    RegHelper.SetRegValue(key, "address", "127.0.0.1");
                    RegHelper.SetRegValue(key, "password", new[] { 0, 7, 255 });
                    RegHelper.SetRegValue(key, "dbVersion", new Version(2, 3, 4, 5));
                }
                // The key is reopened read-only, so the values come back from the registry and not
                // from the handle that wrote them.
                using (var key = Registry.CurrentUser.OpenSubKey(path))
                {
                    Assert.IsTrue(RegHelper.GetRegValue(key, "flag", false));
                    Assert.AreEqual(8081, RegHelper.GetRegValue(key, "port", 80));
                    Assert.AreEqual("127.0.0.1", RegHelper.GetRegValue(key, "address", ""));
                    // The default, new int[1], differs from the stored array, so a match proves
                    // the stored value was read.
                    CollectionAssert.AreEqual(new[] { 0, 7, 255 }, RegHelper.GetRegValue(key, "password", new int[1]));
                    Assert.AreEqual(new Version(2, 3, 4, 5), RegHelper.GetRegValue(key, "dbVersion", new Version("1.0.0.0")));

                    // Fallbacks: a missing name gives the default, and so does asking for a value
                    // as a kind it was not stored as, such as the string "address" read as an int
                    // (80) or the int "port" read as a Version (1.0).
                    Assert.AreEqual(80, RegHelper.GetRegValue(key, "missing", 80));
                    Assert.AreEqual(80, RegHelper.GetRegValue(key, "address", 80));
                    Assert.AreEqual("dn", RegHelper.GetRegValue(key, "password", "dn"));
                    Assert.IsTrue(RegHelper.GetRegValue(key, "address", true));
                    Assert.AreEqual(new Version(1, 0), RegHelper.GetRegValue(key, "port", new Version(1, 0)));
                    CollectionAssert.AreEqual(new int[0], RegHelper.GetRegValue(key, "address", new int[0]));
                }
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(path, false);
            }
        }

        [TestMethod]
        public void CryptoCore_ChecksTheSignatureOfACertificate()
        {
            // The certificate comes as DER bytes from a helper in JobsResponsesTests.
            var der = JobsResponsesTests._SelfSignedCertificate("CN=ToolsTests");

            // The test passes when CheckSignature throws nothing.
            DRAMEVAN.Tools.Crypto.API.CryptoCore.CheckSignature(new System.Security.Cryptography.X509Certificates.X509Certificate2(der), true);
        }

        [TestMethod]
        public void Hashing_ComparesByContent()
        {
            var data = Encoding.UTF8.GetBytes("response file");
            var hash = Hashing.GetHash(data);
            // A cloned array is a different object with the same bytes, so equal hashes show the
            // comparison goes by content.
            Assert.IsTrue(Hashing.CompareHashes(hash, Hashing.GetHash((byte[])data.Clone())));
            // Flipping the lowest bit of the first byte must change the hash.
            data[0] ^= 1;
            Assert.IsFalse(Hashing.CompareHashes(hash, Hashing.GetHash(data)));
            // A null second hash compares as false, with no exception.
            Assert.IsFalse(Hashing.CompareHashes(hash, null));
        }

        [TestMethod]
        public void CompressedString_RoundTrips()
        {
            // Each 'я' takes 2 bytes in UTF-8, so the text is over 6000 bytes; the long repeat
            // must compress below that count.
            var text = "Сообщение: " + new string('я', 3000) + " end";
            var packed = Utils.CompressString(text);
            Assert.IsTrue(packed.Length < Encoding.UTF8.GetByteCount(text));
            Assert.AreEqual(text, Utils.DecompressString(packed));
            // A null input decompresses to an empty string.
            Assert.AreEqual(string.Empty, Utils.DecompressString(null));

            var bytes = Encoding.UTF8.GetBytes(text);
            CollectionAssert.AreEqual(bytes, Compression.DecompressData(Compression.CompressData(bytes)));
        }

        [TestMethod]
        public void XmlAttributeHelpers_ReadWithDefaults()
        {
            var node = XElement.Parse("<f id='12' big='9000000000' ok='1' bad='x1' when='05.06.2020' key='6f9619ff-8b86-d011-b42d-00cf4fc964ff' />");
            Assert.AreEqual(12, node.SafeGetAttribute("id", -1));
            // "x1" does not parse as an int, so the default -1 comes back, as it does for a
            // missing attribute.
            Assert.AreEqual(-1, node.SafeGetAttribute("bad", -1));
            Assert.AreEqual(-1, node.SafeGetAttribute("none", -1));
            // 9000000000 is above int.MaxValue (2147483647), so it can only be read through the
            // long overload.
            Assert.AreEqual(9000000000L, node.SafeGetAttribute("big", 0L));
            Assert.IsTrue(node.SafeGetAttribute("ok", false));
            Assert.AreEqual("dflt", node.SafeGetAttribute("none", "dflt"));
            // With "dd.MM.yyyy", "05.06.2020" reads as day 5 of month 6.
            Assert.AreEqual(new DateTime(2020, 6, 5), node.SafeGetAttribute("when", "dd.MM.yyyy", DateTime.MinValue));
            Assert.AreEqual(DateTime.MinValue, node.SafeGetAttribute("bad", "dd.MM.yyyy", DateTime.MinValue));
            Assert.AreEqual(new Guid("6f9619ff-8b86-d011-b42d-00cf4fc964ff"), node.SafeGetAttribute("key", Guid.Empty));

            var doc = new XmlDocument();
            var root = doc.AppendChild(XmlUtils.CreateRootNode(doc, "root"));
            XmlUtils.SetAttribute(root, "name", "value");
            // A value that is only whitespace is not written, so only the name attribute appears
            // in OuterXml.
            XmlUtils.SetAttribute(root, "empty", "  ");
            Assert.AreEqual("<root name=\"value\" />", doc.OuterXml);
        }

        [TestMethod]
        public void WaitControl_KeepsTheRunningTaskOnASecondStart()
        {
            var previous = System.Threading.SynchronizationContext.Current;
            // WaitControl runs under a Windows Forms synchronization context; the previous context
            // is restored in finally so later tests on this thread are unaffected.
            System.Threading.SynchronizationContext.SetSynchronizationContext(new System.Windows.Forms.WindowsFormsSynchronizationContext());
            try
            {
                using (var control = new DRAMEVAN.Tools.Client.Controls.WaitControl())
                using (var release = new System.Threading.ManualResetEvent(false))
                {
                    var done = 0;
                    // The first task blocks on release, so it is still running when the second
                    // start is tried.
                    control.StartTask(data => { release.WaitOne(); data.Done(); }, data => done++, null);
                    // ThrowsException matches only the exact Exception type, not a subclass.
                    Assert.ThrowsException<Exception>(() => control.StartTask(data => data.Done(), data => done++, null));

                    release.Set();
                    DeskDriver.Wait(() => done > 0, "the running task's done handler", 10);
                    // A count of exactly 1 shows the first task's handler ran once and the
                    // rejected task's handler never ran.
                    Assert.AreEqual(1, done, "the running task's done handler is called once");
                }
            }
            finally
            {
                System.Threading.SynchronizationContext.SetSynchronizationContext(previous);
            }
        }
    }
}
