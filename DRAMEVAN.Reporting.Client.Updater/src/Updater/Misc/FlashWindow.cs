/*
 * Flashes a window's caption and taskbar button through the Win32 FlashWindowEx call; Flash fills
 * FLASHWINFO for the given handle.
 */
using System;
using System.Runtime.InteropServices;

namespace DRAMEVAN.Reporting.Client.Updater.Misc
{
	/// <summary>
	/// Вспомогательный класс для мигания кнопки на главной форме
	/// </summary>
	internal static class FlashWindow
	{
		private struct FLASHWINFO
		{
			public UInt32 cbSize;
			public IntPtr hwnd;
			public UInt32 dwFlags;
			public UInt32 uCount;
			public UInt32 dwTimeout;
		}

		private const UInt32 FLASHW_STOP = 0;
		private const UInt32 FLASHW_CAPTION = 1;
		private const UInt32 FLASHW_TRAY = 2;
		private const UInt32 FLASHW_ALL = FLASHW_CAPTION | FLASHW_TRAY;
		private const UInt32 FLASHW_TIMER = 4;
		private const UInt32 FLASHW_TIMERNOFG = 12;

		[DllImport("user32.dll", EntryPoint = "FlashWindowEx")]
		private static extern Int16 FlashWindowEx(ref FLASHWINFO pwfi);

		internal static bool Flash(IntPtr handle)
		{
			FLASHWINFO fInfo = new FLASHWINFO();

			// FlashWindowEx needs cbSize set to the marshalled size of the struct.
			fInfo.cbSize = (uint) Marshal.SizeOf(fInfo);
			fInfo.hwnd = handle;
			// Flashes both the caption and the tray button, and keeps flashing until the window
			// comes to the foreground.
			fInfo.dwFlags = FLASHW_ALL | FLASHW_TIMERNOFG;
			fInfo.uCount = 5;
			fInfo.dwTimeout = 0;

			try
			{
				// Returns true when the call reports that the window was not drawn as active
				// before.
				return (FlashWindowEx(ref fInfo)) == 0;
			}
			catch (TypeLoadException) // user32 is Windows-only: elsewhere the window opens without flashing
			{
				return false;
			}
		}
	}
}
