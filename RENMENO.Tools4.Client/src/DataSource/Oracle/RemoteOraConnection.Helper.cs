/*
 * Holds the element and attribute names of the XML envelope exchanged with the remote service.
 * CommandParameterName supplies the names RemoteOraConnection uses to build requests, and
 * CommandParameterXPath supplies relative XPath expressions used to read the reply. A name changed
 * in one class must also be changed in the matching entry of the other.
 */
namespace RENMENO.Tools4.Client.DataSource.Oracle
	{
	internal sealed class CommandParameterName
		{
		#region document proto
		/// <summary>
		/// Root element name; RemoteOraConnection rejects replies whose root differs, so requests
		/// and replies must agree on it.
		/// </summary>
		internal const string DocumentRootNode = "DramevanDataWarehouse";

		internal const string CommandNode = "Command";
		internal const string CommandKeyAttr = "CommandKey";
		internal const string CommandTextAttr = "CommandText";
		internal const string CommandTypeAttr = "CommandType";
		internal const string CommandTimeout = "CommandTimeout";
		internal const string TransactionNameAttr = "TransactionName";

		internal const string ParameterNode = "Parameter";
		internal const string ParameterNameAttr = "Name";
		internal const string ParameterDirectionAttr = "Direction";
		internal const string ParameterTypeAttr = "Type";
		internal const string ParameterSizeAttr = "Size";
		internal const string ParameterValueAttr = "Value";
		internal const string ParameterCompressionAttr = "Compression";

		internal const string DataSetNode = "DataSet";
		internal const string BlobNode = "Blob";
		#endregion
		}

	internal sealed class CommandParameterXPath
		{

		internal const string DocumentRootNode = "./DramevanDataWarehouse";

		internal const string CommandNode = "./Command";
		internal const string CommandTextAttr = "./@CommandText";
		internal const string CommandTypeAttr = "./@CommandType";
		internal const string CommandTimeoutAttr = "./@CommandTimeout";
		internal const string TransactionNameAttr = "./@TransactionName";

		internal const string ParameterNode = "./Parameter";
		internal const string ParameterNameAttr = "./@Name";
		internal const string ParameterDirectionAttr = "./@Direction";
		internal const string ParameterTypeAttr = "./@Type";
		internal const string ParameterSizeAttr = "./@Size";
		internal const string ParameterValueAttr = "./@Value";
		internal const string ParameterCompressionAttr = "./@Compression";

		internal const string DataSetNode = "./@DataSet";
		internal const string BlobNode = "./@Blob";
		}
	}
