/*
 * Names of the elements and attributes in the service-info XML the server returns on login, and
 * the same names as XPath expressions relative to a context node. Login uses the XPath forms to
 * read the userInfo node and its attributes.
 */
namespace PELMEDOR.Tools.Client.DataSource.MssClient
{
    public sealed class ServiceInfoElementsName
    {
        public const string DocumentRootNode = "SedDataWarehouse";
        public const string UserInfoNode = "userInfo";
        public const string UserUidAttr = "userUid";
        public const string UserTokenAttr = "token";
        public const string Login = "login";
        public const string UserDescriptionAttr = "userDescription";
        public const string SupportSmartDataCompressionAttr = "supportSmartDataCompression";
    }

    public sealed class ServiceInfoElementsXPath
    {
        public const string DocumentRootNode = "./" + ServiceInfoElementsName.DocumentRootNode;
        public const string UserInfoNode = "." + "/" + ServiceInfoElementsName.UserInfoNode;
        public const string UserUidAttr = "." + "/" + "@" + ServiceInfoElementsName.UserUidAttr;
        public const string UserTokenAttr = "." + "/" + "@" + ServiceInfoElementsName.UserTokenAttr;
        public const string Login = "." + "/" + "@" + ServiceInfoElementsName.Login;
        public const string UserDescriptionAttr = "." + "/" + "@" + ServiceInfoElementsName.UserDescriptionAttr;
        public const string SupportSmartDataCompressionAttr = "." + "/" + "@" + ServiceInfoElementsName.SupportSmartDataCompressionAttr;
    }
}
