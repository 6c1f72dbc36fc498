/*
 * Maps periodicity codes to display names and period lengths in months, and aligns a date to the
 * first day of the period containing it. GetPeriodStart relies on GetMonths, so any unrecognised
 * code, including null, is treated as one-off.
 */
using System;
using System.Collections.Generic;

namespace DRAMEVAN.Reporting.Client.DataSource
{
    /// <summary>
    /// Коды периодичности запроса.
    /// </summary>
    public enum Periodicity
    {
        REGU,
        MONT,
        QUAR,
        HFYR,
        YEAR
    }

    /// <summary>
    /// Периодичность запроса: коды, названия и границы периодов.
    /// </summary>
    public static class Periodicities
    {
        public const string Regular = "REGU";
        public const string Monthly = "MONT";
        public const string Quarterly = "QUAR";
        public const string HalfYearly = "HFYR";
        public const string Yearly = "YEAR";

        /// <summary>
        /// Lists the codes in the same order as the Periodicity enum members.
        /// </summary>
        public static readonly List<string> All = new List<string> { Regular, Monthly, Quarterly, HalfYearly, Yearly };

        public static string GetName(string periodicity)
        {
            switch (periodicity)
            {
                case Monthly: return "Ежемесячная";
                case Quarterly: return "Ежеквартальная";
                case HalfYearly: return "Полугодовая";
                case Yearly: return "Годовая";
                // Any code not matched above, including Regular, null or an unknown string, gets
                // the one-off name.
                default: return "Единовременная";
            }
        }

        /// <summary>
        /// Длина периода в месяцах; 0 у единовременного запроса.
        /// </summary>
        public static int GetMonths(string periodicity)
        {
            switch (periodicity)
            {
                case Monthly: return 1;
                case Quarterly: return 3;
                case HalfYearly: return 6;
                case Yearly: return 12;
                default: return 0;
            }
        }

        /// <summary>
        /// Первый день периода, в который попадает дата. Например, для квартала и 15.05.2020 это 01.04.2020.
        /// </summary>
        public static DateTime GetPeriodStart(string periodicity, DateTime date)
        {
            int months = GetMonths(periodicity);
            // A one-off period has zero months, which the next line would divide by, so only the
            // time of day is dropped.
            if (months == 0) return date.Date;
            // Integer division rounds the zero-based month down to a period boundary; for example,
            // half-yearly and September give (9 - 1) / 6 * 6 + 1 = 7, so the result is 1 July.
            return new DateTime(date.Year, (date.Month - 1) / months * months + 1, 1);
        }
    }
}
