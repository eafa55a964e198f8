// Stand-in for the device's Microsoft.WindowsMobile.Status (the Windows Mobile state and
// notification broker). The device is not here: the owner name and the phone operator are
// read from the same registry values the device keeps them in. No broker is here to watch
// them, so Changed is never raised.
using System;
using Microsoft.Win32;

namespace Microsoft.WindowsMobile.Status
{
    public enum SystemProperty { OwnerName }

    public class ChangeEventArgs : EventArgs
    {
        public object NewValue;
        public ChangeEventArgs(object newValue) { NewValue = newValue; }
    }

    public delegate void ChangeEventHandler(object sender, ChangeEventArgs args);

    public class SystemState : IDisposable
    {
        public event ChangeEventHandler Changed;
        public SystemProperty Property;

        public SystemState(SystemProperty property) { Property = property; }

        public static string OwnerName
        {
            get { return ReadValue(@"ControlPanel\Owner", "Name"); }
        }

        public static string PhoneOperatorName
        {
            get { return ReadValue(@"System\State\Phone", "Current Operator Name"); }
        }

        private static string ReadValue(string key, string name)
        {
            using (RegistryKey reg = Registry.CurrentUser.OpenSubKey(key))
                return reg == null ? "" : (reg.GetValue(name) as string ?? "");
        }

        public void Dispose() { Changed = null; }
    }
}
