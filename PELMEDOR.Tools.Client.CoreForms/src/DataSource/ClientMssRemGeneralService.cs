/*
 * Remote MSS service for the client that binds its service instance to the ISedUniServer contract
 * and hands relogin attempts to BaseProgram.TryToRelogin, returning its answer.
 */
using System.ServiceModel;

using PELMEDOR.Tools.Client.DataSource.MssClient;
using PELMEDOR.Tools.Common.DataSource.Contracts;


namespace PELMEDOR.Tools.Client.CoreForms.DataSource
{
  public class ClientMssRemGeneralService : RemMssGeneralService
  {
    protected override void EnsureServiceInstance()
    {
      EnsureServiceInstance<ISedUniServer>();
    }

    protected override bool TryToRelogin(string message)
    {
      return BaseProgram.TryToRelogin(message);
    }
  }
}
