using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraSplashScreen;

namespace PELMEDOR.Tools.Client.CoreForms
{
    /// <summary>
    /// Менеджер заставки: выбирает поток формы по её типу - заставка (SplashScreen), форма-картинка
    /// (конструктор (Image, bool)) или форма ожидания.
    /// </summary>
    public class RenmenoSplashScreenManager : SplashScreenManager
    {
        /// <summary>
        /// Активировать родительскую форму, когда заставка закрывается.
        /// </summary>
        public static bool ActivateParentOnSplashFormClosing { get; set; }

        public RenmenoSplashScreenManager(Form parentForm, Type splashFormType)
            : base(parentForm, splashFormType)
        {
        }

        protected override ThreadManagerBase CreateThreadManager()
        {
            if (SplashScreenManagerHelper.IsSplashScreen(SplashFormType))
            {
                return new SplashScreenThreadManager(this);
            }
            if (SplashFormType != null && SplashFormType.GetConstructor(new[] { typeof(Image), typeof(bool) }) != null)
            {
                return new SplashScreenLayerThreadManager(this);
            }
            return new WaitFormThreadManager(this);
        }
    }
}
