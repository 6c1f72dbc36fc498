using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace PELMEDOR.Tools.Client.CoreWpf.Helpers
{
	///  <summary>Базовый класс для команд, которые выполняют какое-либо действие</summary>
	public class RenmenoActionCommandBase : ICommand
	{
		#region Variables
		///  <summary>Подписчики события CanExecuteChanged</summary>
		private List<RenmenoTargetWeakReference> canExecuteChanged = new List<RenmenoTargetWeakReference>();
		///  <summary>Возможно ли выполнение команды</summary>
		private bool allowExecute = true;
		#endregion

		#region Events
		public event EventHandler CanExecuteChanged
		{
			// Handlers are stored as weak references, so a subscriber that is no longer referenced
			// elsewhere can be collected.
			add { this.canExecuteChanged.Add(new RenmenoTargetWeakReference(value)); }
			// List.Remove uses Equals, so this finds the handler only if two wrappers of the same
			// handler compare equal.
			remove { this.canExecuteChanged.Remove(new RenmenoTargetWeakReference(value)); }
		}
		#endregion

		#region Constructors
		///  <summary>Конструктор</summary>
		///  <param name="action">Делегат действия для выполнения команды</param>
		///  <param name="owner">Данные, к которым команда применяется</param>
		public RenmenoActionCommandBase(Action<object> action, object owner)
		{
			Action = action;
			Owner = owner;
		}
		#endregion

		#region Properties
		///  <summary>Делегат действия для выполнения команды</summary>
		public Action<object> Action { get; private set; }
		///  <summary>Определяет является ли команда "выполнимой"</summary>
		public bool AllowExecute
		{
			get { return allowExecute; }
			protected set
			{
				allowExecute = value;
				// Subscribers are notified on every set, even if the value did not change.
				RaiseAllowExecuteChanged();
			}
		}
		///  <summary>Данные, к которым команда применяется</summary>
		protected object Owner { get; private set; }
		#endregion

		#region Methods
		///  <summary>Проверка возможности выполнения команды</summary>
		///  <param name="parameter">Параметр команды</param>
		public bool CanExecute(object parameter)
		{
			return AllowExecute;
		}

		///  <summary>Выполнение команды</summary>
		///  <param name="parameter">Параметр команды</param>
		public void Execute(object parameter)
		{
			if (Action != null)
			{
				Action(parameter);
			}
		}

		///  <summary>Метод вызывает обработчики события CanExecuteChanged</summary>
		private void RaiseAllowExecuteChanged()
		{
			// The loop runs over a copy because dead entries are removed during it, and a handler
			// may subscribe or unsubscribe while it runs.
			foreach (RenmenoTargetWeakReference r in new List<RenmenoTargetWeakReference>(canExecuteChanged))
			{
				EventHandler handler = r.Target as EventHandler;
				// The target has been collected, so its entry is dropped.
				if (handler == null)
				{
					this.canExecuteChanged.Remove(r);
					continue;
				}
				handler(this, EventArgs.Empty);
			}
		}
		#endregion
	}

	///  <summary>Класс, описывающий простую команду действия</summary>
	public class RenmenoSimpleActionCommand : RenmenoActionCommandBase
	{
		///  <summary>Конструктор</summary>>
		///  <param name="action">Делегат действия для выполнения команды</param>
		///  <param name="owner">Часть MVVM-контекста</param>
		///  <param name="allowExecute">Возможно ли выполнять команду в текущий момент</param>
		public RenmenoSimpleActionCommand(Action<object> action, object owner, bool allowExecute)
			: base(action, owner)
		{
			// This raises CanExecuteChanged, but inside the constructor no one has subscribed yet.
			AllowExecute = allowExecute;
		}

		///  <summary>Конструктор</summary>>
		///  <param name="action">Делегат действия для выполнения команды</param>
		///  <param name="owner">Часть MVVM-контекста</param>
		public RenmenoSimpleActionCommand(Action<object> action, object owner)
			: base(action, owner)
		{
		}

		///  <summary>Конструктор</summary>>
		///  <param name="action">Делегат действия для выполнения команды</param>
		public RenmenoSimpleActionCommand(Action<object> action)
			: this(action, null)
		{
		}

		///  <summary>Конструктор</summary>>
		///  <param name="action">Делегат действия для выполнения команды</param>
		///  <param name="allowExecute">Возможно ли выполнять команду в текущий момент</param>
		public RenmenoSimpleActionCommand(Action<object> action, bool allowExecute)
			: this(action, null, allowExecute)
		{
		}
	}
}
