// Example host of the LFile licence control: opens the licence file named on the command line, prints what
// LFile reports and each event it raises, then closes.
//   xvfb-run -a mono examples/FENRALIX.Example/bin/Debug/net48/FENRALIX.Example.exe <licence file>
using System;
using System.Globalization;
using System.Windows.Forms;
using FENRALIX;

namespace FENRALIX.Example
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            // LFile is a Control, so it joins the form, and Application.Run's message loop is what
            // raises Shown and runs the checks.
            Form form = new Form();
            LFile lf = new LFile();
            form.Controls.Add(lf);
            // Each handler prints its event; the Error handler reads LastErrorNumber at the moment
            // the event is raised.
            lf.Error += () => Console.WriteLine("event Error: " + lf.LastErrorNumber);
            lf.StatusChanged += (startup) => Console.WriteLine("event StatusChanged: startup " + startup);
            lf.Expired += () => Console.WriteLine("event Expired");
            lf.ClockTurnedBack += () => Console.WriteLine("event ClockTurnedBack");
            lf.CPCheckFailed += () => Console.WriteLine("event CPCheckFailed");
            lf.TimerExpired += () => Console.WriteLine("event TimerExpired");
            lf.Trigger += (num, data) => Console.WriteLine("event Trigger: " + num + ", " + data);

            // The work runs once the form is shown, and it ends by closing the form, which ends
            // Application.Run and the program.
            form.Shown += (sender, e) =>
            {
                // With no argument the name is set to an empty string.
                lf.LFName = args.Length > 0 ? args[0] : "";
                Console.WriteLine("LFName: \"" + lf.LFName + "\"");
                Console.WriteLine("IsLFOpen: " + lf.IsLFOpen);
                Console.WriteLine("LastErrorNumber: " + lf.LastErrorNumber);
                Console.WriteLine("IsExpired: " + lf.IsExpired);
                Console.WriteLine("DaysLeft: " + lf.DaysLeft);
                Console.WriteLine("DateFormat: " + lf.DateFormat);
                // Today is written in LFile's own date pattern with the invariant culture, so the
                // string follows that pattern rather than the machine culture's names, and it goes
                // to NextPaymentDate with 15.
                string today = DateTime.Today.ToString(lf.DateFormat, CultureInfo.InvariantCulture);
                Console.WriteLine("NextPaymentDate(" + today + ", 15): " + lf.NextPaymentDate(today, 15));
                form.Close();
            };
            Application.Run(form);
        }
    }
}
