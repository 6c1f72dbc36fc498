// Stand-in for DevExpress.XtraSplashScreen (DevExpress WinForms), written from the callers: a splash
// form shown on its own UI thread by a thread manager, opened and closed through a manager.
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;

namespace DevExpress.XtraSplashScreen
{
    public enum ShowMode { Form, Image, Hidden }
    public delegate void ScreenAction();

    public class SplashScreenManagerProperties
    {
        public Image Image { get; set; }
        public Form ParentForm { get; set; }
    }

    /// <summary>Opens a splash form of a given type on its own thread and passes it commands.</summary>
    public class SplashScreenManager : IDisposable
    {
        static SplashScreenManager defaultManager;
        ThreadManagerBase thread;

        public SplashScreenManager() { }
        public SplashScreenManager(Form parentForm, Type splashFormType) { Properties.ParentForm = parentForm; SplashFormType = splashFormType; }

        public static SplashScreenManager Default { get => defaultManager; protected set => defaultManager = value; }
        public SplashScreenManagerProperties Properties { get; } = new SplashScreenManagerProperties();
        public Type SplashFormType { get; set; }
        public bool IsSplashFormVisible => thread?.Form != null && !thread.Form.IsDisposed && thread.Form.Visible;

        /// <summary>The thread manager for the form type (a plain one unless overridden).</summary>
        protected virtual ThreadManagerBase CreateThreadManager() => new DefaultThreadManager(this);

        public static void ShowForm(Type splashFormType) => ShowForm(null, splashFormType);
        public static void ShowForm(Form parentForm, Type splashFormType)
        {
            // This stub closes a splash form that is already shown and opens the new one, unlike
            // DevExpress, which throws when a splash form is already displayed.
            CloseForm();
            Default = new SplashScreenManager(parentForm, splashFormType);
            Default.ShowSplash();
        }
        /// <summary>
        /// Without an open form this stub does nothing, unlike DevExpress, whose parameterless
        /// CloseForm throws when the splash form is already closed.
        /// </summary>
        public static void CloseForm() { Default?.CloseSplash(); }
        public static void CloseForm(bool throwExceptionIfAlreadyClosed)
        {
            if (Default == null || !Default.IsSplashFormVisible) { if (throwExceptionIfAlreadyClosed) throw new InvalidOperationException("Splash form is already closed."); return; }
            Default.CloseSplash();
        }

        public void ShowSplash()
        {
            thread = CreateThreadManager();
            thread.Start();
        }
        public void CloseSplash() { thread?.Close(); thread = null; }

        /// <summary>Passes a command to the open splash form.</summary>
        public void SendCommand(Enum cmd, object arg)
        {
            var form = thread?.Form;
            if (form == null || form.IsDisposed || !form.IsHandleCreated) return;
            form.BeginInvoke(new Action(() => form.ProcessCommand(cmd, arg)));
        }

        public void Dispose() => CloseSplash();

        class DefaultThreadManager : ThreadManagerBase
        {
            public DefaultThreadManager(SplashScreenManager manager) : base(manager) { }
            public override string FormName => "Splash Screen";
        }
    }

    /// <summary>Runs a splash form on its own STA thread.</summary>
    public abstract class ThreadManagerBase : IDisposable
    {
        Thread thread;
        readonly ManualResetEvent created = new ManualResetEvent(false);

        protected ThreadManagerBase(SplashScreenManager manager) { Manager = manager; }
        public SplashScreenManager Manager { get; }
        public DevExpress.XtraSplashForm.SplashFormBase Form { get; private set; }
        public abstract string FormName { get; }
        protected bool ShouldUseUserLocationSettings => false;

        protected virtual DevExpress.XtraSplashForm.SplashFormBase CreateForm()
        {
            var form = (DevExpress.XtraSplashForm.SplashFormBase)Activator.CreateInstance(Manager.SplashFormType);
            form.Properties.Image = Manager.Properties.Image;
            return form;
        }
        protected virtual void InitForm() { }

        public void Start()
        {
            thread = new Thread(() =>
            {
                try
                {
                    Form = CreateForm();
                    InitForm();
                    Form.HandleCreated += (s, e) => created.Set();
                    Application.Run(Form);
                }
                finally { created.Set(); }
            }) { IsBackground = true, Name = FormName };
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            created.WaitOne(10000);
        }

        public void Close()
        {
            var form = Form;
            if (form != null && !form.IsDisposed && form.IsHandleCreated) form.BeginInvoke(new Action(form.Close));
        }

        public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }
        protected virtual void Dispose(bool disposing) { if (disposing) created.Close(); }
    }

    /// <summary>A splash form that shows either its own controls or an image.</summary>
    public class SplashScreen : DevExpress.XtraSplashForm.SplashFormBase
    {
        ShowMode showMode;
        Image splashImage;
        public SplashScreen() { }
        public ShowMode ShowMode { get => showMode; set { showMode = value; ApplyMode(); } }
        public Image SplashImage { get => splashImage; set { splashImage = value; ApplyMode(); } }
        void ApplyMode()
        {
            if (showMode != ShowMode.Image || splashImage == null) return;
            BackgroundImage = splashImage;
            BackgroundImageLayout = ImageLayout.Stretch;
            ClientSize = splashImage.Size;
        }
    }
}

namespace DevExpress.XtraSplashForm
{
    public class SplashFormProperties
    {
        public Image Image { get; set; }
    }

    /// <summary>The base of splash forms: borderless, centred, not in the task bar.</summary>
    public class SplashFormBase : DevExpress.XtraEditors.XtraForm
    {
        public SplashFormBase()
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            TopMost = true;
        }
        public SplashFormBase(Image image, bool useUserLocationSettings) : this() { Properties.Image = image; }
        public SplashFormProperties Properties { get; } = new SplashFormProperties();
        /// <summary>A command sent through the manager.</summary>
        public virtual void ProcessCommand(Enum cmd, object arg) { }
    }
}
