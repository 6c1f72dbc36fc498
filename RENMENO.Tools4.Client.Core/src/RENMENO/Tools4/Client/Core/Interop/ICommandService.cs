/*
 * Pipe contract with one operation passing a command and parameters.
 */
using System.ServiceModel;

namespace RENMENO.Tools4.Client.Core.Interop
{
    [ServiceContract]
    public interface ICommandService
    {
        [OperationContract]
        void Post(string command, string parameters);
    }
}
