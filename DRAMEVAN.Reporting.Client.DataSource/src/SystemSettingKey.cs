/*
 * String names for system settings: one main-server flag and a set of timestamp keys, each tied to
 * a separate kind of data.
 */
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// The class holds only constants, so code reads them through the type name. Each const value
    /// is copied into calling code at compile time, so changing a value requires rebuilding its
    /// callers.
    /// </summary>
    public sealed class SystemSettingKey
    {
        public const string IsMainServer = "IsMainServer";

        public const string LastUpdateTimeStamp = "LastUpdateTimeStamp";
        public const string LastUpdateChildTimeStamp = "LastUpdateChildTimeStamp";
        public const string LastNormDocUpdateTimeStamp = "LastNormDocUpdateTimeStamp";

        public const string LastDecisionUpdateTimeStamp = "LastDecisionUpdateTimeStamp";

        public const string LastTemplateBlankUpdateTimeStamp = "LastTemplateBlankUpdateTimeStamp";
        public const string LastRequestCalendarUpdateTimeStamp = "LastRequestCalendarUpdateTimeStamp";

        public const string LastServersUpdateTimeStamp = "LastServersUpdateTimeStamp";
        /// <summary>
        /// The constant's name and its text differ: the stored key is "LastUserUpdateTimeStamp",
        /// not "LastUserTimeStamp".
        /// </summary>
        public const string LastUserTimeStamp = "LastUserUpdateTimeStamp";
        public const string LastMessageTimeStamp = "LastMessageTimeStamp";

        public const string LastServerSettingsTimeStamp = "LastServerSettingsTimeStamp";
        public const string LastLocalFilesTimeStamp = "LastLocalFilesTimeStamp";
        public const string LastStoreFilesTimeStamp = "LastStoreFilesTimeStamp";

        public const string LastTemplateParticipantStateTimeStamp = "LastTemplateParticipantStateTimeStamp";
        public const string LastCertificatesUpdateTimeStamp = "LastCertificatesUpdateTimeStamp";
        public const string LastUpdateGenericTimeStamp = "LastUpdateGenericTimeStamp";
     }
}
