// Stand-in for the Windows Runtime radio API (Windows.Devices.Radios), which does not exist off Windows:
// the radio is a device. Only the members BtRadioManager calls. The Bluetooth radio's state lives in a
// small file named by the BTRADIO_STATE environment variable (default: btradio.state in the temp folder),
// so that a later run reports what an earlier run set; BTRADIO_STATE=none says the machine has no adapter.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace Windows.Devices.Radios
{
    public enum RadioState { Unknown = 0, On = 1, Off = 2, Disabled = 3 }

    public enum RadioKind { Other = 0, WiFi = 1, MobileBroadband = 2, Bluetooth = 3, FM = 4 }

    public enum RadioAccessStatus { Unspecified = 0, Allowed = 1, DeniedByUser = 2, DeniedBySystem = 3 }

    public sealed class Radio
    {
        internal static string Setting
        {
            get { return Environment.GetEnvironmentVariable("BTRADIO_STATE") ?? Path.Combine(Path.GetTempPath(), "btradio.state"); }
        }

        internal static bool HasAdapter
        {
            get { return !string.Equals(Setting, "none", StringComparison.OrdinalIgnoreCase); }
        }

        public RadioKind Kind { get { return RadioKind.Bluetooth; } }

        public RadioState State
        {
            get
            {
                int value;
                if (File.Exists(Setting) && int.TryParse(File.ReadAllText(Setting).Trim(), out value))
                    return (RadioState)value;
                return RadioState.Off;
            }
        }

        public static Task<RadioAccessStatus> RequestAccessAsync()
        {
            return Task.FromResult(HasAdapter ? RadioAccessStatus.Allowed : RadioAccessStatus.DeniedBySystem);
        }

        public static Task<IReadOnlyList<Radio>> GetRadiosAsync()
        {
            IReadOnlyList<Radio> radios = HasAdapter ? new[] { new Radio() } : new Radio[0];
            return Task.FromResult(radios);
        }

        public Task<RadioAccessStatus> SetStateAsync(RadioState value)
        {
            File.WriteAllText(Setting, ((int)value).ToString());
            return Task.FromResult(RadioAccessStatus.Allowed);
        }
    }
}
