using System.Reflection;
using System.ServiceModel;

namespace PELMEDOR.Tools.Client.Core.Interop
{
	/// <summary>
	/// Внешний интерфейс для запуска комманд из браузера
	/// </summary>
	[ServiceContract(Namespace = "http://interop.example/interop/command")]
	[Obfuscation(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = true)]
	public interface ICommandService
	{
		/// <summary>
		/// Command and parameters come as plain strings from the browser side.
		/// </summary>
		[OperationContract]
		void Post(string command, string parameters);
	}
}
