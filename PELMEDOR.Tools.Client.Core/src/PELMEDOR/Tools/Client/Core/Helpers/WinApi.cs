/*
 * Wraps user32 and gdi32 functions through P/Invoke, together with the Win32 constants they take
 * and two helpers built on them. SetNativeEnabled changes a window's disabled style bit with a
 * read-modify-write through GetWindowLong and SetWindowLong. FlashWindow fills a FLASHWINFO and
 * passes it by reference to FlashWindowEx. The other imports are public for direct calls.
 */
using System;
using System.Runtime.InteropServices;

namespace PELMEDOR.Tools.Client.Core.Helpers
{
	/// <summary>
	/// Типизированная обертка для различных функций API Windows
	/// </summary>
	public static class WinApi
	{
		#region Constants
		/// <summary>
		/// This is the index passed to Get/SetWindowLong to address the style bits, and WS_DISABLED
		/// is the bit that SetNativeEnabled sets or clears.
		/// </summary>
		public const int GWL_STYLE = -16;
		public const int WS_DISABLED = 0x08000000;
		public const UInt32 WS_MAXIMIZE = 0x01000000;
		public const UInt32 WS_MINIMIZE = 0x20000000;
		public const int WS_EX_TOPMOST = 8;
		public const int WS_EX_TOOLWINDOW = 128;

		public const int WM_NCACTIVATE = 0x0086;
		public const int RDW_FRAME = 0x0400;
		public const int RDW_INVALIDATE = 0x0001;
		public const int TRUE = 1;
		public const int FALSE = 0;

		/// <summary>
		/// A HandleRef wrapping a zero handle, for parameters such as RedrawWindow's region that
		/// accept NULL.
		/// </summary>
		public static HandleRef NullHandleRef = new HandleRef(null, IntPtr.Zero);
		public static IntPtr InvalidIntPtr = (IntPtr)(-1);

		/// <summary>
		/// These FlashWindowEx flags are combined with OR. FlashWindow uses FLASHW_ALL |
		/// FLASHW_TIMERNOFG (3 | 12 = 15), so the caption and taskbar button flash until the window
		/// reaches the foreground.
		/// </summary>
		private const UInt32 FLASHW_ALL = 3;
		private const UInt32 FLASHW_CAPTION = 1;
		private const UInt32 FLASHW_STOP = 0;
		private const UInt32 FLASHW_TIMER = 4;
		private const UInt32 FLASHW_TIMERNOFG = 12;
		private const UInt32 FLASHW_TRAY = 2;

		private const int SW_SHOWNORMAL = 1;
		private const int SW_SHOWMINIMIZED = 2;
		private const int SW_SHOWMAXIMIZED = 3;
		#endregion

		#region Enums
		public enum IDC
		{
			HAND = 32649
		}
		#endregion

		#region Structs
		private struct FLASHWINFO
		{
			public uint cbSize;
			public IntPtr hwnd;
			public uint dwFlags;
			public uint uCount;
			public uint dwTimeout;
		}
		#endregion

		#region Classes
		/// <summary>
		/// It is a class with sequential layout, so passing it to RedrawWindow marshals a pointer
		/// to the four ints, and passing null gives a NULL rectangle.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		public class COMRECT
		{
			public int left;
			public int top;
			public int right;
			public int bottom;
		}
		#endregion

		#region User32 ---------------------------------------------------------
		[DllImport("user32.dll", EntryPoint = "GetWindowLong")]
		public static extern int GetWindowLong(IntPtr hWnd, int nIndex);

		[DllImport("user32.dll", EntryPoint = "SetWindowLong")]
		public static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);

		[DllImport("user32.dll", EntryPoint = "MessageBeep")]
		public static extern bool MessageBeep(int uType);

		[DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
		public static extern IntPtr GetActiveWindow();

		[DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = false)]
		public static extern IntPtr SendMessage(HandleRef hWnd, int msg, IntPtr wParam, IntPtr lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto, ExactSpelling = true)]
		public static extern bool RedrawWindow(HandleRef hwnd, COMRECT rcUpdate, HandleRef hrgnUpdate, int flags);

		[DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
		public static extern bool SetForegroundWindow(IntPtr hWnd);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		public static extern IntPtr LoadCursor(IntPtr hInstance, IDC cursor);

		[DllImport("gdi32.dll")]
		public static extern IntPtr AddFontMemResourceEx(IntPtr pbFont, uint cbFont, IntPtr pdv, [In] ref uint pcFonts);

		[DllImport("gdi32.dll")]
		public static extern bool RemoveFontMemResourceEx(IntPtr fh);

		[DllImport("user32.dll")]
		private static extern Int16 FlashWindowEx(ref FLASHWINFO pwfi);

		[DllImport("user32.dll")]
		public static extern bool ShowWindowAsync(IntPtr hWnd, int nCmdShow);
		#endregion

		#region Методы ---------------------------------------------------------
		/// <summary>
		/// Включает или выключает окно
		/// </summary>
		public static void SetNativeEnabled(IntPtr hWnd, bool enabled)
		{
			// В IE после вызова диалоговом окне SaveFileDialog не работает выделение цветом пунктов верхнего меню,
			// так как после закрытия WF окна у системы отбирается фокус, чтобы вернуть фокус,
			// нужно упровлять состоянием формы через нативный WinApi
			if (hWnd != IntPtr.Zero)
				WinApi.SetWindowLong(hWnd, WinApi.GWL_STYLE, (WinApi.GetWindowLong(hWnd, WinApi.GWL_STYLE) & ~WinApi.WS_DISABLED) | (enabled ? 0 : WinApi.WS_DISABLED));
		}

		/// <summary>
		/// Flash the specified Window (form) until it comes to the foreground.
		/// </summary>
		public static bool FlashWindow(IntPtr handle)
		{
			// A zero handle cannot be flashed, so the method returns false without calling into
			// user32.
			if (handle == IntPtr.Zero)
				return false;

			try
			{
				FLASHWINFO fInfo;
				fInfo = new FLASHWINFO();
				// FlashWindowEx reads the structure size from cbSize, so the size is computed by
				// Marshal.SizeOf.
				fInfo.cbSize = (UInt32)Marshal.SizeOf(fInfo);
				fInfo.hwnd = handle;
				fInfo.dwFlags = FLASHW_ALL | FLASHW_TIMERNOFG;
				fInfo.uCount = 5;
				// Zero makes FlashWindowEx use the default cursor blink rate. Because
				// FLASHW_TIMERNOFG is set, flashing continues until the window comes to the
				// foreground.
				fInfo.dwTimeout = 0;
				// FlashWindowEx returns nonzero if the caption was drawn as active before the
				// call, so true here means it was not active.
				return FlashWindowEx(ref fInfo) == 0;
			}
			catch
			{
				// Any exception from the native call, such as a missing entry point, becomes
				// false.
				return false;
			}
		}
		#endregion
	}
}
