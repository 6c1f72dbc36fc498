// Stand-in for DevExpress.XtraPrinting export options and the grid's Excel export (DevExpress
// WinForms), written from the callers: a view is written as an Excel 2003 XML workbook (one sheet:
// band caption rows, a column caption row, then the shown rows in view order).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.XtraPrinting
{
    /// <summary>Whether cells are written as their values (numbers, dates) or as the text the grid shows.</summary>
    public enum TextExportMode { Value, Text }

    public class XlsExportOptions
    {
        public XlsExportOptions() : this(TextExportMode.Value, false) { }
        public XlsExportOptions(TextExportMode textExportMode) : this(textExportMode, false) { }
        public XlsExportOptions(TextExportMode textExportMode, bool showGridLines) { TextExportMode = textExportMode; ShowGridLines = showGridLines; }
        public TextExportMode TextExportMode { get; set; }
        /// <summary>
        /// ShowGridLines is stored but never read by XlsExporter, so it has no effect here; in
        /// DevExpress it decides whether the exported worksheet shows grid lines.
        /// </summary>
        public bool ShowGridLines { get; set; }
    }

    internal static class XlsExporter
    {
        const string Ss = "urn:schemas-microsoft-com:office:spreadsheet";

        /// <summary>
        /// The file is always written as XML text, whatever its extension, whereas the DevExpress
        /// XLS export writes a binary Excel 97-2003 workbook.
        /// </summary>
        public static void Export(ColumnView view, string fileName, XlsExportOptions options)
        {
            var columns = view.GetVisibleColumnsCore();
            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            using (var w = XmlWriter.Create(fileName, settings))
            {
                w.WriteStartDocument();
                w.WriteProcessingInstruction("mso-application", "progid=\"Excel.Sheet\"");
                w.WriteStartElement("Workbook", Ss);
                w.WriteAttributeString("xmlns", "ss", null, Ss);

                w.WriteStartElement("Styles", Ss);
                WriteStyle(w, "hdr", true, null);
                WriteStyle(w, "date", false, "General Date");
                w.WriteEndElement();

                w.WriteStartElement("Worksheet", Ss);
                w.WriteAttributeString("Name", Ss, "Sheet");
                w.WriteStartElement("Table", Ss);
                foreach (var c in columns)
                {
                    w.WriteStartElement("Column", Ss);
                    w.WriteAttributeString("Width", Ss, Math.Max(20, c.Width).ToString(CultureInfo.InvariantCulture));
                    w.WriteEndElement();
                }

                foreach (var headerRow in view.GetExportHeaderRows(columns))
                {
                    w.WriteStartElement("Row", Ss);
                    foreach (var cell in headerRow)
                    {
                        w.WriteStartElement("Cell", Ss);
                        w.WriteAttributeString("StyleID", Ss, "hdr");
                        if (cell.Value > 1) w.WriteAttributeString("MergeAcross", Ss, (cell.Value - 1).ToString(CultureInfo.InvariantCulture));
                        WriteData(w, "String", cell.Key);
                        w.WriteEndElement();
                    }
                    w.WriteEndElement();
                }

                w.WriteStartElement("Row", Ss);
                foreach (var c in columns)
                {
                    w.WriteStartElement("Cell", Ss);
                    w.WriteAttributeString("StyleID", Ss, "hdr");
                    WriteData(w, "String", c.GetCaption());
                    w.WriteEndElement();
                }
                w.WriteEndElement();

                for (int h = 0; h < view.RowCount; h++)
                {
                    w.WriteStartElement("Row", Ss);
                    foreach (var c in columns) WriteCell(w, view, h, c, options.TextExportMode);
                    w.WriteEndElement();
                }

                w.WriteEndElement(); // Table
                w.WriteEndElement(); // Worksheet
                w.WriteEndElement(); // Workbook
                w.WriteEndDocument();
            }
        }

        static void WriteStyle(XmlWriter w, string id, bool bold, string numberFormat)
        {
            w.WriteStartElement("Style", Ss);
            w.WriteAttributeString("ID", Ss, id);
            if (bold) { w.WriteStartElement("Font", Ss); w.WriteAttributeString("Bold", Ss, "1"); w.WriteEndElement(); }
            if (numberFormat != null) { w.WriteStartElement("NumberFormat", Ss); w.WriteAttributeString("Format", Ss, numberFormat); w.WriteEndElement(); }
            w.WriteEndElement();
        }

        static void WriteCell(XmlWriter w, ColumnView view, int rowHandle, GridColumn column, TextExportMode mode)
        {
            object value = view.GetRowCellValue(rowHandle, column);
            w.WriteStartElement("Cell", Ss);
            if (mode == TextExportMode.Value && IsNumber(value))
                WriteData(w, "Number", Convert.ToString(value, CultureInfo.InvariantCulture));
            else if (mode == TextExportMode.Value && value is DateTime dt)
            {
                w.WriteAttributeString("StyleID", Ss, "date");
                WriteData(w, "DateTime", dt.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture));
            }
            else if (mode == TextExportMode.Value && value is bool b)
                WriteData(w, "Boolean", b ? "1" : "0");
            else
            {
                string text = view.GetRowCellDisplayText(rowHandle, column);
                if (!string.IsNullOrEmpty(text)) WriteData(w, "String", text);
            }
            w.WriteEndElement();
        }

        static bool IsNumber(object v) => v is int || v is long || v is short || v is byte || v is decimal || v is double || v is float || v is uint || v is ulong || v is ushort || v is sbyte;

        static void WriteData(XmlWriter w, string type, string text)
        {
            w.WriteStartElement("Data", Ss);
            w.WriteAttributeString("Type", Ss, type);
            w.WriteString(text ?? string.Empty);
            w.WriteEndElement();
        }
    }
}
