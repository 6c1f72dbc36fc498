using System;

namespace PELMEDOR.Tools.Common.DataSource.MssClient
{
    /// <summary>
    /// Пользователь, вошедший на сервер MS SQL Server по логину и SID.
    /// </summary>
    public abstract class BaseSedUserData
    {
        public Guid Token { get; private set; }
        public Guid UID { get; private set; }
        public string Login { get; private set; }
        public string Description { get; private set; }
        public object AuxiliaryData { get; private set; }
        public string SID { get; set; }

        public virtual void Init(Guid token, Guid uid, string login, string description, object auxiliaryData)
        {
            Token = token;
            UID = uid;
            Login = login;
            Description = description;
            AuxiliaryData = auxiliaryData;
        }
    }

    /// <summary>
    /// Общие данные пользователя MS SQL Server.
    /// </summary>
    public class GeneralSedUserData : BaseSedUserData
    {
    }
}
