using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.DXErrorProvider;

namespace PELMEDOR.Tools.Client.CoreForms.Helpers
{
    //---------------------------------------------------------------------------

    /// <summary>
    /// Режимы обработки текста
    /// </summary>
    public enum EditorValidateMode
    { 
            //! Строгий режим
        Strict,
            //! Не обрезать пробелы
        NoTrim,
            //! Обрезать пробелы с начала строки
        TrimStart,
            //! Обрезать пробелы в конце строки
        TrimEnd,
            //! Оставить только один пробел, всем остальным пробелам подряд поменять
        TrimAll
    }

    //---------------------------------------------------------------------------
}
