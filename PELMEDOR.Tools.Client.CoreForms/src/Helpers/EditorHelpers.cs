using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace PELMEDOR.Tools.Client.CoreForms.Helpers
{
    /// <summary>
    /// Методы-хелперы для редакторов: шрифты, курсор ссылки, доступность и значения редакторов.
    /// </summary>
    public static class EditorHelpers
    {
        private static Font _defaultBoldFont;

        /// <summary>Курсор ссылок.</summary>
        public static Cursor HandCursor
        {
            get { return Cursors.Hand; }
        }

        /// <summary>Жирный шрифт основного размера (для заголовков).</summary>
        public static Font DefaultBoldFont
        {
            get { return _defaultBoldFont ?? (_defaultBoldFont = CreateDefaultFont(Control.DefaultFont.Size, FontStyle.Bold)); }
        }

        /// <summary>
        /// Новый шрифт семейства по умолчанию; освобождает его вызывающий.
        /// </summary>
        public static Font CreateDefaultFont(float emSize, FontStyle style = FontStyle.Regular)
        {
            return new Font(Control.DefaultFont.FontFamily, emSize, style);
        }

        public static void SetTextEditValue(TextEdit editor, string value)
        {
            editor.EditValue = value;
        }

        /// <summary>
        /// Запрещённый редактор остаётся читаемым: становится только для чтения и выходит из обхода по Tab.
        /// </summary>
        public static void EnableEditControl(bool enable, params BaseEdit[] editors)
        {
            foreach (BaseEdit editor in editors)
            {
                editor.Properties.ReadOnly = !enable;
                editor.TabStop = enable;
            }
        }
    }
}
