using PELMEDOR.Tools.Client.DataSource.Providers;
using RENMENO.Tools4.Server.Core.Service;

namespace PELMEDOR.Tools.Client.CoreWpf.DataSource
{
	/// <summary>Удаленный провайдер для платформы CORE</summary>
	public class ClientRemGeneralService : RemGeneralService
	{
		/// <summary>Проверка и при необходимости создание сервиса</summary>
		protected override void EnsureServiceInstance()
		{
			// Creates the channel through the IGeneralService contract.
			EnsureServiceInstance<IGeneralService>();
		}

		///  <summary>Попытка переподключения после временной приостановки функционирования сервера</summary>
		///  <param name="message">Вывести подсказку</param>
		///  <returns>Признак успешного переподключения</returns>
		protected override bool TryToRelogin(string message)
		{
			// Reconnecting is handled for the whole application, not by this service.
			return BaseApplication.TryToRelogin(message);
		}
	}
}
