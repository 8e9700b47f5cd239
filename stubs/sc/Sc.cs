// Stand-in for Windows' sc.exe (service control): create, config, description, start and delete, working on
// the service keys HKLM\SYSTEM\CurrentControlSet\Services\<name> that the System.ServiceProcess stand-in reads.
// Options are written as on Windows: "binpath= <path>", "DisplayName= <name>", "start= boot|system|auto|demand|disabled".
// It prints Windows' messages and error codes; the exit code is 0 on success, else 1.
using Microsoft.Win32;
using System;
using System.ServiceProcess;

static class Sc
{
    const string servicesKey = @"SYSTEM\CurrentControlSet\Services\";
    static readonly string[] startModes = { "boot", "system", "auto", "demand", "disabled" };

    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("USAGE:\n        sc <create|config|description|start|delete> <service name> [option= value ...]");
            return 1;
        }
        string command = args[0].ToLowerInvariant(), name = args[1];
        // Windows' sc refuses a create that has no binpath=; this stub creates the service key
        // without an ImagePath value.
        if (command == "create")
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(servicesKey + name))
                if (key != null)
                    return fail("CreateService", key.GetValue("DeleteFlag") != null ? 1072 : 1073);
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(servicesKey + name))
            {
                key.SetValue("Start", (int)ServiceStartMode.Manual, RegistryValueKind.DWord);
                key.SetValue("DisplayName", name);
                return configure(key, args, "CreateService");
            }
        }
        using (RegistryKey key = Registry.LocalMachine.OpenSubKey(servicesKey + name, true))
        {
            if (key == null)
                return fail("OpenService", 1060);
            // A service marked for deletion takes no more commands.
            if (key.GetValue("DeleteFlag") != null)
                return fail(command, 1072);
            switch (command)
            {
                case "config":
                    return configure(key, args, "ChangeServiceConfig");
                case "description":
                    key.SetValue("Description", args.Length > 2 ? args[2] : "");
                    return success("ChangeServiceConfig2");
                case "delete":
                    key.SetValue("DeleteFlag", 1, RegistryValueKind.DWord);
                    break;
                case "start":
                    break;
                default:
                    return fail(command, 87);
            }
        }
        ServiceController controller = new ServiceController(name);
        try
        {
            if (command == "delete")
            {
                // Reading the status deletes a stopped service now; a running one goes when it stops.
                ServiceControllerStatus status = controller.Status;
                return success("DeleteService");
            }
            controller.Start();
            // This stub always reports state 4 RUNNING, whereas Windows' sc start usually reports
            // state 2 START_PENDING.
            Console.WriteLine("SERVICE_NAME: " + name + "\n        STATE              : 4  RUNNING");
        }
        catch (InvalidOperationException e)
        {
            Console.WriteLine("[SC] " + command + " FAILED:\n\n" + e.Message);
            return 1;
        }
        return 0;
    }

    // Applies the "option= value" pairs that follow the service name.
    static int configure(RegistryKey key, string[] args, string operation)
    {
        for (int i = 2; i + 1 < args.Length; i += 2)
        {
            switch (args[i].ToLowerInvariant())
            {
                case "binpath=":
                    key.SetValue("ImagePath", args[i + 1]);
                    break;
                case "displayname=":
                    key.SetValue("DisplayName", args[i + 1]);
                    break;
                case "start=":
                    // Only the five listed start values are taken; Windows' sc also accepts start=
                    // delayed-auto, which gives error 87 in this stub.
                    int start = Array.IndexOf(startModes, args[i + 1].ToLowerInvariant());
                    if (start < 0)
                        return fail(operation, 87);
                    key.SetValue("Start", start, RegistryValueKind.DWord);
                    break;
                default:
                    return fail(operation, 87);
            }
        }
        return success(operation);
    }

    static int success(string operation)
    {
        Console.WriteLine("[SC] " + operation + " SUCCESS");
        return 0;
    }

    static int fail(string operation, int error)
    {
        string message = error == 1060 ? "The specified service does not exist as an installed service." :
            error == 1072 ? "The specified service has been marked for deletion." :
            error == 1073 ? "The specified service already exists." : "The parameter is incorrect.";
        Console.WriteLine("[SC] " + operation + " FAILED " + error + ":\n\n" + message);
        return 1;
    }
}
