// Stand-in for Excel's COM interop assembly (Microsoft.Office.Interop.Excel): there is no Excel or COM here,
// so Application, Workbooks, Workbook, Sheets and Worksheet keep real workbooks in memory through ClosedXML
// and save them as Office Open XML files. Only the members the desk calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Interop.Excel
{
    public class Application
    {
        public Application()
        {
            Workbooks = new Workbooks(this);
        }

        public Workbooks Workbooks { get; }

        public Workbook ActiveWorkbook { get; internal set; }

        /// <summary>Macros never run in this stand-in; the setting is kept only.</summary>
        public Microsoft.Office.Core.MsoAutomationSecurity AutomationSecurity { get; set; }

        public bool DisplayAlerts { get; set; } = true;

        /// <summary>Cells of the active sheet: <c>app.Range["B2", "C4"]</c> goes to the active sheet's indexer.</summary>
        public Worksheet Range => ActiveWorkbook.ActiveSheet;

        /// <summary>Closes every open workbook without saving.</summary>
        public void Quit()
        {
            foreach (var workbook in Workbooks.Items.ToList())
                workbook.Close(false, Type.Missing, Type.Missing);
        }
    }

    public class ApplicationClass : Application
    {
    }

    public class Workbooks
    {
        readonly Application _app;
        internal readonly List<Workbook> Items = new List<Workbook>();

        internal Workbooks(Application app)
        {
            _app = app;
        }

        /// <summary>A new workbook with one sheet, or a copy of the template file when one is named.</summary>
        public Workbook Add(object Template)
        {
            var book = Template is string path ? Workbook.Load(path) : new XLWorkbook();
            if (book.Worksheets.Count == 0)
                book.AddWorksheet("Лист1");
            return Activate(new Workbook(_app, book, null));
        }

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password,
            object WriteResPassword, object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable,
            object Notify, object Converter, object AddToMru, object Local, object CorruptLoad)
        {
            return Activate(new Workbook(_app, Workbook.Load(Filename), Path.GetFullPath(Filename)));
        }

        Workbook Activate(Workbook workbook)
        {
            Items.Add(workbook);
            _app.ActiveWorkbook = workbook;
            return workbook;
        }
    }

    public class Workbook
    {
        readonly Application _app;
        readonly string _path;
        internal readonly XLWorkbook Book;

        internal Workbook(Application app, XLWorkbook book, string path)
        {
            _app = app;
            Book = book;
            _path = path;
            Worksheets = new Sheets(this);
        }

        /// <summary>Reads through a stream, so a workbook saved under an .xls name opens too.</summary>
        internal static XLWorkbook Load(string path)
        {
            using (var stream = File.OpenRead(path))
                return new XLWorkbook(stream);
        }

        public Sheets Worksheets { get; }

        internal Worksheet ActiveSheet => Worksheets.Get(Book.Worksheets.FirstOrDefault(s => s.TabActive) ?? Book.Worksheet(1));

        /// <summary>The file's custom properties (docProps/custom.xml), as Office's DocumentProperties.</summary>
        public object CustomDocumentProperties => new Microsoft.Office.Core.DocumentProperties(Book.CustomProperties);

        /// <summary>
        /// Writes the workbook to Filename. Whatever FileFormat asks (xlWorkbookNormal is Excel 97-2003),
        /// the file holds Office Open XML (.xlsx content); an existing file is replaced.
        /// </summary>
        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword,
            object ReadOnlyRecommended, object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution,
            object AddToMru, object TextCodepage, object TextVisualLayout, object Local)
        {
            using (var stream = File.Create((string)Filename))
                Book.SaveAs(stream);
        }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook)
        {
            if (SaveChanges is true)
                SaveAs(Filename as string ?? _path, null, null, null, null, null, XlSaveAsAccessMode.xlExclusive, null, null, null, null, null);
            _app.Workbooks.Items.Remove(this);
            if (_app.ActiveWorkbook == this)
                _app.ActiveWorkbook = _app.Workbooks.Items.LastOrDefault();
            Book.Dispose();
        }
    }

    public class Sheets
    {
        readonly Workbook _workbook;
        readonly Dictionary<IXLWorksheet, Worksheet> _sheets = new Dictionary<IXLWorksheet, Worksheet>();

        internal Sheets(Workbook workbook)
        {
            _workbook = workbook;
        }

        /// <summary>A sheet by its 1-based position or by its name.</summary>
        public object this[object Index] =>
            Get(Index is string name ? _workbook.Book.Worksheet(name) : _workbook.Book.Worksheet(Convert.ToInt32(Index)));

        internal Worksheet Get(IXLWorksheet sheet)
        {
            if (!_sheets.TryGetValue(sheet, out var worksheet))
                _sheets[sheet] = worksheet = new Worksheet(sheet);
            return worksheet;
        }
    }

    public class Worksheet
    {
        internal readonly IXLWorksheet Sheet;

        internal Worksheet(IXLWorksheet sheet)
        {
            Sheet = sheet;
        }

        /// <summary>Every cell of the sheet.</summary>
        public Range Cells => new Range(this, 1, 1, XLHelper.MaxRowNumber, XLHelper.MaxColumnNumber);

        /// <summary>The cells from Cell1 to Cell2; each is an address ("B2") or a Range.</summary>
        public Range this[object Cell1, object Cell2]
        {
            get
            {
                var a = Cell(Cell1);
                var b = Cell(Cell2 == null || Cell2 == Type.Missing ? Cell1 : Cell2);
                return new Range(this, Math.Min(a.Item1, b.Item1), Math.Min(a.Item2, b.Item2), Math.Max(a.Item3, b.Item3), Math.Max(a.Item4, b.Item4));
            }
        }

        static Tuple<int, int, int, int> Cell(object cell)
        {
            if (cell is Range range)
                return Tuple.Create(range.Row1, range.Column1, range.Row2, range.Column2);
            var address = ((string)cell).Replace("$", "");
            var letters = new string(address.TakeWhile(char.IsLetter).ToArray());
            int row = int.Parse(address.Substring(letters.Length)), column = XLHelper.GetColumnNumberFromLetter(letters);
            return Tuple.Create(row, column, row, column);
        }
    }

    /// <summary>Named by the desk's code only; it calls no member of it.</summary>
    public class Shape
    {
    }
}
