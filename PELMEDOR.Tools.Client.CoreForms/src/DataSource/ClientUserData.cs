/*
 * User data for the general provider, reporting USER_ID as its key field name.
 */
using PELMEDOR.Tools.Client.DataSource.Providers;


namespace PELMEDOR.Tools.Client.CoreForms.DataSource
{
  public class ClientUserData : GeneralUserData
  {
    public string KeyFieldName
    {
      get { return "USER_ID"; }
    }
  }
}
