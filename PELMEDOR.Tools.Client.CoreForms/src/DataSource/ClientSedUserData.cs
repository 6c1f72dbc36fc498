/*
 * User data for the MSS provider, reporting USER_UID as its key field name.
 */
using PELMEDOR.Tools.Client.DataSource.MssClient;
using PELMEDOR.Tools.Common.DataSource.MssClient;


namespace PELMEDOR.Tools.Client.CoreForms.DataSource
{
  public class ClientSedUserData : GeneralSedUserData
  {
    public string KeyFieldName
    {
      get { return "USER_UID"; }
    }
  }
}
