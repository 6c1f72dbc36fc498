/*
 * Shows Request objects in the shared BaseObjectList control under the caption Шаблоны, with its
 * own search filter, super tip image and tooltip text. Init passes the collection to InitList
 * unchanged, with no server filtering. The display-state field is turned off because
 * IsDisplayStateFieldVisible returns false.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.Utils;
using System.Drawing;
using DRAMEVAN.Reporting.Client.DataSource;
using DevExpress.XtraEditors.Controls;

using DRAMEVAN.Reporting.Client.Desk.Properties;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
    internal class TariffSetBlankList : BaseObjectList
    {
        /// <summary>
        /// Matches the single {0} value against the name, description and regulation type display
        /// fields; a row matches if any of the three contains it.
        /// </summary>
        private static string _filterStringFormat = "(DisplayName like '%{0}%' or DisplayDescription like '%{0}%' or DisplayRegulationType like '%{0}%')";
        private IContainer components;

        protected override string ListCaption
        {
            get
            {
                return "Шаблоны";
            }
        }

        protected override Image SuperTipImage
        {
            get
            {
                return Resources.invoice_up_64;

            }
        }
        protected override string FilterStringFormat
        {
            get
            {
                return _filterStringFormat;
            }
        }

        protected override bool IsDisplayStateFieldVisible
        {
            get
            {
                return false;
            }
        }

        internal void Init(XPCollection<Request> tariffSetBlanks)
        {
            InitList(tariffSetBlanks);
        }

        protected override string GetObjectGuid(XPCustomObject obj)
        {
            var tariffSetBlank = obj as Request;
            // Returns null for any object that is not a Request.
            return tariffSetBlank == null ? null : tariffSetBlank.Guid;
        }

        protected override Image GetObjectImage(XPCustomObject obj)
        {
            // Every object, Request or not, gets the same unknown-file icon, since no per-object
            // state is checked.
            return Resources.file_unknown_16;
        }

        protected override ToolTipControlInfo CreateObjectToolTipInfo(XPCustomObject obj)
        {
            var tariffSetBlank = obj as Request;
            if (tariffSetBlank != null)
            {
                // The tooltip title is the Request Name; the body puts DisplayRegulationType and
                // Description on separate lines after a leading line break.
                return new ToolTipControlInfo
                {
                    Object = tariffSetBlank.Guid,
                    ToolTipType = ToolTipType.SuperTip,
                    SuperTip = 
                        CreateSuperTip(
                                    tariffSetBlank.Name,
                                    "\r\n" + tariffSetBlank.DisplayRegulationType + "\r\n" + tariffSetBlank.Description
                            )
                };
            }
            return null;
        }

        public TariffSetBlankList()
        {
            this.InitializeComponent();           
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
