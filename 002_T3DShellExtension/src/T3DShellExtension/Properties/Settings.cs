/*
 * Application-scoped settings for the shell extension, read through one synchronized default
 * instance. PrinterIpBase feeds the printer search, and PrinterPort forms the port of each upload
 * address.
 */
using System.Configuration;

namespace T3DShellExtension.Properties
{
  internal sealed class Settings : ApplicationSettingsBase
  {
    private static Settings defaultInstance = (Settings)Synchronized(new Settings());

    public static Settings Default
    {
      get { return defaultInstance; }
    }

    /// <summary>
    /// The network PrinterFinder scans, e.g. "192.168.0."; empty scans the local network.
    /// </summary>
    [ApplicationScopedSetting]
    [DefaultSettingValue("127.0.0.")]
    public string PrinterIpBase
    {
      get { return (string)this["PrinterIpBase"]; }
      set { this["PrinterIpBase"] = value; }
    }

    [ApplicationScopedSetting]
    [DefaultSettingValue("8733")]
    public int PrinterPort
    {
      get { return (int)this["PrinterPort"]; }
      set { this["PrinterPort"] = value; }
    }
  }
}
