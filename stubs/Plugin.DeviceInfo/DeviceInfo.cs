// Stand-in for Xam.Plugin.DeviceInfo (Plugin.DeviceInfo), which NuGet does not serve: this machine
// is the phone. IsDevice is true unless the setting PHONE_SIMULATOR (environment) is 1 or true.
using System;
using System.IO;

namespace Plugin.DeviceInfo
{
    public static class CrossDeviceInfo
    {
        public static DeviceInfo Current { get; } = new DeviceInfo();
    }

    public class DeviceInfo
    {
        public string Manufacturer => Read("/sys/class/dmi/id/sys_vendor") ?? Environment.OSVersion.Platform.ToString();
        public string Model => Read("/sys/class/dmi/id/product_name") ?? Environment.MachineName;
        public string Id => Read("/etc/machine-id") ?? Environment.MachineName;

        public bool IsDevice
        {
            get
            {
                string simulator = Environment.GetEnvironmentVariable("PHONE_SIMULATOR") ?? "";
                return simulator != "1" && !simulator.Equals("true", StringComparison.OrdinalIgnoreCase);
            }
        }

        static string Read(string path)
        {
            try { return File.ReadAllText(path).Trim(); }
            catch (IOException) { return null; }
            catch (UnauthorizedAccessException) { return null; }
        }
    }
}
