/*
 * Holds a record's status and its creation and last-change stamps, and turns those stamps into
 * "user, date" captions. The fields are filled from a data row by LoadFromRow, or copied from
 * another RecordInfo by CopyFromEntity. GetCreateUserInfoText and GetAuditUserInfoText choose the
 * caption from the ItemAction. For Add and Copy they return NewItemUserInfoText. For other actions
 * they build the caption through _MakeUserInfoText.
 */
using System;
using System.Data;
using RENMENO.Tools4.Common.Core.Data;
using RENMENO.Tools4.Common.Core.Helpers;
using RENMENO.Tools4.Common.DataSource.Data;
using RENMENO.Tools4.Common.DataSource.Oracle;

namespace RENMENO.Tools4.Client.DataSource.Objects {
  public sealed class RecordInfo : IDataEntity {
    //----------------------------
    public readonly SimpleStringItem Status = new SimpleStringItem("ACTI", string.Empty);
    //----------------------------
    public DateTime AuditDate = DateTime.MinValue;
    public string AuditUser = string.Empty;
    public DateTime CreateDate = DateTime.MinValue;
    public string CreateUser = string.Empty;
    public string NewItemUserInfoText = "(Новая запись)";

    //-----------------------------------
    #region Implement IDataEntity interface
    public void LoadFromRow(DataRow dr, params object[] auxiliaryParams) {
      var sdr = new SafeDataRow(dr);

      // The status code is read from STATUS and its display name from STATUS_NAME; the creation
      // stamps below come from the CREAT_DATE and CREAT_USER columns.
      Status.Init(sdr.ToString("STATUS", ""), sdr.ToString("STATUS_NAME", ""));
      AuditDate = sdr.ToDateTime("AUDIT_DATE");
      AuditUser = sdr.ToString("AUDIT_USER");
      CreateDate = sdr.ToDateTime("CREAT_DATE");
      CreateUser = sdr.ToString("CREAT_USER");
    }

    public void CopyFromEntity(IDataEntity src) {
      var x = src as RecordInfo;
      // A null src also lands here, because the "as" cast yields null.
      if (x == null)
        throw new ArgumentException("src");

      // NewItemUserInfoText is not copied, so the target keeps its own caption.
      Status.Init(x.Status);
      AuditDate = x.AuditDate;
      AuditUser = x.AuditUser;
      CreateDate = x.CreateDate;
      CreateUser = x.CreateUser;
    }

    public bool IsDifferFromEntity(IDataEntity src) {
      var x = src as RecordInfo;
      if (x == null)
        throw new ArgumentException("src");

      // Only the status ID is compared, so records that differ only in their audit or creation
      // stamps count as equal.
      return Status.ID != x.Status.ID;
    }

    public void FillParameters(OraParameterCollection paramColl) {
      // ничего не делаем
    }
    #endregion

    //-----------------------------------
    #region Public methods
    public string GetCreateUserInfoText(ItemAction action) {
      switch (action) {
        // Add and Copy show the new-record caption whatever stamps were loaded.
        case ItemAction.Add:
        case ItemAction.Copy:
          return NewItemUserInfoText;
        default:
          // Edit and View fall through here, and a CreateDate that Utils.IsEmpty treats as empty
          // still gives the new-record caption.
          return Utils.IsEmpty(CreateDate) ? NewItemUserInfoText : _MakeUserInfoText(CreateUser, CreateDate);
      }
    }

    public string GetAuditUserInfoText(ItemAction action) {
      switch (action) {
        case ItemAction.Add:
        case ItemAction.Copy:
          return NewItemUserInfoText;
        default:
          return Utils.IsEmpty(AuditDate) ? NewItemUserInfoText : _MakeUserInfoText(AuditUser, AuditDate);
      }
    }

    //-----------------------------------
    private static string _MakeUserInfoText(string userName, DateTime date) {
      // An empty user name is replaced by the unknown-employee placeholder, and with no date only
      // that name is returned.
      string str = !Utils.IsEmpty(userName) ? userName : "(Неизвестный сотрудник)";
      if (Utils.IsEmpty(date))
        return str;

      // The "g" format gives the current culture's short date and short time, for example a name
      // followed by ", " and the date and time.
      return string.Format("{0}, {1:g}", str, date);
    }
    #endregion
  }
}
