using System.Data;

namespace PELMEDOR.Tools.Client.DataSource.Pagination
{
    /// <summary>
    /// Элемент списка с постраничной загрузкой: заполняется из строки, полученной с сервера.
    /// </summary>
    public interface IDataItem
    {
        void Load(DataRow row);
    }
}
