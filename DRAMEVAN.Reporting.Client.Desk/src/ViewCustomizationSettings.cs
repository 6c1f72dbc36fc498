/*
 * Keeps the edition-specific captions, images and layout visibility switches of the desktop client
 * as static members of one class. Most values are constants, which C# copies into calling code at
 * compile time, so changing one means recompiling the code that uses it. Images cannot be
 * constants, so they are exposed as read-only properties that return resource images.
 * IsConfiguration and IsLocalFilesUsing expose fixed values through methods, so callers test the
 * edition with a call rather than reading a field.
 */
using System;
using System.Drawing;
using DevExpress.XtraLayout.Utils;
using DRAMEVAN.Reporting.Client.Desk.Properties;
using DRAMEVAN.Reporting.Client.Desk.Misc;

namespace DRAMEVAN.Reporting.Client.Desk
{
    public static class ViewCustomizationSettings
    {
        #region Assembly Info

        /// <summary>
        /// Captions and switches for this edition; the identifier spellings are referenced
        /// elsewhere as they stand.
        /// </summary>
        public const string AssembylTitle = "ЕИАС Мониторинг :: АРМ Специалиста";

        public const string AssemblyDescription = "Система сбора отчётности, представляемой регулируемыми организациями в ZALLENEX России";

        public const string AssemblyCompany = "ZALLENEX России";

        public const string AssemblyProduct = "ЕИАС Мониторинг :: АРМ Специалиста";

        public const string AssemblyCopyright = "© 2008-2018 ZALLENEX России";

        #endregion

        #region Customization

        /// <summary>
        /// Edition this build targets; IsConfiguration compares against the same value.
        /// </summary>
        public const ProjectConfiguration Configuration = ProjectConfiguration.PELDERIA;

        #region LoginPanel

        public const string LoginTo = "Введите имя пользователя и пароль для входа в ЕИАС";
        #endregion

        #region MainForm

        public const string HistoryPage = "Журнал уведомлений";

        /// <summary>
        /// Three grammatical case forms of the same noun, so callers can insert whichever form
        /// their sentence needs.
        /// </summary>
        public const string RegulatorNominative = "Регулятор";
        public const string RegulatorAblative = "Регулятором";
        public const string RegulatorGenitive = "Регулятора";

        public const string SystemServerName = "ZALLENEX";

        public static bool IsConfiguration(ProjectConfiguration pc)
        {
            // Compares against a fixed enum member rather than reading Configuration, so exactly
            // one member yields true and any other yields false, whatever Configuration is set to.
            return pc.Equals(ProjectConfiguration.PELDERIA);
        }

        public static Image ServerImage
        {
            // Image values cannot be const, so the server and main menu images are properties that
            // return resource images.
            get { return Resources.flag_pelderia_32; }
        }

        public static Image MainMenuImage
        {
            get { return Resources.dramevan_64; }
        }

        /// <summary>
        /// Leading spaces and the line break are part of the caption layout on the main menu
        /// button.
        /// </summary>
        public const string MainForm_MainMenu_Request = "       Запросы\n       регулятора";
        #endregion

        #region ResponsePage

        public const string ResponsePage_Caption = "Отправить отчет";

        #endregion

        #region LocalFilesPage

        public const string LocalFiles_Caption = "Репозиторий шаблона";

        public static bool IsLocalFilesUsing()
        {
            return LocalFilesUsing;
        }

        /// <summary>
        /// Constant false, so IsLocalFilesUsing always returns false in this edition.
        /// </summary>
        public const bool LocalFilesUsing = false;

        #endregion

        #region RequestsPage

        public const string RequestsCaption = "Запросы регулятора";

        public const string ArchiveRequestCaption = "Отозванные запросы и запросы с истекшим сроком";

        /// <summary>
        /// The leading spaces are part of the button text as displayed.
        /// </summary>
        public const string ResponseFileRowBtnOpenText = "   Открыть...";

        #endregion

        #region RegulationEditForm

        /// <summary>
        /// Each LayoutVisibility value sets whether a layout item is shown in this edition; Always
        /// keeps it visible.
        /// </summary>
        public const LayoutVisibility Decision_Page_RegulationType = LayoutVisibility.Always;

        public const LayoutVisibility NormDoc_Page_RegulationType = LayoutVisibility.Always;

        #endregion

        #region SettingsPage

        /// <summary>
        /// All three settings page items are set to Always, so the server selection, refresh and
        /// server list items stay visible.
        /// </summary>
        public const LayoutVisibility Settings_Page_SetMainServer = LayoutVisibility.Always;

        public const LayoutVisibility Settings_Page_RefreshServers = LayoutVisibility.Always;

        public const LayoutVisibility Settings_Page_ServersList = LayoutVisibility.Always;

        #endregion

        #endregion
    }
}
