using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Tests.BtRadioManager
{
    public class ProgramTests : IDisposable
    {
        static readonly string stateFile = Path.Combine(Path.GetTempPath(), "btradio-test-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// The exe path is quoted so a base directory with spaces stays one argument, while args
        /// are joined unquoted.
        /// </summary>
        static int Run(string setting, params string[] args)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BtRadioManager.exe");
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" " + string.Join(" ", args)) { UseShellExecute = false };
            info.EnvironmentVariables["BTRADIO_STATE"] = setting;
            using (var p = Process.Start(info))
            {
                p.WaitForExit();
                return p.ExitCode;
            }
        }

        public void Dispose()
        {
            File.Delete(stateFile);
            File.Delete(stateFile + "2");
        }

        [Fact]
        public void EnableTurnsTheRadioOnAndALaterRunReportsIt()
        {
            Assert.Equal(1, Run(stateFile, "enable"));
            Assert.Equal(1, Run(stateFile));
        }

        [Fact]
        public void DisableTurnsTheRadioOff()
        {
            // Its own file and a first enable make the disable start from On; this run's exit code
            // isn't checked.
            Run(stateFile + "2", "enable");
            Assert.Equal(2, Run(stateFile + "2", "disable"));
            Assert.Equal(2, Run(stateFile + "2", "status"));
        }

        [Fact]
        public void WithoutAnAdapterTheStateIsUnknown()
        {
            Assert.Equal(0, Run("none", "enable"));
        }
    }
}
