namespace PELMEDOR.Tools.Client.CoreForms.Controls
{
    /// <summary>
    /// Обработчик события ComboBoxEditEx.CustomItemInfo (отступ элемента списка).
    /// </summary>
    public delegate void ComboBoxEditExCustomItemInfoEventHandler(object sender, ComboBoxEditExCustomItemInfoEventArgs e);
}
