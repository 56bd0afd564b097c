// Stand-in for the ASCOM Platform's ASCOM.Helper.Profile: the driver settings store. It keeps one
// registry key a driver under the current user, Software\ASCOM\<DeviceTypeV> Drivers\<driver id>
// (Mono keeps the registry in files under the home folder), with the description as the key's
// default value.
using Microsoft.Win32;

namespace ASCOM.Helper
{
    public class Profile
    {
        public string DeviceTypeV { get; set; }

        private string KeyName(string driverId, string subKey)
        {
            string name = @"Software\ASCOM\" + DeviceTypeV + @" Drivers\" + driverId;
            return subKey == "" ? name : name + @"\" + subKey;
        }

        public void Register(string driverId, string description)
        {
            WriteValue(driverId, "", description, "");
        }

        public void Unregister(string driverId)
        {
            Registry.CurrentUser.DeleteSubKeyTree(KeyName(driverId, ""), false);
        }

        /// <summary>
        /// Returns "" when the value or its key is absent.
        /// </summary>
        public string GetValue(string driverId, string name, string subKey)
        {
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(KeyName(driverId, subKey)))
            {
                return key == null ? "" : (string)key.GetValue(name, "");
            }
        }

        public void WriteValue(string driverId, string name, string value, string subKey)
        {
            using (RegistryKey key = Registry.CurrentUser.CreateSubKey(KeyName(driverId, subKey)))
            {
                key.SetValue(name, value);
            }
        }
    }
}
