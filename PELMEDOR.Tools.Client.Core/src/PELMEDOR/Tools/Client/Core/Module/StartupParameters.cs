/*
 * Fills the login, password hash and command fields from the process command line, read as
 * slash-separated key:value pairs. Unknown keys and pairs with an empty value are ignored. Login
 * and PasswordHash are reset first, but Command and CommandParameters keep any earlier value when
 * absent.
 */
using System;
using PELMEDOR.Tools.Common.Core.Helpers;

namespace PELMEDOR.Tools.Client.Core.Module
{
    public struct StartupParameters
    {
        /// <summary>Имя пользователя</summary>
        public string Login;
        /// <summary>Пароль</summary>
        public byte[] PasswordHash;
        /// <summary>Команда</summary>
        public string Command;
        /// <summary>Параметры команды</summary>
        public string CommandParameters;

        /// <summary>
        /// Разбор командной строки.
        /// </summary>
        public void ParseComandLine()
        {
            Login = string.Empty;
            PasswordHash = null;

            var passwordHash = string.Empty;

            try
            {
                #region Разбор параметра Login и PasswordHash

                // Any slash splits, including one inside a value. Element 0, the executable part,
                // is skipped. Example: "app.exe /l:user /cmd:open" yields "l:user " and
                // "cmd:open".
                var values = Environment.CommandLine.Split('/');

                for (var i = 1; i < values.Length; i++)
                    if (!Utils.IsEmpty(values[i]))
                    {
                        // The split stops at the first colon only, so values may contain further
                        // colons.
                        var value = values[i].Split(new[] { ':' }, 2);

                        if (value.Length >= 2 && !Utils.IsEmpty(value[1]))
                        {
                            var val = value[1].Trim().Replace("\"", string.Empty);

                            // Keys are matched case-sensitively; "L" is not read as a login.
                            switch (value[0])
                            {
                                case "l":
                                case "login":
                                    Login = val;
                                    break;
                                case "h":
                                case "passwordHash":
                                    passwordHash = val;
                                    break;
                                case "cmd":
                                    Command = val;
                                    break;
                                case "cmdparams":
                                    CommandParameters = val;
                                    break;

                            }
                        }
                    }
            }
            catch
            {
            }

            // The hash text is converted only when it has exactly 32 characters and a login was
            // given; otherwise PasswordHash stays null.
            if (!Utils.IsEmpty(Login) && passwordHash.Length == 32) PasswordHash = Hashing.StringToHash(passwordHash);

            #endregion Разбор параметра Login и PasswordHash
        }
    }
}
