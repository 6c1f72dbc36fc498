/*
 * Holds one contact record and fills it from the first row of a DataTable, reading each column
 * through SafeDataRow with an empty string or 0 as the fallback.
 */
using System;
using System.Data;
using PELMEDOR.Tools.Common.Core.Helpers;
using System.ServiceModel;

namespace PELMEDOR.Tools.Client.Core.DataSource.Objects
{
	public class ModuleContactInfo
	{
		public string Name = String.Empty;
		public string Email = String.Empty;
		public string Skype = String.Empty;
		public string Phone = String.Empty;
		public string Fax = String.Empty;
		public string Comments = String.Empty;
		public int Icq = 0;
		public void LoadFrom(DataTable dt)
		{
			// An empty table leaves every field at its initial value, and rows after the first are
			// ignored.
			if (dt.Rows.Count > 0)
			{
				var dr = new SafeDataRow(dt.Rows[0]);
				Name = dr.ToString("NAME", "");
				Email = dr.ToString("EMAIL", "");
				Skype = dr.ToString("SKYPE", "");
				Phone = dr.ToString("PHONE", "");
				Fax = dr.ToString("FAX", "");
				Comments = dr.ToString("COMMENTS", "");
				Icq = dr.ToInt32("ICQ", 0);
			}
		}
	}
}
