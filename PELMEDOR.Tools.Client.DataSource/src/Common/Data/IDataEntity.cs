using System.Data;
using PELMEDOR.Tools.Common.DataSource.Oracle;

namespace PELMEDOR.Tools.Common.DataSource.Data
{
    /// <summary>
    /// Сущность БД: загружается из строки, копируется, сравнивается и передаёт свои значения
    /// параметрами команды.
    /// </summary>
    public interface IDataEntity
    {
        void LoadFromRow(DataRow dr, params object[] auxiliaryParams);

        void CopyFromEntity(IDataEntity src);

        bool IsDifferFromEntity(IDataEntity src);

        void FillParameters(OraParameterCollection paramColl);
    }
}
