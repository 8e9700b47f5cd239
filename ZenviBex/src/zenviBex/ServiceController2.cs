using System;
using System.ServiceProcess;
using Microsoft.Win32;

namespace zenviBex
{
    /// <summary>
    /// The service's controller plus its start mode, which is the Start value of the service's key
    /// HKLM\SYSTEM\CurrentControlSet\Services\&lt;ServiceName&gt;. A service without a key throws
    /// InvalidOperationException, as the controller does.
    /// </summary>
    public class ServiceController2 : ServiceController
    {
        public ServiceController2(string name)
            : base(name)
        {
        }

        public ServiceStart ServiceStart
        {
            get
            {
                using (RegistryKey key = openServiceKey(false))
                    return (ServiceStart)Convert.ToInt32(key.GetValue("Start", (int)ServiceStart.Manual));
            }
            set
            {
                using (RegistryKey key = openServiceKey(true))
                    key.SetValue("Start", (int)value, RegistryValueKind.DWord);
            }
        }

        RegistryKey openServiceKey(bool writable)
        {
            RegistryKey key = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Services\" + ServiceName, writable);
            if (key == null)
                throw new InvalidOperationException("Service " + ServiceName + " was not found");
            return key;
        }
    }
}
