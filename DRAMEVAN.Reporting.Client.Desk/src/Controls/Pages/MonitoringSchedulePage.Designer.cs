namespace DRAMEVAN.Reporting.Client.Desk.Controls.Pages
{
    internal partial class MonitoringSchedulePage
    {
        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.GroupControl m_groupCalendar;
        private DevExpress.XtraScheduler.DateNavigator m_calendar;
        private DevExpress.XtraEditors.LabelControl m_lblDivider;
        private DevExpress.XtraEditors.GroupControl m_groupSchedule;
        private DevExpress.XtraScheduler.SchedulerControl m_scheduler;
        private DevExpress.XtraLayout.LayoutControl m_layout;
        private DevExpress.XtraEditors.TextEdit m_edtFindString;
        private DevExpress.XtraLayout.LayoutControlGroup m_layoutRoot;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.Utils.ToolTipController m_toolTip;
        private DevExpress.XtraScheduler.SchedulerStorage m_storage;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private DevExpress.XtraEditors.DropDownButton m_btnRequestsExport;
        private System.Windows.Forms.ContextMenuStrip m_mnuRequest;
        private DevExpress.XtraEditors.LabelControl labelControl1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DevExpress.XtraScheduler.TimeRuler timeRuler1 = new DevExpress.XtraScheduler.TimeRuler();
            DevExpress.XtraScheduler.TimeScaleYear timeScaleYear1 = new DevExpress.XtraScheduler.TimeScaleYear();
            DevExpress.XtraScheduler.TimeScaleQuarter timeScaleQuarter1 = new DevExpress.XtraScheduler.TimeScaleQuarter();
            DevExpress.XtraScheduler.TimeScaleMonth timeScaleMonth1 = new DevExpress.XtraScheduler.TimeScaleMonth();
            DevExpress.XtraScheduler.TimeScaleWeek timeScaleWeek1 = new DevExpress.XtraScheduler.TimeScaleWeek();
            DevExpress.XtraScheduler.TimeScaleDay timeScaleDay1 = new DevExpress.XtraScheduler.TimeScaleDay();
            DevExpress.XtraScheduler.TimeScaleHour timeScaleHour1 = new DevExpress.XtraScheduler.TimeScaleHour();
            DevExpress.XtraScheduler.TimeScaleFixedInterval timeScaleFixedInterval1 = new DevExpress.XtraScheduler.TimeScaleFixedInterval();
            DevExpress.XtraScheduler.TimeRuler timeRuler2 = new DevExpress.XtraScheduler.TimeRuler();
            this.m_groupCalendar = new DevExpress.XtraEditors.GroupControl();
            this.m_calendar = new DevExpress.XtraScheduler.DateNavigator();
            this.m_scheduler = new DevExpress.XtraScheduler.SchedulerControl();
            this.m_storage = new DevExpress.XtraScheduler.SchedulerStorage(this.components);
            this.m_toolTip = new DevExpress.Utils.ToolTipController(this.components);
            this.m_lblDivider = new DevExpress.XtraEditors.LabelControl();
            this.m_groupSchedule = new DevExpress.XtraEditors.GroupControl();
            this.m_layout = new DevExpress.XtraLayout.LayoutControl();
            this.m_edtFindString = new DevExpress.XtraEditors.TextEdit();
            this.m_layoutRoot = new DevExpress.XtraLayout.LayoutControlGroup();
            this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.m_btnRequestsExport = new DevExpress.XtraEditors.DropDownButton();
            this.m_mnuRequest = new System.Windows.Forms.ContextMenuStrip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).BeginInit();
            this.m_panelContent.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).BeginInit();
            this.m_panelButtons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_groupCalendar)).BeginInit();
            this.m_groupCalendar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_calendar)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_scheduler)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_storage)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_groupSchedule)).BeginInit();
            this.m_groupSchedule.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).BeginInit();
            this.m_layout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFindString.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_panelContent
            // 
            this.m_panelContent.Controls.Add(this.m_groupSchedule);
            this.m_panelContent.Controls.Add(this.groupControl1);
            this.m_panelContent.Controls.Add(this.m_lblDivider);
            this.m_panelContent.Padding = new System.Windows.Forms.Padding(4);
            // 
            // m_btnRight
            // 
            this.m_btnRight.Text = "Подробнее";
            // 
            // m_groupCalendar
            // 
            this.m_groupCalendar.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_groupCalendar.AppearanceCaption.Options.UseFont = true;
            this.m_groupCalendar.Controls.Add(this.m_calendar);
            this.m_groupCalendar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_groupCalendar.Location = new System.Drawing.Point(3, 0);
            this.m_groupCalendar.Margin = new System.Windows.Forms.Padding(4);
            this.m_groupCalendar.Name = "m_groupCalendar";
            this.m_groupCalendar.Size = new System.Drawing.Size(178, 375);
            this.m_groupCalendar.TabIndex = 4;
            this.m_groupCalendar.Text = " Календарь ";
            // 
            // m_calendar
            // 
            this.m_calendar.CalendarAppearance.Button.Font = new System.Drawing.Font("Tahoma", 11F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_calendar.CalendarAppearance.Button.Options.UseFont = true;
            this.m_calendar.CalendarAppearance.Header.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_calendar.CalendarAppearance.Header.Options.UseFont = true;
            this.m_calendar.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_calendar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_calendar.HotDate = null;
            this.m_calendar.Location = new System.Drawing.Point(2, 24);
            this.m_calendar.SelectionMode = DevExpress.XtraEditors.Repository.CalendarSelectionMode.Multiple;
            this.m_calendar.Name = "m_calendar";
            this.m_calendar.CellPadding = new System.Windows.Forms.Padding(2);
            this.m_calendar.SchedulerControl = this.m_scheduler;
            this.m_calendar.ShowTodayButton = false;
            this.m_calendar.Size = new System.Drawing.Size(174, 349);
            this.m_calendar.TabIndex = 0;
            // 
            // m_scheduler
            // 
            this.m_scheduler.ActiveViewType = DevExpress.XtraScheduler.SchedulerViewType.Timeline;
            this.m_scheduler.Appearance.Appointment.Options.UseTextOptions = true;
            this.m_scheduler.Appearance.Appointment.TextOptions.Trimming = DevExpress.Utils.Trimming.EllipsisCharacter;
            this.m_scheduler.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_scheduler.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_scheduler.GroupType = DevExpress.XtraScheduler.SchedulerGroupType.Date;
            this.m_scheduler.Location = new System.Drawing.Point(2, 57);
            this.m_scheduler.Name = "m_scheduler";
            this.m_scheduler.OptionsCustomization.AllowAppointmentCopy = DevExpress.XtraScheduler.UsedAppointmentType.None;
            this.m_scheduler.OptionsCustomization.AllowAppointmentCreate = DevExpress.XtraScheduler.UsedAppointmentType.None;
            this.m_scheduler.OptionsCustomization.AllowAppointmentDelete = DevExpress.XtraScheduler.UsedAppointmentType.None;
            this.m_scheduler.OptionsCustomization.AllowAppointmentDrag = DevExpress.XtraScheduler.UsedAppointmentType.None;
            this.m_scheduler.OptionsCustomization.AllowAppointmentDragBetweenResources = DevExpress.XtraScheduler.UsedAppointmentType.None;
            this.m_scheduler.OptionsCustomization.AllowAppointmentEdit = DevExpress.XtraScheduler.UsedAppointmentType.None;
            this.m_scheduler.OptionsCustomization.AllowAppointmentMultiSelect = false;
            this.m_scheduler.OptionsCustomization.AllowAppointmentResize = DevExpress.XtraScheduler.UsedAppointmentType.None;
            this.m_scheduler.OptionsCustomization.AllowDisplayAppointmentForm = DevExpress.XtraScheduler.AllowDisplayAppointmentForm.Never;
            this.m_scheduler.OptionsCustomization.AllowInplaceEditor = DevExpress.XtraScheduler.UsedAppointmentType.None;
            this.m_scheduler.OptionsView.NavigationButtons.NextCaption = "Следующий мониторинг";
            this.m_scheduler.OptionsView.NavigationButtons.PrevCaption = "Предыдущий мониторинг";
            this.m_scheduler.OptionsView.NavigationButtons.Visibility = DevExpress.XtraScheduler.NavigationButtonVisibility.Never;
            this.m_scheduler.ResourceNavigator.Buttons.First.Enabled = false;
            this.m_scheduler.ResourceNavigator.Buttons.First.Visible = false;
            this.m_scheduler.ResourceNavigator.Buttons.Last.Visible = false;
            this.m_scheduler.ResourceNavigator.Buttons.NextPage.Visible = false;
            this.m_scheduler.ResourceNavigator.Buttons.PrevPage.Visible = false;
            this.m_scheduler.Size = new System.Drawing.Size(704, 369);
            this.m_scheduler.Start = new System.DateTime(2009, 6, 1, 0, 0, 0, 0);
            this.m_scheduler.Storage = this.m_storage;
            this.m_scheduler.TabIndex = 2;
            this.m_scheduler.Text = "schedulerControl1";
            this.m_scheduler.ToolTipController = this.m_toolTip;
            this.m_scheduler.Views.DayView.AllDayAreaScrollBarVisible = true;
            this.m_scheduler.Views.DayView.Enabled = false;
            this.m_scheduler.Views.DayView.TimeRulers.Add(timeRuler1);
            this.m_scheduler.Views.DayView.TimeScale = System.TimeSpan.Parse("01:00:00");
            this.m_scheduler.Views.MonthView.Enabled = false;
            this.m_scheduler.Views.TimelineView.AppointmentDisplayOptions.AppointmentHeight = 22;
            timeScaleYear1.Enabled = false;
            timeScaleYear1.Visible = false;
            timeScaleQuarter1.Enabled = false;
            timeScaleQuarter1.Visible = false;
            timeScaleMonth1.DisplayFormat = "MMMM yyyy";
            timeScaleWeek1.DisplayFormat = "d.MM";
            timeScaleWeek1.Width = 80;
            timeScaleDay1.DisplayFormat = "ddd";
            timeScaleDay1.Width = 23;
            timeScaleHour1.Enabled = false;
            timeScaleHour1.Visible = false;
            this.m_scheduler.Views.TimelineView.Scales.Add(timeScaleYear1);
            this.m_scheduler.Views.TimelineView.Scales.Add(timeScaleQuarter1);
            this.m_scheduler.Views.TimelineView.Scales.Add(timeScaleMonth1);
            this.m_scheduler.Views.TimelineView.Scales.Add(timeScaleWeek1);
            this.m_scheduler.Views.TimelineView.Scales.Add(timeScaleDay1);
            this.m_scheduler.Views.TimelineView.Scales.Add(timeScaleHour1);
            this.m_scheduler.Views.TimelineView.Scales.Add(timeScaleFixedInterval1);
            this.m_scheduler.Views.TimelineView.SelectionBar.Visible = false;
            this.m_scheduler.Views.WeekView.Enabled = false;
            this.m_scheduler.Views.WorkWeekView.Enabled = false;
            this.m_scheduler.Views.WorkWeekView.ShowAllDayArea = false;
            this.m_scheduler.Views.WorkWeekView.ShowWorkTimeOnly = true;
            timeRuler2.Visible = false;
            this.m_scheduler.Views.WorkWeekView.TimeRulers.Add(timeRuler2);
            this.m_scheduler.Views.WorkWeekView.TimeScale = System.TimeSpan.Parse("01:00:00");
            this.m_scheduler.Views.WorkWeekView.VisibleTime.End = System.TimeSpan.Parse("18:00:00");
            this.m_scheduler.Views.WorkWeekView.VisibleTime.Start = System.TimeSpan.Parse("09:00:00");
            this.m_scheduler.SelectionChanged += new System.EventHandler(this.m_scheduler_SelectionChanged);
            this.m_scheduler.InitAppointmentImages += new DevExpress.XtraScheduler.AppointmentImagesEventHandler(this.m_scheduler_InitAppointmentImages);
            this.m_scheduler.PopupMenuShowing += new DevExpress.XtraScheduler.PopupMenuShowingEventHandler(this.m_scheduler_PreparePopupMenu);
            this.m_scheduler.EditAppointmentFormShowing += new DevExpress.XtraScheduler.AppointmentFormEventHandler(this.m_scheduler_EditAppointmentFormShowing);
            // 
            // m_toolTip
            // 
            this.m_toolTip.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.m_toolTip_GetActiveObjectInfo);
            this.m_toolTip.BeforeShow += new DevExpress.Utils.ToolTipControllerBeforeShowEventHandler(this.m_toolTip_BeforeShow);
            // 
            // m_lblDivider
            // 
            this.m_lblDivider.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.m_lblDivider.Dock = System.Windows.Forms.DockStyle.Right;
            this.m_lblDivider.Location = new System.Drawing.Point(896, 4);
            this.m_lblDivider.Name = "m_lblDivider";
            this.m_lblDivider.Size = new System.Drawing.Size(4, 428);
            this.m_lblDivider.TabIndex = 6;
            // 
            // m_groupSchedule
            // 
            this.m_groupSchedule.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_groupSchedule.AppearanceCaption.Options.UseFont = true;
            this.m_groupSchedule.Controls.Add(this.m_scheduler);
            this.m_groupSchedule.Controls.Add(this.m_layout);
            this.m_groupSchedule.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_groupSchedule.Location = new System.Drawing.Point(4, 4);
            this.m_groupSchedule.Name = "m_groupSchedule";
            this.m_groupSchedule.Size = new System.Drawing.Size(708, 428);
            this.m_groupSchedule.TabIndex = 5;
            this.m_groupSchedule.Text = " График ";
            // 
            // m_layout
            // 
            this.m_layout.AllowCustomization = false;
            this.m_layout.Controls.Add(this.m_edtFindString);
            this.m_layout.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_layout.Location = new System.Drawing.Point(2, 24);
            this.m_layout.Name = "m_layout";
            this.m_layout.OptionsFocus.AllowFocusControlOnActivatedTabPage = true;
            this.m_layout.OptionsFocus.AllowFocusTabbedGroups = false;
            this.m_layout.OptionsItemText.TextAlignMode = DevExpress.XtraLayout.TextAlignMode.AlignInLayoutControl;
            this.m_layout.OptionsView.HighlightFocusedItem = true;
            this.m_layout.Root = this.m_layoutRoot;
            this.m_layout.Size = new System.Drawing.Size(704, 33);
            this.m_layout.TabIndex = 1;
            this.m_layout.Text = "layoutControl1";
            this.m_layout.Visible = false;
            // 
            // m_edtFindString
            // 
            this.m_edtFindString.Location = new System.Drawing.Point(52, 4);
            this.m_edtFindString.Name = "m_edtFindString";
            this.m_edtFindString.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_edtFindString.Properties.Appearance.Options.UseFont = true;
            this.m_edtFindString.Size = new System.Drawing.Size(647, 22);
            this.m_edtFindString.StyleController = this.m_layout;
            this.m_edtFindString.TabIndex = 4;
            // 
            // m_layoutRoot
            // 
            this.m_layoutRoot.AllowDrawBackground = false;
            this.m_layoutRoot.AllowHide = false;
            this.m_layoutRoot.AppearanceGroup.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_layoutRoot.AppearanceGroup.Options.UseFont = true;
            this.m_layoutRoot.AppearanceItemCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.m_layoutRoot.AppearanceItemCaption.Options.UseFont = true;
            this.m_layoutRoot.AppearanceItemCaption.Options.UseTextOptions = true;
            this.m_layoutRoot.AppearanceItemCaption.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Far;
            this.m_layoutRoot.CustomizationFormText = "m_layoutRoot";
            this.m_layoutRoot.GroupBordersVisible = false;
            this.m_layoutRoot.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] {
            this.layoutControlItem1});
            this.m_layoutRoot.Location = new System.Drawing.Point(0, 0);
            this.m_layoutRoot.Name = "Root";
            this.m_layoutRoot.OptionsItemText.TextToControlDistance = 8;
            this.m_layoutRoot.Size = new System.Drawing.Size(704, 33);
            this.m_layoutRoot.Text = "Root";
            this.m_layoutRoot.TextVisible = false;
            // 
            // layoutControlItem1
            // 
            this.layoutControlItem1.Control = this.m_edtFindString;
            this.layoutControlItem1.CustomizationFormText = "Строка поиска:";
            this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
            this.layoutControlItem1.Name = "layoutControlItem1";
            this.layoutControlItem1.Padding = new DevExpress.XtraLayout.Utils.Padding(4, 5, 4, 4);
            this.layoutControlItem1.Size = new System.Drawing.Size(704, 33);
            this.layoutControlItem1.Text = "Найти:";
            this.layoutControlItem1.TextSize = new System.Drawing.Size(40, 16);
            this.layoutControlItem1.TextToControlDistance = 8;
            // 
            // groupControl1
            // 
            this.groupControl1.AppearanceCaption.Font = new System.Drawing.Font("Tahoma", 13F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel, ((byte)(204)));
            this.groupControl1.AppearanceCaption.Options.UseFont = true;
            this.groupControl1.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.groupControl1.Controls.Add(this.m_groupCalendar);
            this.groupControl1.Controls.Add(this.labelControl1);
            this.groupControl1.Controls.Add(this.m_btnRequestsExport);
            this.groupControl1.Dock = System.Windows.Forms.DockStyle.Right;
            this.groupControl1.Location = new System.Drawing.Point(712, 4);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Padding = new System.Windows.Forms.Padding(3, 0, 3, 3);
            this.groupControl1.ShowCaption = false;
            this.groupControl1.Size = new System.Drawing.Size(184, 428);
            this.groupControl1.TabIndex = 5;
            this.groupControl1.Text = " Календарь ";
            // 
            // labelControl1
            // 
            this.labelControl1.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.None;
            this.labelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.labelControl1.Location = new System.Drawing.Point(3, 375);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(178, 10);
            this.labelControl1.TabIndex = 8;
            // 
            // m_btnRequestsExport
            // 
            this.m_btnRequestsExport.Appearance.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.m_btnRequestsExport.Appearance.Options.UseFont = true;
            this.m_btnRequestsExport.Appearance.Options.UseTextOptions = true;
            this.m_btnRequestsExport.Appearance.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            this.m_btnRequestsExport.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_btnRequestsExport.DropDownArrowStyle = DevExpress.XtraEditors.DropDownArrowStyle.Hide;
            this.m_btnRequestsExport.Image = global::DRAMEVAN.Reporting.Client.Desk.Properties.Resources.file_xls_32;
            this.m_btnRequestsExport.Location = new System.Drawing.Point(3, 385);
            this.m_btnRequestsExport.Margin = new System.Windows.Forms.Padding(5);
            this.m_btnRequestsExport.Name = "m_btnRequestsExport";
            this.m_btnRequestsExport.Size = new System.Drawing.Size(178, 40);
            this.m_btnRequestsExport.TabIndex = 7;
            this.m_btnRequestsExport.Text = "Экспорт активных запросов";
            this.m_btnRequestsExport.Click += new System.EventHandler(this.m_btnRequestsExport_Click);
            // 
            // m_mnuRequest
            // 
            this.m_mnuRequest.Name = "m_mnuRequest";
            this.m_mnuRequest.RenderMode = System.Windows.Forms.ToolStripRenderMode.Professional;
            this.m_mnuRequest.Size = new System.Drawing.Size(61, 4);
            // 
            // MonitoringSchedulePage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.Name = "MonitoringSchedulePage";
            this.Controls.SetChildIndex(this.m_panelButtons, 0);
            this.Controls.SetChildIndex(this.m_panelContent, 0);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelContent)).EndInit();
            this.m_panelContent.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_panelButtons)).EndInit();
            this.m_panelButtons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_groupCalendar)).EndInit();
            this.m_groupCalendar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_calendar)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_scheduler)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_storage)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_groupSchedule)).EndInit();
            this.m_groupSchedule.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_layout)).EndInit();
            this.m_layout.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_edtFindString.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_layoutRoot)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.layoutControlItem1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
