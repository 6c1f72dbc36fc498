using System;

namespace PELMEDOR.Tools.Client.DataSource.Helpers
{
    /// <summary>
    /// Предоставляет доступ к статическим именам узлов, параметров и атрибутов XML-файла
    /// с данными для переданной на удаленный источник команды.
    /// </summary>
    internal sealed class CommandParameterXPath
    {
        #region Internal document nodes...
        /// <summary>
        /// Корневой узел данных.
        /// </summary>
        internal const string DocumentRootNode = "./DramevanDataWarehouse";
        /// <summary>
        /// Узел команды.
        /// </summary>
        internal const string CommandNode = "./Command";
        /// <summary>
        /// Атрибут концентратора, указывающий на текст команды.
        /// </summary>
        internal const string CommandTextAttr = "./@CommandText";
        /// <summary>
        /// Атрибут концентратора, указывающий на тип команды.
        /// </summary>
        internal const string CommandTypeAttr = "./@CommandType";
        /// <summary>
        /// Атрибут концентратора, указывающий на максимально допустимое время выполнения команды.
        /// </summary>
        internal const string CommandTimeoutAttr = "./@CommandTimeout";
        /// <summary>
        /// Атрибут концентратора, указывающий на имя транзакции команды.
        /// </summary>
        internal const string TransactionNameAttr = "./@TransactionName";
        /// <summary>
        /// Узел параметра.
        /// </summary>
        internal const string ParameterNode = "./Parameter";
        /// <summary>
        /// Атрибут узла параметра, указывающий на имя параметра.
        /// </summary>
        internal const string ParameterNameAttr = "./@Name";
        /// <summary>
        /// Атрибут узла проиедуры, указывающий на признак выходного параметра.
        /// </summary>
        internal const string ParameterDirectionAttr = "./@Direction";
        /// <summary>
        /// Атрибут узла параметра, указывающий на тип параметра.
        /// </summary>
        internal const string ParameterTypeAttr = "./@Type";
        /// <summary>
        /// Атрибут узла параметра, указывающий на длину параметра.
        /// </summary>
        internal const string ParameterSizeAttr = "./@Size";
        /// <summary>
        /// Атрибут узла параметра, указывающий на значение параметра.
        /// </summary>
        internal const string ParameterValueAttr = "./@Value";
        /// <summary>
        /// Атрибут узла параметра, указывающий на тип свойства.
        /// </summary>
        internal const string ParameterCompressionAttr = "./@Compression";
        /// <summary>
        /// Атрибут узла параметра, указывающий на DataSet/DataTable передаваемый в команду.
        /// </summary>
        internal const string DataSetNode = "./@DataSet";
        /// <summary>
        /// Атрибут узла параметра, указывающий на Blob котрому передается в команду.
        /// </summary>
        internal const string BlobNode = "./@Blob";
        #endregion
    }
}
