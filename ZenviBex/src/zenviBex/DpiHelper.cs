using System;
using System.Reflection;
using System.Windows.Forms;

namespace zenviBex
{
	/// <summary>
	/// Reaches the per-monitor DPI members of .NET 4.7 (Control.DeviceDpi, Form.DpiChanged,
	/// Control.DpiChangedAfterParent) where the running WinForms has them. Mono's has none: there
	/// every window counts as 96 DPI and the DPI events never fire.
	/// </summary>
	static class DpiHelper
	{
		static readonly PropertyInfo deviceDpi = typeof(Control).GetProperty("DeviceDpi");

		public static int DeviceDpi(Control control)
		{
			return deviceDpi != null ? (int)deviceDpi.GetValue(control, null) : 96;
		}

		/// <summary>
		/// Adds the handler to the named event of the control, if it has that event.
		/// </summary>
		public static void AddHandler(Control control, string eventName, EventHandler handler)
		{
			EventInfo ev = control.GetType().GetEvent(eventName);
			if (ev != null)
				ev.AddEventHandler(control, Delegate.CreateDelegate(ev.EventHandlerType, handler.Target, handler.Method));
		}
	}
}
