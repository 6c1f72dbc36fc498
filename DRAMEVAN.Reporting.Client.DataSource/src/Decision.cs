/*
 * Maps a decision record to the database through DevExpress XPO. The record is keyed by a
 * caller-assigned string Guid and owns a collection of DecisionFile children. Stored values go
 * through GetPropertyValue/SetPropertyValue so XPO tracks changes to them. The display region
 * turns those stored values into read-only, non-persistent strings, with fixed padding and a
 * combined regulation-and-year label.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    public class Decision : XPCustomObject
    {
        #region Constructors

		public Decision(Session session) : base(session) { }
		
		public override void AfterConstruction()
		{
			base.AfterConstruction();
        }

        #endregion

        #region XPCustomObject Members

        /// <summary>
        /// AutoGenerate = false means XPO never assigns this key, so Guid must be set before the
        /// object is saved. Size 36 fits a GUID written in the hyphenated "D" format.
        /// </summary>
        [Key(AutoGenerate = false)]
        [DisplayName("Внутренний ИД")]
        [Size(36)]
        public string Guid
        {
            get { return GetPropertyValue<string>("Guid"); }
            set { SetPropertyValue<string>("Guid", value); }
        }
        [DisplayName("ИД сервера")]
        [Size(36)]
        public string ServerGuid
        {
            get { return GetPropertyValue<string>("ServerGuid"); }
            set { SetPropertyValue<string>("ServerGuid", value); }
        }

        /// <summary>
        /// NullValue(0L) makes XPO write 0 as a database NULL and read a NULL back as 0, so 0
        /// stands for "no timestamp".
        /// </summary>
        [NullValue(0L)]
        public long ServerTimeStamp
        {
            get { return GetPropertyValue<long>("ServerTimeStamp"); }
            set { SetPropertyValue<long>("ServerTimeStamp", value); }
        }
        [DisplayName("Название сервера")]
        [Size(512)]
        public string ServerName
        {
            get { return GetPropertyValue<string>("ServerName"); }
            set { SetPropertyValue<string>("ServerName", value); }
        }

        /// <summary>
        /// Aggregated makes the DecisionFile children part of this object, so XPO deletes them
        /// together with the decision. The association name must match the one declared on the
        /// DecisionFile side.
        /// </summary>
        [Association(@"Decision-DecisionFile", typeof(DecisionFile)), Aggregated]
        public XPCollection<DecisionFile> Files
        {
            get { return GetCollection<DecisionFile>("Files"); }
        }

        [DisplayName("Название решения"), Size(1000)]
        public string DesName
        {
            get { return GetPropertyValue<string>("DesName"); }
            set { SetPropertyValue<string>("DesName", value); }
        }
        [DisplayName("Название решения (Коротко)"), Size(256)]
        public string DesShortName
        {
            get { return GetPropertyValue<string>("DesShortName"); }
            set { SetPropertyValue<string>("DesShortName", value); }
        }
        [DisplayName("Описание решения"), Size(4000)]
        public string DesAbout
        {
            get { return GetPropertyValue<string>("DesAbout"); }
            set { SetPropertyValue<string>("DesAbout", value); }
        }
        [DisplayName("Дата решения")]
        public DateTime DesDate
        {
            get { return GetPropertyValue<DateTime>("DesDate"); }
            set { SetPropertyValue<DateTime>("DesDate", value); }
        }
        [DisplayName("Год решения")]
        [Size(4)]
        public int DesYear
        {
            get { return GetPropertyValue<int>("DesYear"); }
            set { SetPropertyValue<int>("DesYear", value); }
        }
        [DisplayName("Сфера регулирования")]
        [Size(512)]
        public string RegulationType
        {
            get { return GetPropertyValue<string>("RegulationType"); }
            set { SetPropertyValue<string>("RegulationType", value); }
        }

        #endregion

        #region display stuff

        [NonPersistent]
        public string DisplayName
        {
            // Joins the short name and the date with " от ". The date is formatted in the current
            // culture's short date pattern, so the text changes with the machine's locale.
            get { return String.Format("{0} от {1}", DesShortName, DesDate.ToShortDateString()); }
        }
        [NonPersistent]
        public string DisplayServerName
        {
            // The two leading spaces indent the server name when it is shown.
            get { return "  " + ServerName; }
        }

        [NonPersistent]
        public string DisplayState
        {
            // Always returns an empty string. Decisions carry no state of their own.
            get { return String.Empty; }
        }


        [NonPersistent]
        public string DisplayDescription
        {
            get { return "  " + DesName; }
        }


        [NonPersistent]
        public string DisplayRegulationType
        {
            // Leaves out the regulation area when it equals "Все". A type "A" with year Y gives
            // "A, Y ", and "Все" gives just "Y ". A null RegulationType is not equal to "Все", so
            // it yields ", Y ".
            get { return (RegulationType != "Все" ? RegulationType + ", " : String.Empty) + DisplayYear + " "; }
        }


        [NonPersistent]
        public string DisplayYear
        {
            // The "d" format prints the integer as plain digits with no group separators, so 12345
            // becomes "12345".
            get { return DesYear.ToString("d"); }
        }
        #endregion
    }
}
