/*
 * Remote general service for the client that binds its service instance to the IGeneralService
 * contract and passes relogin attempts to BaseProgram.TryToRelogin.
 */
using System.ServiceModel;

using PELMEDOR.Tools.Client.DataSource.Providers;
using RENMENO.Tools4.Server.Core.Service;


namespace PELMEDOR.Tools.Client.CoreForms.DataSource
{
  public class ClientRemGeneralService : RemGeneralService
  {
    protected override void EnsureServiceInstance()
    {
      EnsureServiceInstance<IGeneralService>();
    }

    protected override bool TryToRelogin(string message)
    {
      return BaseProgram.TryToRelogin(message);
    }
  }
}
