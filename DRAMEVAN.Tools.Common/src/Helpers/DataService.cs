/*
 * Holds shared constants: a service base address, a transfer address name, a message size limit,
 * status and error texts, and directory path strings. The {0} templates take one argument through
 * string.Format. Paths builds its directory strings from constants once, when the type is
 * initialized.
 */
using System.IO;

namespace DRAMEVAN.Tools.Common.Helpers
{
    public static class DataService
    {
        public static int TicketTTL = 1440;

        public static string UriBaseAddress = "http://localhost:8000/RENMENO/Services";

        public const int WrongPartNumber = -1;

        public const string InfoDescriptionWrongTicket = "Ticket is not found.";
        public const string InfoDescriptionGiveMePartTlt = "Expected part number {0}.";
        public const string InfoDescriptionCorrupted = "File is corrupted. Reload file";
        public const string InfoDescriptionSuccessful = "File uploading successful";

        public const string UploadingFilesPath = "C:\\junk_in";

        public const string NumberOfPartsInfoTlt = "{0} is last part number";

        public static string FileTransferAddress = "FileTransfer";

        public static class Bindings
        {
            public static int MaxReceivedMessageSize = 7000;
        }

        public static class Paths
        {
            private const string Separator = "\\";

            private const string RootPathTlt = "{0}{1}";
            private const string OutPathTlt = "{0}{1}{2}{3}";
            private const string InPathTlt = "{0}{1}{2}{3}";
            private const string InUserPathTlt = "{0}{1}{2}";

            private const string Root = "ROOT";
            private const string Out = "OUT";
            private const string In = "IN";

            /// <summary>
            /// RootPath, OutPath and InPath each end in a backslash (ROOT\, ROOT\OUT\ and ROOT\IN\)
            /// and are relative, with no drive.
            /// </summary>
            public static readonly string RootPath = string.Format(RootPathTlt, Root, Separator);
            public static readonly string OutPath = string.Format(OutPathTlt, Root, Separator, Out, Separator);
            public static readonly string InPath = string.Format(InPathTlt, Root, Separator, In, Separator);

            public static string GetUserInDir(string userName)
            {
                return (string.Format(InUserPathTlt, InPath, userName, Separator));
            }
        } 
    }
}
