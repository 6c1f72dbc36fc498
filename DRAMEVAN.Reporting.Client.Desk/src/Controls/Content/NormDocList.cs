/*
 * Shows NormDocument objects in the shared BaseObjectList control and supplies its caption, search
 * filter format, per-object icon, identifier and super tip. Init first drops every document whose
 * ServerGuid does not match a server that is both active and connected in the global server
 * manager. It then hands the trimmed collection to InitList. The other overrides each take a base
 * XPCustomObject, cast it to NormDocument and return null when the cast fails.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.Utils;
using System.Drawing;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using DRAMEVAN.Reporting.Client.DataSource;
using DevExpress.XtraBars;
using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    internal class NormDocList : BaseObjectList
    {
        /// <summary>
        /// All six like clauses share the {0} placeholder, so one search value is tested against
        /// each field and a row matches if any one of them contains it.
        /// </summary>
        private static string _filterStringFormat = "(DisplayName like '%{0}%' or DisplayState like '%{0}%' or ShortName like '%{0}%' or DocName like '%{0}%' or DisplayRegulationType like '%{0}%' or ShortContent like '%{0}%')";
        private IContainer components;

        protected override Image SuperTipImage
        {
            get
            {
                return Resources.lesson_planning_info_64;
            }
        }

        protected override string FilterStringFormat
        {
            get
            {
                return _filterStringFormat;
            }
        }

        protected override string ListCaption
        {
            get
            {
                return "Список документов";
            }
        }

        public NormDocList()
        {
            this.InitializeComponent();
        }

        internal void Init(XPCollection<NormDocument> docs)
        {
            // Collects the ServerId of each server that is active and connected; if none qualify,
            // every document is removed and the list starts empty.
            var remoteServerList = MainForm.Global.ServerManager.ServersList;
            var activeServerGuid = new List<string>();
            foreach (var remoteServer in remoteServerList)
            {
                if (remoteServer.IsActive && remoteServer.IsConnected)
                {
                    activeServerGuid.Add(remoteServer.ServerId);
                }
            }

            // Iterates a separate collection built from docs, so Remove acts on docs and not on
            // the sequence being enumerated.
            foreach (NormDocument item in new XPCollection<NormDocument>(docs))
            {
                if (!activeServerGuid.Contains(item.ServerGuid))
                {
                    docs.Remove(item);
                }
            }

            InitList(docs);
        }

        protected override string GetObjectGuid(XPCustomObject obj)
        {
            var normDoc = obj as NormDocument;
            return normDoc == null ? null : normDoc.Guid;
        }

        protected override Image GetObjectImage(XPCustomObject obj)
        {
            var normDoc = obj as NormDocument;
            if (normDoc != null)
            {
                // Any nonzero IsActual gets the star icon; zero gets the unknown-file icon.
                return normDoc.IsActual != 0 ? Resources.star_yellow_16 : Resources.file_unknown_16;
            }
            return null;
        } 

        protected override ToolTipControlInfo CreateObjectToolTipInfo(XPCustomObject obj)
        {
            var normDoc = obj as NormDocument;
            if (normDoc != null)
            {
                var tip = new ToolTipControlInfo();
                // The document Guid becomes the tooltip Object, tying the tip to that single
                // document.
                tip.Object = normDoc.Guid;
                tip.ToolTipType = ToolTipType.SuperTip;
                // The title joins DocTitle, " от ", the short date in the current culture, " № "
                // and DocNumber, plus " (Актуальный)" when IsActual is nonzero; the body adds
                // DocName and the file count, so three files give "Файлов:3.".
                tip.SuperTip =
                        CreateSuperTip(
                                    normDoc.DocTitle + " от " +
                                    normDoc.DateSubscription.ToShortDateString() +
                                    " № " +
                                    normDoc.DocNumber +                                    
                                    (normDoc.IsActual != 0 ? " (Актуальный)" : string.Empty),
                                    "\r\n" + normDoc.DocName + "\r\nФайлов:" + normDoc.Files.Count.ToString() + "."
                            );
                return tip;
            }
            return null;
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
