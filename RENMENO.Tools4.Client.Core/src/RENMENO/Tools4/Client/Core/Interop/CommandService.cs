/*
 * Adapts the pipe contract to the delegate supplied at construction. Each incoming Post runs that
 * delegate with the command and its parameters. One shared, reentrant instance serves all calls,
 * and no synchronization context is used, so the delegate runs on a service thread and must
 * dispatch any UI work itself.
 */
using System;
using System.ServiceModel;

namespace RENMENO.Tools4.Client.Core.Interop
{
    [System.ServiceModel.ServiceBehavior(
        InstanceContextMode = InstanceContextMode.Single, // Одиночный экземпляр сервера
        ConcurrencyMode = ConcurrencyMode.Reentrant,
        UseSynchronizationContext = false, // Не синхронизироваться с UI
        AddressFilterMode = AddressFilterMode.Any)] // Назначенный фильтр адреса
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = true)]
    class CommandService : ICommandService
    {
        private readonly Action<string, string> _postAction;

        public CommandService(Action<string, string> postAction)
        {
            if (postAction == null) throw new ArgumentNullException(@"Ну указан обработчик команд.");
            _postAction = postAction;
        }
        
        public void Post(string command, string parameters)
        {
            _postAction(command, parameters);
        }
    }
}
