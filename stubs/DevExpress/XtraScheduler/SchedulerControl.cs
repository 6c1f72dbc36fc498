// Stand-in for DevExpress.XtraScheduler.SchedulerControl (DevExpress WinForms), written from the
// callers: a plain painted timeline. Header strips come from the timeline view's enabled scales,
// one row per visible resource, each appointment a bar in its resource's row; a click selects,
// a double click asks EditAppointmentFormShowing, the right button PopupMenuShowing.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraScheduler.Drawing;
using DevExpress.XtraScheduler.Localization;
using DevExpress.XtraScheduler.Services;

namespace DevExpress.XtraScheduler
{
    public enum SchedulerViewType { Day, Week, Month, WorkWeek, Timeline, FullWeek, Gantt }
    public enum SchedulerGroupType { None, Date, Resource }
    public enum UsedAppointmentType { None, Recurring, NonRecurring, All, Custom }
    public enum AllowDisplayAppointmentForm { Auto, Always, Never }
    public enum NavigationButtonVisibility { Auto, Always, Never }
    public enum SchedulerHitTest { None, Undefined, AppointmentContent, Cell, Resource, Timeline }

    public class AppointmentFormEventArgs : EventArgs
    {
        public AppointmentFormEventArgs(Appointment apt) { Appointment = apt; }
        public Appointment Appointment { get; }
        public bool Handled { get; set; }
        public bool ReadOnly { get; set; }
    }
    public delegate void AppointmentFormEventHandler(object sender, AppointmentFormEventArgs e);

    public class AppointmentImageInfo
    {
        public Image Image { get; set; }
    }

    public class AppointmentImagesEventArgs : EventArgs
    {
        public AppointmentImagesEventArgs(Appointment apt, List<AppointmentImageInfo> list) { Appointment = apt; ImageInfoList = list; }
        public Appointment Appointment { get; }
        public List<AppointmentImageInfo> ImageInfoList { get; }
    }
    public delegate void AppointmentImagesEventHandler(object sender, AppointmentImagesEventArgs e);

    public class PopupMenuShowingEventArgs : EventArgs
    {
        public PopupMenuShowingEventArgs(ContextMenuStrip menu) { Menu = menu; }
        public ContextMenuStrip Menu { get; set; }
    }
    public delegate void PopupMenuShowingEventHandler(object sender, PopupMenuShowingEventArgs e);

    public class SchedulerHitInfo
    {
        internal SchedulerHitInfo(SchedulerHitTest hitTest, AppointmentViewInfo viewInfo, Resource resource)
        { HitTest = hitTest; ViewInfo = viewInfo; Resource = resource; }
        public SchedulerHitTest HitTest { get; }
        public AppointmentViewInfo ViewInfo { get; }
        public Resource Resource { get; }
    }

    #region Scales and views
    /// <summary>One header strip of the timeline: a unit of time, its width and date format.</summary>
    public abstract class TimeScale
    {
        public bool Enabled { get; set; } = true;
        public bool Visible { get; set; } = true;
        public int Width { get; set; } = 50;
        public string DisplayFormat { get; set; }
        protected abstract string DefaultFormat { get; }
        public abstract DateTime Floor(DateTime date);
        public abstract DateTime GetNextDate(DateTime date);
        public string FormatCaption(DateTime start) => start.ToString(string.IsNullOrEmpty(DisplayFormat) ? DefaultFormat : DisplayFormat);
    }
    public class TimeScaleYear : TimeScale
    {
        protected override string DefaultFormat => "yyyy";
        public override DateTime Floor(DateTime d) => new DateTime(d.Year, 1, 1);
        public override DateTime GetNextDate(DateTime d) => d.AddYears(1);
    }
    public class TimeScaleQuarter : TimeScale
    {
        protected override string DefaultFormat => "MMM yyyy";
        public override DateTime Floor(DateTime d) => new DateTime(d.Year, (d.Month - 1) / 3 * 3 + 1, 1);
        public override DateTime GetNextDate(DateTime d) => d.AddMonths(3);
    }
    public class TimeScaleMonth : TimeScale
    {
        protected override string DefaultFormat => "MMMM yyyy";
        public override DateTime Floor(DateTime d) => new DateTime(d.Year, d.Month, 1);
        public override DateTime GetNextDate(DateTime d) => d.AddMonths(1);
    }
    public class TimeScaleWeek : TimeScale
    {
        protected override string DefaultFormat => "d";
        public override DateTime Floor(DateTime d)
        {
            var first = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            int diff = ((int)d.DayOfWeek - (int)first + 7) % 7;
            return d.Date.AddDays(-diff);
        }
        public override DateTime GetNextDate(DateTime d) => d.AddDays(7);
    }
    public class TimeScaleDay : TimeScale
    {
        protected override string DefaultFormat => "d";
        public override DateTime Floor(DateTime d) => d.Date;
        public override DateTime GetNextDate(DateTime d) => d.AddDays(1);
    }
    public class TimeScaleHour : TimeScale
    {
        protected override string DefaultFormat => "HH:mm";
        public override DateTime Floor(DateTime d) => d.Date.AddHours(d.Hour);
        public override DateTime GetNextDate(DateTime d) => d.AddHours(1);
    }
    public class TimeScaleFixedInterval : TimeScale
    {
        public TimeScaleFixedInterval() { }
        public TimeScaleFixedInterval(TimeSpan value) { Value = value; }
        public TimeSpan Value { get; set; } = TimeSpan.FromMinutes(15);
        protected override string DefaultFormat => "HH:mm";
        public override DateTime Floor(DateTime d) => new DateTime(d.Ticks - d.Ticks % Math.Max(1, Value.Ticks));
        public override DateTime GetNextDate(DateTime d) => d + Value;
    }

    public class TimeRuler
    {
        public bool Visible { get; set; } = true;
        public string Caption { get; set; }
    }

    public class TimeScaleCollection : List<TimeScale> { }
    public class TimeRulerCollection : List<TimeRuler> { }

    public class AppointmentDisplayOptions { public int AppointmentHeight { get; set; } = 22; }
    public class SelectionBarOptions { public bool Visible { get; set; } = true; }
    public class TimeOfDayInterval
    {
        public TimeSpan Start { get; set; }
        public TimeSpan End { get; set; } = TimeSpan.FromDays(1);
    }

    public class SchedulerViewBase
    {
        internal SchedulerViewBase(SchedulerControl control) { Control = control; }
        internal SchedulerControl Control { get; }
        public bool Enabled { get; set; } = true;
        public string DisplayName { get; set; }
        public SchedulerViewInfo ViewInfo => new SchedulerViewInfo(Control);
    }

    /// <summary>The layout of the shown view.</summary>
    public class SchedulerViewInfo
    {
        readonly SchedulerControl control;
        internal SchedulerViewInfo(SchedulerControl control) { this.control = control; }
        public SchedulerHitInfo CalcHitInfo(Point pt, bool layoutOnly) => control.CalcHitInfo(pt);
    }

    public class DayView : SchedulerViewBase
    {
        internal DayView(SchedulerControl c) : base(c) { }
        public bool AllDayAreaScrollBarVisible { get; set; }
        public bool ShowAllDayArea { get; set; } = true;
        public bool ShowWorkTimeOnly { get; set; }
        public TimeRulerCollection TimeRulers { get; } = new TimeRulerCollection();
        public TimeSpan TimeScale { get; set; } = TimeSpan.FromMinutes(30);
        public TimeOfDayInterval VisibleTime { get; } = new TimeOfDayInterval();
    }
    public class WorkWeekView : DayView { internal WorkWeekView(SchedulerControl c) : base(c) { } }
    public class WeekView : SchedulerViewBase { internal WeekView(SchedulerControl c) : base(c) { } }
    public class MonthView : SchedulerViewBase { internal MonthView(SchedulerControl c) : base(c) { } }
    public class TimelineView : SchedulerViewBase
    {
        internal TimelineView(SchedulerControl c) : base(c) { }
        public TimeScaleCollection Scales { get; } = new TimeScaleCollection();
        public AppointmentDisplayOptions AppointmentDisplayOptions { get; } = new AppointmentDisplayOptions();
        /// <summary>
        /// SelectionBar is stored only and no selection bar is painted, unlike the DevExpress
        /// timeline view, which draws one under its scales.
        /// </summary>
        public SelectionBarOptions SelectionBar { get; } = new SelectionBarOptions();
    }

    public class SchedulerViewRepository
    {
        internal SchedulerViewRepository(SchedulerControl c)
        {
            DayView = new DayView(c); WorkWeekView = new WorkWeekView(c); WeekView = new WeekView(c);
            MonthView = new MonthView(c); TimelineView = new TimelineView(c);
        }
        public DayView DayView { get; }
        public WorkWeekView WorkWeekView { get; }
        public WeekView WeekView { get; }
        public MonthView MonthView { get; }
        public TimelineView TimelineView { get; }
    }

    public class SchedulerOptionsCustomization
    {
        public UsedAppointmentType AllowAppointmentCopy { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowAppointmentCreate { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowAppointmentDelete { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowAppointmentDrag { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowAppointmentDragBetweenResources { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowAppointmentEdit { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowAppointmentResize { get; set; } = UsedAppointmentType.All;
        public UsedAppointmentType AllowInplaceEditor { get; set; } = UsedAppointmentType.All;
        public bool AllowAppointmentMultiSelect { get; set; } = true;
        public AllowDisplayAppointmentForm AllowDisplayAppointmentForm { get; set; }
    }

    public class NavigationButtonOptions
    {
        public string NextCaption { get; set; }
        public string PrevCaption { get; set; }
        public NavigationButtonVisibility Visibility { get; set; }
    }
    public class SchedulerOptionsView { public NavigationButtonOptions NavigationButtons { get; } = new NavigationButtonOptions(); }

    public class NavigatorButton { public bool Enabled { get; set; } = true; public bool Visible { get; set; } = true; }
    public class NavigatorButtons
    {
        public NavigatorButton First { get; } = new NavigatorButton();
        public NavigatorButton Last { get; } = new NavigatorButton();
        public NavigatorButton NextPage { get; } = new NavigatorButton();
        public NavigatorButton PrevPage { get; } = new NavigatorButton();
    }
    public class ResourceNavigator { public NavigatorButtons Buttons { get; } = new NavigatorButtons(); public bool Visible { get; set; } = true; }

    public class SchedulerAppearance { public AppearanceObject Appointment { get; } = new AppearanceObject(); }
    #endregion

    public class SchedulerControl : Control, ISupportInitialize, IServiceProvider
    {
        const int ResourceColumnWidth = 90, StripHeight = 20;
        SchedulerStorage storage;
        DateTime start = DateTime.Today;
        int updateCount;
        ToolTipController toolTipController;
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
        readonly List<Appointment> selected = new List<Appointment>();
        List<AppointmentViewInfo> layout = new List<AppointmentViewInfo>();

        public SchedulerControl()
        {
            Views = new SchedulerViewRepository(this);
            services[typeof(IAppointmentFormatStringService)] = new AppointmentFormatStringService();
            DoubleBuffered = true;
            BackColor = SystemColors.Window;
            SetStyle(ControlStyles.Selectable, true);
        }

        public SchedulerViewRepository Views { get; }
        public TimelineView TimelineView => Views.TimelineView;
        public DayView DayView => Views.DayView;
        /// <summary>
        /// ActiveView always gives the timeline view, and ActiveViewType is only stored; in
        /// DevExpress the active view follows ActiveViewType, so the day, week and month views here
        /// are never shown or painted.
        /// </summary>
        public SchedulerViewBase ActiveView => Views.TimelineView;
        public SchedulerViewType ActiveViewType { get; set; } = SchedulerViewType.Timeline;
        /// <summary>
        /// GroupType is stored only: rows are always one per visible resource, unlike DevExpress,
        /// where GroupType.None shows appointments without resource grouping.
        /// </summary>
        public SchedulerGroupType GroupType { get; set; }
        public SchedulerAppearance Appearance { get; } = new SchedulerAppearance();
        /// <summary>
        /// BorderStyle is stored only and OnPaint draws no control border, unlike the DevExpress
        /// scheduler, which paints the chosen border.
        /// </summary>
        public BorderStyles BorderStyle { get; set; }
        /// <summary>
        /// None of these customization flags is read in this stub, which handles no dragging,
        /// resizing, in-place editing or creating of appointments; DevExpress applies them to those
        /// user actions.
        /// </summary>
        public SchedulerOptionsCustomization OptionsCustomization { get; } = new SchedulerOptionsCustomization();
        /// <summary>
        /// NavigationButtons and ResourceNavigator are stored only and nothing of them is painted,
        /// unlike DevExpress, which shows navigation buttons and a resource navigator.
        /// </summary>
        public SchedulerOptionsView OptionsView { get; } = new SchedulerOptionsView();
        public ResourceNavigator ResourceNavigator { get; } = new ResourceNavigator();
        public object MenuManager { get; set; }
        public IList<Appointment> SelectedAppointments => selected.AsReadOnly();

        public event EventHandler SelectionChanged;
        public event AppointmentImagesEventHandler InitAppointmentImages;
        public event PopupMenuShowingEventHandler PopupMenuShowing;
        public event AppointmentFormEventHandler EditAppointmentFormShowing;

        public SchedulerStorage Storage
        {
            get => storage;
            set
            {
                if (storage != null) storage.Changed -= Storage_Changed;
                storage = value;
                if (storage != null) storage.Changed += Storage_Changed;
                LayoutChanged();
            }
        }
        void Storage_Changed(object sender, EventArgs e) => LayoutChanged();

        /// <summary>The first date shown.</summary>
        public DateTime Start { get => start; set { start = value; LayoutChanged(); } }

        public ToolTipController ToolTipController
        {
            get => toolTipController;
            set
            {
                if (toolTipController != null) { toolTipController.RemoveClientControl(this); toolTipController.GetActiveObjectInfo -= ToolTip_GetActiveObjectInfo; }
                toolTipController = value;
                if (value != null) { value.AddClientControl(this); value.GetActiveObjectInfo += ToolTip_GetActiveObjectInfo; }
            }
        }

        /// <summary>After the owner's handlers (added later in InitializeComponent): an appointment they marked gets its tip.</summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (toolTipController != null)
            {
                toolTipController.GetActiveObjectInfo -= ToolTip_GetActiveObjectInfo;
                toolTipController.GetActiveObjectInfo += ToolTip_GetActiveObjectInfo;
            }
        }

        void ToolTip_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            if (e.SelectedControl != this || e.Info != null) return;
            var vi = CalcHitInfo(e.ControlMousePosition).ViewInfo;
            if (vi != null && vi.ShouldShowToolTip) e.Info = new ToolTipControlInfo(vi, vi.DisplayText);
        }

        public object GetService(Type serviceType) => services.TryGetValue(serviceType, out var s) ? s : null;
        public void AddService(Type serviceType, object service) => services[serviceType] = service;
        public void RemoveService(Type serviceType) => services.Remove(serviceType);

        public void BeginInit() { updateCount++; }
        public void EndInit() { EndUpdate(); }
        public void BeginUpdate() { updateCount++; }
        public void EndUpdate() { if (updateCount > 0 && --updateCount == 0) LayoutChanged(); }
        public void RefreshData() => LayoutChanged();

        #region Layout
        List<TimeScale> ShownScales() => TimelineView.Scales.Where(s => s.Enabled && s.Visible).ToList();

        /// <summary>Boundaries of the finest scale's cells from Start across the control.</summary>
        List<DateTime> Cells(out int cellWidth)
        {
            var scales = ShownScales();
            var fine = scales.Count > 0 ? scales[scales.Count - 1] : new TimeScaleDay();
            cellWidth = Math.Max(4, fine.Width);
            var cells = new List<DateTime>();
            var d = fine.Floor(start);
            int count = Math.Max(1, (Width - ResourceColumnWidth) / cellWidth + 1);
            for (int i = 0; i <= count; i++) { cells.Add(d); d = fine.GetNextDate(d); }
            return cells;
        }

        int X(DateTime t, List<DateTime> cells, int w)
        {
            if (t <= cells[0]) return ResourceColumnWidth;
            for (int i = 0; i < cells.Count - 1; i++)
                if (t < cells[i + 1])
                    return ResourceColumnWidth + i * w + (int)(w * (t - cells[i]).Ticks / (double)(cells[i + 1] - cells[i]).Ticks);
            return ResourceColumnWidth + (cells.Count - 1) * w;
        }

        List<Resource> ShownResources()
        {
            var list = storage?.Resources.Items.Where(r => r.Visible).ToList() ?? new List<Resource>();
            return list.Count > 0 ? list : new List<Resource> { null };
        }

        int RowHeight => Math.Max(TimelineView.AppointmentDisplayOptions.AppointmentHeight + 6, 26);
        int HeaderHeight => Math.Max(1, ShownScales().Count) * StripHeight;

        void LayoutChanged()
        {
            if (updateCount > 0) return;
            var result = new List<AppointmentViewInfo>();
            if (storage != null && Width > ResourceColumnWidth)
            {
                var cells = Cells(out int w);
                DateTime first = cells[0], last = cells[cells.Count - 1];
                var resources = ShownResources();
                var fmt = (IAppointmentFormatStringService)GetService(typeof(IAppointmentFormatStringService)) ?? new AppointmentFormatStringService();
                for (int r = 0; r < resources.Count; r++)
                {
                    var res = resources[r];
                    var apts = storage.Appointments.Items.Where(a => res == null || Equals(a.ResourceId, res.Id)).Where(a => a.End > first && a.Start < last).OrderBy(a => a.Start).ToList();
                    int lanes = 0;
                    var laneEnds = new List<DateTime>();
                    foreach (var apt in apts)
                    {
                        int lane = laneEnds.FindIndex(end => end <= apt.Start);
                        if (lane < 0) { lane = laneEnds.Count; laneEnds.Add(apt.End); } else laneEnds[lane] = apt.End;
                        lanes = Math.Max(lanes, lane + 1);
                        var vi = new AppointmentViewInfo(apt) { HasLeftBorder = apt.Start >= first, HasRightBorder = apt.End <= last };
                        int x1 = X(apt.Start, cells, w), x2 = Math.Max(x1 + 4, X(apt.End, cells, w));
                        vi.Bounds = new Rectangle(x1, HeaderHeight + r * RowHeight + 3 + lane * 4, x2 - x1, RowHeight - 6 - lane * 4);
                        string text = apt.Subject;
                        if (!vi.HasLeftBorder) text = string.Format(SchedulerLocalizer.Active.GetLocalizedString(SchedulerStringId.Appointment_StartContinueText), string.Format(fmt.GetContinueItemStartFormat(vi), apt.Start)) + " " + text;
                        if (!vi.HasRightBorder) text += " " + string.Format(SchedulerLocalizer.Active.GetLocalizedString(SchedulerStringId.Appointment_EndContinueText), string.Format(fmt.GetContinueItemEndFormat(vi), apt.End));
                        vi.DisplayText = text;
                        InitAppointmentImages?.Invoke(this, new AppointmentImagesEventArgs(apt, vi.ImageInfoList));
                        result.Add(vi);
                    }
                }
            }
            layout = result;
            selected.RemoveAll(a => storage == null || !storage.Appointments.Items.Contains(a));
            Invalidate();
        }

        protected override void OnSizeChanged(EventArgs e) { base.OnSizeChanged(e); LayoutChanged(); }

        public SchedulerHitInfo CalcHitInfo(Point pt)
        {
            var vi = layout.LastOrDefault(v => v.Bounds.Contains(pt));
            if (vi != null) return new SchedulerHitInfo(SchedulerHitTest.AppointmentContent, vi, null);
            if (pt.Y < HeaderHeight) return new SchedulerHitInfo(SchedulerHitTest.Timeline, null, null);
            var resources = ShownResources();
            int row = (pt.Y - HeaderHeight) / RowHeight;
            var res = row >= 0 && row < resources.Count ? resources[row] : null;
            if (res == null) return new SchedulerHitInfo(SchedulerHitTest.None, null, null);
            return new SchedulerHitInfo(pt.X < ResourceColumnWidth ? SchedulerHitTest.Resource : SchedulerHitTest.Cell, null, res);
        }
        #endregion

        #region Drawing and input
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var g = e.Graphics;
            g.Clear(BackColor);
            var cells = Cells(out int w);
            var scales = ShownScales();
            if (scales.Count == 0) scales.Add(new TimeScaleDay());
            DateTime last = cells[cells.Count - 1];
            using (var sf = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
            {
                for (int s = 0; s < scales.Count; s++)
                {
                    var scale = scales[s];
                    for (var d = scale.Floor(cells[0]); d < last; d = scale.GetNextDate(d))
                    {
                        int x1 = X(d, cells, w), x2 = X(scale.GetNextDate(d), cells, w);
                        var r = new Rectangle(x1, s * StripHeight, x2 - x1, StripHeight);
                        g.FillRectangle(SystemBrushes.Control, r);
                        g.DrawRectangle(SystemPens.ControlDark, r);
                        g.DrawString(scale.FormatCaption(d), Font, SystemBrushes.ControlText, r, sf);
                    }
                }
                var resources = ShownResources();
                for (int i = 0; i < resources.Count; i++)
                {
                    var r = new Rectangle(0, HeaderHeight + i * RowHeight, ResourceColumnWidth - 1, RowHeight);
                    g.FillRectangle(SystemBrushes.Control, r);
                    g.DrawRectangle(SystemPens.ControlDark, r);
                    g.DrawString(resources[i]?.Caption ?? string.Empty, Font, SystemBrushes.ControlText, r, sf);
                    g.DrawLine(SystemPens.ControlLight, ResourceColumnWidth, r.Bottom, Width, r.Bottom);
                }
                for (int i = 0; i < cells.Count; i++)
                {
                    int x = ResourceColumnWidth + i * w;
                    g.DrawLine(SystemPens.ControlLight, x, HeaderHeight, x, HeaderHeight + resources.Count * RowHeight);
                }
            }

            var app = Appearance.Appointment;
            using (var sf = new StringFormat { LineAlignment = StringAlignment.Center, Trimming = StringTrimming.EllipsisCharacter, FormatFlags = StringFormatFlags.NoWrap })
            foreach (var vi in layout)
            {
                var r = vi.Bounds;
                bool sel = selected.Contains(vi.Appointment);
                using (var b = new SolidBrush(sel ? SystemColors.Highlight : app.Options.UseBackColor && !app.BackColor.IsEmpty ? app.BackColor : Color.FromArgb(222, 235, 247)))
                    g.FillRectangle(b, r);
                g.DrawRectangle(SystemPens.ControlDarkDark, r);
                int x = r.X + 2;
                foreach (var img in vi.ImageInfoList.Where(i => i.Image != null))
                {
                    g.DrawImage(img.Image, x, r.Y + (r.Height - Math.Min(16, r.Height)) / 2, Math.Min(16, r.Height), Math.Min(16, r.Height));
                    x += 18;
                }
                var textRect = new Rectangle(x, r.Y, Math.Max(0, r.Right - x), r.Height);
                g.DrawString(vi.DisplayText, app.Options.UseFont ? app.Font : Font, sel ? SystemBrushes.HighlightText : SystemBrushes.ControlText, textRect, sf);
            }
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Focus();
            var hi = CalcHitInfo(e.Location);
            var apt = hi.ViewInfo?.Appointment;
            // A click always leaves at most one appointment selected, even when
            // AllowAppointmentMultiSelect is true; in DevExpress a Ctrl+click adds to the
            // selection.
            bool changed = apt == null ? selected.Count > 0 : !(selected.Count == 1 && selected[0] == apt);
            selected.Clear();
            if (apt != null) selected.Add(apt);
            if (changed) { Invalidate(); SelectionChanged?.Invoke(this, EventArgs.Empty); }
            if (e.Button == MouseButtons.Right)
            {
                // Handlers get an empty menu, and nothing is shown unless they add items; in
                // DevExpress the menu already holds the scheduler's default commands.
                var args = new PopupMenuShowingEventArgs(new ContextMenuStrip());
                PopupMenuShowing?.Invoke(this, args);
                if (args.Menu != null && args.Menu.Items.Count > 0) args.Menu.Show(this, e.Location);
            }
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            var apt = CalcHitInfo(e.Location).ViewInfo?.Appointment;
            // Only the event is raised: no edit form opens and Handled and ReadOnly are ignored,
            // whereas DevExpress shows its appointment form unless a handler sets Handled. A
            // double click on an empty cell does nothing here, where DevExpress opens a form for a
            // new appointment.
            if (apt != null) EditAppointmentFormShowing?.Invoke(this, new AppointmentFormEventArgs(apt));
        }

        /// <summary>The wheel and the left/right keys move the shown period by one cell of the finest scale.</summary>
        protected override void OnMouseWheel(MouseEventArgs e) { base.OnMouseWheel(e); ScrollCells(e.Delta > 0 ? -1 : 1); }
        protected override bool IsInputKey(Keys keyData) => keyData == Keys.Left || keyData == Keys.Right || base.IsInputKey(keyData);
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            if (e.KeyCode == Keys.Left) ScrollCells(-1);
            else if (e.KeyCode == Keys.Right) ScrollCells(1);
        }

        void ScrollCells(int cellsBy)
        {
            var scales = ShownScales();
            var fine = scales.Count > 0 ? scales[scales.Count - 1] : new TimeScaleDay();
            var d = fine.Floor(start);
            var next = fine.GetNextDate(d);
            Start = cellsBy > 0 ? next : d - (next - d);
        }
        #endregion
    }

    /// <summary>A month calendar that moves its scheduler to the picked date.</summary>
    public class DateNavigator : Control, ISupportInitialize
    {
        /// <summary>
        /// A plain WinForms MonthCalendar, so dates that hold appointments are not shown in bold as
        /// the DevExpress DateNavigator shows them.
        /// </summary>
        readonly MonthCalendar calendar = new MonthCalendar { MaxSelectionCount = 1 };
        SchedulerControl scheduler;

        public DateNavigator()
        {
            calendar.Dock = DockStyle.Fill;
            calendar.DateSelected += (s, e) => { if (scheduler != null) scheduler.Start = e.Start; };
            Controls.Add(calendar);
        }

        public SchedulerControl SchedulerControl
        {
            get => scheduler;
            // The calendar takes the scheduler's Start only when the scheduler is assigned; later
            // changes to Start are not followed, unlike DevExpress, where the navigator stays in
            // step with the scheduler's shown dates.
            set { scheduler = value; if (value != null) calendar.SetDate(value.Start); }
        }
        /// <summary>
        /// CalendarAppearance, BorderStyle, HotDate, SelectionMode and CellPadding are stored only;
        /// the MonthCalendar ignores them, unlike the DevExpress DateNavigator, which applies them
        /// when drawing.
        /// </summary>
        public CalendarAppearanceSet CalendarAppearance { get; } = new CalendarAppearanceSet();
        public BorderStyles BorderStyle { get; set; }
        public DateTime? HotDate { get; set; }
        public DevExpress.XtraEditors.Repository.CalendarSelectionMode SelectionMode { get; set; }
        public Padding CellPadding { get; set; }
        public bool ShowTodayButton { get => calendar.ShowToday; set => calendar.ShowToday = value; }
        public DateTime DateTime { get => calendar.SelectionStart; set => calendar.SetDate(value); }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class CalendarAppearanceSet
    {
        public AppearanceObject Button { get; } = new AppearanceObject();
        public AppearanceObject Header { get; } = new AppearanceObject();
    }
}
