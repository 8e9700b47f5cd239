/*
 * Runs one installer action: the first argument picks install, uninstall or commit, and the later
 * "/name=value" arguments become a case-insensitive parameter map handed to InstallerActions.
 * Unknown verbs do nothing, and both exits return 0.
 */
using System;
using System.Collections.Generic;

namespace ObveVan
{
    static class Program
    {
        static int Main(string[] args)
        {
            if (args.Length == 0)
                return 0;

            var parameters = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Index 0 is the verb, so parsing starts at 1. "/ServiceName=x" maps ServiceName to
            // "x", a bare "/Upgrading" maps to "", and a repeated name keeps its last value.
            for (int i = 1; i < args.Length; i++)
            {
                string arg = args[i];
                if (!arg.StartsWith("/"))
                    continue;
                int eq = arg.IndexOf('=');
                if (eq < 0)
                    parameters[arg.Substring(1)] = "";
                else
                    parameters[arg.Substring(1, eq - 1)] = arg.Substring(eq + 1);
            }

            var actions = new InstallerActions(parameters);
            try
            {
                // The verb is lowercased, so "Install" and "INSTALL" both match.
                switch (args[0].ToLowerInvariant())
                {
                    case "install":
                        actions.Install();
                        break;
                    case "uninstall":
                        actions.Uninstall();
                        break;
                    case "commit":
                        actions.Commit();
                        break;
                    default:
                        break;
                }
            }
            catch
            {
                // never fail the installation on a custom action error
            }
            return 0;
        }
    }
}
