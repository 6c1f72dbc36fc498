/*
 * Builds user-facing text from an exception and its InnerException chain. GetMessage first
 * normalizes the caller's prompt, then walks the chain. Every distinct message goes into
 * fullMessage, and selected ones go into message. Oracle messages are cut down by
 * _GetCleanOracleErrorString to the text of their ORA-200xx parts.
 */
using System;
using System.Collections.Generic;
using PELMEDOR.Tools.Common.DataSource.Oracle;
using PELMEDOR.Tools.Common.Core.Helpers;
using Devart.Data.Oracle;

namespace System
{
	// Методы расширения для стандартных классов.
	// Можно располагать методы для одного и того же класса в нескольких файлах.
	// У класса должен быть одинаковый namespace.
	public static class System_Extensions
	{
		// Получение текста сообщения исключения.
		public static void GetMessage(this Exception ex, ref string prompt, out string message, out string fullMessage)
		{
			message = String.Empty;
			fullMessage = String.Empty;
			if (prompt != null)
			{
				// Mapping each newline to "\n" and back to Environment.NewLine unifies CRLF and LF
				// without doubling CR. Leading blank lines are dropped.
				prompt = prompt.Replace(Environment.NewLine, "\n").Replace("\n", Environment.NewLine).TrimStart('\r',
					'\n').Trim();
				if ((prompt.Length > 0) && (!prompt.EndsWith(Environment.NewLine)))
				{
					prompt += Environment.NewLine;
				}
			}
			else
				prompt = String.Empty;
			if (ex == null)
				return;
			Exception curEx = ex;
			int i = 0;
			var curMessage = string.Empty;
			var lastMessage = string.Empty;
			var isOracleEx = false;
			while (curEx != null)
			{
				// Only a message equal to the one just handled is skipped, so A, A, B yields "A"
				// then "B" in fullMessage.
				if (lastMessage != curEx.Message)
				{
					// Once an OraException is seen, later OracleException messages are kept raw.
					if (curEx is OraException || (!isOracleEx && curEx is OracleException))
					{
						isOracleEx |= (curEx is OraException);
						curMessage = _GetCleanOracleErrorString(curEx.Message);
					}
					else
						curMessage = curEx.Message;
					lastMessage = curEx.Message;

					fullMessage += (fullMessage.Length > 0 ? Environment.NewLine : String.Empty) + curMessage;
					// Selected are the first message when the prompt is empty, any CommonException
					// or OraException, and the innermost message unless an OraException came
					// earlier.
					if (((prompt.Length == 0) && (i == 0)) || (curEx is CommonException || curEx is OraException ||
					                                           (!isOracleEx && (curEx.InnerException == null))))
					{
						message += (message.Length > 0 ? Environment.NewLine : String.Empty) + curMessage;
					}
				}
				curEx = curEx.InnerException;
				i++;
			}
		}

		private static string _GetCleanOracleErrorString(string exMessage)
		{
			string res = String.Empty;
			if (!PELMEDOR.Tools.Common.Core.Helpers.Utils.IsEmpty(exMessage))
			{
				string[] messages = exMessage.Split(new string[] {"ORA-"}, StringSplitOptions.RemoveEmptyEntries);

				foreach (string t in messages)
				{
					if (t.StartsWith("200") || t.StartsWith("-200"))
					{
						if (t.IndexOf(':') >= 0)
							res += t.Remove(0, t.IndexOf(':') + 1).Trim();
					}
				}
				// With no 200xx parts, a fixed fallback text precedes the original message.
				if (PELMEDOR.Tools.Common.Core.Helpers.Utils.IsEmpty(res))
					res =
						string.Format("Непредвиденная ошибка. Обратитесь к Администратору системы.\r\n{0}",
							exMessage);
			}
			return res;
		}
	}
}
