// Stand-in for Windows' netsh, for "advfirewall firewall add rule ..." and "advfirewall firewall delete rule ...".
// Rules are kept where Windows keeps them, as values of
// HKLM\SYSTEM\CurrentControlSet\Services\SharedAccess\Parameters\FirewallPolicy\FirewallRules in Windows' own form
// ("v2.10|Action=Allow|Active=TRUE|Dir=In|Protocol=6|Profile=Domain|App=<program>|Name=<name>|"), so they can be read back.
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

static class Netsh
{
    const string rulesKey = @"SYSTEM\CurrentControlSet\Services\SharedAccess\Parameters\FirewallPolicy\FirewallRules";

    static int Main(string[] args)
    {
        if (args.Length < 4 || !string.Join(" ", args.Take(4)).Equals("advfirewall firewall " + args[2] + " rule", StringComparison.OrdinalIgnoreCase))
            return usage(args);
        var options = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (string arg in args.Skip(4))
        {
            int eq = arg.IndexOf('=');
            if (eq > 0)
                options[arg.Substring(0, eq)] = arg.Substring(eq + 1);
        }
        if (!options.ContainsKey("name"))
            return usage(args);

        using (RegistryKey rules = Registry.LocalMachine.CreateSubKey(rulesKey))
        {
            switch (args[2].ToLowerInvariant())
            {
                case "add":
                    if (!options.ContainsKey("dir") || !options.ContainsKey("action"))
                        return usage(args);
                    rules.SetValue("{" + Guid.NewGuid().ToString().ToUpperInvariant() + "}", rule(options));
                    Console.WriteLine("Ok.");
                    return 0;
                case "delete":
                    // Every rule of that name goes, or only those for the given program.
                    string[] matches = rules.GetValueNames().Where(v =>
                        ((string)rules.GetValue(v)).Contains("|Name=" + options["name"] + "|") &&
                        (!options.ContainsKey("program") || ((string)rules.GetValue(v)).Contains("|App=" + options["program"] + "|"))).ToArray();
                    if (matches.Length == 0)
                    {
                        Console.WriteLine("No rules match the specified criteria.");
                        return 1;
                    }
                    foreach (string value in matches)
                        rules.DeleteValue(value);
                    Console.WriteLine("\nDeleted " + matches.Length + " rule(s).\nOk.");
                    return 0;
            }
        }
        return usage(args);
    }

    /// <summary>
    /// Only action, enable, dir, protocol, profile, program and name reach the stored rule; other
    /// options such as localport are dropped, whereas Windows' netsh also records them (localport=
    /// becomes an LPort= field).
    /// </summary>
    static string rule(Dictionary<string, string> options)
    {
        string text = "v2.10|Action=" + word(options["action"]) + "|Active=" +
            (options.ContainsKey("enable") && options["enable"].Equals("no", StringComparison.OrdinalIgnoreCase) ? "FALSE" : "TRUE") +
            "|Dir=" + word(options["dir"]) + "|";
        string protocol;
        if (options.TryGetValue("protocol", out protocol) && !protocol.Equals("any", StringComparison.OrdinalIgnoreCase))
            text += "Protocol=" + (protocol.Equals("tcp", StringComparison.OrdinalIgnoreCase) ? "6" :
                protocol.Equals("udp", StringComparison.OrdinalIgnoreCase) ? "17" : protocol) + "|";
        string profiles;
        if (options.TryGetValue("profile", out profiles) && !profiles.Equals("any", StringComparison.OrdinalIgnoreCase))
            foreach (string profile in profiles.Split(','))
                text += "Profile=" + word(profile) + "|";
        if (options.ContainsKey("program"))
            text += "App=" + options["program"] + "|";
        return text + "Name=" + options["name"] + "|";
    }

    // "in" becomes "In", as Windows writes it.
    static string word(string value)
    {
        return value.Length == 0 ? value : char.ToUpperInvariant(value[0]) + value.Substring(1).ToLowerInvariant();
    }

    static int usage(string[] args)
    {
        Console.WriteLine("The following command was not found: " + string.Join(" ", args) + ".");
        return 1;
    }
}
