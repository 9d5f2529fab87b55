using System;
using System.Text;

using System.Windows.Forms;
using Telerik.WinControls.UI;
using Telerik.WinControls;

using Priberex.Merced.Outlook.Core;
using Priberex.Merced.Outlook.Ui.Core;
using Priberex.Merced.Outlook.Model;

using Priberex.Merced.Core;
using Priberex.Merced.Core.Indexer;
using Priberex.Reporting;
using Priberex.Threading;
using Priberex.Merced.Utilities;
using Priberex.Merced.Outlook.Ui;
using Priberex.Merced.Outlook.Utilities;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace Priberex.Merced.Outlook.Utilities {
    public static class UiUtilities {

		const int EM_SETCUEBANNER = 0x1501;
		const int EM_GETCUEBANNER = 0x1502;

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private extern static Int32 SendMessage(IntPtr hWnd, int msg, int wParam, [MarshalAs(UnmanagedType.LPWStr)] string lParam);

		[DllImport("user32.dll")]
		private static extern bool SendMessage(IntPtr hwnd, int msg, int wParam, System.Text.StringBuilder lParam);

		[DllImport("user32.dll")]
		static extern bool GetComboBoxInfo(IntPtr hwnd, ref COMBOBOXINFO pcbi);

		public static void SetCueText(Control control, string text) {

			if (control is ComboBox) {
				COMBOBOXINFO cbi = GetComboBoxInfo(control);
				// The cue banner message is handled by the edit control inside the combo box, not
				// by the combo box window, so it is sent to hwndItem.
				SendMessage(cbi.hwndItem, EM_SETCUEBANNER, 0, text);
			}
			else {
				// wParam 0 hides the hint while the control has focus. The text is marshalled as a
				// Unicode string, which EM_SETCUEBANNER requires.
				SendMessage(control.Handle, EM_SETCUEBANNER, 0, text);
			}
		}

		private struct RECT {
			public int left;
			public int top;
			public int right;
			public int bottom;
		}

		private struct COMBOBOXINFO {
			public int cbSize;
			public RECT rcItem;
			public RECT rcButton;
			public int stateButton;
			public IntPtr hwndCombo;
			public IntPtr hwndItem;
			public IntPtr hwndList;
		}

		static COMBOBOXINFO GetComboBoxInfo(Control control) {
			var cbi = new COMBOBOXINFO();
			// cbSize must hold the struct size before the call, and the field order must match the
			// native COMBOBOXINFO layout, or the call fails or fills the wrong fields.
			cbi.cbSize = Marshal.SizeOf(cbi);
			GetComboBoxInfo(control.Handle, ref cbi);
			return cbi;
		}

        /// <summary>
        /// Determines whether the control has vertical scroll bar.
        /// </summary>
        /// <param name="control">Control instance</param>
        /// <returns>boolean</returns>
        public static bool HasVerticalScrollBar(Control control) {
            // Reads the WS_VSCROLL style bit of the native window. Reading Handle creates the
            // window handle if it does not exist yet.
            int wndProc = SafeNativeMethods.GetWindowLong(control.Handle, SafeNativeMethods.GWL_STYLE);
            bool ret = (wndProc & SafeNativeMethods.WS_VSCROLL) != 0;

            return ret;
        }

        /// <summary>
        /// Determines whether the control has horizontal scroll bar.
        /// </summary>
        /// <param name="control">Control instance</param>
        /// <returns>boolean</returns>
        public static bool HasHorizontalScrollBar(Control control) {
            int wndProc = SafeNativeMethods.GetWindowLong(control.Handle, SafeNativeMethods.GWL_STYLE);
            bool ret = (wndProc & SafeNativeMethods.WS_HSCROLL) != 0;

            return ret;
        }

        public static string GetDisplayName(Control control) {
            string retVal = null;

            // Order of precedence: the INameable display name, then a button's text falling back
            // to its name, then the control name. A null control gives null.
            if (control != null) {
                INameable nameableCtl = control as INameable;
                if (nameableCtl != null) {
                    retVal = nameableCtl.DisplayName;
                }
                else if (control is Button) {

                    Button button = control as Button;
                    retVal = !String.IsNullOrEmpty(button.Text) ? button.Text : button.Name;
                }
                else {
                    retVal = control.Name;
                }
            }

            return retVal;
        }

		/// <summary>
		/// Invokes handler to UI thread.
		/// </summary>
		/// <param name="action">Action to invoke</param>
		/// <returns>Action to invoke in the invoker thread</returns>
		private static Action InvokeHandler(Action action) {
			return () => {
				using (var s = StopwatchScope.Create("UI thread invoke")) {
					// Exceptions are reported on the UI thread and never reach the caller.
					try {
						action();
					}
					catch (Exception ex) {
						ExceptionHandler.HandleAndReport(ex);
					}
				}
			};
		}

		private static Action InvokeHandler(Delegate method) {
			return () => {
				using (var s = StopwatchScope.Create("UI thread invoke")) {
					try {
						// Called without arguments, so the delegate must take none. An argument
						// mismatch, or an exception from the target wrapped by DynamicInvoke, is
						// reported like any other exception.
						method.DynamicInvoke();
					}
					catch (Exception ex) {
						ExceptionHandler.HandleAndReport(ex);
					}
				}
			};
		}

		/// <summary>
		/// Determines whether we need to invoke to a user interface thread.
		/// </summary>
		public static bool InvokeRequired {
			get {
				return ! UserInterfaceThread.IsCurrent;
			}
		}

		/// <summary>
		/// Invokes action to UI thread.
		/// </summary>
		/// <param name="action">Action to invoke</param>
		public static void Invoke(Action action) {
			UserInterfaceThread.InvokeAndWait(InvokeHandler(action));
		}

		/// <summary>
		/// Invokes method to UI thread.
		/// </summary>
		/// <param name="method">Method to call</param>
		public static void Invoke(Delegate method) {
			UserInterfaceThread.InvokeAndWait(InvokeHandler(method));
		}

		/// <summary>
		/// Invokes action to UI thread asynchronously.
		/// </summary>
		/// <param name="action">Action to invoke</param>
		public static void InvokeAsync(Action action) {
			UserInterfaceThread.Invoke(InvokeHandler(action));
		}

		/// <summary>
		/// Invokes method to UI thread asynchronously.
		/// </summary>
		/// <param name="method">Method to call</param>
		public static void InvokeAsync(Delegate method) {
			UserInterfaceThread.Invoke(InvokeHandler(method));
		}
    }
}
