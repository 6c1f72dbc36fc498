using DevExpress.XtraLayout.Utils;

namespace DRAMEVAN.Reporting.Client.CommonData.Misc
{
    /// <summary>
    /// All fields here are constants, so C# copies their values into every assembly that reads
    /// them. After changing one, rebuild those assemblies too, or they keep the old value.
    /// </summary>
    public static class ViewCustomizationSettings
    {
        #region Реквизиты для задавания названия, описания и копирайта на закладке "О приложении"

        /// <summary>
        /// название сборки
        /// начало
        /// </summary>
        public const string AssembylTitle = "ЕИАС Мониторинг";

        /// <summary>
        /// описание в сборке
        /// начало
        /// </summary>
        public const string AssemblyDescription = "Система сбора отчётности, представляемой регулируемыми организациями";

        /// <summary>
        /// компания в сборке
        /// начало
        /// </summary>
        public const string AssemblyCompany = "АСР Примерии";

        /// <summary>
        /// продукт в сборке
        /// начало
        /// </summary>
        public const string AssemblyProduct = "ЕИАС Мониторинг";

        /// <summary>
        /// копирайт
        /// начало
        /// </summary>
        public const string AssemblyCopyright = "© 2008-2012 АСР Примерии";

        #endregion

        #region данные для настройки специфических настроек для определённого потребителя
        /// <summary>
        /// конфигурация сборки
        /// </summary>
        public const ProjectConfiguration Configuration = ProjectConfiguration.JALTANIX;
        /// <summary>
        /// текст на текущее событие в окне аутентификации
        /// </summary>
        public const string LoginTo = "Введите имя пользователя и пароль для входа в ЕИАС";

        /// <summary>
        /// наименование регулятора
        /// именительный падеж
        /// </summary>
        public const string Regulator = "АСР";

        /// <summary>
        /// наименование регулятора
        /// именительный падеж
        /// </summary>
        public const string RegulatorNominative = "Регулятор";

        /// <summary>
        /// определение регулирующего объекта в творительном падеже (кем)
        /// </summary>
        public const string RegulatorAblative = "Регулятором";

        /// <summary>
        /// определение регулирующего объекта в родительном падеже (кого)
        /// </summary>
        public const string RegulatorGenitive = "Регулятора";

        /// <summary>
        /// код регулятора - сокращение
        /// для вывода в тексте
        /// или кода принадлежности к региону
        /// </summary>
        public const string RequestRegulatorCode = "JALTANIX";

        /// <summary>
        /// название текущего сервера
        /// </summary>
        public const string MainServerName = "АСР";

        public static System.Drawing.Image ServerImage
        {
            get
            {
                // This image is fixed here and does not follow Configuration. When switching the
                // configuration, change this resource along with it and with RequestRegulatorCode.
                return DRAMEVAN.Reporting.Client.CommonData.Properties.Resources.flag_jaltanix_32;
            }
        }

        /// <summary>
        /// рисунок для главного меню
        /// </summary>
        public static System.Drawing.Image MainMenuImage
        {
            get
            {
                return DRAMEVAN.Reporting.Client.CommonData.Properties.Resources.dramevan_64;
            }
        }

        /// <summary>
        /// The leading spaces and the line break are part of the caption text, which shows on two
        /// lines. Trimming them changes how the menu caption is laid out.
        /// </summary>
        public const string MainForm_MainMenu_Request = "       Запросы\n       регулятора";

        public const string ResponsePage_Caption = "Отправить отчет";

        public const string LocalFiles_Caption = "Репозиторий шаблона";

        public const string RequestsCaption = "Запросы регулятора";

        public const string ArchiveRequestCaption = "Отозванные запросы и запросы с истекшим сроком";
        #endregion

        #region данные для управления отображением элементов в приложении

        /// <summary>
        /// Because these are constant switches, turning an entry on or off takes a rebuild rather
        /// than a setting change.
        /// </summary>
        public const bool MainForm_MainMenu_Decisions_Availabe = false;

        public const bool MainForm_MainMenu_Indicators_Availabe = false;

        public const bool MainForm_OtherMenu_ChangePassword_Available = true;


        /// <summary>
        /// Every optional page element below is shown. Setting LayoutVisibility.Never hides one.
        /// </summary>
        public const LayoutVisibility Decision_Page_RegulationType = LayoutVisibility.Always;

        public const LayoutVisibility TemplateBlank_Page_RegulationType = LayoutVisibility.Always;

        public const LayoutVisibility NormDoc_Page_RegulationType = LayoutVisibility.Always;

        public const LayoutVisibility Indicator_Page_RegulationType = LayoutVisibility.Always;

        public const LayoutVisibility Settings_Page_SetMainServer = LayoutVisibility.Always;

        public const LayoutVisibility Settings_Page_RefreshServers = LayoutVisibility.Always;

        public const LayoutVisibility Settings_Page_ServersList = LayoutVisibility.Always;

        /// <summary>
        /// использование локальных файлов
        /// </summary>
        public const bool LocalFilesUsing = false;

        /// <summary>
        /// Текст кнопки в строке открытия файла в закладке "Отправить отчет"
        /// </summary>
        public const string ResponseFileRowBtnOpenText = "   Открыть...";

        /// <summary>
        /// Использование расширенного интерфейса
        /// </summary>
        public const bool UseExtendedInterface = true;

        #endregion
    }

    /// <summary>
    /// типовые конфигурации приложения
    /// </summary>
    public enum ProjectConfiguration
    {
        /// <summary>
        /// The members have no explicit values, so they are numbered from 0 in declaration order.
        /// Inserting or reordering a member changes the number of every member after it.
        /// </summary>
        JALTANIX,
        BRAREREL,
        FSTREADONLY,
        CALTADEX,
        OBROVEL,
        BRILAZA,
        VALRITEC,
        WELMERO,
        LANDERA
    }

    /// <summary>
    /// элементы главного меню
    /// </summary>
    public enum MainFormMenuItems
    {
        Indicators,
        Messages,
    }
}
