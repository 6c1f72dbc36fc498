/*
 * Lists template blanks in the shared object list, keeping only those whose server is active and
 * connected. Init removes the other templates from the caller's collection in place and then hands
 * it to InitList. The overrides give the list its caption, image and filter pattern, and for each
 * template its key, icon and tooltip. Non-TemplateBlank objects get a null key, icon and tooltip.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.Utils;
using DevExpress.Xpo;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    /// <summary>
    /// Список шаблонов библиотеки шаблонов.
    /// </summary>
    internal class TemplateBlankList : BaseObjectList
    {
        /// <summary>
        /// {0} - слово фильтра, ищется в коде и названии, полном названии, сфере и сервере шаблона.
        /// </summary>
        private static string _filterStringFormat = "(DisplayName like '%{0}%' or DisplayDescription like '%{0}%' or DisplayRegulationType like '%{0}%' or DisplayServerName like '%{0}%')";
        private IContainer components;

        protected override string ListCaption
        {
            get { return "Библиотека шаблонов"; }
        }

        protected override Image SuperTipImage
        {
            get { return Resources.library_64; }
        }

        protected override string FilterStringFormat
        {
            get { return _filterStringFormat; }
        }

        /// <summary>
        /// У шаблонов нет состояния.
        /// </summary>
        protected override bool IsDisplayStateFieldVisible
        {
            get { return false; }
        }

        public TemplateBlankList()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// В списке остаются шаблоны только активных и подключенных серверов.
        /// </summary>
        internal void Init(XPCollection<TemplateBlank> templateBlanks)
        {
            // Holds the ServerId of each server that is both active and connected; a server that
            // is active but disconnected is left out.
            var activeServerGuid = new List<string>();
            foreach (var remoteServer in MainForm.Global.ServerManager.ServersList)
            {
                if (remoteServer.IsActive && remoteServer.IsConnected)
                    activeServerGuid.Add(remoteServer.ServerId);
            }

            // The loop walks a new XPCollection built from templateBlanks, so Remove changes the
            // caller's collection rather than the one being enumerated.
            foreach (TemplateBlank item in new XPCollection<TemplateBlank>(templateBlanks))
            {
                // A template whose ServerGuid is not in the list, including a null ServerGuid, is
                // removed from the caller's collection.
                if (!activeServerGuid.Contains(item.ServerGuid))
                    templateBlanks.Remove(item);
            }

            InitList(templateBlanks);
        }

        protected override string GetObjectGuid(XPCustomObject obj)
        {
            var templateBlank = obj as TemplateBlank;
            return templateBlank == null ? null : templateBlank.Guid;
        }

        protected override Image GetObjectImage(XPCustomObject obj)
        {
            // Every template gets the same spreadsheet icon, whatever its files are.
            return obj is TemplateBlank ? Resources.file_xls_16 : null;
        }

        protected override ToolTipControlInfo CreateObjectToolTipInfo(XPCustomObject obj)
        {
            var templateBlank = obj as TemplateBlank;
            if (templateBlank == null)
                return null;

            // The tooltip is keyed by the template Guid. Its body starts with a line break, then
            // gives the regulation type, the full name and the file count, such as "Файлов: 3."
            return new ToolTipControlInfo
            {
                Object = templateBlank.Guid,
                ToolTipType = ToolTipType.SuperTip,
                SuperTip = CreateSuperTip(
                    templateBlank.DisplayName,
                    "\r\n" + templateBlank.DisplayRegulationType + "\r\n" + templateBlank.FullName + "\r\nФайлов: " + templateBlank.Files.Count + ".")
            };
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
