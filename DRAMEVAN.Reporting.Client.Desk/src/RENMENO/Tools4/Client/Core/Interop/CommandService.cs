/*
 * Passes each command posted to the service on to a delegate supplied by the host, which must not
 * be null.
 */
using System;
using System.ServiceModel;

namespace RENMENO.Tools4.Client.Core.Interop
{
    /// <summary>
    /// One instance serves every call; reentrant calls are allowed, and calls are not marshalled to
    /// a synchronization context.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Reentrant, UseSynchronizationContext = false, AddressFilterMode = AddressFilterMode.Any)]
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = true)]
    internal class CommandService : ICommandService
    {
        #region Private members

        private readonly Action<String, String> _postAction;

        #endregion //Private members

        public CommandService(Action<String, String> postAction)
        {
            if(postAction == null)
            {
                throw new ArgumentNullException("Ну указан обработчик команд.");
            }
            _postAction = postAction;
        }

        #region ICommandService Members

        public void Post(String command, String parameters)
        {
            // Runs on the calling service thread; the delegate must handle its own marshalling.
            _postAction(command, parameters);
        }

        #endregion
    }
}
