/*
 * Fills the startup fields from the process command line. The text is cut at every slash, and each
 * piece after the first is split at its first colon into a name and a value. Recognised names set
 * Login, the hash text, Command or CommandParameters.
 */
using System;
using System.Linq;
using RENMENO.Tools4.Common.Core.Helpers;

namespace RENMENO.Tools4.Client.Core.Module
{
    public struct StartupParameters
    {
        /// <summary>
        /// Логин
        /// </summary>
        public string Login;
        /// <summary>
        /// Хэш пароля
        /// </summary>
        public byte[] PasswordHash;
        /// <summary>
        /// Команда
        /// </summary>
        public string Command;
        /// <summary>
        /// Параметры команды
        /// </summary>
        public string CommandParameters;

        /// <summary>
        /// Импотрт параметров командной строки.
        /// </summary>
        public void ParseComandLine()
        {
            Login = string.Empty;
            PasswordHash = null;
            var hashStr = string.Empty;
                
            try
            {
                // Piece 0 holds the program path and is skipped. A value that contains a slash is
                // cut at that slash, so "/cmdparams:a/b" yields just "a".
                var args = Environment.CommandLine.Split('/').ToList<string>();
                for (var i = 1; i < args.Count; i++)
                {
                    if (!Utils.IsEmpty(args[i]))
                    {
                        var pair = args[i].Split(new[] { ':' }, 2);
                        if (pair.Length >= 2 && !Utils.IsEmpty(pair[1]))
                        {
                            // Outer spaces and every double quote are removed, so "/login: "user"
                            // " gives user. Names match case-sensitively, unknown names are
                            // ignored, and a later repeat overwrites an earlier one.
                            var paramValue = pair[1].Trim().Replace(@"""", string.Empty);
                            switch (pair[0])
                            {
                                case @"l":
                                case @"login":
                                    Login = paramValue;
                                    break;
                                case @"h":
                                case @"passwordHash":
                                    hashStr = paramValue;
                                    break;
                                case @"cmd":
                                    Command = paramValue;
                                    break;
                                case @"cmdparams":
                                    CommandParameters = paramValue;
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception)
            { }

            // The hash text is converted only when the login is non-empty and the text is exactly
            // 32 characters long. Otherwise PasswordHash stays null, while Command and
            // CommandParameters keep their earlier values.
            if (!Utils.IsEmpty(Login) && hashStr.Length == 32)
            {
                PasswordHash = Hashing.StringToHash(hashStr);
            }
        }

    }
}
