using PELMEDOR.Tools.Client.DataSource.Providers;

namespace PELMEDOR.Tools.Client.CoreWpf.DataSource
{
	///  <summary>Данные пользователя для платформы CORE</summary>
	public class ClientUserData : GeneralUserData
	{
	}
}
