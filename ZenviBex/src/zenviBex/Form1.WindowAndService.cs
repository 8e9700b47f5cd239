using BrightIdeasSoftware;
using Microsoft.WindowsAPICodePack.Dialogs;
using Newtonsoft.Json;
using Phidget22;
using zenviBex.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Security.Policy;
using System.ServiceProcess;
using System.Threading;
using System.Windows.Forms;

namespace zenviBex
{
	public partial class Form1 : Form, IMessageFilter
	{
		/// <summary>
		/// Fills the network server config with defaults and rewrites the whole file. With
		/// overrideAll false only missing keys are added, so user edits survive; with overrideAll
		/// true every default is reapplied and the publish name and password are removed.
		/// </summary>
		void createNetworkServiceConfigFile(bool overrideAll)
		{
			String logsDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Phidgets";
			// Backslashes become forward slashes so every path written into the config uses one
			// separator style.
			logsDir = logsDir.Replace('\\', '/');

			String docrootDir = networkServicePath;
			// networkServicePath may be null; then the docroot and mimetypes keys are neither
			// added nor overwritten, even when overrideAll is true.
			if (docrootDir != null)
			{
				docrootDir = docrootDir.Replace('\\', '/');
			}

			if (overrideAll || !networkServerConfig.Exists("phidget.logging.level"))
			{
				networkServerConfig.Set("phidget.logging.level", "info");
			}

			if (overrideAll || !networkServerConfig.Exists("phidget.logging.file"))
			{
				networkServerConfig.Set("phidget.logging.file", logsDir + "/logs/Phidget22NetworkServer_networkserver.log");
			}

			if (overrideAll || !networkServerConfig.Exists("phidget.enabled"))
			{
				networkServerConfig.Set("phidget.enabled", true);
			}

			if (overrideAll || !networkServerConfig.Exists("phidget.network.ipv4.port"))
			{
				networkServerConfig.Set("phidget.network.ipv4.port", 5661);
			}

			if (overrideAll || !networkServerConfig.Exists("phidget.network.publish.enabled"))
			{
				networkServerConfig.Set("phidget.network.publish.enabled", true);
			}

			// Unlike the other keys, the publish name gets no default. Reset removes it, and a
			// normal pass leaves whatever is there.
			if (overrideAll && networkServerConfig.Exists("phidget.network.publish.name"))
			{
				networkServerConfig.Remove("phidget.network.publish.name");
			}

			// The password is likewise only removed on reset and never defaulted, so a fresh
			// config starts with no password key.
			if (overrideAll && networkServerConfig.Exists("phidget.auth.password"))
			{
				networkServerConfig.Remove("phidget.auth.password");
			}

			if (overrideAll || !networkServerConfig.Exists("phidget.www.enabled"))
			{
				networkServerConfig.Set("phidget.www.enabled", true);
			}

			if (docrootDir != null)
			{
				if (overrideAll || !networkServerConfig.Exists("phidget.www.docroot"))
				{
					networkServerConfig.Set("phidget.www.docroot", docrootDir + "/html/");
				}
			}

			if (overrideAll || !networkServerConfig.Exists("phidget.www.logging.level"))
			{
				networkServerConfig.Set("phidget.www.logging.level", "info");
			}

			if (overrideAll || !networkServerConfig.Exists("phidget.www.logging.accesslog"))
			{
				networkServerConfig.Set("phidget.www.logging.accesslog", logsDir + "/logs/Phidget22NetworkServer_access.log");
			}

			if (docrootDir != null)
			{
				if (overrideAll || !networkServerConfig.Exists("phidget.www.mimetypes"))
				{
					networkServerConfig.Set("phidget.www.mimetypes", docrootDir + "/etc/mimetypes.kv");
				}
			}

			if (overrideAll || !networkServerConfig.Exists("phidget.www.network.ipv4.port"))
			{
				networkServerConfig.Set("phidget.www.network.ipv4.port", 8989);
			}

			if (overrideAll || !networkServerConfig.Exists("phidget.feature.dictionary.enabled"))
			{
				networkServerConfig.Set("phidget.feature.dictionary.enabled", true);
			}

			if (overrideAll || !networkServerConfig.Exists("phidget.feature.control.enabled"))
			{
				networkServerConfig.Set("phidget.feature.control.enabled", true);
			}

			if (overrideAll || !networkServerConfig.Exists("phidget.feature.dictionary.directory"))
			{
				// Gives a path like "C:/ProgramData/Phidgets/dictionary.d" once the separators are
				// swapped.
				String dictionaryDir = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Phidgets\\dictionary.d";
				dictionaryDir = dictionaryDir.Replace('\\', '/');
				networkServerConfig.Set("phidget.feature.dictionary.directory", dictionaryDir);
			}

			//Write new file
			using (StreamWriter writer = new StreamWriter(new FileStream(networkServerConfigFile.FullName, FileMode.Create)))
			{
				// FileMode.Create truncates the existing file, so the rendered config replaces it
				// completely.
				writer.Write(networkServerConfig.RenderPC());
			}
		}

		/// <summary>
		/// Shows the message and stack trace, then asks the message loop to end. Code after the
		/// call still runs until the loop returns.
		/// </summary>
		public static void unexpectedExceptionHandler(Exception e)
		{
			MessageBox.Show("Unexpected Exception, Exiting: " + Environment.NewLine + e.Message + Environment.NewLine + e.StackTrace, "Phidget Control Panel Fatal Exception", MessageBoxButtons.OK, MessageBoxIcon.Error);
			Application.Exit();
		}

		private void Form1_Resize(object sender, EventArgs e)
		{
			//hide the form when minimized
			if (FormWindowState.Minimized == this.WindowState)
			{
				// Hiding on minimize keeps the app in the tray only, with no taskbar button.
				this.Hide();
			}

			// windowShown stays false until Form1_Shown, so resizes during startup are not saved.
			// Minimized is skipped so the stored state is never Minimized.
			if (this.windowShown && this.WindowState != FormWindowState.Minimized && this.WindowState != this.lastSavedWindowState)
			{
				this.lastSavedWindowState = this.WindowState;
				saveWindowPosition();
			}

			// The pending updates dialog waits until the window is visible again, so it is never
			// shown while the form is in the tray.
			if (this.WindowState != FormWindowState.Minimized && showUpdatesPending)
			{
				showUpdatesPending = false;
				// The two DoEvents calls let the restore finish painting before the modal dialog
				// blocks the loop.
				Application.DoEvents();
				Application.DoEvents();
				Updates ud = new Updates(this);
				ud.Owner = this;
				ud.ShowDialog();
			}
		}

		private void UpdateIcons()
		{
			// The small icon size is asked for at this window's DPI, not the system DPI, so
			// per-monitor scaling gets a crisp icon.
			int requiredIconSizeSmall = GetSystemMetricsForDpi(SM_CXSMICON, (uint)DpiHelper.DeviceDpi(this));

			Assembly assembly = Assembly.GetExecutingAssembly();
			string iconResourceName = assembly.GetManifestResourceNames()
				.FirstOrDefault(name => name.EndsWith("phidget_icon.ico"));

			if (iconResourceName != null)
			{
				using (Stream stream = assembly.GetManifestResourceStream(iconResourceName))
				{
					if (stream != null)
					{
						// Load both small and large icons
						Icon small_icon = new Icon(stream, requiredIconSizeSmall, requiredIconSizeSmall);
						// WM_SETICON does not take ownership of the handle. The Icon object must
						// stay alive in a field while the window uses it.
						SendMessage(this.Handle, WM_SETICON, (IntPtr)ICON_SMALL, small_icon.Handle);
						// Replace the previous small-icon handle once the window owns the new one.
						_currentDpiSmallIcon?.Dispose();
						_currentDpiSmallIcon = small_icon;

						// The small icon read the stream to its end: the large one reads it again
						// from the start.
						stream.Position = 0;
						Icon large_icon = new Icon(stream);
						SendMessage(this.Handle, WM_SETICON, (IntPtr)ICON_BIG, large_icon.Handle);
						// Replace the previous large-icon handle once the window owns the new one.
						_currentDpiLargeIcon?.Dispose();
						_currentDpiLargeIcon = large_icon;
					}
				}
			}
		}

		/// <summary>
		/// Errors are swallowed so a failed rescale never ends the app. The window just keeps its
		/// old sizes.
		/// </summary>
		private void Form1_DpiChanged(object sender, EventArgs e)
		{
			try
			{
				updateScaling();
				UpdateIcons();
			}
			catch (Exception)
			{
			}
		}

		private void Form1_Shown(object sender, EventArgs e)
		{
			//Update icon DPI scaling
			try
			{
				UpdateIcons();
			}
			catch (Exception)
			{
			}

			//remember initial window state
			this.lastSavedWindowState = WindowState;
			this.windowShown = true;

			// ResizeEnd is hooked only after the first show, so the initial layout does not
			// trigger a settings save.
			ResizeEnd += new System.EventHandler(Form1_ResizeEnd);
		}

		private void updateScaling()
		{
			// If DeviceDpi and startingDpi are both ints this is integer division, and 144/96
			// gives 1, not 1.5.
			float factor = (DpiHelper.DeviceDpi(this) / startingDpi);

			//update menu font scaling
			Font menuFont = new Font(startingMenuFont.FontFamily,
									 startingMenuFont.Size * factor,
									 startingMenuFont.Style);
			Font statusFont = new Font(startingStatusFont.FontFamily,
										startingStatusFont.Size * factor,
										startingStatusFont.Style);

			menuStrip1.Font = menuFont;
			deviceMenuStrip.Font = menuFont;
			portMenuStrip.Font = menuFont;
			channelMenuStrip.Font = menuFont;
			serverMenuStrip.Font = menuFont;

			statusStrip1.Font = statusFont;

			//update menu scaling
			float dpiScaling = (DpiHelper.DeviceDpi(this) / 96f);
			// 96 DPI is the 100% baseline. At 144 DPI the icons become 24 px.
			int iconSize = (int)Math.Round(16 * dpiScaling);
			Size finalImageScalingSize = new Size(iconSize, iconSize);

			menuStrip1.ImageScalingSize = finalImageScalingSize;
			deviceMenuStrip.ImageScalingSize = finalImageScalingSize;
			portMenuStrip.ImageScalingSize = finalImageScalingSize;
			channelMenuStrip.ImageScalingSize = finalImageScalingSize;
			serverMenuStrip.ImageScalingSize = finalImageScalingSize;

			statusStrip1.ImageScalingSize = finalImageScalingSize;

			// Rescale ObjectListView columns BEFORE loading images
			RescaleDevicesTableColumns(DpiHelper.DeviceDpi(this) / 96.0f);

			// Update ObjectListView image list with new DPI
			UpdateTreeListViewImageList();

			// Refit the SBC table for the new DPI (fonts, widths).
			AutoFitSBCTableColumns();
		}

		private void UpdateTreeListViewImageList()
		{
			try
			{
				// Calculate target size for current DPI
				float dpiScale = DpiHelper.DeviceDpi(this) / 96.0f;
				// Same 16 px logical size as the menu icons, for example 20 px at 120 DPI.
				int targetSize = (int)Math.Round(16 * dpiScale);

				ImageList newImageList = new ImageList
				{
					ImageSize = new Size(targetSize, targetSize),
					ColorDepth = ColorDepth.Depth32Bit
				};

				// Load PNG images for this DPI
				string[] imageKeys = new[] { "netauth", "net", "vinths", "vint", "virtual", "usb", "update", "wireless"};
				// A key whose image can't be found is just left out, and rows that use it show no
				// image.
				foreach (string key in imageKeys)
				{
					Image img = LoadHighQualityImageForDpi(key, targetSize);
					if (img != null)
					{
						newImageList.Images.Add(key, img);
					}
				}

				// Apply to the table
				devicesTable.SmallImageList = newImageList;
				// SBC table uses the same per-DPI image list so its MAC-address
				// column shows the same status glyphs.
				sbcTable.SmallImageList = newImageList;
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Picks the nearest embedded PNG of 16, 24 or 32 px, rounding up, and lets the ImageList
		/// scale it to targetSize. For example, 20 px takes the 24 px file.
		/// </summary>
		private Image LoadHighQualityImageForDpi(string key, int targetSize)
		{
			// Map target size to appropriate high-quality image
			string resourceName = null;

			if (targetSize <= 16)
			{
				resourceName = $"zenviBex.Resources.{key}_16.png";
			}
			else if (targetSize <= 24)
			{
				resourceName = $"zenviBex.Resources.{key}_24.png";
			}
			else
			{
				resourceName = $"zenviBex.Resources.{key}_32.png";
			}

			try
			{
				Assembly assembly = Assembly.GetExecutingAssembly();
				using (Stream stream = assembly.GetManifestResourceStream(resourceName))
				{
					if (stream != null)
					{
						// The stream is disposed when the using block ends, while GDI+ may still
						// need the source stream of an image made with Image.FromStream: the image
						// returned is a copy that does not need it.
						using (Image image = Image.FromStream(stream))
							return new Bitmap(image);
					}
				}
			}
			catch (Exception)
			{
			}

			// Try existing resource properties as backup
			try
			{
				// The fallback looks up "key_size" with the exact target size, for example
				// "usb_20". It returns null if no such resource exists.
				return (Image)(zenviBex.Properties.Resources.ResourceManager.GetObject(string.Format("{0}_{1}", key, targetSize)));
			}
			catch 
			{
			}

			return null;
		}

		/// <summary>
		/// Records the column widths as the table has them now and uses them as the 1x baseline for
		/// later rescaling. It must run before any DPI scaling has been applied.
		/// </summary>
		private void CaptureDevicesTableDesignWidths()
		{
			try
			{
				devicesTableDesignLogicalWidths.Clear();
				ColumnHeader[] columns = new ColumnHeader[devicesTable.Columns.Count];
				((System.Collections.ICollection)devicesTable.Columns).CopyTo(columns, 0);
				foreach (ColumnHeader ch in columns)
				{
					OLVColumn olvCol = ch as OLVColumn;
					if (olvCol != null)
					{
						// Keyed by column object, so columns added after capture are never
						// rescaled.
						devicesTableDesignLogicalWidths[olvCol] = (float)olvCol.Width;
					}
				}
			}
			catch (Exception)
			{
			}
		}

		private void RescaleDevicesTableColumns(float newFactor)
		{
			try
			{
				//Always rescale from a known design baseline to avoid cumulative drift.
				if (devicesTableDesignLogicalWidths.Count == 0)
				{
					CaptureDevicesTableDesignWidths();
				}

				foreach (KeyValuePair<OLVColumn, float> pair in devicesTableDesignLogicalWidths)
				{
					try
					{
						// Width 100 at 1.5 gives 150. The result is always computed from the
						// baseline, never from the current width, so repeated changes don't
						// compound.
						pair.Key.Width = (int)Math.Round(pair.Value * newFactor);
					}
					catch
					{
					}
				}

				devicesTable.PerformLayout();
				devicesTable.Invalidate();
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Monospace font used for the MAC Address column (and matching measurement).
		/// Derives from the table's current font so it follows DPI changes.
		/// </summary>
		Font GetSBCMonoFont()
		{
			Font baseFont = sbcTable.Font;
			// Rebuilt only when the point size changes, which avoids leaking a new Font on every
			// measurement.
			if (sbcMonoFont == null || sbcMonoFont.SizeInPoints != baseFont.SizeInPoints)
			{
				sbcMonoFont?.Dispose();
				// The value font is monospaced so MAC addresses line up, and FitWidth measures
				// with the same font so the sizes agree.
				sbcMonoFont = new Font("Consolas", baseFont.SizeInPoints, FontStyle.Regular, GraphicsUnit.Point);
			}
			return sbcMonoFont;
		}

		/// <summary>
		/// Resize the SBC table's columns to fit their contents. The firmware column is
		/// capped to the space left in the client area, but never below the widest short version.
		/// </summary>
		void AutoFitSBCTableColumns(bool firmwareOnly=false)
		{
			try
			{
				float scale = sbcTable.DeviceDpi / 96f;
				// Padding is in logical pixels and is scaled up, for example 8 becomes 12 at 144
				// DPI.
				int headerPadding = (int)Math.Ceiling(8 * scale);
				int cellPadding = (int)Math.Ceiling(2 * scale);
				int imageWidth = (sbcTable.SmallImageList != null)
					? sbcTable.SmallImageList.ImageSize.Width + (int)Math.Ceiling(4 * scale)
					: 0;

				Font headerFont = sbcTable.HeaderFont ?? sbcTable.Font;
				IEnumerable<_PhidgetSBC_ListItem> items = attachedPhidgetSBCs ?? Enumerable.Empty<_PhidgetSBC_ListItem>();

				// Width of the longest content for a column, using the fonts the values
				// are actually rendered with; second arg decides which rows are included.
				int FitWidth(OLVColumn col, Func<string, bool> include)
				{
					Font valueFont = (col == sbcMacAddressColumn) ? GetSBCMonoFont() : sbcTable.Font;
					int width = TextRenderer.MeasureText(col.Text, headerFont, Size.Empty,
						TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width + headerPadding;
					foreach (_PhidgetSBC_ListItem item in items)
					{
						string text = col.GetStringValue(item);
						if (!include(text)) continue;
						int w = TextRenderer.MeasureText(text, valueFont, Size.Empty,
							TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.NoPadding).Width + cellPadding;
						if (col.Index == 0)
						{
							// The first column gets a fixed 3 px that is not DPI-scaled.
							w += 3;
						} //Add 3 px for item[0]'s padding

						if (col.GetImage(item) != null)
						{
							w += imageWidth;
						}

						width = Math.Max(width, w);
					}
					return width;
				}

				int baseTotal = 0;
				foreach (ColumnHeader ch in sbcTable.Columns)
				{
					OLVColumn col = ch as OLVColumn;
					// Fill columns take whatever space is left and are never fitted. The firmware
					// column is handled separately below.
					if (col == null || col.FillsFreeSpace || col == sbcFirmwareColumn) continue;
					// With firmwareOnly set, the other columns keep their current widths and are
					// only added up.
					if (!firmwareOnly)
					{
						int wantedWidth = FitWidth(col, _ => true);
						if (col.Width != wantedWidth)
							col.Width = wantedWidth;
					}
					baseTotal += col.Width;
				}

				//Firmware width over all rows.
				int firmwareWidth = FitWidth(sbcFirmwareColumn, _ => true);

				// Cap the firmware column to the space left over in the client area,
				// but never below the widest version that matches the short pattern.
				int clientWidth = sbcTable.ClientSize.Width;
				// Client width is 0 before layout. The cap is skipped then and the firmware column
				// takes its full content width.
				if (clientWidth > 0)
				{
					int bestFirmwareWidth = FitWidth(sbcFirmwareColumn,
						text => shortFirmwareVersion.IsMatch(text ?? ""));
					int hintWidth = (int)Math.Ceiling(120 * scale);
					// For example, client 600, other columns 400 and hint 120 leave 80. The column
					// is then max(short, min(full, 80)).
					int leftover = clientWidth - baseTotal - hintWidth;
					// The short-version floor wins over the leftover space, so the table can
					// scroll horizontally instead of cutting short versions.
					firmwareWidth = Math.Max(bestFirmwareWidth,
						Math.Min(firmwareWidth, leftover));
				}

				if (sbcFirmwareColumn.Width != firmwareWidth)
					sbcFirmwareColumn.Width = firmwareWidth;
			}
			catch (Exception)
			{
			}
		}

		private void sbcTable_ClientSizeChanged(object sender, EventArgs e)
		{
			// Only the firmware column depends on the client width.
			AutoFitSBCTableColumns(firmwareOnly: true);
		}

		/// <summary>
		/// Keeps a fill column from absorbing a resize meant for its neighbours.
		/// adjustingColumnWidths blocks re-entry when the Width changes below raise this event
		/// again.
		/// </summary>
		private void olvTable_ColumnWidthChanging(object sender, ColumnWidthChangingEventArgs e)
		{
			//adjust the width of the column touching the fill column, so the change doesn't
			//cause the other columns to resize with it
			if (adjustingColumnWidths || e.NewWidth < 0)
			{
				return;
			}

			ObjectListView olv = (ObjectListView)sender;
			List<OLVColumn> columns = olv.ColumnsInDisplayOrder;
			OLVColumn changing = olv.GetColumn(e.ColumnIndex);
			int changingIndex = columns.IndexOf(changing);
			int fillIndex = columns.FindIndex(c => c.FillsFreeSpace);
			int delta = e.NewWidth - changing.Width;

			//Ignore when there's no fill column, when the fill column itself is being
			//resized, or when nothing is really changing (eg header style switches
			//re-apply the same width while clicking between ObjectListViews)
			if (changing.FillsFreeSpace || fillIndex < 0 || delta == 0)
			{
				return;
			}

			adjustingColumnWidths = true;
			try
			{
				if (fillIndex > changingIndex)
				{
					if (delta > 0)
					{
						//Fill column after the changed one: shrink it to make room
						columns[fillIndex].Width = Math.Max(0, columns[fillIndex].Width - delta);
					}

					//Shrinking: the fill column takes up the freed space
					return;
				}

				//Fill column before the changed one: shrink or grow the neighbours, since
				//otherwise the resulting fill space just gets spent on growing the changed column
				List<OLVColumn> rightColumns = columns.GetRange(changingIndex + 1, columns.Count - changingIndex - 1);
				// The minimum is in logical pixels and scales with the table's DPI.
				int minWidth = (int)Math.Round(NeighbourColumnMinLogicalWidth * olv.DeviceDpi / 96f);

				if (rightColumns.Count == 0)
				{
					//Nowhere to put fill space, so just cancel the change outright
					delta = 0;
				}
				else if (delta > 0)
				{
					//Growing: never let the neighbours get narrower than the minimum width
					delta = Math.Min(delta, rightColumns.Sum(c => Math.Max(0, c.Width - minWidth)));
				}

				//Always suppress the user's change (cancel the drag or keyboard resize) and
				//apply it ourselves, so the fill column's layout pass doesn't spend any freed
				//space on growing the changed column instead of the neighbours.
				e.Cancel = true;
				// e.NewWidth is set to the width that is actually applied, so ObjectListView's own
				// bookkeeping sees the final value.
				e.NewWidth = changing.Width + delta;

				if (delta > 0)
				{
					int remaining = delta;
					foreach (OLVColumn col in rightColumns)
					{
						// Width is taken from the nearest neighbours first, and none goes below
						// minWidth.
						int reduce = Math.Min(remaining, Math.Max(0, col.Width - minWidth));
						col.Width -= reduce;
						remaining -= reduce;
						if (remaining == 0)
						{
							break;
						}
					}

					changing.Width += delta;
				}
				else if (delta < 0)
				{
					changing.Width += delta;
					// delta is negative here, so the nearest right neighbour grows by exactly the
					// amount the changed column shrank.
					rightColumns[0].Width -= delta;
				}
			}
			catch (Exception)
			{
			}
			finally
			{
				adjustingColumnWidths = false;
			}
		}

		private void devicesTable_DpiChangedAfterParent(object sender, EventArgs e)
		{
			this.devicesTable.RebuildColumns();
		}

		private void sbcTable_DpiChangedAfterParent(object sender, EventArgs e)
		{
			// Rebuild the columns and refit their widths for the new DPI.
			this.sbcTable.RebuildColumns();
			AutoFitSBCTableColumns();
		}

		private void statusStrip1_DpiChangedAfterParent(object sender, EventArgs e)
		{
			statusStrip1.PerformLayout();
			statusStrip1.Invalidate();
		}

		private void menuStrip1_DpiChangedAfterParent(object sender, EventArgs e)
		{
			menuStrip1.PerformLayout();
			menuStrip1.Invalidate();

			deviceMenuStrip.PerformLayout();
			deviceMenuStrip.Invalidate();

			portMenuStrip.PerformLayout();
			portMenuStrip.Invalidate();

			channelMenuStrip.PerformLayout();
			channelMenuStrip.Invalidate();

			serverMenuStrip.PerformLayout();
			serverMenuStrip.Invalidate();
		}

		private void notifyIcon1_DoubleClick(object sender, EventArgs e)
		{
			if (WindowState == FormWindowState.Minimized || !Visible)
				ShowFromTray();
			else
			{
				//Minimize to the tray -- keep app running in background
				WindowState = FormWindowState.Minimized;
				this.Hide();
			}
		}

		/// <summary>
		/// Bring the window back from the tray. base.Show() + Activate() alone are not
		/// enough when the app is minimized: the window is hidden *and* still WS_MINIMIZED,
		/// so the un-minimize must happen first.
		/// </summary>
		void ShowFromTray()
		{
			// Show comes before un-minimizing, as the summary explains. Setting Normal on a hidden
			// window would not bring it back.
			base.Show();
			if (WindowState == FormWindowState.Minimized)
				WindowState = FormWindowState.Normal;
			else
			{
				// A window hidden without being minimized (the tray under Mono) is not resized
				// back, and the resize handler is where a pending updates dialog shows.
				OnResize(EventArgs.Empty);
			}
			Activate();
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			//Allow the single-instance wake-up message through UIPI so a non-elevated
			//second instance can activate this (elevated) window by posting to it. The
			//message carries no data, so the let-through level grants no extra authority.
			ChangeWindowMessageFilterEx(this.Handle, WM_SHOWINSTANCE, MSGFLT_ALLOW, IntPtr.Zero);
		}

		protected override void WndProc(ref Message m)
		{
			// WM_SHOWINSTANCE is checked against 0, which is not a valid registered message, so a
			// failed registration never matches every 0 message.
			if (m.Msg == WM_SHOWINSTANCE && WM_SHOWINSTANCE != 0)
			{
				// The message is ignored while exiting, so a second launch can't bring back a
				// closing window.
				if (!exit) ShowFromTray();
				return;
			}
			base.WndProc(ref m);
		}

		private void exitToolStripMenuItem_Click(object sender, EventArgs e)
		{
			exit = true;
			if (getServiceStatusThread != null && getServiceStatusThread.IsAlive)
				getServiceStatusThread.Abort();
			Close();
		}

		void elevateToAdmin(startupState reason)
		{
			ProcessStartInfo startInfo = new ProcessStartInfo();
			startInfo.UseShellExecute = true;
			startInfo.WorkingDirectory = Environment.CurrentDirectory;
			startInfo.FileName = Application.ExecutablePath;
			// "runas" starts a new elevated copy, passing the pending action by its enum name.
			// This instance exits only if the launch succeeded.
			startInfo.Verb = "runas";
			startInfo.ErrorDialog = true;
			startInfo.ErrorDialogParentHandle = this.Handle;
			startInfo.Arguments = reason.ToString();

			try
			{
				Process.Start(startInfo);
				Application.Exit();
			}
			catch
			{
				// This path is reached when the user declines the elevation prompt, because
				// Process.Start throws and this instance keeps running.
				MessageBox.Show("Failed to gain administrator priviledges", "Insufficient Priviledges", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

		}

		/// <summary>
		/// Called when the Network Server service is not registered with the SCM. Stops the
		/// status-poll thread and puts the controls into the "not installed" state.
		/// </summary>
		public void setNotInstalled()
		{
			if (getServiceStatusThread != null && getServiceStatusThread.IsAlive)
				getServiceStatusThread.Abort();

			startupType.Enabled = false;
			toolStripServiceStatus.Text = "Network Server: Not Installed";
			// Later handlers use serviceController without checking for null. After this they fall
			// into their exception catches.
			serviceController = null;
		}

		// Invoked on the UI thread by the status thread. Refreshes the service
		// controller and updates the status label, the Start/Stop button, and the
		// startup-type combo.
		public void updateServiceStatus()
		{
			try
			{
				serviceController.Refresh();
				toolStripServiceStatus.Text = "Network Server: " + serviceController.Status.ToString();
				if (serviceController.Status == ServiceControllerStatus.Running)
				{
					if (startStopButton.Text != "Stop")
						startStopButton.Text = "Stop";
				}

				if (serviceController.Status == ServiceControllerStatus.Stopped)
				{
					if (startStopButton.Text != "Start")
						startStopButton.Text = "Start";
				}

				// The combo is left alone while it has focus, so polling does not overwrite a
				// choice the user is in the middle of making.
				if (!this.startupType.Focused)
				{
					String startupTypeStr = serviceController.ServiceStart.ToString();
					startupType.Text = startupTypeStr;
					Boolean enableControl = !startupTypeStr.Equals("Disabled");
					startStopButton.Enabled = enableControl;
					restartButton.Enabled = enableControl;
				}

				notifyIcon1.Text = "Phidget22 Control Panel - Network Server is " + serviceController.Status.ToString();
			}
			catch (System.Runtime.Serialization.SerializationException)
			{
			}
			catch (System.Net.Sockets.SocketException)
			{
			}
			catch (System.Runtime.Remoting.RemotingException)
			{
			}
			catch (System.Security.SecurityException)
			{
			}
			catch (System.UnauthorizedAccessException)
			{
			}
			catch (System.InvalidOperationException)
			{
				// InvalidOperationException is treated as the service no longer being registered.
				serviceController = null;
				setNotInstalled();
			}
			catch (Exception ex)
			{
				unexpectedExceptionHandler(ex);
			}
		}

		// Polls the service status every second on a worker thread, posting results
		// back to the UI thread via Invoke().
		public void getServiceStatusThreadFunction()
		{
			while (true)
			{
				// Invoke blocks until the UI thread runs the update, so polls never pile up. It
				// throws once the form's handle is gone.
				this.Invoke(new UpdateHandler(updateServiceStatus));

				Thread.Sleep(1000);
			}

		}

		/// <summary>
		/// Clicking the close (X) button should minimize the app to the system tray rather than exiting.
		/// Use File > Exit to actually close the application.
		/// </summary>
		private void Form1_FormClosing(object sender, FormClosingEventArgs e)
		{
			saveWindowPosition();

			//If user clicked X and we're not exiting via File > Exit, just minimize to tray
			if (e.CloseReason == CloseReason.UserClosing && !exit)
			{
				// Minimize to tray
				this.WindowState = FormWindowState.Minimized;
				this.Hide();

				e.Cancel = true;
				return;
			}

			e.Cancel = false;
		}

		private void saveWindowPosition()
		{
			// RestoreBounds is used when maximized so the saved size is the normal one.
			Rectangle bounds = (this.WindowState == FormWindowState.Normal) ? this.DesktopBounds : this.RestoreBounds;

			float factor = ((float)DpiHelper.DeviceDpi(this)) / 96.0f;
			// Width and height are stored in 96 DPI units, so 1500 px at 150% is saved as 1000. X
			// and Y stay in raw pixels.
			Rectangle newSetting = new Rectangle(bounds.X, bounds.Y, (int)(bounds.Width / factor), (int)(bounds.Height / factor));

			Settings.Default.windowPosition = newSetting;
			// Minimized is stored as Normal so the next launch never starts hidden.
			Settings.Default.windowState = this.WindowState == FormWindowState.Minimized ? FormWindowState.Normal : this.WindowState;

			if (okToSaveSettings)
			{
				Settings.Default.Save();
			}

		}

		/// <summary>
		/// Save the window position after a manual resize ends.
		/// </summary>
		private void Form1_ResizeEnd(object sender, EventArgs eventArgs)
		{
			this.saveWindowPosition();
		}

		// Switches the controller between Automatic / Manual / Disabled startup modes
		// based on the selected combo entry. Disabled also locks out Start/Restart.
		private void startupType_SelectedIndexChanged(object sender, EventArgs eventArgs)
		{
			try
			{
				// Setting ServiceStart is done through the startup combo; a failure in it is
				// swallowed and the combo is corrected by the next poll.
				if (startupType.Text.Equals("Automatic"))
				{
					serviceController.ServiceStart = ServiceStart.Automatic;
				}

				if (startupType.Text.Equals("Manual"))
				{
					serviceController.ServiceStart = ServiceStart.Manual;
				}

				if (startupType.Text.Equals("Disabled"))
				{
					serviceController.ServiceStart = ServiceStart.Disabled;
					startStopButton.Enabled = false;
					restartButton.Enabled = false;
				}
				else
				{
					startStopButton.Enabled = true;
					restartButton.Enabled = true;
				}
			}
			catch (System.Security.SecurityException)
			{
			}
			catch (System.IO.IOException)
			{
			}
			catch (System.UnauthorizedAccessException)
			{
			}
			catch (System.ObjectDisposedException)
			{
			}
			catch (Exception ex)
			{
				unexpectedExceptionHandler(ex);
			}
		}

		private void startButton_Click(object sender, EventArgs e)
		{
			if (!IsAdmin)
			{
				elevateToAdmin(startupState.StartStopServer);
				return;
			}
			startStopButtonFunc();
		}

		// Toggles the service between Running and Stopped based on the current
		// status. Runs on whichever UI thread invokes it (button click via
		// elevation, or relaunched with command-line arg).
		private void startStopButtonFunc()
		{
			try
			{
				restartButton.Enabled = false;
				startStopButton.Enabled = false;
				// The button text must agree with the status, which blocks a second toggle while
				// an earlier one is still in flight.
				if ((serviceController.Status == ServiceControllerStatus.Stopped) && (startStopButton.Text.Equals("Start")))
				{
					startStopButton.Text = "Wait...";
					startService();
				}
				else if ((serviceController.Status == ServiceControllerStatus.Running) && (startStopButton.Text.Equals("Stop")))
				{
					startStopButton.Text = "Wait...";
					stopService();
				}
			}
			catch (System.Security.SecurityException)
			{
			}
			catch (System.IO.IOException)
			{
			}
			catch (System.UnauthorizedAccessException)
			{
			}
			catch (System.ObjectDisposedException)
			{
			}
			catch (Exception ex)
			{
				unexpectedExceptionHandler(ex);
			}
			finally
			{
				// The finally block reads Status again and throws if serviceController is null.
				// Any other status, including pending, shows "Stop".
				if (serviceController.Status == ServiceControllerStatus.Stopped)
				{
					startStopButton.Text = "Start";
				}
				else
				{
					startStopButton.Text = "Stop";
				}

				startStopButton.Enabled = true;
				restartButton.Enabled = true;
			}
		}

		// Single-shot restart of the Network Server service. Runs on whichever UI
		// thread invokes it (button click via elevation, or relaunched command-line).
		private void restartButtonFunc()
		{
			restartButton.Enabled = false;
			startStopButton.Enabled = false;

			restartButton.Text = "Wait...";
			restartService();

			//Set the buttons to the appropriate state to represent the new service state.
			if (serviceController.Status == ServiceControllerStatus.Stopped)
			{
				startStopButton.Text = "Start";
			}
			else
			{
				startStopButton.Text = "Stop";
			}

			restartButton.Text = "Restart";
			startStopButton.Enabled = true;
			restartButton.Enabled = true;
		}

		private void restartButton_Click(object sender, EventArgs e)
		{
			if (!IsAdmin)
			{
				elevateToAdmin(startupState.RestartService);
				return;
			}
			restartButtonFunc();
		}

		void restartService()
		{
			try
			{
				stopService();
				// This waits with no timeout for Stopped, so a service that never stops freezes
				// the UI thread.
				serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
				startService();
			}
			catch (System.Security.SecurityException)
			{
			}
			catch (System.IO.IOException)
			{
			}
			catch (System.UnauthorizedAccessException)
			{
			}
			catch (System.ObjectDisposedException)
			{
			}
			catch (Exception ex)
			{
				unexpectedExceptionHandler(ex);
			}
		}

		void startService()
		{
			// Register the local server password before starting; failures are ignored.
			try { registerLocalServerPassword(); } catch { }
			try
			{
				if (serviceController.Status == ServiceControllerStatus.Stopped)
				{
					serviceController.Start();
					// Waits with no timeout on the UI thread.
					serviceController.WaitForStatus(ServiceControllerStatus.Running);
				}
			}
			catch (System.Security.SecurityException)
			{
			}
			catch (System.UnauthorizedAccessException)
			{
			}
			catch (System.InvalidOperationException ex)
			{
				// InvalidOperationException from Start means the service failed to start, for
				// example it is disabled or crashed, and the user is told so.
				MessageBox.Show("Network server failed to start: " + ex.Message, "Error", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Error);
			}
			catch (Exception ex)
			{
				unexpectedExceptionHandler(ex);
			}
		}

		void stopService()
		{
			try
			{
				//If service doesn't respond or take too long the GUI will be frozen
				if (serviceController.Status == ServiceControllerStatus.Running)
				{
					serviceController.Stop();
					serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
				}
			}
			catch (System.Security.SecurityException)
			{
			}
			catch (System.IO.IOException)
			{
			}
			catch (System.UnauthorizedAccessException)
			{
			}
			catch (System.ObjectDisposedException)
			{
			}
			catch (Exception ex)
			{
				unexpectedExceptionHandler(ex);
			}
		}

		/// <summary>
		/// Best-effort service stop: only runs when the caller is admin, swallows any
		/// error (the service may not exist or already be stopped), and skips the UI controls.
		/// </summary>
		public void tryStopService()
		{
			try
			{
				// Without admin rights Stop would fail, so nothing is tried at all.
				if (IsAdmin)
				{
					//If service doesn't respond or take too long the GUI will be frozen
					if (serviceController.Status == ServiceControllerStatus.Running)
					{
						serviceController.Stop();
						serviceController.WaitForStatus(ServiceControllerStatus.Stopped);
					}
				}
			}
			catch
			{
			}
		}

		// Receives idBox.TextChanged - re-reads the config file, updates the
		// phidget.network.publish.name key (or removes it when blank), and writes the
		// config back to disk.
		private void idBox_TextChanged(object sender, EventArgs e)
		{
			try
			{
				// The file is reloaded first so edits made elsewhere since the last read are kept
				// and not overwritten by a stale copy.
				networkServerConfig.Reload();

				// A blank name removes the key rather than storing an empty string.
				if (idBox.Text.Length == 0)
				{
					if (networkServerConfig.Exists("phidget.network.publish.name"))
					{
						networkServerConfig.Remove("phidget.network.publish.name");
					}
				}
				else
				{
					networkServerConfig.Set("phidget.network.publish.name", idBox.Text);
				}

				//Write new file
				using (StreamWriter writer = new StreamWriter(new FileStream(networkServerConfigFile.FullName, FileMode.Create)))
				{
					writer.Write(networkServerConfig.RenderPC());
				}

			}
			catch
			{
			}

		}

		// Receives portBox.TextChanged - validates the new value is an integer,
		// updates phidget.network.ipv4.port, and writes the config back to disk.
		private void portBox_TextChanged(object sender, EventArgs e)
		{
			try
			{
				int result;

				// Every keystroke is parsed; an empty box, as while a new port is typed, is left
				// alone. Range is not checked, so 0 or 70000 is accepted.
				if (portBox.Text.Length == 0)
					return;
				if (!int.TryParse(portBox.Text, out result))
				{
					MessageBox.Show(this, "Port must be a number", "Format Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
					return;
				}

				networkServerConfig.Reload();
				networkServerConfig.Set("phidget.network.ipv4.port", result);

				//Write new file
				using (StreamWriter writer = new StreamWriter(new FileStream(networkServerConfigFile.FullName, FileMode.Create)))
				{
					writer.Write(networkServerConfig.RenderPC());
				}

			}
			catch
			{
			}
		}

		// Receives passBox.TextChanged - updates phidget.auth.password (or removes it
		// when blank) and writes the config back to disk.
		private void passBox_TextChanged(object sender, EventArgs e)
		{
			try
			{
				networkServerConfig.Reload();

				// A blank password removes the key rather than writing an empty one.
				if (passBox.Text.Length == 0)
				{
					if (networkServerConfig.Exists("phidget.auth.password"))
					{
						networkServerConfig.Remove("phidget.auth.password");
					}
				}
				else
				{
					networkServerConfig.Set("phidget.auth.password", passBox.Text);
				}

				//Write new file
				using (StreamWriter writer = new StreamWriter(new FileStream(networkServerConfigFile.FullName, FileMode.Create)))
				{
					writer.Write(networkServerConfig.RenderPC());
				}

			}
			catch
			{
			}
		}

		// Receives phidgetServerEnabledChk.CheckedChanged - toggles
		// phidget.enabled and writes the config back to disk.
		private void phidgetServerEnabledChk_CheckedChanged(object sender, EventArgs e)
		{
			try
			{
				networkServerConfig.Reload();
				networkServerConfig.Set("phidget.enabled", phidgetServerEnabledChk.Checked);

				//Write new file
				using (StreamWriter writer = new StreamWriter(new FileStream(networkServerConfigFile.FullName, FileMode.Create)))
				{
					writer.Write(networkServerConfig.RenderPC());
				}
			}
			catch
			{
			}
		}

	}
}
