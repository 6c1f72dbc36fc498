/*
 * Fills a Word template with values from a DataSet, then either shows the result in Word or saves
 * it to a file. It starts Word and writes the template bytes to a temp file to create a document
 * from them. _MakeDocument then repeats bookmarked table rows once per data row and replaces each
 * field's display text with a formatted value. Fields address a DataSet table by position and a
 * column by name. The Application and Document live in fields between steps, and _CloseWord
 * releases them; it also runs before each new build.
 */
using System;
using System.Data;
using System.IO;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using Microsoft.Office.Interop.Word;
using PELMEDOR.Tools.Common.Core.Helpers;
namespace PELMEDOR.Tools.Client.Core.Helpers
{
	/// <summary>
	/// Класс для формирования печатной формы документа с помощью шаблоны MSWord
	/// 
	/// ****************************************
	/// Формат поля MSWord в шаблоне печатной формы:
	/// ****************************************
	/// «Table.Column|format|culture|currencyTable.Column»
	/// format is optional.
	/// culture is optional.
	/// 
	/// your can set custom document properties:
	/// RENMENO.DefaultLanguage	-	default culture name for field resolution.
	/// 
	/// ****************************************
	/// Строка таблицы MS Word, отмеченной закладкой с именем 'Table{index}_...', повторяется для каждой строки таблицы данных с этим индексом.
	/// </summary>
	public class WordPrintFormHelper
	{
		/// <summary>
		/// The type is picked from the first two letters of the format part (wn, wc, wp, wb). Any
		/// other format stays General and is used as a .NET format string.
		/// </summary>
		private enum _FormatType
		{
			General = 0,
			NumberInWords = 1,
			CurrencyInWords = 2,
			PercentsInWords = 3,
			BooleanInWords = 4
		}

		#region Переменные и константы
		/// <summary>
		/// Both values are boxed once because the Word calls take these arguments as ref object.
		/// Type.Missing leaves a COM optional argument at its default.
		/// </summary>
		private static object _doNotSaveChanges = WdSaveOptions.wdDoNotSaveChanges;
		private static object _missingValue = Type.Missing;

		private DataSet _ds = null;
		private CultureInfo _defCI = null;
		private Application _word = null;
		private Document _doc = null;

		#endregion

		#region Реализация интерфейса

		public void SaveDocument(DataSet ds, byte[] templateData, string filePath = null)
		{			
			_OpenOrSaveDocument(ds, templateData, filePath);
		}

		#endregion

		#region Внутренние методы работы со словами

		private void _OpenOrSaveDocument(DataSet ds, byte[] templateData, string filePath)
		{
			try
			{
				// Drops references left from a previous call without quitting that Word instance,
				// so a document shown earlier stays open.
				_CloseWord(false);

				_ds = ds;

				_word = new Application();
				_LoadTemplate(templateData);
				_MakeDocument();

				// With no path, Word is made visible and only the references are released, which
				// leaves the user with the open document.
				if (Utils.IsEmpty(filePath))
				{
					_word.Visible = true;
					_CloseWord(false);
				}
				else
				{
					// SaveAs takes FileName first and AddToRecentFiles fifth, so p = false keeps
					// the file off Word's recent list. Word then quits.
					object p = false;
					object f = filePath;
					_doc.SaveAs(ref f, ref _missingValue,
						ref _missingValue, ref _missingValue, ref p, ref _missingValue, ref _missingValue,
						ref _missingValue, ref _missingValue, ref _missingValue, ref _missingValue, ref _missingValue,
						ref _missingValue, ref _missingValue, ref _missingValue, ref _missingValue);

					_CloseWord(true);
				}
			}
			catch (Exception e)
			{
				// On any failure Word closes all documents without saving and quits, so no hidden
				// instance is left before the exception moves on.
				_CloseWord(true);
				throw e;
			}
		}

		private void _LoadTemplate(byte[] templateData)
		{
			try
			{
				// Documents.Add takes a file path for its template, so the bytes are first written
				// to a new temp file.
				string t = Path.GetTempFileName();
				using (FileStream fs = new FileStream(t, FileMode.Create))
					fs.Write(templateData, 0, templateData.Length);

				object template = t;
				_doc = _word.Documents.Add(ref template, ref _missingValue, ref _missingValue, ref _missingValue);

				if (_doc == null)
					throw new Exception("Не удалось создать документ.");

				try
				{
					// Culture name comes from the RENMENO.DefaultLanguage document property, falling
					// back to "ru" when it is absent.
					_defCI = new CultureInfo(_GetDocCustomProperty("RENMENO.DefaultLanguage", "ru"));
				}
				catch (Exception e)
				{
					throw new Exception("В шаблоне указана неверная кодировка полей по умолчанию. Обратитесь к администратору.", e);
				}
			}
			catch (Exception e)
			{
				throw new Exception("Ошибка загрузки шаблона печатной формы.", e);
			}
		}

		private void _MakeDocument()
		{
			foreach (Bookmark bm in _doc.Bookmarks)
			{
				if (Regex.IsMatch(bm.Name, "Table\\d{1,}_"))
				{
					// For a bookmark named Table2_Lines, IndexOf('_') is 6, so Substring(5, 1)
					// gives "2", the DataSet table index.
					int ti = SafeConvert.ToInt32(bm.Name.Substring(5, bm.Name.IndexOf('_') - 5), -1);
					if (ti < _ds.Tables.Count)
					{
						// The bookmark must cover a Word table row, and its first row is the
						// template that gets copied.
						if (bm.Range.Tables.Count > 0 && bm.Range.Rows.Count > 0)
						{
							DataTable dt = _ds.Tables[ti];
							Table tb = bm.Range.Tables[1];

							Row row = bm.Range.Rows[1];
							object missing = row;

							for (int i = 0; i < dt.Rows.Count; i++)
							{
								// Rows.Add with the template row as BeforeRow inserts above it, so
								// new rows stack in data order and the template stays last until
								// deleted.
								Row txr = tb.Rows.Add(ref missing);
								foreach (Cell cell in txr.Cells)
								{
									// Copy and Paste go through the system clipboard, which
									// carries the template cell's formatting and fields into the
									// new cell in the same column.
									row.Cells[cell.ColumnIndex].Range.Copy();
									cell.Range.Paste();

									// Passing ti and i makes fields of this table read row i,
									// while fields of other tables still read row 0.
									_ReplaceFields(cell.Range.Fields, ti, i);
								}
							}

							// The template row is removed after expansion, so an empty data table
							// leaves no row at all.
							row.Delete();
						}
					}
				}
			}

			// Fields inside the expanded rows are already unlinked into plain text, so this pass
			// covers only the rest, each reading row 0 because the master index is -1.
			_ReplaceFields(_doc.Fields, -1, -1);
		}

		private void _ReplaceFields(Fields fields, int masterTableIndex, int masterRowIndex)
		{
			foreach (Field fld in fields)
			{
				try
				{
					string replacement = "";
					// The display text is parsed as the field code. For example,
					// «0.Total|wc2|en|1.Code» becomes ["0.Total", "wc2", "en", "1.Code"] once
					// spaces and guillemets are trimmed.
					string[] args = fld.Result.Text
						.TrimEnd(new char[] { ' ', '»' })
						.TrimStart(new char[] { ' ', '«' })
						.Split('|');
					if (args.Length == 0)
						throw new Exception("Неверный формат поля");

					string columnName;
					int tableIndex;
					DataTable dt = _ParseTableAndColumn(args[0], out tableIndex, out columnName);
					DataColumn dc = dt.Columns[columnName];

					if (dt.Rows.Count > 0)
					{
						DataRow dr = dt.Rows[(masterTableIndex == tableIndex) ? masterRowIndex : 0];

						string fmt = args.Length > 1 ? args[1] : "";
						_FormatType frmType = _FormatType.General;
						int frmDecimals = 0;
						// Format "wn2" gives NumberInWords with 2 decimals. "N2" stays General
						// with 0 decimals and is later used as a format string. One-letter formats
						// skip this block.
						if (fmt.Length > 1)
						{
							if (fmt.ToLower().StartsWith("wn")) frmType = _FormatType.NumberInWords;
							else if (fmt.ToLower().StartsWith("wp")) frmType = _FormatType.PercentsInWords;
							else if (fmt.ToLower().StartsWith("wc")) frmType = _FormatType.CurrencyInWords;
							else if (fmt.ToLower().StartsWith("wb")) frmType = _FormatType.BooleanInWords;
							if (fmt.Length > 2)
								frmDecimals = SafeConvert.ToInt32(fmt.Substring(2), 0);
						}

						CultureInfo ci = _defCI;
						if (args.Length > 2)
						{
							try
							{
								ci = new CultureInfo(args[2]);
							}
							catch (Exception e)
							{
								throw new Exception("Указана неверная кодировка - " + e.Message);
							}
						}

						DataColumn currCodeDC = null;
						DataRow currCodeDR = null;
						if (args.Length > 3)
						{
							DataTable currCodeDT = _ParseTableAndColumn(args[3], out tableIndex, out columnName);
							currCodeDC = currCodeDT.Columns[columnName];
							currCodeDR = currCodeDT.Rows[(masterTableIndex == tableIndex) ? masterRowIndex : 0];
						}

						string currCode = "";
						// Currency in words needs the fourth part, and without it the field shows
						// an error.
						if (frmType == _FormatType.CurrencyInWords)
						{
							if (currCodeDC == null || currCodeDR == null)
								throw new Exception("Не указано поле кода валюты");

							currCode = SafeConvert.ToString(currCodeDR[currCodeDC]);
						}

						switch (Type.GetTypeCode(dc.DataType))
						{
							case TypeCode.Byte:
							case TypeCode.Int16:
							case TypeCode.Int32:
							case TypeCode.Int64:
								if (frmType == _FormatType.General)
								{
									// The inner Format builds "{0:#,##0}" (or "{0:fmt}" if a
									// format was given), and the outer one formats the value with
									// ci. For example, 1234567 becomes 1,234,567 in en-US.
									replacement = string.Format(ci, string.Format("{{0:{0}}}", (fmt.Length > 0) ? fmt : "#,##0"), dr[dc]);
								}
								else
								{
									decimal dVal = Utils.Round(SafeConvert.ToDecimal(dr[dc]), 0);
									// Only the exact culture name "ru" selects Russian wording, so
									// "ru-RU" and every other culture take the English branch.
									if (ci.Name == "ru")
									{
										if(frmType == _FormatType.PercentsInWords)
											replacement = RusNumber.ToString(dVal, "percent").Trim();
										else if (frmType == _FormatType.BooleanInWords)
											replacement = (SafeConvert.ToInt32(dr[dc]) != 0) ? "Да" : "Нет";
										else if (frmType == _FormatType.CurrencyInWords)
											replacement = RusCurrency.ToString(dVal, currCode).Trim();
										else if (frmType == _FormatType.NumberInWords)
											replacement = RusNumber.ToString(dVal, "").Trim();
									}
									else
									{
										if(frmType == _FormatType.PercentsInWords)
											replacement = EngNumber.ToString(dVal, frmDecimals).Trim() + "percent(s)";
										else if (frmType == _FormatType.BooleanInWords)
											replacement = (SafeConvert.ToInt32(dr[dc]) != 0) ? "Yes" : "No";
										else if (frmType == _FormatType.CurrencyInWords)
											replacement = EngCurrency.ToString(dVal, currCode).Trim();
										else if (frmType == _FormatType.NumberInWords)
											replacement = EngNumber.ToString(dVal, 0).Trim();
									}
								}

								break;
							case TypeCode.Single:
							case TypeCode.Double:
							case TypeCode.Decimal:
								if (frmType == _FormatType.General)
								{
									replacement = string.Format(ci, string.Format("{{0:{0}}}", (fmt.Length > 0) ? fmt : "#,##0.##"), dr[dc]);
								}
								else
								{
									// Rounding uses the decimals from the format, so "wn2" turns
									// 3.14159 into 3.14 before the words are built. BooleanInWords
									// has no branch for these types, so the field ends up empty.
									decimal dVal = Utils.Round(SafeConvert.ToDecimal(dr[dc]), frmDecimals);
									if (ci.Name == "ru")
									{
										if (frmType == _FormatType.PercentsInWords)
											replacement = RusNumber.ToString(dVal, "percent").Trim();
										else if (frmType == _FormatType.CurrencyInWords)
											replacement = RusCurrency.ToString(dVal, currCode).Trim();
										else if (frmType == _FormatType.NumberInWords)
											replacement = RusNumber.ToString(dVal, "").Trim();
									}
									else
									{
                                        if (frmType == _FormatType.PercentsInWords)
                                            replacement = EngNumber.ToString(dVal, frmDecimals).Trim() + "percent(s)";
                                        else if (frmType == _FormatType.CurrencyInWords)
                                            replacement = EngCurrency.ToString(dVal, currCode).Trim();
                                        else if (frmType == _FormatType.NumberInWords)
                                            replacement = EngNumber.ToString(dVal, frmDecimals).Trim();
									}
								}
								break;
							case TypeCode.DateTime:
								// A value that SafeConvert turns into DateTime.MinValue prints as
								// empty. Otherwise the default format "d" is ci's short date
								// pattern.
								if (SafeConvert.ToDateTime(dr[dc]) != DateTime.MinValue)
									replacement = string.Format(ci, string.Format("{{0:{0}}}", (fmt.Length > 0) ? fmt : "d"), dr[dc]);
								else
									replacement = "";
								break;
							default:
								replacement = SafeConvert.ToString(dr[dc]);
								break;
						}
					}

					fld.Result.Text = replacement;
				}
				catch (Exception e)
				{
					// Any error in this field is written into the field in red, and the loop goes
					// on to the next field.
					fld.Result.Font.Color = WdColor.wdColorRed;
					fld.Result.Text = string.Format("(ОШИБКА: {0}.)", e.Message);
				}

				// Unlink turns the field into static text, so later passes and the saved document
				// no longer contain it.
				fld.Unlink();
			}
		}

		/// <summary>
		/// "1.Sum" gives table 1 and column "Sum", and "Sum" alone means table 0. "x.Sum" gives
		/// index -1 and throws. "1." gives an empty column name, which fails the Contains check.
		/// </summary>
		private DataTable _ParseTableAndColumn(string code, out int tableIndex, out string columnName)
		{
			columnName = code;
			tableIndex = 0;
			int pos = columnName.IndexOf('.');
			if (pos > 0)
			{
				tableIndex = (pos > 0) ? SafeConvert.ToInt32(columnName.Substring(0, pos), -1) : 0;
				columnName = (pos < columnName.Length - 1) ? columnName.Substring(pos + 1, columnName.Length - pos - 1) : "";
			}

			if (tableIndex < 0)
				throw new Exception("Неверный формат индекса таблицы");
			if (tableIndex >= _ds.Tables.Count)
				throw new Exception("Не найдена таблица с указанным индексом");

			DataTable dt = _ds.Tables[tableIndex];
			if (!dt.Columns.Contains(columnName))
				throw new Exception("Не найдена указанная колонка таблицы");

			return dt;
		}

		/// <summary>
		/// Releases the document and Word references. With quit set, it first closes all documents
		/// without saving and quits Word. Each step swallows its own errors, so one failure does
		/// not stop the rest.
		/// </summary>
		private void _CloseWord(bool quit)
		{
			if (_doc != null)
			{
				try
				{
					Marshal.Release(Marshal.GetIUnknownForObject(_doc));
				}
				catch { }
				_doc = null;
			}

			if (_word != null)
			{
				if (quit)
				{
					try
					{
						_word.Documents.Close(ref _doNotSaveChanges, ref _missingValue, ref _missingValue);
					}
					catch { }
					try
					{
						((_Application)_word).Quit(ref _doNotSaveChanges, ref _missingValue, ref _missingValue);
					}
					catch { }
				}

				try
				{
					Marshal.Release(Marshal.GetIUnknownForObject(_word));
				}
				catch { }

				_word = null;

				GC.Collect();
			}
		}

		/// <summary>
		/// CustomDocumentProperties is an untyped object here, so Item and Value are read by late
		/// binding. A missing property or any other failure returns defValue.
		/// </summary>
		private string _GetDocCustomProperty(object propertyName, string defValue)
		{
			try
			{
				object props = _doc.CustomDocumentProperties;
				object prop = props.GetType().InvokeMember("Item", BindingFlags.GetProperty, null, props, new object[] { propertyName });
				return prop.GetType().InvokeMember("Value", BindingFlags.GetProperty, null, prop, new object[] { }).ToString();
			}
			catch
			{
				return defValue;
			}
		}
		#endregion
	}
}
