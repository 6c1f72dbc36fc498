/*
 * Shows, read-only, who registered a record and who last corrected it. Init fills the two
 * designer-built editors from RecordInfo for the given ItemAction, so InitializeComponent in the
 * constructor must run first. OnLoad then locks both editors.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELMEDOR.Tools.Client.CoreForms.Helpers;
using PELMEDOR.Tools.Client.DataSource.Objects;

namespace PELMEDOR.Tools.Client.CoreForms.Controls
{
    /// <summary>
    /// Просмотр информации о последних аудитах объект
    /// </summary>
    public partial class RecordUserViewer : XtraUserControl
    {
        public void Init(RecordInfo item, ItemAction action)
        {
            EditorHelpers.SetTextEditValue(m_edtCreateUser, item.GetCreateUserInfoText(action));
            EditorHelpers.SetTextEditValue(m_edtAuditUser, item.GetAuditUserInfoText(action));
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Skipped in the designer so the editors stay editable there.
            if (!DesignMode)
            {
                EditorHelpers.EnableEditControl(false, m_edtCreateUser, m_edtAuditUser);
            }
        }

        public RecordUserViewer()
        {
            InitializeComponent();
        }
	}
}
