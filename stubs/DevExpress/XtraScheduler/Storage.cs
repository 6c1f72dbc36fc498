// Stand-in for the data side of DevExpress.XtraScheduler (DevExpress WinForms), written from the
// callers: a storage of appointments and resources, the localizer and the format-string service
// the scheduler's display asks for its texts.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraScheduler.Drawing;

namespace DevExpress.XtraScheduler
{
    public enum AppointmentType { Normal, Pattern, Occurrence, ChangedOccurrence, DeletedOccurrence }
    public enum TimeZoneId { Utc = 0 }

    public class Appointment
    {
        internal Appointment(AppointmentType type, DateTime start, DateTime end, string subject)
        { Type = type; Start = start; End = end; Subject = subject; }
        public AppointmentType Type { get; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Subject { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public object ResourceId { get; set; }
        public object LabelKey { get; set; }
        public object Id { get; set; }
    }

    public class Resource
    {
        internal Resource(object id, string caption) { Id = id; Caption = caption; }
        public object Id { get; }
        public string Caption { get; set; }
        public bool Visible { get; set; } = true;
        public Color Color { get; set; }
        public Image Image { get; set; }
    }

    public class AppointmentCollection : List<Appointment> { }

    public class ResourceCollection : List<Resource>
    {
        public Resource GetResourceById(object id) => Find(r => Equals(r.Id, id));
    }

    /// <summary>Changes to a storage's collections tell the scheduler to lay out again.</summary>
    public class AppointmentStorage
    {
        readonly SchedulerStorage owner;
        internal AppointmentStorage(SchedulerStorage owner) { this.owner = owner; }
        public AppointmentCollection Items { get; } = new AppointmentCollection();
        public int Count => Items.Count;
        public Appointment this[int index] => Items[index];
        public void Add(Appointment apt) { Items.Add(apt); owner.OnChanged(); }
        public void AddRange(Appointment[] apts) { Items.AddRange(apts); owner.OnChanged(); }
        public void Remove(Appointment apt) { Items.Remove(apt); owner.OnChanged(); }
        public void Clear() { Items.Clear(); owner.OnChanged(); }
        /// <summary>
        /// DataSource only stores the value in this stub. DevExpress binds the appointments to the
        /// given source, while here Items fill only through Add, AddRange and the like.
        /// </summary>
        public object DataSource { get; set; }
    }

    public class ResourceStorage
    {
        readonly SchedulerStorage owner;
        internal ResourceStorage(SchedulerStorage owner) { this.owner = owner; }
        public ResourceCollection Items { get; } = new ResourceCollection();
        public int Count => Items.Count;
        public Resource this[int index] => Items[index];
        public void Add(Resource resource) { Items.Add(resource); owner.OnChanged(); }
        public void Clear() { Items.Clear(); owner.OnChanged(); }
        /// <summary>
        /// DataSource only stores the value in this stub. DevExpress binds the resources to the
        /// given source, while here Items fill only through Add.
        /// </summary>
        public object DataSource { get; set; }
    }

    public class SchedulerStorage : Component, ISupportInitialize
    {
        public SchedulerStorage() { Appointments = new AppointmentStorage(this); Resources = new ResourceStorage(this); }
        public SchedulerStorage(IContainer container) : this() { container?.Add(this); }

        public AppointmentStorage Appointments { get; }
        public ResourceStorage Resources { get; }
        public string TimeZoneId { get; set; } = TimeZoneInfo.Local.Id;
        public event EventHandler Changed;
        internal void OnChanged() => Changed?.Invoke(this, EventArgs.Empty);

        public Appointment CreateAppointment(AppointmentType type) => new Appointment(type, DateTime.Today, DateTime.Today.AddHours(1), string.Empty);
        public Appointment CreateAppointment(AppointmentType type, DateTime start, DateTime end) => new Appointment(type, start, end, string.Empty);
        public Appointment CreateAppointment(AppointmentType type, DateTime start, DateTime end, string subject) => new Appointment(type, start, end, subject);
        public Resource CreateResource(object resourceId) => new Resource(resourceId, Convert.ToString(resourceId));
        public Resource CreateResource(object resourceId, string caption) => new Resource(resourceId, caption);

        /// <summary>
        /// BeginInit and EndInit do nothing in this stub, unlike DevExpress, which defers the
        /// storage's initialisation until EndInit.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }
        /// <summary>
        /// BeginUpdate does nothing in this stub. So each Add, Remove or Clear made before
        /// EndUpdate still raises Changed at once, and EndUpdate then raises it once more.
        /// DevExpress holds such changes until EndUpdate.
        /// </summary>
        public void BeginUpdate() { }
        public void EndUpdate() => OnChanged();
    }
}

namespace DevExpress.XtraScheduler.Drawing
{
    public interface IAppointmentViewInfo
    {
        Appointment Appointment { get; }
    }

    /// <summary>An appointment as the display shows it: its bar and texts.</summary>
    public class AppointmentViewInfo : IAppointmentViewInfo
    {
        internal AppointmentViewInfo(Appointment apt) { Appointment = apt; }
        public Appointment Appointment { get; }
        public Rectangle Bounds { get; internal set; }
        public bool ShouldShowToolTip { get; set; }
        public bool HasLeftBorder { get; internal set; } = true;
        public bool HasRightBorder { get; internal set; } = true;
        public string DisplayText { get; internal set; }
        public List<AppointmentImageInfo> ImageInfoList { get; } = new List<AppointmentImageInfo>();
    }
}

namespace DevExpress.XtraScheduler.Localization
{
    public enum SchedulerStringId { Appointment_StartContinueText, Appointment_EndContinueText }

    /// <summary>Texts of the scheduler; replace Active to change them.</summary>
    public class SchedulerLocalizer
    {
        static SchedulerLocalizer active;
        public static SchedulerLocalizer Active { get => active ?? (active = new SchedulerLocalizer()); set => active = value; }

        public virtual string GetLocalizedString(SchedulerStringId id)
        {
            switch (id)
            {
                case SchedulerStringId.Appointment_StartContinueText: return "From {0}";
                case SchedulerStringId.Appointment_EndContinueText: return "To {0}";
                default: return id.ToString();
            }
        }
    }
}

namespace DevExpress.XtraScheduler.Services
{
    /// <summary>The date formats of an appointment's "continues" texts.</summary>
    public interface IAppointmentFormatStringService
    {
        string GetContinueItemStartFormat(IAppointmentViewInfo aptViewInfo);
        string GetContinueItemEndFormat(IAppointmentViewInfo aptViewInfo);
    }

    internal class AppointmentFormatStringService : IAppointmentFormatStringService
    {
        public string GetContinueItemStartFormat(IAppointmentViewInfo aptViewInfo) => "{0:d}";
        public string GetContinueItemEndFormat(IAppointmentViewInfo aptViewInfo) => "{0:d}";
    }

    /// <summary>Passes every call to the wrapped service; override to change one.</summary>
    public class AppointmentFormatStringServiceWrapper : IAppointmentFormatStringService
    {
        readonly IAppointmentFormatStringService service;
        public AppointmentFormatStringServiceWrapper(IAppointmentFormatStringService service) { this.service = service; }
        public virtual string GetContinueItemStartFormat(IAppointmentViewInfo aptViewInfo) => service?.GetContinueItemStartFormat(aptViewInfo) ?? "{0:d}";
        public virtual string GetContinueItemEndFormat(IAppointmentViewInfo aptViewInfo) => service?.GetContinueItemEndFormat(aptViewInfo) ?? "{0:d}";
    }
}

namespace DevExpress.XtraScheduler.Native
{
    public class SchedulerTimeZone
    {
        public TimeZoneId Id { get; set; }
    }

    /// <summary>The time zone the scheduler shows times in (kept; times are shown as stored).</summary>
    public class SchedulerTimeZoneHelper
    {
        public static SchedulerTimeZoneHelper Instance { get; } = new SchedulerTimeZoneHelper();
        public SchedulerTimeZone CurrentTimeZone { get; } = new SchedulerTimeZone();
    }
}

namespace DevExpress.XtraScheduler.iCalendar
{
    /// <summary>iCalendar exchange of a scheduler's appointments (imported by callers, no member used).</summary>
    public static class ICalendar { }
}

namespace DevExpress.XtraScheduler.UI
{
    /// <summary>The scheduler's dialogs (imported by callers, no member used).</summary>
    internal static class SchedulerDialogs { }
}
