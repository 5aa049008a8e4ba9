// Stand-in for the Windows Runtime Bluetooth adapter (Windows.Devices.Bluetooth), which does not exist off
// Windows. Only the members BtRadioManager calls. There is an adapter with low-energy and central-role
// support unless BTRADIO_STATE=none (see Radio.cs).
using System.Threading.Tasks;
using Windows.Devices.Radios;

namespace Windows.Devices.Bluetooth
{
    public sealed class BluetoothAdapter
    {
        public bool IsLowEnergySupported { get { return true; } }

        public bool IsCentralRoleSupported { get { return true; } }

        public static Task<BluetoothAdapter> GetDefaultAsync()
        {
            return Task.FromResult(Radio.HasAdapter ? new BluetoothAdapter() : null);
        }
    }
}
