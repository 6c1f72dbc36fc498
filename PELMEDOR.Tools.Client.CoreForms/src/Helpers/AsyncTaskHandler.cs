namespace PELMEDOR.Tools.Client.CoreForms.Helpers
{
    /// <summary>
    /// Обработчик асинхронной задачи: выполняет её или принимает её результат.
    /// </summary>
    /// <param name="result">Данные задачи: параметры, результат, отмена и статус.</param>
    public delegate void AsyncTaskHandler(TaskData result);
}
