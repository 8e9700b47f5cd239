using System;
using System.Threading;
using System.Windows.Forms;

namespace zenviBex
{
    internal static class FormExtensions
    {
        /// <summary>
        /// Runs on the new thread. Application.Run blocks until the form closes, so the counter
        /// counts forms still open.
        /// </summary>
        private static void ApplicationRunProc(object state)
        {
            // Keep track of number of instances running due to clicking "Run in thread"
            Interlocked.Increment(ref Program.exampleThreads);

            // Calling .Run will create the new message loop and close the form correctly
            // once the main message loop is shut down
            Application.Run((Form)state);
            GC.Collect();

            // Decrease the threads used since form closed
            Interlocked.Decrement(ref Program.exampleThreads);
        }

        // Creates a new thread and message loop for the form
        public static void RunInNewThread(this Form form, bool isBackground)
        {
            if (form == null) throw new ArgumentNullException("form");
            // A form that already has a handle belongs to another thread's message loop and can't
            // be run here.
            if (form.IsHandleCreated)
                throw new InvalidOperationException("Form is already running.");
            var t = new Thread(ApplicationRunProc);
            // Windows Forms needs an STA thread for its controls and common dialogs.
            t.SetApartmentState(ApartmentState.STA);
            // A background thread doesn't keep the process alive after the main loop ends.
            t.IsBackground = isBackground;
            t.Start(form);
        }
    }
}
