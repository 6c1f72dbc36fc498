/*
 * Holds the names and XPath strings of the server's service-info XML, matching the literals that
 * Login and CertificateLogin use inline, for example "./@userId".
 */
namespace PELMEDOR.Tools.Client.DataSource.Providers
{
  public sealed class ServiceInfoElementsName
  {
    public const string DocumentRootNode = "DramevanDataWarehouse";

    public const string UserInfoNode = "userInfo";
    public const string UserIdAttr = "userId";
    public const string Login = "login";
    public const string UserDescriptionAttr = "userDescription";
    public const string SupportSmartDataCompressionAttr = "supportSmartDataCompression";
  }

  /// <summary>
  /// Each path is relative to the current node: "./" selects a child element and "./@" selects an
  /// attribute.
  /// </summary>
  public sealed class ServiceInfoElementsXPath
  {
    public const string DocumentRootNode = "./" + ServiceInfoElementsName.DocumentRootNode;

    public const string UserInfoNode = "./" + ServiceInfoElementsName.UserInfoNode;
    public const string UserIdAttr = "./@" + ServiceInfoElementsName.UserIdAttr;
    public const string Login = "./@" + ServiceInfoElementsName.Login;
    public const string UserDescriptionAttr = "./@" + ServiceInfoElementsName.UserDescriptionAttr;
    public const string SupportSmartDataCompressionAttr = "./@" + ServiceInfoElementsName.SupportSmartDataCompressionAttr;
  }
}
