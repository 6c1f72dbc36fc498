using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraCharts;
using DevExpress.XtraEditors;
using PELMEDOR.Tools.Client.CoreForms.Helpers;
using PELMEDOR.Tools.Client.CoreForms.Properties;
using PELMEDOR.Tools.Common.Core.Helpers;

namespace PELMEDOR.Tools.Client.CoreForms.Controls
{
    /// <summary>
    /// Базовый класс для диаграмм
    /// </summary>
    public class BaseChartControl : XtraUserControl
    {
        /// <summary>Представление данных, используемое как источник данных диаграммы.</summary>
        protected DataView _dv;

        /// <summary>
        /// Owns the tooltip controller so Dispose releases it together with the control.
        /// </summary>
        private IContainer components;

        /// <summary>Контроллер всплывающих подсказок.</summary>
        protected ToolTipController m_toolTip;

        /// <summary>
        /// Конструктор базового класса диаграмм
        /// </summary>
        public BaseChartControl()
        {
            InitializeComponent();
        }

        #region PropertyHandlings

        ///<summary>Нужно ли вызывать процедуру обновления данных при первом отображении.
        /// Переопределять в дочерних классах. На дефолтном значении в дочерних классах должно быть true
        ///</summary>        
        protected virtual bool InitialRefresh
        {
            // Derived charts that load data later override this to false so Init does not fetch
            // data at once.
            get
            {
                return true;
            }
        }

        /// <summary>Номер отчета.</summary>
        public virtual string ReportNumber
        {
            get
            {
                // Abstract-style members throw until a derived chart overrides them; calling them
                // on the base class fails at run time.
                throw new NotImplementedException(CommonResources.ErrorMethodNotImplemented);
            }
        }

        /// <summary>Имя отчета.</summary>
        public virtual string ReportName
        {
            get
            {
                throw new NotImplementedException(CommonResources.ErrorMethodNotImplemented);
            }
        }        

        /// <summary>Заголовок чарта. Переопределяется в производных классах, по умолчанию равен <see cref="ReportName"/>.</summary>
        protected virtual string TitleText
        {
            get
            {
                return ReportName;
            }
        }

        /// <summary>
        /// Поле главных меток для всех серий
        /// </summary>
        protected virtual string ArgumentDataMember
        {
            get
            {
                throw new NotImplementedException(CommonResources.ErrorMethodNotImplemented);
            }
        }

        /// <summary>
        /// Для отображения в тултипе <see cref="chart_ObjectHotTracked(object, HotTrackEventArgs)"/>.
        /// </summary>
        protected virtual string ArgumentNameDataMember
        {
            get
            {
                throw new NotImplementedException(CommonResources.ErrorMethodNotImplemented);
            }
        }

        /// <summary>
        /// Поле строки фильтра индекса DataView для этого источника данных 
        /// </summary>
        protected virtual string ThisDataSourceRowFilter
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Поле строки сортировки индекса DataView для этого источника данных
        /// </summary>
        protected virtual string ThisDataSourceSort
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// Ключевое поле (в общем случае, многопольное, через запятую) для этого источника данных. Используется в дочерних классах.
        /// </summary>
        internal string ThisDataKey
        {
            get
            {
                // The sort expression doubles as the key, so a derived chart's key fields are
                // exactly its sort fields, for example "Code, Date".
                return ThisDataSourceSort;
            }
        }

        /// <summary>
        /// Свойство устанавливает сортировку точек серии на диаграмме
        /// </summary>
        protected virtual SortingMode SeriesPointsSorting
        {
            get { return SortingMode.None; }
        }

        /// <summary>
        /// Устанавливает можно ли устанавливать порядок сортировки точек, определенных по ключу для отрисовки диаграммы
        /// </summary>
        protected virtual SeriesPointKey SeriesPointsSortingKey
        {
            get { return SeriesPointKey.Argument; }
        }

        /// <summary>
        /// Базовый формат для аргументов тултипов. По умолчанию "n2", можно переопределить в дочерних вью
        /// </summary>
        protected virtual string ToolTipValueFormat
        {
            get
            {
                return "n2";
            }
        }

        /// <summary>
        /// Подписывать ли аргументы оси X. По умолчанию true, можно переопределить в дочерних вью
        /// </summary>
        protected virtual bool ShowAxisXLabels
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Отображать ли всплывающие значения по передвижению курсора. По умолчанию true, можно переопределить в дочерних вью
        /// </summary>
        protected virtual bool ShowValueHints
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Установить максимальное значение ValueName в тултипе <see cref="chart_ObjectHotTracked(object, HotTrackEventArgs)"/>.
        /// </summary>
        protected virtual bool ComputeValueName
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Контрол диаграммы, необходимо переопределить в производных классах - возвращать контрол диаграммы.
        /// </summary>
        protected virtual ChartControl chart
        {
            get
            {
                throw new NotImplementedException(CommonResources.ErrorMethodNotImplemented);
            }
        }
        #endregion
        #region Initialization

        /// <summary>
        /// Инициализация - базовый метод. Дествия:
        /// <list type="bullet">
        /// <item>Инициализация чарта</item>
        /// <item>Инициализация серии</item>
        /// <item>Присвоение диаграмме источника данных и первое обновление диаграммы</item>
        /// </list>
        /// </summary>
        public virtual void Init()
        {
            // Order matters: the chart and series must exist before the diagram is set up, and the
            // data source is assigned last.
            InitChart();
            InitSeries();
            InitDiagram();
            if(InitialRefresh)
                DoRefresh();
        }

        /// <summary>
        /// Стандартная инициализация чарта:
        /// <list type="bullet">
        /// <item>Установка заголовка</item>
        /// <item>Подписка на показ всплывающей подсказки</item>
        /// </list>
        /// </summary>
        protected virtual void InitChart()
        {
            // Assumes the chart already has at least one title; an empty Titles collection throws
            // here.
            chart.Titles[0].Text = TitleText;
            chart.ObjectHotTracked += chart_ObjectHotTracked;
        }

        /// <summary>
        /// Чтобы не создавать в каждой диаграмме отдельный метод инициализации AxisXctor, теперь есть базовый 
        /// </summary>
        protected virtual void InitDiagram() { }

        /// <summary>
        /// Инициализация серий диаграммы (массива Series).
        /// </summary>
        protected virtual void InitSeries()
        {
            throw new NotImplementedException(CommonResources.ErrorMethodNotImplemented);
        }
        
        /// <summary>Устанавливает LabelPointOptions и LegendPointOptions.</summary>        
        [Obsolete(@"PointOptions is obsolete now. Use SeriesLabelTextPattern or/and LegendTextPattern")]
        protected virtual void AdjustSeriesPointOptions(PointOptions pointOptions, PointOptions legendPointOptions)
        {
            
        }

        /// <summary>
        /// Устанавливает текст подписи точки серии
        /// (альтернатива использованию устаревшего <see cref="AdjustSeriesPointOptions(PointOptions, PointOptions)"/>).
        /// </summary>
        protected virtual string SeriesLabelTextPattern
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Устанавливает текст узора для текста легенды
        /// (альтернатива использованию устаревшего <see cref="AdjustSeriesPointOptions(PointOptions, PointOptions)"/>).
        /// </summary>
        protected virtual string LegendTextPattern
        {
            get
            {
                return string.Empty;
            }
        }
        
        /// <summary>Настраивает SeriesLabel.</summary>
        protected virtual void AdjustSeriesLabel(SeriesLabelBase seriesLabel)
        { }

        /// <summary>
        /// Создание серии для добавления на диаграмму
        /// </summary>
        /// <param name="view">Вид данных - SeriesViewBase</param>
        /// <param name="valueDataMember">Поле значения данных - valueDataMember </param>
        /// <param name="legendText">Текст легенды</param>
        /// <returns></returns>
        protected virtual Series AddSeries(SeriesViewBase view, string valueDataMember, string legendText)
        {
            var newSeries = new Series();
            // BeginInit defers recalculation while properties are set; EndInit in finally always
            // balances it even if setup throws.
            try
            {
                newSeries.BeginInit();
                newSeries.Name = valueDataMember;
                newSeries.View = view;
                newSeries.LegendText = legendText;
                newSeries.ArgumentDataMember = ArgumentDataMember;
                // Each series reads a single value column, and the column name also becomes the
                // series name, so two series on one column share a name.
                newSeries.ValueDataMembers.AddRange(new[] { valueDataMember });
                newSeries.LabelsVisibility = DefaultBoolean.False;
                newSeries.SeriesPointsSorting = SeriesPointsSorting;
                newSeries.SeriesPointsSortingKey = SeriesPointsSortingKey;
                AdjustSeriesLabel(newSeries.Label);
                //Obsolete
                AdjustSeriesPointOptions(newSeries.Label.PointOptions, newSeries.LegendPointOptions);
                newSeries.Label.TextPattern = SeriesLabelTextPattern;
                newSeries.LegendTextPattern = LegendTextPattern;
                chart.Series.Add(newSeries);
            }
            finally
            {
                newSeries.EndInit();
            }
            return newSeries;
        }
        #endregion

        #region Data Handling

        /// <summary>
        /// Асинхронный метод заполнения данных
        /// </summary>
        /// <param name="taskData">Состояние асинхронной задачи (<see cref="TaskData"/>)</param>
        private void _GetThisDataTableAsync(TaskData taskData)
        {
            // Any failure is handed back through ResultException and Done is still called, so the
            // controller always leaves the running state.
            try
            {
                taskData.SetStatus("Загрузка данных...");
                taskData.Result = GetThisDataTable();
                taskData.Done();
            }
            catch (Exception ex)
            {
                taskData.ResultException = ex;
                taskData.Done();
            }
        }

        /// <summary>
        /// Получение данных с сервера, переопределяется в производных классах
        /// </summary>
        /// <returns>Таблица данных</returns>
        public virtual DataTable GetThisDataTable()
        {
            throw new NotImplementedException(CommonResources.ErrorMethodNotImplemented);
        }

        #endregion
        #region DataSourceRefresh

        /// <summary>
        /// Обновление данных диаграммы. 
        /// <list type="number">
        /// <item> Заполнение данными таблице (функцией <see cref="GetThisDataTable"/>)</item>
        /// <item> Установка фильтра, сортировки, и индекса строки на представлении для источника данных чарта</item>
        /// </list>
        /// </summary>
        public virtual void DoRefresh()
        {
            // Data loads synchronously on the calling thread; the async loader above is the
            // background variant.
            var dt = GetThisDataTable();
            if (_dv == null)
            {
                _dv = new DataView();
            }
            // Detaching first makes the view drop its old columns before the new table arrives; a
            // direct swap may throw if filter or sort names no longer match.
            _dv.Table = null; // Если просто присвоить новую колонку, то Dv возможно вернет эксепшн из за каких то несоответсвий 
            _dv.Table = dt;
            //так как сортировка и обработка по строкам производятся в DataView
            _dv.RowFilter = ThisDataSourceRowFilter;
            _dv.Sort = ThisDataSourceSort;

            BeforeChartDataSourceRefresh();

            // The chart is bound only after the pre-refresh hook, so derived classes can adjust
            // the view or series before binding.
            chart.DataSource = _dv;
            AfterChartDataSourceRefresh();

            // The title is refreshed because TitleText may depend on the newly loaded data.
            chart.Titles[0].Text = TitleText;
        }

        /// <summary>
        /// Перед вызовом обновления ресурса диаграммы <see cref="DoRefresh"/>.
        /// </summary>
        protected virtual void BeforeChartDataSourceRefresh()
        {
            
        }

        /// <summary>
        /// После вызова обновления ресурса диаграммы <see cref="DoRefresh"/>.
        /// </summary>
        protected virtual void AfterChartDataSourceRefresh()
        {
        }
        #endregion

        #region Event Handling

        /// <summary>
        /// Обработка показа всплывающей подсказки
        /// </summary>
        protected void chart_ObjectHotTracked(object sender, HotTrackEventArgs e)
        {
            if (!ShowValueHints)
                return;

            // Moving off a point hides the hint and cancels hot-tracking so no selection highlight
            // remains.
            if (e.HitInfo.SeriesPoint == null || e.HitInfo.HitTest != ChartHitTest.Series)
            {
                if (m_toolTip.Active)
                {
                    m_toolTip.HideHint();
                    m_toolTip.Active = false;
                }
                e.Cancel = true;
                return;
            }

            try
            {

                object valueName;
                if (ComputeValueName)
                {
                    // Looks up the name for the hovered argument with a max() over matching rows.
                    // With filter "Year=2020", ArgumentDataMember "Id" and argument 5, the filter
                    // becomes "Year=2020 and Id=5". The argument is put in unquoted, so this suits
                    // numeric arguments.
                    valueName = _dv.Table.Compute(String.Format("max({0})", ArgumentNameDataMember),
                        String.Format("{0}{1}={2}",
                            Utils.IsEmpty(ThisDataSourceRowFilter) ? "" : ThisDataSourceRowFilter + " and ",
                            ArgumentDataMember, e.HitInfo.SeriesPoint.Argument));
                    // Doubled braces survive the first Format; with format "n2" the pattern
                    // becomes "{0} ({1})\r\n{2}: {3:n2}".
                    var hintFormat = String.Format("{{0}} ({{1}})\r\n{{2}}: {{3:{0}}}", ToolTipValueFormat);
                    if (!m_toolTip.Active)
                    {
                        m_toolTip.Active = true;
                    }
                    m_toolTip.ShowHint(String.Format(hintFormat,
                        SafeConvert.ToString(valueName),
                        e.HitInfo.SeriesPoint.Argument,
                        ((Series)e.HitInfo.Series).LegendText,
                        e.HitInfo.SeriesPoint.Values[0]), Control.MousePosition);
                }
                else
                {
                    valueName = e.HitInfo.SeriesPoint.Argument;
                    var hintFormat = String.Format("{{0}}\r\n{{1}}: {{2:{0}}}", ToolTipValueFormat);
                    // The tooltip is re-activated here because it is deactivated whenever the
                    // cursor leaves a point.
                    if (!m_toolTip.Active)
                    {
                        m_toolTip.Active = true;
                    }
                    m_toolTip.ShowHint(String.Format(hintFormat,
                        SafeConvert.ToString(valueName),
                        ((Series)e.HitInfo.Series).LegendText,
                        e.HitInfo.SeriesPoint.Values[0]), Control.MousePosition);
                }
            }
            catch
            {
                // частенько выдает эксепшн, когда не по тому месту мышкой трогаешь
            }
        }
        #endregion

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
            this.components = new Container();
            this.m_toolTip = new ToolTipController(this.components);
            this.SuspendLayout();
            // 
            // BaseChartControl
            // 
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Options.UseBackColor = true;
            this.Name = "BaseChartControl";
            this.Size = new System.Drawing.Size(400, 160);
            this.m_toolTip.SetSuperTip(this, null);
            this.ResumeLayout(false);
        }
    }
}
