/*
 * Changes how scheduler appointments that continue past the visible range are labelled. The
 * localizer replaces the start and end continuation texts with fixed phrases holding a {0}
 * placeholder and leaves every other string to the base localizer. The wrapper makes both
 * continuation formats show the date as day and month only.
 */
using DevExpress.XtraScheduler.Localization;
using DRAMEVAN.Reporting.Client.Desk.Misc;

namespace DRAMEVAN.Reporting.Client.Desk.Controls.Planner.Localization
{
    public class SchedulerLocalizerEx : SchedulerLocalizer
    {
        public override string GetLocalizedString(SchedulerStringId id)
        {
            switch (id)
            {
                // Only these two ids are overridden; every other id goes to the base class.
                case SchedulerStringId.Appointment_StartContinueText: return "с {0}";
                case SchedulerStringId.Appointment_EndContinueText: return "по {0}";

                default:
                    return base.GetLocalizedString(id);
            }
        }
    }

    internal class AppointmentFormatStringServiceWrapperEx : DevExpress.XtraScheduler.Services.AppointmentFormatStringServiceWrapper
    {
        public AppointmentFormatStringServiceWrapperEx(DevExpress.XtraScheduler.Services.IAppointmentFormatStringService service)
            : base(service)
        { }

        public override string GetContinueItemStartFormat(DevExpress.XtraScheduler.Drawing.IAppointmentViewInfo aptViewInfo)
        {
            // Both formats ignore aptViewInfo and print day.month with two digits each, e.g. 5
            // March gives "05.03".
            return "{0:dd.MM}";
        }

        public override string GetContinueItemEndFormat(DevExpress.XtraScheduler.Drawing.IAppointmentViewInfo aptViewInfo)
        {
            return "{0:dd.MM}";
        }
    }
}
