#region using

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using DSOFile;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Reporting.Client.Desk.Controls.Pages;
using DRAMEVAN.Reporting.Client.Desk.Forms;
using DRAMEVAN.Tools.Client.Helpers;
using Microsoft.Office.Interop.Excel;
using Application = Microsoft.Office.Interop.Excel.Application;

#endregion

namespace DRAMEVAN.Reporting.Client.Desk.Misc
{
    /// <summary>
    /// Хэлпер для осуществления операций с кастомными свойствами xls файлов.
    /// </summary>
    internal partial class OfficeHelpers
    {
        // Older copy: the one built stands in Misc/OfficeHelpers.cs (the other piece of this class).
#if false
        #region Получение кастомных свойств файла

        #region Перегрузки метода GetCustomProperty

        /// <summary>
        /// Получает значение кастомного свойства файла, выводит сообщение об ошибке
        /// при загрузке файла.
        /// </summary>
        /// <param name="owner">Родительское окно.</param>
        /// <param name="filePath">Путь к файлу.</param>
        /// <param name="propertyName">Имя считываемого свойства.</param>
        /// <returns>Значение свойства propertyName.</returns>
        public static string GetCustomProperty(IWin32Window owner, string filePath,
            string propertyName)
        {
            // Only .xlsm goes through Open XML; every other extension, including .xlsx, is read
            // with DSOFile, and the error dialog is always requested for it.
            var extension = Path.GetExtension(filePath).ToLower();
            if (extension == ".xlsm")
            {
                try
                {
                    return GetCustomPropertyOpenXml(owner, filePath, propertyName);
                }
                catch (Exception)
                {
                    MsgBox.ShowWarningBox(owner,
                    String.Format("Ошибка при загрузке файла.\r\nЕсли загружаемый документ открыт в редакторе, закройте его и повторите попытку."));
                    return String.Empty;
                }
            }
            return GetCustomProperty(owner, filePath, propertyName, true);
        }

        /// <summary>
        /// Получает значение кастомного свойства файла.
        /// </summary>
        /// <param name="owner">Родительское окно.</param>
        /// <param name="filePath">Путь к файлу.</param>
        /// <param name="propertyName">Имя считываемого свойства.</param>
        /// <param name="showErrorDialog">Указывает, нужно ли выводить сообщение об ошибке
        /// при загрузке файла.</param>
        /// <returns>Значение свойства propertyName.</returns>
        public static string GetCustomProperty(IWin32Window owner, string filePath,
            string propertyName, bool showErrorDialog)
        {
            // Stays empty when the property is absent, when the file fails to open, or when the
            // value is not a string, because "as string" turns any other type into null.
            var propValue = String.Empty;

            try
            {
                var oleDocumentProperties = new OleDocumentPropertiesClass();
                // Opening with the read-only fallback lets a file without write access still be
                // read.
                oleDocumentProperties.Open(filePath, true, dsoFileOpenOptions.dsoOptionOpenReadOnlyIfNoWriteAccess);

                try 
                {                    
                    foreach (CustomProperty oProp in oleDocumentProperties.CustomProperties)
                    {
                        if (oProp.Name == propertyName)
                        {
                            propValue = oProp.Value as string;
                            break;
                        }
                    }
                }
                finally
                {
                    // Close(false) discards changes and runs even when the enumeration throws, so
                    // the file handle is not left held.
                    oleDocumentProperties.Close(false);
                    oleDocumentProperties = null;
                }
                

            }
            catch (Exception ex)
            {
                // On any failure the empty string is returned, so callers cannot tell a load error
                // from a missing property.
                if (showErrorDialog)
                {
                    // For .xlsm the text assumes the file is locked by an open editor and does not
                    // show the exception details.
                    if (filePath.ToLower().EndsWith(".xlsm"))
                    {
                        MsgBox.ShowWarningBox(owner,
                        String.Format("Ошибка при загрузке файла.\r\nЕсли загружаемый документ открыт в редакторе, закройте его и повторите попытку."));                    
                    }
                    else
                    {
                        MsgBox.ShowWarningBox(owner, 
                        String.Format("Ошибка при загрузке файла.\r\n{0}", ex)); 
                    }
                }
            }
            return propValue;
        }

        /// <summary>
        /// Получает значение кастомного свойства файла, выводит сообщение об ошибке
        /// при загрузке файла.
        /// </summary>
        /// <param name="owner">Родительское окно.</param>
        /// <param name="fileContent">Содержимое файла.</param>
        /// <param name="propertyName">Имя считываемого свойства.</param>
        /// <returns>Значение свойства propertyName.</returns>
        public static string GetCustomProperty(IWin32Window owner, byte[] fileContent,
            string propertyName)
        {
            var propValue = String.Empty;
            // DSOFile needs a path on disk, so the bytes are written to a temporary file first.
            var tempFilePath = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(tempFilePath, fileContent);

                var oleDocumentProperties = new OleDocumentPropertiesClass();
                oleDocumentProperties.Open(tempFilePath, true, dsoFileOpenOptions.dsoOptionOpenReadOnlyIfNoWriteAccess);
                
                try
                {
                    foreach (CustomProperty oProp in oleDocumentProperties.CustomProperties)
                    {
                        if (oProp.Name == propertyName)
                        {
                            propValue = oProp.Value as string;
                            break;
                        }
                    }
                    
                }
                finally
                {
                    oleDocumentProperties.Close(false);
                    oleDocumentProperties = null;
                }

            }
            catch (Exception ex)
            {
                MsgBox.ShowErrorBox(owner, "Ошибка при загрузке файла.", ex);
            }
            finally
            {
                // Runs on both success and failure, so the temporary file never outlives the call.
                File.Delete(tempFilePath);
            }
            return propValue;
        }

        #endregion

        #region читаем кастом свойства из файлов с макросом

        /// <summary>
        /// Reads custom properties through Open XML; the first property whose name matches exactly
        /// wins, and an empty string is returned if none matches. Errors are not caught here, so
        /// they go to the caller.
        /// </summary>
        public static string GetCustomPropertyOpenXml(IWin32Window owner, string filePath, string propertyName)
        {
            string retvalue = String.Empty;
            using (var document = SpreadsheetDocument.Open(filePath, false))
            {
                foreach (var cdp in document.CustomFilePropertiesPart.Properties.Descendants<CustomDocumentProperty>())
                {
                    if (cdp.Name.Value == propertyName)
                    {
                        retvalue = cdp.InnerText;
                        break; 
                    }
                }
            }
            return retvalue;
        }

        #endregion

        #endregion
#endif

        #region запись excel файла

        /// <summary>
        /// Builds a one-sheet workbook with a title in B2, column headers in row 4 and one request
        /// per row from row 5, then saves it as xlWorkbookNormal at path.
        /// </summary>
        public static void ExportRequestsData(string path, MainMenuRequestCommandData data)
        {
            Application app = null;
            Workbook workbook = null;
            Worksheet sheet = null;
            CultureInfo sysCI = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                app = new ApplicationClass();
                try
                {
                    // If Workbooks.Add throws a COMException under the current thread culture, the
                    // call is retried once with en-US. The original culture is restored in
                    // finally.
                    workbook = app.Workbooks.Add(System.Type.Missing);
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                    workbook = app.Workbooks.Add(System.Type.Missing);
                }
                sheet = (Worksheet)workbook.Worksheets[1];

                _PutHeader(app, data);
                _PutRequestsInfo(app, data);

                //Save the excel
                workbook.SaveAs(path, XlFileFormat.xlWorkbookNormal, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, XlSaveAsAccessMode.xlExclusive,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }
            finally
            {
                _QuitExcel(app);
                // Released in reverse order of creation: sheet, then workbook, then application.
                _ReleaseObject(sheet);
                _ReleaseObject(workbook);
                _ReleaseObject(app);
                System.Threading.Thread.CurrentThread.CurrentCulture = sysCI;
            }
        }

        /// <summary>
        /// Quits Excel, also when the export failed, without asking to save; a failure is logged.
        /// </summary>
        private static void _QuitExcel(Application app)
        {
            if (app == null)
                return;
            try
            {
                app.DisplayAlerts = false;
                app.Quit();
            }
            catch (Exception ex)
            {
                Logger.Application.Error(ex);
            }
        }

        private static void _PutHeader(Application app, MainMenuRequestCommandData data)
        {
            app.Range["B2", "B2"].Value = String.Format("Данные по запросам сервера \"{0}\" на {1}", 
                data.Server, DateTime.Now.ToString("d"));
            // CurrentRegion covers the contiguous block around B2, so the bold and the size apply
            // to that whole block, not just one cell.
            app.Range["B2", "B2"].CurrentRegion.Font.Bold = true;
            app.Range["B2", "B2"].CurrentRegion.Font.Size = 12;
            app.Range["B4", "B4"].Value = "Имя запроса";
            app.Range["C4", "C4"].Value = "Дата начала действия запроса";
            app.Range["D4", "D4"].Value = "Дата истечения срока";
            app.Range["E4", "E4"].Value = "Периодичность";
            app.Range["B4", "E4"].CurrentRegion.Font.Bold = true;

            app.Range["B4", "B4"].ColumnWidth = 75;
            app.Range["C4", "E4"].ColumnWidth = 35;
        }

        private static void _PutRequestsInfo(Application app, MainMenuRequestCommandData data)
        {
            // Data rows start at 5, directly below the header row 4 written by _PutHeader.
            int rowIndex = 5;
            string name, startDate, endDate, periodicity;
            foreach (Request request in data.Requests)
            {
                name = "B" + rowIndex;
                startDate = "C" + rowIndex;
                endDate = "D" + rowIndex;
                // rowIndex is incremented after its value is used, so each request takes exactly
                // one row.
                periodicity = "E" + rowIndex++;
                app.Range[name, name].Value = request.Name;
                app.Range[startDate, startDate].Value = request.PeriodStartDate.ToString("d");
                app.Range[endDate, endDate].Value = request.PeriodEndDate.ToString("d");
                app.Range[periodicity, periodicity].Value = request.PeriodicityName;
            }
        }

        /// <summary>
        /// Builds a one-sheet workbook with a title in B2, the storage page's columns in row 4 and one file
        /// per row from row 5, framed, then saves it as xlWorkbookNormal at path.
        /// </summary>
        public static void ExportStorageFilesReport(PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData taskData,
            string path, List<StorageFile> records)
        {
            _ExportFilesReport(taskData, path, "Файлы хранилища",
                new[] { "Имя файла", "Регион", "Размер", "Дата загрузки", "Состояние файла", "Автор" },
                records.ConvertAll(file => new object[] { file.FileName, file.ServerName, file.DisplayFileLength,
                    file.CreationTime.ToString("g"), file.DisplayFileState, file.DisplayCreatorName }));
        }

        /// <summary>
        /// The same report for the reserve platform's files (ReservePlatformFilePage), with that page's columns.
        /// </summary>
        public static void ExportStorageFilesReport(PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData taskData,
            string path, List<DRAMEVAN.Reporting.Client.Proxy.CommonService.ReserveTemplateFileInfo> records)
        {
            _ExportFilesReport(taskData, path, "Файлы резервной платформы",
                new[] { "Имя файла", "Код шаблона", "Размер", "Состояние файла", "Дата загрузки", "Автор" },
                records.ConvertAll(file => new object[] { file.FileName, file.TemplateCode, file.FileSize,
                    file.StatusName, file.FileDate.ToString("g"), file.UserName }));
        }

        /// <summary>
        /// The files reports: the title and the date in B2, the six column headers in B4:G4, one file per row from row 5.
        /// </summary>
        private static void _ExportFilesReport(PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData taskData,
            string path, string title, string[] headers, List<object[]> rows)
        {
            Application app = null;
            Workbook workbook = null;
            Worksheet sheet = null;
            CultureInfo sysCI = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                app = new ApplicationClass();
                try
                {
                    workbook = app.Workbooks.Add(System.Type.Missing);
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                    workbook = app.Workbooks.Add(System.Type.Missing);
                }
                sheet = (Worksheet)workbook.Worksheets[1];

                app.Range["B2", "B2"].Value = String.Format("{0} на {1}", title, DateTime.Now.ToString("d"));
                app.Range["B2", "B2"].CurrentRegion.Font.Bold = true;
                app.Range["B2", "B2"].CurrentRegion.Font.Size = 12;
                for (int i = 0; i < headers.Length; i++)
                    app.Range[(char)('B' + i) + "4", (char)('B' + i) + "4"].Value = headers[i];
                app.Range["B4", "G4"].Font.Bold = true;
                app.Range["B4", "G4"].Interior.ColorIndex = 37;

                int rowIndex = 5;
                foreach (var row in rows)
                {
                    taskData.SetStatus("Экспорт файлов: {0} из {1}", rowIndex - 4, rows.Count);
                    for (int i = 0; i < row.Length; i++)
                        app.Range[(char)('B' + i) + rowIndex.ToString(), (char)('B' + i) + rowIndex.ToString()].Value = row[i];
                    rowIndex++;
                }
                MakeAllLines(app.Range["B4", "G" + (rowIndex - 1)]);
                MakeOuterLines(app.Range["B4", "G" + (rowIndex - 1)], XlBorderWeight.xlMedium);
                app.Range["B4", "G4"].EntireColumn.AutoFit();

                //Save the excel
                workbook.SaveAs(path, XlFileFormat.xlWorkbookNormal, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, XlSaveAsAccessMode.xlExclusive,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }
            finally
            {
                _QuitExcel(app);
                _ReleaseObject(sheet);
                _ReleaseObject(workbook);
                _ReleaseObject(app);
                System.Threading.Thread.CurrentThread.CurrentCulture = sysCI;
            }
        }

        #region

        /// <summary>
        /// Writes, for each request, a header block, a data row, and then one section per activity
        /// period listing the responses that fall within it.
        /// </summary>
        public static void ExportRequestsReport(string path, MainMenuRequestCommandData data,
            DateTime startDate, DateTime endDate)
        {
            // Static state is reset on every call; _startCell anchors the column AutoFit range.
            _startCell = "B5";
            Application app = null;
            Workbook workbook = null;
            Worksheet sheet = null;
            CultureInfo sysCI = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                app = new ApplicationClass();
                try
                {
                    workbook = app.Workbooks.Add(System.Type.Missing);
                }
                catch (System.Runtime.InteropServices.COMException)
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");
                    workbook = app.Workbooks.Add(System.Type.Missing);
                }
                sheet = (Worksheet)workbook.Worksheets[1];
                // Every cell on the sheet is centred before the title is merged across B2:F2.
                sheet.Cells.HorizontalAlignment = XlHAlign.xlHAlignCenter;
                sheet.Cells.VerticalAlignment = XlVAlign.xlVAlignCenter;
                Range chartRange=app.Range["B2", "F2"];
                chartRange.Merge();
                app.Range["B2", "B2"].Value = String.Format("Данные по запросам сервера \"{0}\" в период с {1} по {2}",
                    data.Server, startDate.ToShortDateString(), endDate.ToShortDateString());
                app.Range["B2", "B2"].CurrentRegion.Font.Bold = true;
                app.Range["B2", "B2"].CurrentRegion.Font.Size = 12;
                app.Range["B2", "B2"].HorizontalAlignment = XlHAlign.xlHAlignCenter;

                _PutReportRequestsInfo(app, data, startDate, endDate);

                //Save the excel
                workbook.SaveAs(path, XlFileFormat.xlWorkbookNormal, Type.Missing, Type.Missing,
                    Type.Missing, Type.Missing, XlSaveAsAccessMode.xlExclusive,
                    Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
            }
            finally
            {
                _QuitExcel(app);
                _ReleaseObject(sheet);
                _ReleaseObject(workbook);
                _ReleaseObject(app);
                System.Threading.Thread.CurrentThread.CurrentCulture = sysCI;
            }
        }

        /// <summary>
        /// Takes 4 rows starting at row: rows row and row+1 are framed together, row+2 has side
        /// borders only, and row+3 holds the response column headers. For row 5 the response header
        /// is in row 8.
        /// </summary>
        private static void _PutReportHeader(Application app, int row)
        {
            string nameStart = "B" + row;
            string sampleCodeStart = "C" + row;
            string sendDateStart = "D" + row;
            string endDateStart = "E" + row;
            string periodicityStart = "F" + row;

            string nameEnd = "F" + (row+1);

            string responsePeriodStart = "B" + (row + 2);
            string PeriodicityEnd = "F" + (row + 2);

            // row itself is moved to row+3 here, so every name after this refers to the response
            // header row.
            string responsePeriodStart2 = "B" + (row = row + 3);
            string stateDateEnd = "D" + row;
            string stateNameEnd = "C" + row;
            string responderNameEnd = "E" + row;
            string periodicityEnd2 = "F" + row;

            app.Range[nameStart, nameStart].Value = "Имя запроса";
            app.Range[sampleCodeStart, sampleCodeStart].Value = "Код шаблона";
            app.Range[sendDateStart, sendDateStart].Value = "Дата начала действия запроса";
            
            app.Range[periodicityStart, periodicityStart].Value = "Периодичность";
            
            app.Range[endDateStart, endDateStart].Value = "Дата истечения срока";
            
            app.Range[responsePeriodStart2, responsePeriodStart2].Value = "Период активности";
            app.Range[stateNameEnd, stateNameEnd].Value = "Дата ответа";
            app.Range[stateDateEnd, stateDateEnd].Value = "Статус ответа";
            // Merging a single cell does nothing; the merge on the next line spans E:F.
            app.Range[responderNameEnd, responderNameEnd].Merge();
            app.Range[responderNameEnd, periodicityEnd2].Merge();
            app.Range[responderNameEnd, responderNameEnd].Value = "Автор ответа";
            
            app.Range[nameStart, periodicityStart].CurrentRegion.Font.Bold = true;
            app.Range[responsePeriodStart2, responderNameEnd].CurrentRegion.Font.Bold = true;
            app.Range[nameStart, periodicityStart].EntireColumn.AutoFit();

            app.Range[nameStart, periodicityStart].CurrentRegion.Interior.ColorIndex = 37;
            app.Range[responsePeriodStart2, responderNameEnd].Interior.ColorIndex= 36;

            Range aRange1 = app.Range[nameStart, nameEnd];
            aRange1.Borders.LineStyle = XlLineStyle.xlContinuous;
            aRange1.Borders[XlBordersIndex.xlEdgeBottom].Weight 
                = aRange1.Borders[XlBordersIndex.xlEdgeLeft].Weight 
                = aRange1.Borders[XlBordersIndex.xlEdgeRight].Weight 
                = aRange1.Borders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlMedium;
            
            Range aRange2 = app.Range[responsePeriodStart, PeriodicityEnd];
            aRange2.Borders.LineStyle = XlLineStyle.xlContinuous;
            aRange2.Borders[XlBordersIndex.xlEdgeLeft].Weight = aRange2.Borders[XlBordersIndex.xlEdgeRight].Weight = XlBorderWeight.xlMedium;
            
            Range aRange3 = app.Range[responsePeriodStart2, periodicityEnd2];
            aRange3.Borders.LineStyle = XlLineStyle.xlContinuous;
            aRange3.Borders[XlBordersIndex.xlEdgeBottom].Weight
                = aRange3.Borders[XlBordersIndex.xlEdgeLeft].Weight
                = aRange3.Borders[XlBordersIndex.xlEdgeRight].Weight
                = aRange3.Borders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlMedium;
        }

        static string _startCell = null;
        static string _endCell = null;
        private static void _PutReportRequestsInfo(Application app, MainMenuRequestCommandData data,
            DateTime responseStartDate, DateTime responseEndDate)
        {
            Range border;
            // The first request's header begins at row 5, which is 2 + 3.
            int rowInd = 2;
            bool colorCell = false;
            string startCellB, startCellC, startCellD, startCellE, startCellF;
            List<RequestPeriod> collectionPeriod;
            RequestPeriod period;
            List<Response> responses;
            string reponderName;
            DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer.RemoteServerBase server;
            foreach (Request request in data.Requests)
            {
                colorCell = false;
                // Leaves two blank rows between sections; the header rows follow, then the request
                // data row.
                rowInd += 3;
                _PutReportHeader(app, rowInd);
                rowInd++;
                startCellB = "B" + (rowInd);
                startCellC = "C" + (rowInd);
                startCellD = "D" + (rowInd);
                startCellE = "E" + (rowInd);
                startCellF = "F" + (rowInd);
                app.Range[startCellB, startCellB].Value = request.Name;
                // Only the first template's code is shown, and at least one template is required.
                app.Range[startCellC, startCellC].Value = request.Templates[0].Code;
                app.Range[startCellD, startCellD].Value = request.SendDate.ToString("d");
                app.Range[startCellE, startCellE].Value = request.EndDate.ToString("d");
                app.Range[startCellF, startCellF].Value = request.PeriodicityName;
                        
                // The period rows start 4 rows below the header start, after the response header
                // row.
                rowInd += 3;
                
                collectionPeriod = request.GetRequestPeriods(responseStartDate);
                // Walks the periods from the end and drops those that begin after responseEndDate,
                // stopping at the first one that does not. This relies on the list being ordered
                // by Begin.
                for (int i = collectionPeriod.Count - 1; i >= 0; i--)
                {
                    period = collectionPeriod[i];
                    if (period.Begin <= responseEndDate) break;
                    collectionPeriod.Remove(period);
                }

                responses = new List<Response>();
                foreach (var period2 in collectionPeriod)
                {
                    responses.Clear();
                    foreach (Response resp in request.Responses)
                    {
                        // Changes ResponderName on the response object itself for anonymous,
                        // empty-login or "Я" responders, not just on a copy used for display.
                        if (string.IsNullOrEmpty(resp.ResponderGuid)
                            || resp.ResponderGuid == Guid.Empty.ToString("D") || string.IsNullOrEmpty(resp.ResponderLogin)
                            || resp.ResponderName == "Я")
                        {
                            resp.ResponderName = MainForm.Global.ServerManager.UserDescription;
                        }

                        // Both bounds are strict, so a response dated exactly on Begin or End is
                        // left out of the period.
                        if (resp.StateDate < period2.End && resp.StateDate > period2.Begin)
                        {
                            responses.Add(resp);
                        }
                    }

                    if (responses.Count == 0)
                    {
                        border = app.Range["C" + (rowInd), "F" + (rowInd)];
                        border.Merge();
                        app.Range["C" + (rowInd), "C" + (rowInd)].Value = "Ответов по запросу нет";
                        app.Range["B" + (rowInd), "B" + (rowInd)].Value = period2.Begin.ToShortDateString()
                            + " - " + period2.End.ToShortDateString();
                        if (colorCell)
                        {
                            app.Range["C" + (rowInd), "C" + (rowInd)].Interior.ColorIndex = 34;
                        }
                        // Zebra colouring alternates row by row, across periods, within a single
                        // request.
                        colorCell = !colorCell;
                        rowInd++;
                    }
                    else
                    {
                        // The period cell in column B is merged down across all of this period's
                        // response rows; for example, 3 responses starting at row 12 merge
                        // B12:B14.
                        border = app.Range["B" + (rowInd), "B" + (rowInd + responses.Count - 1)];
                        border.Merge();
                        app.Range["B" + (rowInd), "B" + (rowInd)].Value = period2.Begin.ToShortDateString()
                            + " - " + period2.End.ToShortDateString();
                        
                        foreach (Response response in responses)
                        {
                            app.Range["C" + (rowInd), "C" + (rowInd)].Value = response.StateDate;
                            app.Range["D" + (rowInd), "D" + (rowInd)].Value = response.DisplayStateName;
                            reponderName = null;
                            // An empty GUID takes the name from the server's user description;
                            // when the server is not found, "-" is written.
                            if (response.ResponderGuid == Guid.Empty.ToString("D"))
                            {
                                server = MainForm.Global.ServerManager.GetServer(request.ServerGuid);
                                if (server != null)
                                {
                                    reponderName = server.UserDescription;
                                }
                            }
                            else{
                                reponderName = response.ResponderName;
                            }
                            app.Range["E" + (rowInd), "F" + (rowInd)].Merge();
                            app.Range["E" + (rowInd), "E" + (rowInd)].Value = reponderName ?? "-";
                            if (colorCell)
                            {
                                app.Range["C" + (rowInd), "E" + (rowInd)].Interior.ColorIndex = 34;
                            }
                            colorCell = !colorCell;
                            rowInd++;
                        }
                    }
                    // Frames only this period's rows: one row when it has no responses, otherwise
                    // responses.Count rows ending at rowInd-1.
                    border = app.Range[
                        "B" + (rowInd - ((responses.Count == 0) ? 1 : responses.Count)),
                        "F" + (rowInd - 1)];
                    border.Borders.LineStyle = XlLineStyle.xlContinuous;
                    border.Borders[XlBordersIndex.xlEdgeBottom].Weight
                        = border.Borders[XlBordersIndex.xlEdgeLeft].Weight
                        = border.Borders[XlBordersIndex.xlEdgeRight].Weight
                        = border.Borders[XlBordersIndex.xlEdgeTop].Weight = XlBorderWeight.xlMedium;

                    _endCell = "F" + (rowInd - 1);
                    app.Range[_startCell, _endCell].EntireColumn.AutoFit();
                }
            }
        }
        #endregion

        #endregion

        // Older copy: the one built stands in Misc/OfficeHelpers.cs (the other piece of this class).
#if false
        #region Вспомогательные методы

        /// <summary>
        /// Уменьшает счетчик ссылок для встроенного объекта, используемого Microsoft .NET Framework и System.__ComObject;
        /// объекта СОМ.
        /// </summary>
        /// <param name="obj">Освобождаемый объект.</param>
        private static void _ReleaseObject(object obj)
        {
            // A null means the object was never created, for example when an earlier step threw.
            if (obj == null)
            {
                return;
            }

            try
            {
                // A failure to release is logged and does not propagate, so cleanup of the
                // remaining objects continues.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
                // Clearing the local parameter has no effect on the caller's variable.
                obj = null;
            }
            catch (Exception ex)
            {
                obj = null;
                Logger.Application.Error(ex);
            }
        }

        #endregion
#endif
    }
}
