/*
 * Reads a named custom document property from Office files and writes response reports onto Excel
 * worksheets. There are three readers: the Open XML SDK, DSOFile (by path, or by bytes spilled to
 * a temp file), and a hidden Excel automation instance. The path entry point chooses between the
 * first two by extension. The worksheet writers share a ref int row cursor: each Put method writes
 * at the current row and advances it, and PutResponse chains them into one bordered block across
 * columns B to F.
 */
using System;
using System.IO;
using System.Linq;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Tools.Common.Misc;
using DSOFile;
using Microsoft.Office.Interop.Excel;
using Drawing = DocumentFormat.OpenXml.Drawing;
using CustomProperty = DSOFile.CustomProperty;
using Shape = Microsoft.Office.Interop.Excel.Shape;
using Sheets = Microsoft.Office.Interop.Excel.Sheets;
using Workbook = Microsoft.Office.Interop.Excel.Workbook;
using Worksheet = Microsoft.Office.Interop.Excel.Worksheet;

namespace DRAMEVAN.Reporting.Client.Desk.Misc
{
    partial class OfficeHelpers
    {
        /// <summary>
        ///     Загружает значение свойства с именем <paramref name="propertyName" /> из xlsm-файла. 
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="filePath">Путь к файлу</param>
        /// <param name="propertyName">Имя загружаемого свойства</param>
        public static string GetCustomProperty(System.Windows.Forms.IWin32Window owner, string filePath, string propertyName)
        {
            var ext = Path.GetExtension(filePath);
            // Path.GetExtension returns null only for a null path; a path without an extension
            // yields an empty string and falls through to DSOFile.
            if (ext == null)
                return "";
            // .xlsm is read from the package with the Open XML SDK, so a file still
            // open in Excel does not trip the DSOFile error path; a package that cannot be read
            // (locked by the editor or corrupt) gets the warning and the empty result of that path.
            // All other extensions (including binary .xlsb, which the Open XML SDK cannot open) go
            // through DSOFile with the error dialog on.
            if (ext.ToLower() == ".xlsm")
            {
                try
                {
                    return GetCustomPropertyOpenXml(owner, filePath, propertyName);
                }
                catch (Exception)
                {
                    MsgBox.ShowWarningBox(owner, "Ошибка при загрузке файла.\r\nЕсли загружаемый документ открыт в редакторе, закройте его и повторите попытку.");
                    return "";
                }
            }
            // Passing true means a DSOFile failure is shown to the user and an empty string is
            // still returned rather than an exception.
            return GetCustomProperty(owner, filePath, propertyName, true);
        }

        /// <summary>
        ///     Загружает значение свойства с именем <paramref name="propertyName" /> из xlsm-файла. 
        ///     Обязательно должен быть закрыт в редакторе!
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="filePath">Путь к файлу</param>
        /// <param name="propertyName">Имя загружаемого свойства</param>
        /// <param name="showErrorDialog">Показывать ли диалоговое окно с ошибкой (если false выполнение метода будет приостановлено в случае ошибки)</param>
        /// <returns></returns>
        public static string GetCustomProperty(System.Windows.Forms.IWin32Window owner, string filePath, string propertyName, bool showErrorDialog)
        {
            // Stays empty when no property matches or the file cannot be opened; a matching
            // property whose value is not a string yields null through the as cast.
            string result = string.Empty;
            try
            {
                // открытие файла-формы в DSOFile для чтения кастомного свойства
                OleDocumentPropertiesClass customProperties = new OleDocumentPropertiesClass();
                customProperties.Open(filePath, true, dsoFileOpenOptions.dsoOptionUseMBCStringsForNewSets);
                try
                {
                    // The name comparison is exact and case-sensitive; only the first match is
                    // taken, so a duplicate name later in the set is ignored.
                    foreach (CustomProperty customProperty in customProperties.CustomProperties.Cast<CustomProperty>().Where(property => property.Name == propertyName))
                    {
                        result = customProperty.Value as string;
                        break;
                    }
                }
                finally
                {
                    // Close(false) discards changes, and because it sits in finally the file is
                    // released even when enumeration throws, before the outer catch reports the
                    // error.
                    customProperties.Close(false);
                }
            }
            catch (Exception ex)
            {
                // With showErrorDialog false the exception is swallowed and the current result,
                // normally empty, is returned.
                if (!showErrorDialog)
                    return result;
                if (filePath.ToLower().EndsWith(".xlsm"))
                    MsgBox.ShowWarningBox(owner, String.Format("Ошибка при загрузке файла.\r\n" + "Если загружаемый документ открыт в редакторе, закройте его и повторите попытку." + "{0}", ex));
                else
                    MsgBox.ShowWarningBox(owner, String.Format("Ошибка при загрузке файла.\r\n{0}", ex));
            }
            return result;
        }

        /// <summary>
        ///     Загружает значение свойства с именем <paramref name="propertyName" /> из xlsm-файла.
        /// </summary>
        /// <param name="owner"></param>
        /// <param name="fileContent">Содержимое загружаемого файла</param>
        /// <param name="propertyName">Имя загружаемого свойства</param>
        public static string GetCustomProperty(System.Windows.Forms.IWin32Window owner, byte[] fileContent, string propertyName)
        {
            string result = string.Empty;
            // GetTempFileName creates an empty, uniquely named file on disk, so the bytes can be
            // handed to DSOFile, which opens documents by path.
            string filePath = Path.GetTempFileName();
            try
            {
                File.WriteAllBytes(filePath, fileContent);

                // открытие файла-формы в DSOFile для чтения кастомного свойства
                OleDocumentPropertiesClass customProperties = new OleDocumentPropertiesClass();
                customProperties.Open(filePath, true, dsoFileOpenOptions.dsoOptionUseMBCStringsForNewSets);
                try
                {
                    foreach (CustomProperty customProperty in customProperties.CustomProperties.Cast<CustomProperty>().Where(property => property.Name == propertyName))
                    {
                        result = customProperty.Value as string;
                        break;
                    }
                }
                finally
                {
                    customProperties.Close(false);
                }
            }
            catch (Exception ex)
            {
                // Unlike the path overload, this overload always reports errors in an error box,
                // with no option to suppress them.
                MsgBox.ShowErrorBox(owner, "Ошибка при загрузке файла.", ex);
            }
            finally
            {
                File.Delete(filePath);
            }
            return result;
        }

        public static string GetCustomPropertyOpenXml(System.Windows.Forms.IWin32Window owner, string filePath, string propertyName)
        {
            using (SpreadsheetDocument ss = SpreadsheetDocument.Open(filePath, false))
            {
                // A workbook without a custom properties part has no such property, so empty is
                // returned rather than an exception.
                if (ss.CustomFilePropertiesPart == null)
                    return string.Empty;
                // Returns the text of the first property whose name matches exactly; any
                // exception, for example from an unreadable package, is left to the caller.
                foreach (CustomDocumentProperty e in ss.CustomFilePropertiesPart.Properties.Descendants<CustomDocumentProperty>().Where(elem => elem.Name.Value == propertyName))
                    return e.InnerText;    
            }
            return string.Empty;
        }

        public static string GetCustomPropertyExcel(System.Windows.Forms.IWin32Window owner, string filePath, string propertyName)
        {
            Application excelApp = new ApplicationClass();
            // A separate Excel process is started for this one read. Macros are force-disabled so
            // that opening the workbook cannot run its code, and alerts are turned off so that no
            // dialog blocks the hidden instance.
            excelApp.AutomationSecurity = Microsoft.Office.Core.MsoAutomationSecurity.msoAutomationSecurityForceDisable;

            Workbook wb = null;
            try
            {
                excelApp.DisplayAlerts = false;

                excelApp.Workbooks.Open(filePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);

                wb = excelApp.ActiveWorkbook;
                var p = wb.CustomDocumentProperties;

                var x = p.GetType();

                // CustomDocumentProperties comes back as a late-bound COM object, so its Item and
                // Value are read by name through reflection; a missing property name makes the
                // Item call throw, and that exception reaches the caller after the cleanup below.
                dynamic item = x.InvokeMember("Item", System.Reflection.BindingFlags.GetProperty, null, p, new object[] { propertyName });
                // ToString turns any property type, such as a number or a date, into text.
                var result =  item.GetType().InvokeMember("Value", System.Reflection.BindingFlags.GetProperty, null, item, new object[] {}).ToString();
                _ReleaseObject(item);
                _ReleaseObject(p);
                return result;
            }
            finally
            {
                // The cleanup order is: the workbook is closed without saving and released, then
                // any workbook still active is closed and Excel is quit, and the application
                // object is released last.
                if (wb != null)
                {
                    wb.Close(false, Type.Missing, Type.Missing);
                    _ReleaseObject(wb);
                }
                // Errors while closing or quitting are ignored so that the final release of
                // excelApp still runs.
                try
                {
                    if (excelApp.ActiveWorkbook != null)
                        excelApp.ActiveWorkbook.Close(false, Type.Missing, Type.Missing);
                    excelApp.Quit();
                }
                catch (Exception)
                {
                    // ignored
                }
                finally
                {
                    _ReleaseObject(excelApp);
                }
            }
        }



        private static void _ReleaseObject(object obj)
        {
            if (obj == null || !System.Runtime.InteropServices.Marshal.IsComObject(obj)) return;
            try
            {
                // Decrements the runtime wrapper's reference count; a failure is logged rather
                // than thrown, so the cleanup in callers' finally blocks goes on.
                System.Runtime.InteropServices.Marshal.ReleaseComObject(obj);
            }
            catch (Exception ex)
            {
                Logger.Application.Error(ex);    
            }
        }


        public static void MakeAllLines(Microsoft.Office.Interop.Excel.Range range)
        {
            range.Borders.LineStyle = XlLineStyle.xlContinuous;
        }

        public static void MakeOuterLines(Microsoft.Office.Interop.Excel.Range range, XlBorderWeight weight)
        {
            // Only the four outer edges get the weight; inner borders keep their style and weight.
            range.Borders[XlBordersIndex.xlEdgeBottom].Weight
                = range.Borders[XlBordersIndex.xlEdgeLeft].Weight
                = range.Borders[XlBordersIndex.xlEdgeRight].Weight
                = range.Borders[XlBordersIndex.xlEdgeTop].Weight = weight;
        }

        public static void PutResponseHeader(Worksheet sheet, ref int line)
        {
            // Header row of the response section; E and F are merged so the comment spans two
            // cells, matching PutResponseInfo.
            sheet["B" + line, "B" + line].Value = "Дата ответа";
            sheet["C" + line, "C" + line].Value = "Статус ответа";
            sheet["D" + line, "D" + line].Value = "Автор ответа";
            sheet["E" + line, "F" + line].Merge();
            sheet["E" + line, "E" + line].Value = "Комментарий";
            sheet["B" + line, "F" + line].Font.Bold = true;
            sheet["B" + line, "F" + line].Interior.ColorIndex = 37;
            line++;
        }

        public static void PutResponseInfo(Worksheet sheet, Response response, ref int line)
        {
            sheet["B" + line, "B" + line].Value = response.StateDate;
            sheet["C" + line, "C" + line].Value = response.DisplayStateName;
            sheet["D" + line, "D" + line].Value = response.ResponderName;
            sheet["E" + line, "F" + line].Merge();
            sheet["E" + line, "E" + line].Value = response.Comments;
            line++;
        }

        public static void PutResponseFileHeader(Worksheet sheet, ref int line)
        {
            sheet["B" + line, "B" + line].Value = "Имя файла";
            sheet["C" + line, "C" + line].Value = "Тип файла";
            sheet["D" + line, "D" + line].Value = "Размер";
            sheet["E" + line, "E" + line].Value = "Версия";
            sheet["F" + line, "F" + line].Value = "Состояние";
            sheet["B" + line, "F" + line].Font.Bold = true;
            sheet["B" + line, "F" + line].Interior.ColorIndex = 36;
            line++;
        }

        // One row per response file, with its most recent version.
        public static void PutResponseFilesInfo(Worksheet sheet, Response response, ref int line)
        {
            foreach (ResponseFile file in response.Files)
            {
                FileVersion version = file.RecentFileVersion;
                // A file with no recent version still gets a row, with blank name, size and
                // version while type and state are filled; an empty Files collection writes
                // nothing and leaves line unchanged.
                sheet["B" + line, "B" + line].Value = version == null ? "" : version.FileName;
                sheet["C" + line, "C" + line].Value = FileTypes.GetFileTypeName(file.FileType);
                sheet["D" + line, "D" + line].Value = version == null ? "" : version.FileLengthName;
                sheet["E" + line, "E" + line].Value = version == null ? "" : version.Version.ToString();
                sheet["F" + line, "F" + line].Value = file.RecentFileVersionStateName;
                line++;
            }
        }

        public static void PutResponse(Worksheet sheet, Response response, ref int line)
        {
            // Each section call advances line by one, and the extra increment after it leaves a
            // blank row. Example: starting at 5 with two files, the header is at 5, the info at 7,
            // the file header at 9 and the files at 11 and 12; line ends at 13, and the borders
            // cover B5:F13.
            int initialLine = line;
            PutResponseHeader(sheet, ref line);
            line++;
            PutResponseInfo(sheet, response, ref line);
            line++;
            PutResponseFileHeader(sheet, ref line);
            line++;
            PutResponseFilesInfo(sheet, response, ref line);
            // All borders are drawn first and the outer edges are then thickened, so the block
            // gets a medium frame around thin inner lines.
            MakeAllLines(sheet[String.Format("B{0}", initialLine), String.Format("F{0}", line)]);
            MakeOuterLines(sheet[String.Format("B{0}", initialLine), String.Format("F{0}", line)], XlBorderWeight.xlMedium);
        }

        public static void PutSpace(Worksheet sheet, ref int line)
        {
            // The pre-increment merges two rows and leaves line on the second: from 13, B13:F14 is
            // merged and framed and line becomes 14.
            string str1 = String.Format("B{0}", line);
            string str2 = String.Format("F{0}", ++line);
            sheet[str1, str2].Merge(Type.Missing);
            MakeOuterLines(sheet[str1, str2], XlBorderWeight.xlMedium);
        }
    }
}
