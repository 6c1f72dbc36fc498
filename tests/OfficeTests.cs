// Tests of the desk's Office jobs (DRAMEVAN.Reporting.Client.Desk Misc/OfficeHelpers over the stand-ins in
// stubs/OfficeInterop and stubs/DSOFile): the request list's Excel export writes a workbook whose rows hold the
// requests (read back with ClosedXML), and the response-file check reads a template's custom properties from an
// .xlsx (made here with DocumentFormat.OpenXml).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ClosedXML.Excel;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.VariantTypes;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Misc;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DRAMEVAN.Tests
{
    /// <summary>
    /// Each test takes its file paths from TempFile, and Cleanup deletes them after every test, so
    /// no workbook or database file outlives its test.
    /// </summary>
    [TestClass]
    public class OfficeTests
    {
        /// <summary>
        /// Holds every path TempFile has handed out in the current test, in order, for Cleanup to
        /// delete.
        /// </summary>
        private readonly List<string> _files = new List<string>();

        private string TempFile(string extension)
        {
            // A GUID in "N" form (32 hex digits, no hyphens) makes each name unique, so parallel
            // runs or leftovers from an earlier run never collide; the extension is appended as
            // given, e.g. ".xlsx".
            var path = Path.Combine(Path.GetTempPath(), "officetests_" + Guid.NewGuid().ToString("N") + extension);
            _files.Add(path);
            return path;
        }

        [TestCleanup]
        public void Cleanup()
        {
            // File.Delete does nothing for a path that does not exist, so a test that failed
            // before writing its file still cleans up without error.
            foreach (var path in _files) File.Delete(path);
        }

        [TestMethod]
        public void RequestListExportWritesOneRowPerRequest()
        {
            // The dictionary gets Request's XPO metadata, so the data layer below can create its
            // table.
            var dict = new ReflectionDictionary();
            dict.GetDataStoreSchema(typeof(Request));
            // The store lives in a fresh temp file; AutoCreateOption.DatabaseAndSchema creates the
            // database and the table on first use.
            var store = FirebirdConnectionProvider.GetConnectionString("SYSDBA", "SYSDBA", TempFile(".mdb"));
            using (var layer = new ThreadSafeDataLayer(dict, XpoDefault.GetConnectionProvider(store, AutoCreateOption.DatabaseAndSchema)))
            using (var uow = new UnitOfWork(layer))
            {
                // The requests are never committed, so the export must take its data from the list
                // it is given.
                var requests = new List<Request>
                {
                    new Request(uow) { Guid = "r1", Name = "Сведения о численности", SendDate = new DateTime(2024, 3, 1), EndDate = new DateTime(2024, 3, 20) },
                    new Request(uow) { Guid = "r2", Name = "Отчёт о доходах", SendDate = new DateTime(2024, 4, 2), EndDate = new DateTime(2024, 4, 30) },
                };
                var path = TempFile(".xls");

                // The first argument is null; only the request list matters here.
                OfficeHelpers.ExportRequestsData(path, new MainMenuRequestCommandData(null, requests));

                using (var stream = File.OpenRead(path))
                using (var workbook = new XLWorkbook(stream))
                {
                    var sheet = workbook.Worksheet(1);
                    // Row 4 holds the header, with the request name header in column B.
                    Assert.AreEqual("Имя запроса", sheet.Cell("B4").GetString());
                    for (int i = 0; i < requests.Count; i++)
                    {
                        // Data starts right under the header: request i goes to row 5 + i, so r1
                        // is on row 5 and r2 on row 6.
                        var row = 5 + i;
                        Assert.AreEqual(requests[i].Name, sheet.Cell(row, "B").GetString());
                        // Dates are compared as text in the current culture's short date pattern
                        // ("d"), so the cells must hold formatted strings, not date values.
                        Assert.AreEqual(requests[i].PeriodStartDate.ToString("d"), sheet.Cell(row, "C").GetString());
                        Assert.AreEqual(requests[i].PeriodEndDate.ToString("d"), sheet.Cell(row, "D").GetString());
                        Assert.AreEqual(requests[i].PeriodicityName, sheet.Cell(row, "E").GetString());
                    }
                    // The row after the last request (row 7 here) must be empty, so the export
                    // writes no extra rows.
                    Assert.IsTrue(sheet.Row(5 + requests.Count).IsEmpty());
                }
            }
        }

        [TestMethod]
        public void ResponseFileCheckReadsTheTemplateCodeFromAnXlsxCustomProperty()
        {
            var path = TempFile(".xlsx");
            // The smallest workbook that opens: a workbook part with no sheets, plus a custom
            // properties part holding two string properties.
            using (var document = SpreadsheetDocument.Create(path, DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook))
            {
                document.AddWorkbookPart().Workbook = new DocumentFormat.OpenXml.Spreadsheet.Workbook(
                    new DocumentFormat.OpenXml.Spreadsheet.Sheets());
                var part = document.AddCustomFilePropertiesPart();
                part.Properties = new Properties(
                    new CustomDocumentProperty(new VTLPWSTR("F-0409")) { FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}", PropertyId = 2, Name = "Version" },
                    new CustomDocumentProperty(new VTLPWSTR("2.1")) { FormatId = "{D5CDD505-2E9C-101B-9397-08002B2CF9AE}", PropertyId = 3, Name = "CurrentVersion" });
            }

            // Reads by path; the first argument is null throughout.
            Assert.AreEqual("F-0409", OfficeHelpers.GetCustomProperty(null, path, "Version"));
            Assert.AreEqual("2.1", OfficeHelpers.GetCustomProperty(null, path, "CurrentVersion"));
            Assert.AreEqual("2.1", OfficeHelpers.GetCustomPropertyExcel(null, path, "CurrentVersion"));
            // The byte-array overload reads the same package from memory; a name that is not
            // present yields an empty string, not null.
            Assert.AreEqual("", OfficeHelpers.GetCustomProperty(null, File.ReadAllBytes(path), "Absent"));
        }

        [TestMethod]
        public void ResponseFileCheckOfAnUnreadableXlsm_WarnsAndGivesNoTemplateCode()
        {
            var path = TempFile(".xlsm");
            // Plain text is not a zip package, so the file cannot be read as a workbook.
            File.WriteAllText(path, "not a workbook");

            using (var dialogs = new Dialogs())
            {
                // Reading fails soft: an empty code, and the Dialogs scope must hold exactly one
                // text, containing the given phrase.
                Assert.AreEqual("", OfficeHelpers.GetCustomProperty(null, path, "Version"));
                StringAssert.Contains(dialogs.Texts.Single(), "закройте его и повторите попытку");
            }
        }
    }
}
