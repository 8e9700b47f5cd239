using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace zenviBex
{
	static class Program
	{
		/// <summary>
		/// Example windows started with "Run in thread" that are still open (FormExtensions).
		/// </summary>
		public static int exampleThreads = 0;

		/// <summary>
		/// The main entry point for the application. The startup state is read by Form1_Load
		/// from the command line.
		/// </summary>
		[STAThread]
		static void Main()
		{
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			Form1 form = new Form1();
			// Form1 watches the message loop for the single-instance wake-up message.
			Application.AddMessageFilter(form);
			try
			{
				Application.Run(form);
			}
			catch (ObjectDisposedException) when (form.IsDisposed)
			{
				// Mono: a start that hands over to a running instance closes the window in its
				// Load, and Run then fails to show it.
			}
		}

		/// <summary>
		/// Opens a web address or a folder with the system's handler. Mono 6.8 cannot do that
		/// through Process.Start ("Cannot find the specified file"); there xdg-open does it.
		/// </summary>
		public static void Open(string target)
		{
			try
			{
				Process.Start(target);
			}
			catch (Win32Exception) when (Type.GetType("Mono.Runtime") != null)
			{
				Process.Start(new ProcessStartInfo("xdg-open", "\"" + target + "\"") { UseShellExecute = false });
			}
		}
	}
}
