using System;
using DevExpress.Xpo;

namespace DRAMEVAN.Reporting.Client.DataSource
{
	/// <summary>
	/// One state entry of a file version. Several entries per version make up its history.
	/// </summary>
	public class FileStateHistory : XPCustomObject
	{
		public FileStateHistory(Session session) : base(session)
		{
		}

		public override void AfterConstruction()
		{
			base.AfterConstruction();
		}

		[Association("FileVersion-StateHistory")]
		public FileVersion FileVersion;


		/// <summary>
		/// Key(true) lets XPO generate the ID on save, so new entries leave it unset.
		/// </summary>
		[Key(true)]
		[DisplayName("Внутренний ИД")]
		public int ID
		{
			get { return GetPropertyValue<int>("ID"); }
			set { SetPropertyValue<int>("ID", value); }
		}

		/// <summary>
		/// Состояние файла, статусы которого описаны классом FileStates. В строковом представлении хранятся только статусы из 4-х символов, подробные статусы используются для отображения в клиенте.
		/// </summary>
		[DisplayName("Состояние")]
		public string State
		{
			get { return GetPropertyValue<string>("State"); }
			set { SetPropertyValue<string>("State", value); }
		}

		[DisplayName("Дата")]
		public DateTime StateDate
		{
			get { return GetPropertyValue<DateTime>("StateDate"); }
			set { SetPropertyValue<DateTime>("StateDate", value); }
		}

		[DisplayName("Комментарии")]
		[Size(SizeAttribute.Unlimited)]
		public string Comments
		{
			get { return GetPropertyValue<string>("Comments"); }
			set { SetPropertyValue<string>("Comments", value); }
		}
	}
}
