using System;
using System.Reflection;
using System.ServiceModel;

namespace PELMEDOR.Tools.Client.Core.Interop
{

    /// <summary>
    /// Сервис команд, который развёртывается в текущем домене с помощью WCF
    /// и обрабатывает команды, переданные через CommandClient.Execute()
    /// </summary>
    [ServiceBehavior(
        InstanceContextMode = InstanceContextMode.Single,
        ConcurrencyMode = ConcurrencyMode.Reentrant,
        UseSynchronizationContext = false,
        AddressFilterMode = AddressFilterMode.Any)]
    [Obfuscation(Exclude = true, ApplyToMembers = true, StripAfterObfuscation = true)]
    internal class CommandService : ICommandService
    {
        /// <summary>
        /// One instance serves every call (InstanceContextMode.Single), so this handler is shared
        /// by all clients.
        /// </summary>
        private readonly Action<string, string> _postAction;

        /// <summary>
        /// Конструктор, создающий сервис команд интеропа
        /// </summary>
        /// <param name="postAction">Обработчик команд от клиента</param>
        public CommandService(Action<string, string> postAction)
        {
            // The handler is required because Post invokes it without a null check.
            if (postAction == null) throw new ArgumentNullException("Ну указан обработчик команд.");
            _postAction = postAction;
        }

        /// <summary>
        /// Метод, принимающий команду от клиента
        /// </summary>
        /// <param name="command">Имя команды</param>
        /// <param name="parameters">Параметры команды</param>
        public void Post(string command, string parameters)
        {
            // Since UseSynchronizationContext is false, this runs on a WCF thread, and the handler
            // must marshal to a UI thread itself if needed.
            _postAction.Invoke(command, parameters);
        }
    }
}
