/*
 * Shows a modal message dialog whose body is HTML rendered in an embedded browser control. Execute
 * picks the caption and icon from a level code, loads the text behind a style block via _LoadData,
 * then shows the dialog; if anything throws, it falls back to a plain message box. The _loading
 * flag marks the document assignment so the Navigating handler can tell that load apart from later
 * link clicks.
 */
using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DRAMEVAN.Tools.Common.Helpers;

namespace DRAMEVAN.Reporting.Client.Desk.Forms
{
    public partial class WarningForm : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Set only while _LoadData assigns DocumentText; while it is true, the Navigating handler
        /// lets navigation proceed.
        /// </summary>
        private bool _loading;

        public WarningForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Показ сообщения указанного уровня (INFO, WARN, ERRR)
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="text"></param>
        /// <param name="errorLevel"></param>
        public static void Execute ( IWin32Window owner, string text, string errorLevel )
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;

                using ( WarningForm dlg = new WarningForm())
                {
                    // Codes are matched exactly and case-sensitively; any other value, null
                    // included, gets the same caption and icon as "ERRR".
                    switch (errorLevel) {
                        case "INFO": 
                            dlg.Text = "Информация";
                            dlg.m_lblImage.Appearance.Image = Properties.Resources.info_32;
                            break;
                        case "WARN":
                            dlg.Text = "Предупреждение";
                            dlg.m_lblImage.Appearance.Image = Properties.Resources.warning;
                            break;
                        case "ERRR":
                            dlg.Text = "Ошибка";
                            dlg.m_lblImage.Appearance.Image = Properties.Resources.error_32;
                            break;
                        default:
                            dlg.Text = "Ошибка";
                            dlg.m_lblImage.Appearance.Image = Properties.Resources.error_32;
                            break;
                    }

                    dlg._LoadData( text );

                    // Without an owner the designer's CenterParent has nothing to center on, so
                    // the dialog is centered on screen instead.
                    if ( owner == null )
                       dlg.StartPosition = FormStartPosition.CenterScreen;
                    dlg.ShowDialog( owner );
                }
            }
            catch 
            {
                // Fallback if building or showing the dialog throws: the raw text goes in a plain
                // error box, with an empty body when Utils.IsEmpty reports the text empty.
                MessageBox.Show( (!Utils.IsEmpty( text )) ? text + "\r\n" : "", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error );
            }
        }

        private void _LoadData(  string text )
        {
            _loading = true;
            StringBuilder str = new StringBuilder();
            // The resource styles come first so they apply to the caller's HTML appended after
            // them; that text is inserted without escaping.
            str.Append( "<style type=\"text/css\">\n" );
            str.Append( DRAMEVAN.Reporting.Client.Desk.Properties.Resources.warning_styles );
            str.Append( "\n" );
            str.Append( "</style>\n" );
            str.Append( text );
            m_edtWarn.DocumentText = str.ToString();
            _loading = false;
        }

        private void m_edtWarn_Navigating( object sender, WebBrowserNavigatingEventArgs e )
        {
            if ( !_loading )
            {
                String url = e.Url.ToString();
                // Any URL containing HELP_FILE opens a fixed topic in help.chm beside the
                // executable.
                if ( url.Contains( "HELP_FILE" ) )
                {
                   Help.ShowHelp( null, System.IO.Path.Combine( Application.StartupPath, "help.chm" ), "ustanovka_lichnogo_sertif.htm" );
                }
                else if ( e.Url.IsAbsoluteUri &&
                          ( e.Url.Scheme == Uri.UriSchemeHttp || e.Url.Scheme == Uri.UriSchemeHttps ) )
                { 
                   // Absolute http and https links are started as a separate process rather than
                   // loaded in the dialog.
                   System.Diagnostics.Process.Start( e.Url.AbsoluteUri );
                }
                // Every navigation after loading is cancelled, so the message stays shown; other
                // links do nothing.
                e.Cancel = true;
            }
        }
    }
}
