/*
 * Shows accepted decisions in the shared BaseObjectList. It supplies the caption, tip image and
 * filter pattern, and hides the state column because decisions have none. Init first drops from
 * the given collection every decision whose server is not both active and connected in
 * MainForm.Global.ServerManager, then hands what remains to InitList. Per-row hooks give the Guid,
 * a 16-pixel icon and a super tip for Decision objects, and null for anything else.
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
    /// Список принятых решений.
    /// </summary>
    internal class DecisionList : BaseObjectList
    {
        /// <summary>
        /// {0} - слово фильтра, ищется в названии, описании, сфере регулирования и сервере решения.
        /// </summary>
        private static string _filterStringFormat = "(DisplayName like '%{0}%' or DisplayDescription like '%{0}%' or DisplayRegulationType like '%{0}%' or DisplayServerName like '%{0}%')";
        private IContainer components;

        protected override string ListCaption
        {
            get { return "Принятые решения"; }
        }

        protected override Image SuperTipImage
        {
            get { return Resources.stamp_paper_ok_64; }
        }

        protected override string FilterStringFormat
        {
            get { return _filterStringFormat; }
        }

        /// <summary>
        /// У решений нет состояния.
        /// </summary>
        protected override bool IsDisplayStateFieldVisible
        {
            get { return false; }
        }

        public DecisionList()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// В списке остаются решения только активных и подключенных серверов.
        /// </summary>
        internal void Init(XPCollection<Decision> decisions)
        {
            // A server counts only when it is both active and connected; one that is active but
            // offline hides its decisions.
            var activeServerGuid = new List<string>();
            foreach (var remoteServer in MainForm.Global.ServerManager.ServersList)
            {
                if (remoteServer.IsActive && remoteServer.IsConnected)
                    activeServerGuid.Add(remoteServer.ServerId);
            }

            // The loop runs over a copy because removing from the collection being enumerated
            // would break the enumeration. Removal changes the caller's collection, and a decision
            // with a null or unknown ServerGuid is always removed.
            foreach (Decision item in new XPCollection<Decision>(decisions))
            {
                if (!activeServerGuid.Contains(item.ServerGuid))
                    decisions.Remove(item);
            }

            // InitList receives the same, now filtered, collection object.
            InitList(decisions);
        }

        protected override string GetObjectGuid(XPCustomObject obj)
        {
            var decision = obj as Decision;
            // Null for non-Decision objects, so the base list gets no key for them.
            return decision == null ? null : decision.Guid;
        }

        protected override Image GetObjectImage(XPCustomObject obj)
        {
            return obj is Decision ? Resources.file_text_ok_16 : null;
        }

        protected override ToolTipControlInfo CreateObjectToolTipInfo(XPCustomObject obj)
        {
            var decision = obj as Decision;
            if (decision == null)
                return null;

            // The tip is keyed by the decision's Guid. The title is the display name; the body
            // lists DesName, the regulation type and the file count, e.g. "Файлов: 3.".
            return new ToolTipControlInfo
            {
                Object = decision.Guid,
                ToolTipType = ToolTipType.SuperTip,
                SuperTip = CreateSuperTip(
                    decision.DisplayName,
                    "\r\n" + decision.DesName + "\r\n" + decision.DisplayRegulationType + "\r\nФайлов: " + decision.Files.Count + ".")
            };
        }

        private void InitializeComponent()
        {
            this.components = new Container();
        }

        /// <summary>
        /// Releases the designer container before the base control is disposed.
        /// </summary>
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
