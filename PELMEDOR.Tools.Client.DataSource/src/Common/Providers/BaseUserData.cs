/*
 * Holds the identity of a signed-in user; the identity fields change only through Init, while
 * PasswordHash is set on its own.
 */
namespace PELMEDOR.Tools.Common.DataSource.Providers
{
    /// <summary>
    /// Пользователь, вошедший в систему.
    /// </summary>
    public abstract class BaseUserData
    {
        public long ID { get; private set; }
        public string Login { get; private set; }
        public string Description { get; private set; }
        public object AuxiliaryData { get; private set; }
        public byte[] PasswordHash { get; set; }

        /// <summary>
        /// Virtual, so derived user types can extend it; the base version sets all four identity
        /// fields together.
        /// </summary>
        public virtual void Init(long id, string login, string description, object auxiliaryData)
        {
            ID = id;
            Login = login;
            Description = description;
            AuxiliaryData = auxiliaryData;
        }
    }
}
