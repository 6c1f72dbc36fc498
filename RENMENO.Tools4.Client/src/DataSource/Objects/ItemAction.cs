namespace RENMENO.Tools4.Client.DataSource.Objects {
  /// <summary>
  /// Tells a form how an item was opened; Add and Copy show new-record user text.
  /// </summary>
  public enum ItemAction {
    Add,
    Edit,
    Copy,
    /// <summary>
    /// Только для просмотра
    /// </summary>
    View
  }
}
