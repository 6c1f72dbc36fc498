/*
 * Defines three thread managers that share a base class, take a splash-screen manager and report
 * different form names. The splash screen manager puts the form into image mode when an image is
 * set. When that form closes, it can activate the parent form and then disposes itself. The layer
 * manager builds its form from the manager's form type and image.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraSplashScreen;

namespace PELMEDOR.Tools.Client.CoreForms
{
	class SplashScreenThreadManager : ThreadManagerBase
    {
        public SplashScreenThreadManager(RenmenoSplashScreenManager manager) : base(manager) { }

        protected override void InitForm()
        {
            base.InitForm();

            // Image mode is applied only when the form really is a SplashScreen and an image is
            // set; otherwise the form keeps its own mode.
            var splashScreen = Form as SplashScreen;
            if(Form.Properties.Image != null && splashScreen != null)
            {
                splashScreen.ShowMode = ShowMode.Image;
                splashScreen.SplashImage = Form.Properties.Image;
            }
            // Dispose detaches this handler, and the handler itself calls Dispose after the form
            // closes.
            Form.FormClosed += Form_FormClosed;
        }

        protected override void Dispose(bool disposing)
        {
            if(Form != null)
            {
                Form.FormClosed -= Form_FormClosed;
            }
            base.Dispose(disposing);
        }

        void Form_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The parent is activated before Dispose runs and detaches the handler.
            ActivateParentForm();
            Dispose();
        }

        void ActivateParentForm()
        {
            // A static switch on the manager class turns parent activation off for every instance.
            if(!RenmenoSplashScreenManager.ActivateParentOnSplashFormClosing)
            {
                return;
            }
            var parentForm = Manager.Properties.ParentForm;
            // Invoke needs the parent's handle to exist and runs Activate on the thread that owns
            // that handle.
            if(parentForm != null && parentForm.IsHandleCreated)
            {
                parentForm.Invoke(new ScreenAction(parentForm.Activate));
            }
        }

        public override string FormName
        {
            get { return "Splash Screen"; }
        }
    }

    class SplashScreenLayerThreadManager : ThreadManagerBase
    {
        public SplashScreenLayerThreadManager(RenmenoSplashScreenManager manager) : base(manager) { }

        protected override DevExpress.XtraSplashForm.SplashFormBase CreateForm()
        {
            // Passes the image and the user-location flag to the form type's constructor, so that
            // type needs a matching constructor or creation throws.
            return (DevExpress.XtraSplashForm.SplashFormBase)Activator.CreateInstance(Manager.SplashFormType, Manager.Properties.Image, ShouldUseUserLocationSettings);
        }

        public override string FormName
        {
            get { return "Image"; }
        }
    }

    class WaitFormThreadManager : ThreadManagerBase
    {
        public WaitFormThreadManager(RenmenoSplashScreenManager manager) : base(manager) { }

        public override string FormName
        {
            get { return "Wait Form"; }
        }
    }
}
