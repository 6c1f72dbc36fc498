using System;

using DRAMEVAN.Tools.Client.Helpers;


namespace DRAMEVAN.Reporting.Client.Desk.Controls.Content
{
  /// <summary>
  /// Установки для компонента <see cref="UserList"/>
  /// </summary>
  class UserListOptions
  {
    /// <summary>
    /// Включен ли контрол в интерфейсе.
    /// </summary>
    public bool Enabled;
    /// <summary>
    /// Отображается ли контрол без возможности изменения значения (для редактирующегося запроса).
    /// </summary>
    public bool ReadOnly;

    /// <summary>
    /// Код сервера аккаунтов пользователей, для которых отображается этот список.
    /// </summary>
    /// <remarks>
    /// Так как компьютер может быть присоединен к домену и при этом иметь учетные записи и локальных пользователей, 
    /// то пользователи с одинаковым логином, сидящие в разных серверах аккаунтов - это разные пользователи.
    /// Поэтому если для указанного сервера список пользователей не задан, то не получится назначить запрос/документ
    /// аккаунту на данном сервере.
    /// </remarks>
    public string ServerUserCode;

    /// <summary>
    /// Создать объект с заданными опциями по умолчанию.
    /// </summary>
    public UserListOptions()
    {
    }
  }


  /// <summary>
  /// Параметр события <see cref="UserList.UserSelectedStateChanged"/>
  /// </summary>
  class UserSelectedStateChangedEventArgs : EventArgs
  {
    /// <summary>
    /// Пользователь, в отношении которого изменилось состояние галки.
    /// </summary>
    public readonly DataSource.User User;
    /// <summary>
    /// Значение галки.
    /// </summary>
    public readonly bool Selected;

    /// <summary>
    /// Создать объект с заданными полями.
    /// </summary>
    /// <param name="user"></param>
    /// <param name="selected"></param>
    public UserSelectedStateChangedEventArgs(DataSource.User user, bool selected)
    {
      // The event carries the user and the new checkbox value as given by the caller; both are
      // fixed once the event is raised, so a handler sees the state at the moment of the change.
      User = user;
      Selected = selected;
    }
  }
}
