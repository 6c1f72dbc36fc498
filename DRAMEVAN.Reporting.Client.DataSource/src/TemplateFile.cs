/*
 * Represents one file of a report template as an XPO object: it belongs to a Template through the
 * "Template-Files" association and owns its FileVersions. The persistent fields hold the key,
 * server timestamp, FileTypes code, comments and the generic flag. The derived properties give the
 * type name, whether this is the main Excel file, the highest-numbered version and that version's
 * status, or FileVersionStatuses.Undefined when there is none.
 */
using System.Linq;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Файл шаблона (основной файл Excel, описание, схема и т.п.) с его версиями.
    /// </summary>
    public class TemplateFile : XPCustomObject
    {
        public TemplateFile(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        /// <summary>
        /// A public field on the many side of "Template-Files"; XPO fills it from the owning
        /// Template's collection.
        /// </summary>
        [Association("Template-Files")]
        public Template Template;

        [Key(AutoGenerate = false), DisplayName("Внутренний ИД"), Size(36)]
        public string Guid
        {
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }

        [NullValue(0L)]
        public long ServerTimeStamp
        {
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue<long>("ServerTimeStamp", value); }
        }

        /// <summary>
        /// Код из FileTypes.All.
        /// </summary>
        [DisplayName("Тип файла"), Size(4)]
        public string FileType
        {
            get { return GetPropertyValue<string>("FileType"); }
            set { SetPropertyValue<string>("FileType", value); }
        }

        [DisplayName("Комментарии"), Size(SizeAttribute.Unlimited)]
        public string Comments
        {
            get { return GetPropertyValue<string>("Comments"); }
            set { SetPropertyValue<string>("Comments", value); }
        }

        /// <summary>
        /// Общий файл, который не относится к конкретной версии шаблона.
        /// </summary>
        [DisplayName("Общий файл")]
        public bool IsGeneric
        {
            get { return GetPropertyValue<bool>("IsGeneric"); }
            set { SetPropertyValue<bool>("IsGeneric", value); }
        }

        /// <summary>
        /// Aggregated makes XPO delete the versions together with this file.
        /// </summary>
        [Association("TemplateFile-FileVersions", typeof(FileVersion)), Aggregated]
        public XPCollection<FileVersion> FileVersions
        {
            get { return GetCollection<FileVersion>("FileVersions"); }
        }

        [NonPersistent]
        public bool IsMainFile
        {
            get { return FileType == FileTypes.MainExcel; }
        }

        [NonPersistent]
        public string FileTypeName
        {
            get { return FileTypes.GetFileTypeName(FileType); }
        }

        /// <summary>
        /// Версия с наибольшим номером; null, если версий нет.
        /// </summary>
        [NonPersistent]
        public FileVersion RecentFileVersion
        {
            // Sorts all loaded versions by Version and takes the last one: versions 1, 3, 2 give
            // 3. OrderBy is stable, so among equal numbers the one later in the collection wins.
            // An empty collection gives null.
            get { return FileVersions.OrderBy(v => v.Version).LastOrDefault(); }
        }

        [NonPersistent]
        public string RecentFileVersionStatus
        {
            get
            {
                var version = RecentFileVersion;
                // Reads RecentFileVersion once, so the versions are sorted only a single time per
                // call.
                return version == null ? FileVersionStatuses.Undefined : version.Status;
            }
        }
    }
}
