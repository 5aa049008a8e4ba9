/*
 * Exercises LFile, a control on a real shown form, against a licensing layer that refuses
 * everything, checking return values, LastErrorNumber and raised events. The constructor logs the
 * events in order into events. xUnit builds a fresh instance per test, so each test gets its own
 * form, control, log and temp file, which Dispose removes. Private members are reached by
 * reflection, or through emitted dynamic methods where pointers are involved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Reflection.Emit;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using FENRALIX;
using Xunit;

namespace Tests.FENRALIX
{
    // LFile on a shown form over the licensing stand-in, which refuses everything: 6 = the file is no licence,
    // 7 = no such handle.
    [Collection("LFile")]
    public unsafe class LFileTests : IDisposable
    {
        readonly Form form = new Form();
        readonly LFile lf = new LFile();
        readonly List<string> events = new List<string>();
        /// <summary>
        /// GetTempFileName creates the file empty, so LFName names a file that exists but holds no
        /// licence.
        /// </summary>
        readonly string file = Path.GetTempFileName();

        public LFileTests()
        {
            form.Controls.Add(lf);
            form.Show();
            // The error number is read when the event fires, so the log keeps each error as it was
            // raised.
            lf.Error += () => events.Add("Error " + lf.LastErrorNumber);
            lf.StatusChanged += (startup) => events.Add("StatusChanged");
            lf.CPCheckFailed += () => events.Add("CPCheckFailed");
            lf.TimerExpired += () => events.Add("TimerExpired");
            lf.Trigger += (num, data) => events.Add("Trigger");
        }

        public void Dispose()
        {
            form.Dispose();
            File.Delete(file);
        }

        static object Call(object target, string name, params object[] args)
        {
            // Looks the method up by name alone, so the name must not be overloaded.
            // OnExecTimeEvent is given two nulls as its arguments.
            return target.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        delegate void TimeParser(LFile lf, IntPtr time, IntPtr format, ref int hours, ref int minutes, ref int seconds);

        // Reaches a private member of LFile that takes or holds pointers (reflection can't pass them on Mono)
        static T Private<T>(string name, Type result, params Type[] args)
        {
            // The method is owned by LFile with visibility checks skipped, so its IL can touch
            // private members. Argument 0 is the LFile and serves as this for the call or field
            // load; the rest follow in order.
            DynamicMethod dm = new DynamicMethod(name, result, args, typeof(LFile), true);
            ILGenerator il = dm.GetILGenerator();
            for (short i = 0; i < args.Length; i++)
                il.Emit(OpCodes.Ldarg, i);
            MethodInfo method = typeof(LFile).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance);
            // A method of that name wins; otherwise the name is taken as a field, and that field's
            // value is returned.
            if (method != null)
                il.Emit(OpCodes.Call, method);
            else
                il.Emit(OpCodes.Ldfld, typeof(LFile).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance));
            il.Emit(OpCodes.Ret);
            return (T)(object)dm.CreateDelegate(typeof(T));
        }

        void SetDateFormat(string format)
        {
            // m_dateFormat is read as a pointer, and the format is written into it as bytes ending
            // in a zero. Each char is cut to one byte, so only ASCII formats keep their meaning,
            // and the buffer must hold Length + 1 bytes.
            sbyte* p = (sbyte*)Private<Func<LFile, IntPtr>>("m_dateFormat", typeof(IntPtr), typeof(LFile))(lf);
            for (int i = 0; i < format.Length; i++)
                p[i] = (sbyte)format[i];
            p[format.Length] = 0;
        }

        [Fact]
        public void OpeningAFileThatIsNoLicenceRaisesErrorAndLeavesItClosed()
        {
            lf.LFName = file;
            Assert.False(lf.IsLFOpen);
            Assert.Equal(0, lf.LFHandle);
            Assert.Equal(6, lf.LastErrorNumber);
            Assert.Equal(new[] { "Error 6" }, events);
        }

        [Fact]
        public void WithoutALicenceItIsExpiredClockTurnedBackAndDemo()
        {
            lf.LFName = file;
            // Each property read sets LastErrorNumber anew, so each check follows its own read: 7
            // after DaysLeft, 27 after IsDemo.
            Assert.True(lf.IsExpired);
            Assert.True(lf.IsClockTurnedBack);
            Assert.Equal(0, lf.DaysLeft);
            Assert.Equal(7, lf.LastErrorNumber);
            Assert.True(lf.IsDemo);
            Assert.Equal(27, lf.LastErrorNumber);
        }

        [Fact]
        public void LicenceFieldsAreRefusedAndBadFieldNumbersRejected()
        {
            lf.LFName = file;
            lf.RegUser = "someone";
            Assert.Equal(7, lf.LastErrorNumber);
            Assert.Equal(0, lf.UsersAllowed);
            lf.SetUserNumber(6, 1);
            Assert.Equal(14, lf.LastErrorNumber);
        }

        [Fact]
        public void TrialAndTriggerCodesAreRefused()
        {
            int error = 0, value = 0, data = 0;
            lf.EZTrial = true;
            lf.LFName = file;
            Assert.False(lf.IsLFOpen);
            Assert.Equal(6, lf.LastErrorNumber);
            // While UseEZTrigger is off, the dialog returns 0 and sets 14. Once it is on, it
            // returns 6 and puts the same 6 in error.
            Assert.Equal(0, lf.ShowEZTriggerDlg(0, ref error));
            Assert.Equal(14, lf.LastErrorNumber);
            lf.UseEZTrigger = true;
            Assert.Equal(6, lf.ShowEZTriggerDlg(0, ref error));
            Assert.Equal(6, error);
            Assert.Equal(7, lf.ShowTriggerDlg(0, 0, "", ref value, ref data));
            Assert.DoesNotContain("Trigger", events);
        }

        [Fact]
        public void CopyProtectionCheckFails()
        {
            lf.LFName = file;
            Assert.Equal(7, lf.CPCheck(0));
            Assert.Contains("CPCheckFailed", events);
            Assert.Equal(7, lf.CPAdd(0, 0));
        }

        [Fact]
        public void NoNetworkSeatIsGiven()
        {
            lf.LFName = file;
            Assert.Equal(7, lf.SemOpen());
            Assert.Equal("Error 7", events[events.Count - 1]);
            Assert.Equal(0, lf.SemTest());
            Assert.Equal(0, lf.SemAvail);
        }

        [Fact]
        public void ExecutionTimerExpiresOnceAfterTheAllowedMinutes()
        {
            lf.ExecutionTimeAllowed = 2;
            // Each call counts one tick. With 2 allowed, the first raises nothing and the second
            // raises TimerExpired then StatusChanged.
            Call(lf, "OnExecTimeEvent", null, null);
            Assert.Empty(events);
            Call(lf, "OnExecTimeEvent", null, null);
            Assert.Equal(new[] { "TimerExpired", "StatusChanged" }, events);
            Assert.True(lf.IsExpired);
        }

        [Theory]
        [InlineData("yyyy-MM-dd", "2024-01-15", 20, "2024-01-20")]
        [InlineData("dd.MM.yy", "31.01.24", 31, "29.02.24")]
        [InlineData("M/d/yyyy", "12/31/2023", 5, "1/5/2024")]
        [InlineData("M/d/yyyy", "1/2/69", 1, "2/1/2069")]
        [InlineData("M/d/yyyy", "1/2/70", 1, "2/1/1970")]
        public void NextPaymentDateReadsAndWritesTheDateFormat(string format, string date, int dop, string next)
        {
            // Traced from the data: with dd.MM.yy, 31.01.24 and day 31, the date moves to February
            // 2024, which has 29 days, giving 29.02.24. 2024-01-15 with day 20 stays in January,
            // and 12/31/2023 with day 5 rolls into 2024. A two-digit year read with M/d/yyyy turns
            // 69 into 2069 and 70 into 1970, and the answer is written with four digits.
            SetDateFormat(format);
            Assert.Equal(next, lf.NextPaymentDate(date, dop));
            Assert.Equal(1, lf.LastErrorNumber);
        }

        [Theory]
        [InlineData("")]
        [InlineData("13/45/2024")]
        [InlineData("one/two/three")]
        public void AnEmptyOrInvalidDateGivesNoPaymentDate(string date)
        {
            SetDateFormat("M/d/yyyy");
            Assert.Equal("", lf.NextPaymentDate(date, 1));
            Assert.Equal("Error 14", events[0]);
        }

        [Theory]
        [InlineData("12:00:00 AM", 0, 0, 0)]
        [InlineData("1:05:09 PM", 13, 5, 9)]
        [InlineData("23:59:59", 23, 59, 59)]
        [InlineData("25:61:00", -1, -1, 0)]
        public void TimesAreReadWithTheirAmPmDesignator(string time, int hours, int minutes, int seconds)
        {
            int h = 0, m = 0, s = 0;
            // The time is copied into unmanaged memory as a zero-terminated ANSI string, which is
            // freed right after the call.
            IntPtr text = Marshal.StringToHGlobalAnsi(time);
            // 12 AM gives hour 0 and 1 PM gives 13, while 23:59:59 without a designator is kept as
            // is. 25:61 gives -1 for hours and minutes, and seconds stay at the 0 they start with.
            Private<TimeParser>("StringToTime", null, typeof(LFile), typeof(IntPtr), typeof(IntPtr),
                typeof(int).MakeByRefType(), typeof(int).MakeByRefType(), typeof(int).MakeByRefType())(lf, text, IntPtr.Zero, ref h, ref m, ref s);
            Marshal.FreeHGlobal(text);
            Assert.Equal(new[] { hours, minutes, seconds }, new[] { h, m, s });
        }
    }
}
