/*
 * Holds a reserved platform file's content, hashes and signature, and the progress of sending it
 * over the network in fixed-size parts. TransferContentHash is recomputed from TransferContent on
 * every read rather than stored.
 */
using System.Xml.Serialization;
using DRAMEVAN.Tools.Common.FileManagement;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;

namespace DRAMEVAN.Reporting.Client.API.DataSource
{
    public class ReservePlatformFile : ReserveTemplateFileInfo
    {
        public byte[] Content;

        public byte[] ContentHash;

        public byte[] TransferContent;

        public byte[] TransferContentHash
        {
            get { return Hashing.GetHash(TransferContent); }
        }

        public byte[] FileSignature;

        public decimal TransferDonePartsCount;

        public int TransferPartSize;

        public string TransferState;

        public string TransferTicket;

        public ReservePlatformFile()
        {}

        public bool IsContentLoaded { get; set; }

        public decimal TransferTotalPartsCount
        {
            get
            {
                // The part count is zero when there is no content or no part size. Otherwise it is
                // rounded up, for example 10 bytes in parts of 4 gives ceiling(2.5) = 3.
                return TransferContent == null || TransferPartSize == 0 ?
                    decimal.Zero :
                    System.Math.Ceiling
                    (
                        TransferContent.Length / (decimal)TransferPartSize
                    );
            }
        }
    }
}
