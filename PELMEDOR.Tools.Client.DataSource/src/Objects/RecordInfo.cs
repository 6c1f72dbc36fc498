/*
 * Maps a record's status and audit columns (creator, last editor and their dates) from a DataRow
 * into public fields, copies them between entities and formats them as display text. LoadFromRow
 * and CopyFromEntity both refill Status through its Init methods rather than replacing it, because
 * the field is readonly. The two text getters return NewItemUserInfoText for Add and Copy actions;
 * for other actions they return a "user, date" line built by _MakeUserInfoText. Change detection
 * looks only at the status ID.
 */
using System;
using System.Data;
using PELMEDOR.Tools.Common.DataSource.Data;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.Core.Data;
using PELMEDOR.Tools.Common.DataSource.Oracle;

namespace PELMEDOR.Tools.Client.DataSource.Objects
{
    public sealed class RecordInfo : IDataEntity
    {
        public void LoadFromRow(DataRow dr, params object[] auxiliaryParams)
        {
        	// Column names are fixed (STATUS, STATUS_NAME, AUDIT_DATE, AUDIT_USER, CREAT_DATE,
        	// CREAT_USER), and each text column is read with an empty string passed as its
        	// fallback.
        	var safeRow = new SafeDataRow(dr);
        	
        	// Status is readonly, so its content is reinitialised in place; the third Init
        	// argument is always an empty string here.
        	Status.Init(safeRow.ToString("STATUS", ""), safeRow.ToString("STATUS_NAME", ""), "");
            AuditDate		= safeRow.ToDateTime("AUDIT_DATE");
            AuditUser		= safeRow.ToString("AUDIT_USER", "");
            CreateDate		= safeRow.ToDateTime("CREAT_DATE");
            CreateUser		= safeRow.ToString("CREAT_USER", "");
        }

        public void CopyFromEntity(IDataEntity src)
        {
            RecordInfo item = src as RecordInfo;
            if (item == null)
            {
                // Thrown both for a null argument and for an entity of any other type, since the
                // as-cast yields null in both cases.
                throw new ArgumentException("src");
            }

            Status.Init(item.Status);
            AuditDate = item.AuditDate;
            AuditUser = item.AuditUser;
            CreateDate = item.CreateDate;
            CreateUser = item.CreateUser;
        }

        public bool IsDifferFromEntity(IDataEntity src)
        {
            RecordInfo item = src as RecordInfo;
            if (item == null)
            {
                throw new ArgumentException("src");
            }

            // Only the status ID is compared, so entities that differ only in audit users or dates
            // count as equal.
            return Status.ID != item.Status.ID;
        }

        public void FillParameters(OraParameterCollection paramColl)
        {
        }

        public string GetCreateUserInfoText(ItemAction action)
        {
            switch (action)
            {
                // Add and Copy fall through to the placeholder whatever dates are stored, so a
                // copied record does not show its source's creator.
                case ItemAction.Add:
                case ItemAction.Copy:
                    break;
                default:
                    if(!Utils.IsEmpty(CreateDate))
                    {
                        return _MakeUserInfoText(CreateUser, CreateDate);
                    }
                    break;
            }
            return NewItemUserInfoText;
        }

        public string GetAuditUserInfoText(ItemAction action)
        {
            switch (action)
            {
                case ItemAction.Add:
                case ItemAction.Copy:
                    break;
                default:
                    if(!Utils.IsEmpty(AuditDate))
                    {
                        return _MakeUserInfoText(AuditUser, AuditDate);
                    }
                    break;
            }
            return NewItemUserInfoText;
        }

        private static string _MakeUserInfoText(string userName, DateTime date)
        {
            // A null or empty user name is replaced by a fixed placeholder name, so the result
            // never starts with a bare comma.
            string user = (!Utils.IsEmpty(userName)) ? userName : "(Неизвестный сотрудник)";

            if (Utils.IsEmpty(date))
            {
                return user;
            }
            // The "g" specifier gives the current culture's short date plus short time, e.g. a
            // user "ivanov" yields "ivanov, " followed by that date and time.
            return string.Format("{0}, {1:g}", user, date);
        }

        /// <summary>
        /// Constructed with the code "ACTI" and two empty strings; LoadFromRow and CopyFromEntity
        /// overwrite this content.
        /// </summary>
        public readonly SimpleStringItem Status = new SimpleStringItem("ACTI", string.Empty, "");
        public DateTime AuditDate = DateTime.MinValue;
        public string AuditUser = string.Empty;
        public DateTime CreateDate = DateTime.MinValue;
        public string CreateUser = string.Empty;
        /// <summary>
        /// A public mutable field, so callers can change the placeholder that both text getters
        /// return.
        /// </summary>
        public string NewItemUserInfoText = "(Новая запись)";
    }
}
