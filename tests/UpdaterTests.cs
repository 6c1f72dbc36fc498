/*
 * Checks the updater's part bookkeeping on real files. A helper splits known bytes into part files
 * under a new temporary root. The tests then delete or restore parts, call ReadDownloadedData to
 * recount them, and call CombineDownloadedParts to join them and check the result against the
 * expected hash. The part files must be on disk before either call, because the counts and the
 * combined file are taken from what is in the update folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Reporting.Client.Updater.DataSource;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// DRAMEVAN.Reporting.Client.Updater: the bookkeeping of downloaded parts and the hash check of the combined update file.
    /// </summary>
    [TestClass]
    public class UpdaterTests
    {
        /// <summary>
        /// Builds an update whose declared length and hash come from the caller, and writes every
        /// part of content to disk.
        /// </summary>
        private static UpdateFileInfo _NewUpdate(byte[] content, byte[] hash, out string root)
        {
            // A GUID-named folder keeps runs apart, so parts left from an earlier run cannot be
            // counted.
            root = Path.Combine(Path.GetTempPath(), "updtest_" + Guid.NewGuid().ToString("N"));
            var info = new UpdateFileInfo(new UpdateInfo
            {
                Version = new Version(9, 9, 0, 0),
                FileName = "setup.exe",
                FileLength = content.Length,
                Hash = hash
            }, root);
            // WriteAllBytes does not create directories, so UpdatePath must exist before the parts
            // are written.
            Directory.CreateDirectory(info.UpdatePath);
            // Part i is the slice of content that starts at i*PartSize; Take cuts the last part
            // short. For example, if PartSize were 100000, the 250000 bytes would give parts of
            // 100000, 100000 and 50000 bytes.
            for (int i = 0; i < info.PartsCount; ++i)
                File.WriteAllBytes(info.GetPartFileName(i), content.Skip(i * info.PartSize).Take(info.PartSize).ToArray());
            return info;
        }

        [TestMethod]
        public void DownloadedParts_AreCountedUpToTheFirstMissingOne_AndCombinedWhenTheHashMatches()
        {
            var content = new byte[250000];
            new Random(5).NextBytes(content);
            string root;
            var info = _NewUpdate(content, MD5.Create().ComputeHash(content), out root);
            // 250000 bytes are expected to split into exactly three parts.
            Assert.AreEqual(3, info.PartsCount);

            // With part 1 gone, only part 0 is counted even though part 2 is still on disk,
            // because counting stops at the first missing part.
            File.Delete(info.GetPartFileName(1));
            info.ReadDownloadedData();
            Assert.AreEqual(1, info.DownloadedPartsCount);

            // Writes back the same slice the helper wrote, so every part is present again.
            File.WriteAllBytes(info.GetPartFileName(1), content.Skip(info.PartSize).Take(info.PartSize).ToArray());
            // The joined bytes match the MD5 given to the helper, so the combine succeeds.
            info.CombineDownloadedParts();
            // The combined file must equal the original bytes exactly, in part order.
            CollectionAssert.AreEqual(content, File.ReadAllBytes(info.UpdateFilePath));
            // A new count after a successful combine still sees every part, so combining does not
            // remove them.
            info.ReadDownloadedData();
            Assert.AreEqual(info.PartsCount, info.DownloadedPartsCount);
        }

        [TestMethod]
        public void CombinedFile_WithAnotherHash_IsRejectedAndItsPartsCleared()
        {
            var content = new byte[150000];
            new Random(6).NextBytes(content);
            string root;
            // Passes a hash that was not computed from the content, so the combine is expected to
            // fail.
            var info = _NewUpdate(content, new byte[16], out root);

            // ThrowsException passes only when exactly System.Exception is thrown, not a type
            // derived from it.
            Assert.ThrowsException<Exception>(() => info.CombineDownloadedParts());
            // A failed check leaves no combined file, removes every part*.bin file and resets the
            // downloaded count to zero without another ReadDownloadedData call.
            Assert.IsFalse(File.Exists(info.UpdateFilePath));
            Assert.AreEqual(0, Directory.GetFiles(info.UpdatePath, "part*.bin").Length);
            Assert.AreEqual(0, info.DownloadedPartsCount);
        }
    }
}
