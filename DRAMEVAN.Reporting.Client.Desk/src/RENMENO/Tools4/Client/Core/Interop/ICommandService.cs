/*
 * Declares a two-argument Action delegate and a WCF service contract whose single operation, Post,
 * sends a command and its parameters as two strings.
 */
#region Using / Namespace

using System;
using System.ServiceModel;

using System.Reflection;
#endregion

namespace RENMENO.Tools4.Client.Core.Interop
{
    #region Делегаты

    public delegate void Action<T1, T2>(T1 arg1, T2 arg2);

    #endregion

    [Obfuscation(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = true)]
    [ServiceContract(Namespace = "http://contracts.example/interop/command")]
    public interface ICommandService
    {
        [OperationContract]
        void Post(string command, string parameters);
    }
}
