/*
 * Shows a read-only text listing of a Phidget's public properties in a tool window. On load the
 * form writes a loading line and hands the Phidget to a background worker. The worker opens the
 * Phidget if it was closed, reads every readable property by reflection into a list of colored
 * lines, and closes the Phidget again only if it opened it. The completion handler runs on the UI
 * thread. It either replaces the loading text with that list while painting is suspended, or
 * appends the error message.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Phidget22;
using Phidget22.ExampleUtils;

namespace zenviBex
{
    public partial class PropertyViewer : Form
    {
        /// <summary>
        /// Win32 message that turns a window's painting off (wParam 0) or back on (wParam 1); it
        /// keeps the rich text box from repainting once per appended line.
        /// </summary>
        const int WM_SETREDRAW = 0x0B;

        [DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        Phidget phid;
        public PropertyViewer(Phidget phid)
        {
            InitializeComponent();
            this.phid = phid;
            this.Text = phid.ToString();
            // One tab stop at 175 pixels at 96 DPI, scaled to the window's DPI so the value after
            // each name's tab lines up; at 144 DPI it becomes 175 * 144 / 96 = 262.5, truncated to
            // 262.
            this.propsTxtBox.SelectionTabs = new int[] { (int)(175 * DpiHelper.DeviceDpi(this) / 96f) };
        }

        private void PropertyViewer_Load(object sender, EventArgs e)
        {
            // On success the completion handler clears this line; on error it stays and the
            // failure text follows it.
            propsTxtBox.AppendText("Loading " + (phid.IsChannel ? "Channel " : "Device ") + "Properties..." + Environment.NewLine);
            // The Phidget goes in as the worker argument, and DoWork reads it from e.Argument
            // rather than from the field.
            backgroundWorker1.RunWorkerAsync(phid);
        }

        /// <summary>
        /// One output line with its color; the one-argument constructor makes it black.
        /// </summary>
        private class LineInfo
        {
            public string Line;
            public Color Color;

            public LineInfo(string line)
                : this(line, Color.Black)
            {
            }

            public LineInfo(string line, Color color)
            {
                this.Line = line;
                this.Color = color;
            }
        }

        void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {
            Phidget phid = e.Argument as Phidget;
            bool opened = false;
            var lines = new List<LineInfo>();
            try
            {
                try
                {
                    // Opens with a 5000 ms timeout only when not already open, and opened records
                    // that so the finally block closes only what this method opened; a failed open
                    // is swallowed and reading goes ahead anyway.
                    if (!phid.IsOpen) { phid.Open(5000); opened = true; }
                } catch { }

                Type type = phid.GetType();
                // A subclass gets its own properties first under a heading, skipping those
                // declared on Phidget, then a blank line and the base properties; a plain Phidget
                // gets only the base list.
                if (type != typeof(Phidget))
                {
                    //First append the channel specific properties
                    lines.Add(new LineInfo(string.Format("--- {0} Properties ---", type.Name)));
                    AppendPropertyValues(lines, phid, type, true);
                    lines.Add(new LineInfo(""));
                    lines.Add(new LineInfo("--- Phidget Base Class Properties ---"));
                }
                AppendPropertyValues(lines, phid, typeof(Phidget));
            }
            finally
            {
                if (opened)
                {
                    try
                    {
                        phid.Close();
                    } catch { }
                }
            }

            // An exception not caught above skips this assignment and reaches the completion
            // handler as e.Error.
            e.Result = lines;
        }

        /// <summary>
        /// skipBase drops properties declared directly on Phidget; showUnsupported, off by default,
        /// keeps Unsupported and WrongDevice errors, which are otherwise left out, while other
        /// Phidget errors show in gray.
        /// </summary>
        private void AppendPropertyValues(List<LineInfo> result, Phidget phid, Type type, bool skipBase = false, bool showUnsupported = false)
        {
            // Inherited public instance getters are included too, which is why the subclass pass
            // needs skipBase.
            foreach (var prop in type.GetProperties(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).Where(p => p.CanRead))
            {
                if (skipBase && prop.DeclaringType == typeof(Phidget))
                    continue;
                try
                {
                    object obj = prop.GetValue(phid, null);
                    string valueStr;
                    // Arrays are joined element by element, so {1, 2, 3} prints as "1, 2, 3"
                    // instead of the array type name.
                    Array array = obj as Array;
                    if (array != null)
                        valueStr = string.Join(", ", array.Cast<object>());
                    else
                        valueStr = (obj != null) ? obj.ToString() :"null";
                    // Name and value are split by a tab so they align at the tab stop set in the
                    // constructor.
                    result.Add(new LineInfo(string.Format("{0}:\t{1}", prop.Name, valueStr)));
                }
                catch (System.Reflection.TargetInvocationException e) when (e.InnerException is PhidgetException epInner)
                {
                    // Check for specific exceptions that should be ignored.
                    if(showUnsupported || (epInner.ErrorCode != ErrorCode.Unsupported && epInner.ErrorCode != ErrorCode.WrongDevice))
                        result.Add(new LineInfo(string.Format("{0}:\t{1}", prop.Name, EnumHelper.GetDescription(epInner.ErrorCode)), Color.Gray));
                }
                catch {
                }
            }
        }

        /// <summary>
        /// On error the message is appended after the loading line; otherwise the box is cleared
        /// and refilled. A window closed while loading shows nothing.
        /// </summary>
        void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // The form may have been closed while the worker ran, and the box must not be touched
            // then.
            if (IsDisposed)
                return;
            if (e.Error != null)
            {
                this.propsTxtBox.AppendText("Failure: " + e.Error.Message);
            }
            else
            {
                var lines = e.Result as List<LineInfo>;
                // Painting stops while the box is cleared and refilled.
                SendMessage(propsTxtBox.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
                try
                {
                    this.propsTxtBox.Clear();
                    this.propsTxtBox.SelectionColor = Color.Black;
                    foreach (var line in lines)
                    {
                        // Setting SelectionColor while the caret is at the end colors the text
                        // appended next.
                        this.propsTxtBox.SelectionColor = line.Color;
                        this.propsTxtBox.AppendText(line.Line + Environment.NewLine);
                    }
                    // Move the cursor back to the beginning and scroll to top.
                    propsTxtBox.SelectionStart = 0;
                    propsTxtBox.SelectionLength = 0;
                    propsTxtBox.ScrollToCaret();
                }
                finally
                {
                    // Painting is turned back on in finally so a failure while filling cannot
                    // leave the box frozen; Refresh draws what was suppressed.
                    SendMessage(propsTxtBox.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
                    propsTxtBox.Refresh();
                }
            }
        }
    }
}
