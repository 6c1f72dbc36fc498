/*
 * Lists the login steps, from login and password entry through loading, plus a general failure
 * step. Values run 0 to 5 in declaration order.
 */
using System.Reflection;

namespace PELMEDOR.Tools.Client.CoreWpf.Windows.Login
{
    /// <summary>
    /// Состояния шагов авторизации.
    /// </summary>
    [Obfuscation(Exclude = true)]
    internal enum LoginStepStates
    {
        LoginStep,
        PasswordStep,
        PrevLoginInfoStep,
        ControlSignStep,
        AppLoadingStep,
        GeneralFailureStep
    }
}
