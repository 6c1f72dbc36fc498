using System;
using System.Windows;
using PELMEDOR.Tools.Common.Core.Configuration;
using PELMEDOR.Tools.Common.Core.Helpers;

namespace PELMEDOR.Tools.Client.CoreWpf.Configuration
{
	///  <summary>Настройки положения и размера окна</summary>
	public class WindowPositionSection : BaseSettingsSection
	{
		///  <summary>Положение окна (левый верхний угол)</summary>>
		public Point Location = new Point(0, 0);
		///  <summary>Размеры нормального состояния окна</summary>>
		public Size Size = new Size(0, 0);
		///  <summary>Вид окна</summary>>
		public WindowState WindowState;

		///  <summary>Конструктор</summary>>
		public WindowPositionSection()
			: base("windowPos")
		{
		}

		///  <summary>Конструктор</summary>>
		///  <param name="nodeName">Имя узла с данныи</param>
		public WindowPositionSection(string nodeName)
			: base(nodeName)
		{
		}

		///  <summary>Метод загрузки настроек (переопределяется)</summary>>
		///  <param name="node">Настроенный на секцию настроек экземпляр внутреннего класса SafeXmlEditor</param>
		///  <param name="settingsVersion">Версия настроек</param>
		///  <param name="mergeSettings">Признак слияния настроек</param>
		protected override void DoLoad(SafeXmlNode node, string settingsVersion, bool mergeSettings)
		{
			Location.X = node.ToDouble("./@left", Location.X);
			Location.Y = node.ToDouble("./@top", Location.Y);
			Size.Width = node.ToDouble("./@width", Size.Width);
			Size.Height = node.ToDouble("./@height", Size.Height);
			WindowState = (WindowState) node.ToInt32("./@windowState", Convert.ToInt32(WindowState));
		}

		///  <summary>Метод сохранения настроек (переопределяется)</summary>>
		///  <param name="node">Настроенный на секцию настроек экземпляр внутреннего класса SafeXmlEditor</param>
		protected override void DoSave(SafeXmlNode node)
		{
			node.AddAttribute("left", Location.X, double.MinValue);
			node.AddAttribute("top", Location.Y, double.MinValue);
			node.AddAttribute("width", Size.Width, double.MinValue);
			node.AddAttribute("height", Size.Height, double.MinValue);
			node.AddAttribute("windowState", Convert.ToInt32(WindowState), int.MinValue);
		}

		///  <summary>Установка параметров в окно</summary>>
		///  <param name="window">Окно, которое нужно переопределить</param>
		///  <param name="sizeOnly">Устанавливать только размеры окна</param>
		public void SetToWindow(Window window, bool sizeOnly = false)
		{
			// A null window is ignored, so callers may pass a window that is not created yet.
			if (window == null)
			{
				return;
			}
			// Any failure is swallowed, so bad saved settings never stop the window from opening.
			try
			{
				// With sizeOnly the visibility check is skipped and the size is applied as if the
				// position were visible.
				bool isSafe = sizeOnly;
				if (!sizeOnly)
				{
					//  Проверка наличия окна внутри рабочей области
					Point topLeft = new Point(Location.X + 30, Location.Y);
					// The window counts as visible if a point 30 px right of its left edge or 120
					// px left of its right edge, on the top line, lies on any monitor. Example:
					// left -500 and width 400 give x -470 and -220, both outside a virtual screen
					// that starts at 0.
					Point topRight = new Point(Location.X + Size.Width - 120, Location.Y);
					Rect area = new Rect(SystemParameters.VirtualScreenLeft, SystemParameters.VirtualScreenTop, SystemParameters.VirtualScreenWidth,
						SystemParameters.VirtualScreenHeight);
					isSafe = area.Contains(topLeft) || area.Contains(topRight);
					// Width or height of 0 means nothing was saved yet, so the window keeps its
					// own position.
					if ((Size.Width > 0) && (Size.Height > 0) && isSafe)
					{
						window.Left = Location.X;
						window.Top = Location.Y;
					}
				}
				// Windows that cannot be resized keep their own size and state.
				if ((window.ResizeMode != ResizeMode.NoResize) && (window.ResizeMode != ResizeMode.CanMinimize))
				{
					if ((Size.Width > 0) && (Size.Height > 0) && isSafe)
					{
						window.Width = Size.Width;
						window.Height = Size.Height;
					}
					// A saved minimized state is restored as Normal so the window never opens
					// minimized.
					window.WindowState = WindowState == WindowState.Minimized ? WindowState.Normal : WindowState;
				}
			}
			catch
			{
			}
		}

		///  <summary>Сохранение параметров из окна</summary>>
		///  <param name="window">Окно, параметры которого нужно запомнить</param>
		public void GetFromWindow(Window window)
		{
			if (window == null)
			{
				return;
			}
			try
			{
				// RestoreBounds holds the normal-state bounds even while maximized, so a later
				// restore gets the size from before maximizing.
				Location = window.RestoreBounds.TopLeft;
				Size = window.RestoreBounds.Size;
				WindowState = window.WindowState;
			}
			catch
			{
			}
		}
	}
}
