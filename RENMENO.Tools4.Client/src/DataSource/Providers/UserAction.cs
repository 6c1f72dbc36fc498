namespace RENMENO.Tools4.Client.DataSource.Providers {
  /// <summary>
  /// Permission codes are four-letter strings matched against the server's rights data.
  /// </summary>
  public static class UserAction {
    /// <summary>
    /// ALLA grants full access, covering every other action.
    /// </summary>
    public const string All = "ALLA"; //полный доступ;
    public const string Create = "CREA"; //создание новых записей;
    public const string Edit = "EDIT"; //редактирование записей;
    public const string Delete = "DELE"; //удаление записей;
    public const string View = "VIEW"; //просмотр записей;
    public const string List = "LIST"; //просмотр списка записей;
    public const string Approve = "APPR"; //Одобрение (тренинг-план, бюджет);
    public const string Export = "EXPT"; //экспорт в Excel;
    public const string Execute = "EXEC"; //выполнение заданий (формирование отчетов);
  }
}
