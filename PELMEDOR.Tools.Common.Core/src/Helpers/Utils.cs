/*
 * Shared static helpers: emptiness and null tests, SQL literal escaping and IN-filter building,
 * decimal rounding through SqlDecimal, sentinel-to-null conversion, file version comparison, UTC
 * tick conversion, byte and int array conversion, and file-name cleanup. Most methods stand alone.
 * DateTime.MinValue serves as the "no date" sentinel in IsEmpty, NullIf and the tick conversions,
 * so these agree with each other.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlTypes;
using System.Text;
using System.Diagnostics;
using System.Globalization;

namespace PELMEDOR.Tools.Common.Core.Helpers
{
	public static class Utils
	{
		#region Numeric Format Info
		/// <summary>
		/// Cloned from the current culture when Utils is first used, then given "." as decimal
		/// separator and no group separator, so 1234.5 prints as "1234.5" even under a culture that
		/// would write "1 234,5".
		/// </summary>
		public static readonly NumberFormatInfo SqlSafeNumberFormat;
		/// <summary>
		/// Passing false ignores any user overrides of the culture's settings on this machine.
		/// </summary>
		public static readonly CultureInfo RussianCultureInfo = new CultureInfo("ru", false);
		public static readonly CultureInfo EnglishCultureInfo = new CultureInfo("en", false);

		static Utils()
		{
			SqlSafeNumberFormat = (NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone();
			SqlSafeNumberFormat.NumberDecimalSeparator = ".";
			SqlSafeNumberFormat.NumberGroupSeparator = string.Empty;
			SqlSafeNumberFormat.CurrencyDecimalSeparator = ".";

		}
		#endregion

		#region IsEmpty
		public static bool IsEmpty(this string val)
		{
			// Whitespace-only counts as empty: "  " gives true.
			return val == null || val.Trim().Length == 0;
		}

		public static bool IsEmpty(string val, bool strict)
		{
			// With strict set, only null or "" is empty, so "  " gives false.
			return val == null || (strict ? val.Length == 0 : val.Trim().Length == 0);
		}

		public static bool IsEmpty(DateTime val)
		{
			return val == DateTime.MinValue;
		}

		public static bool IsEmpty(TimeSpan val)
		{
			return val == TimeSpan.MinValue;
		}
		#endregion IsEmpty

		public static bool IsNull(object val)
		{
			// DBNull.Value is included so database field values can be tested the same way as
			// plain references.
			return val == null || val == DBNull.Value;
		}//IsNull

		#region ToSqlString	
		public static string ToSqlStringConstant(string val)
		{
			if (val != null && val.Length > 0)
			{
				// Doubles single quotes for use inside a SQL literal ("O'Neil" becomes "O''Neil");
				// the surrounding quotes are not added here.
				return val.Replace("'", "''");
			}
			return val;
		}

		public static string ToSqlMaskStringConstant(string val)
		{
			if (val == null || val.Length == 0)
				return "%";
			// Empty input gives "%", which matches anything; input that already contains % is used
			// as typed, otherwise "ab" becomes "%ab%".
			return (val.IndexOf("%") >= 0) ? val.Replace("'", "''") : string.Format("%{0}%", val.Replace("'", "''"));
		}//ToSqlMaskStringConstant
		#endregion ToSqlString	

		public static string GetFullExceptionString(Exception ex)
		{
			Exception currException = ex;
			string sResult = string.Empty;
			while (currException != null)
			{
				// Messages are collected outermost first, each after a newline, so a null
				// exception gives "".
				sResult += string.Format("\n{0}", currException.Message);
				currException = currException.InnerException;
			}
			return sResult;
		}

		/// <summary>
		/// Values are inserted with ToString and no quoting, so this suits numeric keys: rows with
		/// 1 and 2 give "Id in (1,2)". An empty view gives "Id in (null)", which matches no row.
		/// additionalFilter is appended as is and must bring its own leading " and ".
		/// </summary>
		public static string GetInFilterString(DataView dv, string columnNameForFilter, string columnName, string additionalFilter)
		{
			StringBuilder stb = new StringBuilder(columnNameForFilter);
			if (dv.Count > 0)
			{
				stb.Append(" in (");
				stb.Append(dv[0].Row[columnName].ToString());
				for (int i = 1; i < dv.Count; i++)
					stb.AppendFormat(",{0}", dv[i].Row[columnName].ToString());
				stb.Append(")");
			}
			else
				stb.Append(" in (null)");
			stb.Append(additionalFilter);

			return stb.ToString();
		}

		/// <summary>
		/// Same pattern as the DataView overload: {} gives "col in (null)", {3,5} gives "col in
		/// (3,5)".
		/// </summary>
		public static string GetInFilterString(int[] values, string columnNameForFilter, string additionalFilter)
		{
			StringBuilder stb = new StringBuilder(columnNameForFilter);
			if (values.Length > 0)
			{
				stb.Append(" in (");
				stb.Append(values[0].ToString());
				for (int i = 1; i < values.Length; i++)
					stb.AppendFormat(",{0}", values[i].ToString());
				stb.Append(")");
			}
			else
				stb.Append(" in (null)");
			stb.Append(additionalFilter);

			return stb.ToString();
		}

		public static decimal Round(decimal d, int decimals)
		{
			return SqlDecimal.Round(d, decimals).Value;
		}

		public static decimal Floor(decimal d)
		{
			return SqlDecimal.Floor(d).Value;
		}

		public static decimal Ceiling(decimal d)
		{
			return SqlDecimal.Ceiling(d).Value;
		}

		public static Object NullIf(DateTime value, DateTime nullValue)
		{
			// Boxes the value, or returns null when it equals the sentinel, for passing as a
			// nullable parameter.
			return value == nullValue ? (Object)null : value;
		}

		public static Object NullIf(DateTime value)
		{
			return NullIf(value, DateTime.MinValue);
		}

		public static Object NullIf(decimal value, decimal nullValue = decimal.MinValue)
		{
			return value == nullValue ? (Object)null : value;
		}

		public static bool IsFileNewerThen(string newFilePath, string oldFilePath)
		{
			return IsFileNewerThen(null, DateTime.MinValue, newFilePath, oldFilePath);
		}

		/// <summary>
		/// Returns false if the new file is missing and true if the old one is missing. When the
		/// new file has a version string it compares the four version parts in order major, minor,
		/// build, private; otherwise it compares UTC last-write times. newVersionInfo and
		/// newLastWriteTime can be passed in to skip reading them from newFilePath. Any error is
		/// rethrown with both paths in the message.
		/// </summary>
		public static bool IsFileNewerThen(FileVersionInfo newVersionInfo, DateTime newLastWriteTime, string newFilePath, string oldFilePath)
		{
			try
			{
				if (newVersionInfo == null)
				{
					if (IsEmpty(newFilePath) || !File.Exists(newFilePath))
						return false;
					newVersionInfo = FileVersionInfo.GetVersionInfo(newFilePath);
				}

				if (IsEmpty(oldFilePath) || !File.Exists(oldFilePath))
					return true;

				if (!IsEmpty(newVersionInfo.FileVersion))
				{
					FileVersionInfo oldVersionInfo = FileVersionInfo.GetVersionInfo(oldFilePath);
					return (
							newVersionInfo.FileMajorPart > oldVersionInfo.FileMajorPart ||
							(
								newVersionInfo.FileMajorPart == oldVersionInfo.FileMajorPart &&
								(
									newVersionInfo.FileMinorPart > oldVersionInfo.FileMinorPart ||
									(
										newVersionInfo.FileMinorPart == oldVersionInfo.FileMinorPart &&
										(
											newVersionInfo.FileBuildPart > oldVersionInfo.FileBuildPart ||
											(
												newVersionInfo.FileBuildPart == oldVersionInfo.FileBuildPart &&
												newVersionInfo.FilePrivatePart > oldVersionInfo.FilePrivatePart
											)
										)
									)
								)
							)
						);
				}
				else
				{
					// A MinValue write time means none was supplied, so it is read from the file.
					if (IsEmpty(newLastWriteTime))
						newLastWriteTime = File.GetLastWriteTimeUtc(newFilePath);
					DateTime oldLastWriteTime = File.GetLastWriteTimeUtc(oldFilePath);
					return newLastWriteTime.Ticks > oldLastWriteTime.Ticks;
				}
			}
			catch (Exception ex)
			{
				throw new Exception(string.Format("Ошибка при сравнении файлов {0} и {1}.", newFilePath, oldFilePath), ex);
			}
		}

		public static bool ExistsInList<T>(System.Collections.Generic.List<T> list, T value) where T : IComparable<T>
		{
			// Uses CompareTo == 0, not Equals, to decide a match.
			if (list.Exists((T obj) => {
				return obj.CompareTo(value) == 0;
			}))
				return true;
			return false;
		}

		public static DateTime FromUtcTicks(long utcTicks, DateTime defValue)
		{
			// Zero ticks stands for "no date" and gives defValue; other values are read as UTC and
			// shifted to local time, the inverse of ToUtcTicks.
			return utcTicks != 0 ? new DateTime(utcTicks, DateTimeKind.Utc).ToLocalTime() : defValue;
		}

		public static DateTime FromUtcTicks(long utcTicks)
		{
			return FromUtcTicks(utcTicks, DateTime.MinValue);
		}

		public static long ToUtcTicks(DateTime localDate)
		{
			// MinValue maps to 0, so a missing date round-trips through FromUtcTicks back to
			// MinValue.
			return localDate != DateTime.MinValue ? localDate.ToUniversalTime().Ticks : 0;
		}

		public static void ClearMem()
		{
			// Two collect-and-wait passes: objects whose finalizers ran in the first pass can be
			// reclaimed in the second.
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
			System.GC.Collect();
			System.GC.WaitForPendingFinalizers();
		}
		
		public static int[] GetIntArray(byte[] data)
		{
			System.Collections.Generic.List<int> nums = new System.Collections.Generic.List<int>();
			for (int i = 0; i < data.Length; i++)
			{
				int val = (int)data[i];
				nums.Add(val);
			}
			return nums.ToArray();
		}
		
		public static byte[] GetByteArrayLengthRestriction(int[] data)
		{
			System.Collections.Generic.List<byte> buf = new System.Collections.Generic.List<byte>();
			for (int i = 0; i < data.Length; i++)
			{
				byte[] bytes = BitConverter.GetBytes(data[i]);
				// Accepts only values whose upper three bytes are zero: on a little-endian machine
				// 0 to 255 pass, while 256 or -1 throw FormatException.
				if (bytes[1] != 0 || bytes[2] != 0 || bytes[3] != 0)
					throw new FormatException("Массив целочисленных значений не может быть преобразован в массив байтов такой же длины");
				buf.Add(bytes[0]);
			}
			return buf.ToArray();
		}
		
		public static bool CompareArrays(byte[] left, byte[] right)
		{
			// Arrays of different lengths are unequal; otherwise every element is compared in
			// order.
			if (left.Length != right.Length)
				return false;
			for (int i = 0; i < left.Length; i++)
			{
				if (left[i] != right[i])
					return false;
			}
			return true;
		}
		
		public static string RemoveInvalidPathChars(string fileName)
		{
			// Both the file-name and the path invalid sets are used, so directory separators are
			// stripped too and a full path collapses into one name.
			string invalidChars = (new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars()));
			for (int i = 0; i < invalidChars.Length; i++)
			{
				char ch = invalidChars[i];
				fileName = fileName.Replace(ch.ToString(), string.Empty);
			}
			return fileName;
		}
		
		public static string ReplaceInvalidPathChars(string fileName, char replacement)
		{
			string invalidChars = (new string(Path.GetInvalidFileNameChars()) + new string(Path.GetInvalidPathChars()));
			for (int i = 0; i < invalidChars.Length; i++)
			{
				char ch = invalidChars[i];
				// Same character set as RemoveInvalidPathChars, but each invalid character is
				// replaced instead of dropped, so the length is kept.
				fileName = fileName.Replace(ch, replacement);
			}
			return fileName;
		}
	}//utils
}
