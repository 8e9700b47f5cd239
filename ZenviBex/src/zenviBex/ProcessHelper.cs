using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

/// <summary>
/// Process.GetProcessesByName, which under Mono names every program it runs "mono-sgen":
/// there a process of the program is also found by the program file on its command line.
/// The control panel (single-instance check) and ObveVan (/ProcessToKill) both compile this file.
/// </summary>
static class ProcessHelper
{
	public static Process[] GetProcessesByName(string name)
	{
		if (Type.GetType("Mono.Runtime") == null)
			return Process.GetProcessesByName(name);

		return Process.GetProcesses().Where(p =>
		{
			try
			{
				return string.Equals(p.ProcessName, name, StringComparison.OrdinalIgnoreCase)
					|| File.ReadAllText("/proc/" + p.Id + "/cmdline").Split('\0').Skip(1)
						.Any(arg => Path.GetFileName(arg) == name + ".exe");
			}
			catch
			{
				return false;
			}
		}).ToArray();
	}
}
