/*
 * Switches the Bluetooth radio on or off from the command line and returns the radio state as the
 * process exit code. Main first checks through the default adapter that Low Energy and the central
 * role are supported. Only then does it act on the first argument and read the state back. Each
 * radio step requests radio access and finds the Bluetooth radio again, and every async call is
 * waited on synchronously.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Windows.Devices.Bluetooth;
using Windows.Devices.Radios;

namespace BtRadioManager
{
    class Program
    {
        static int Main(string[] args)
        {
            // Unknown (0) stays the result when LE support is missing, when no radio is found or
            // when anything throws, since the catch swallows every exception.
            int state = (int)RadioState.Unknown;
            try
            {
                if(isBLESupported())
                {
                    if (args.Length != 0)
                    {
                        // This is a substring match, checked before disable, so "--enable" also
                        // works. An argument matching neither word only reports the state.
                        if(args[0].Contains("enable"))
                        {
                            EnableBtRadio().GetAwaiter().GetResult();
                        }
                        else
                        {
                            if(args[0].Contains("disable"))
                            {
                                DisableBtRadio().GetAwaiter().GetResult();
                            }
                        }
                    }
                    // The state is read after any change, so the exit code is the resulting state,
                    // for example 1 for On or 2 for Off.
                    state = GetBtState();
                }
            }
            catch(Exception)
            {
            }

            return state;
        }

        static private  bool isBLESupported()
        {
            bool status = false;
            BluetoothAdapter adapter = GetBtAdapter().GetAwaiter().GetResult();
            if (adapter != null)
            {
                if (adapter.IsLowEnergySupported && adapter.IsCentralRoleSupported)
                {
                    status = true;
                }
            }
            return status;
        }

        static private async Task<Radio> GetBtRadio()
        {
            Radio btRadio = null;
            if (await Radio.RequestAccessAsync() == RadioAccessStatus.Allowed)
            {
                var radios = await Radio.GetRadiosAsync();
                // This is null when access is denied or no radio is of Bluetooth kind. Callers
                // then skip the change or report Unknown.
                btRadio = radios.FirstOrDefault(radio => radio.Kind == RadioKind.Bluetooth);
            }

            return btRadio;
        }

        static private async Task<BluetoothAdapter> GetBtAdapter()
        {
            return await BluetoothAdapter.GetDefaultAsync();
        }

        static private async Task EnableBtRadio()
        {
            var radio = GetBtRadio().GetAwaiter().GetResult();
            if (radio != null)
            {
                await radio.SetStateAsync(RadioState.On);
            }
        }

        static private async Task DisableBtRadio()
        {
            var radio = GetBtRadio().GetAwaiter().GetResult();
            if (radio != null)
            {
                await radio.SetStateAsync(RadioState.Off);
            }
        }

        static private int GetBtState()
        {
            int state = (int)RadioState.Unknown;
            Radio btRadio = GetBtRadio().GetAwaiter().GetResult();
            if (btRadio != null)
            {
                state = (int)btRadio.State;
            }
            return state;
        }
    }
}
