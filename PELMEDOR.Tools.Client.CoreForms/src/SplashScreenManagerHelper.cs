/*
 * Tells whether a type is the splash screen form type or derives from it, and treats null as not.
 */
using System;
using DevExpress.XtraSplashScreen;

namespace PELMEDOR.Tools.Client.CoreForms
{
	class SplashScreenManagerHelper
    {
        public static bool IsSplashScreen(Type type)
        {
            if(type == null)
            {
                return false;
            }
            return typeof(SplashScreen).IsAssignableFrom(type);
        }
    }
}
