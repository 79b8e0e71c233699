// The phone: starts the app as Android does, prints the screen whenever it changes, and reads
// touch commands from stdin until it closes.
using System;
using System.Threading;
using Xamarin.Forms.Platform.Android;

namespace ELRITO.Host
{
    public static class Program
    {
        public static int Main()
        {
            var screen = new Screen();
            var print = new object();
            string last = null;
            var busy = false;   // a command is running: its result is printed first

            void PrintIfChanged()
            {
                var now = screen.Dump();
                lock (print)
                {
                    if (now == last) return;
                    last = now;
                    Console.WriteLine("----- screen -----");
                    Console.Write(now);
                    Console.WriteLine("------------------");
                }
            }

            Phone.AutoAnswer = false;   // dialogs wait for "answer"
            Phone.Start<ELRITO.Droid.MainApplication, ELRITO.Droid.MainActivity>();
            PrintIfChanged();

            // Changes the app makes by itself (timers, finished background work) are printed too.
            var watcher = new Thread(() =>
            {
                while (true)
                {
                    Thread.Sleep(300);
                    if (!busy && Phone.Ui.IsIdle) PrintIfChanged();
                }
            }) { IsBackground = true };
            watcher.Start();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                busy = true;
                var result = line.Trim().Equals("show", StringComparison.OrdinalIgnoreCase) ? null : screen.Do(line);
                lock (print)
                {
                    Console.WriteLine("> " + line.Trim() + (result == null ? "" : "\n" + result));
                    if (result == null) last = null;
                }
                PrintIfChanged();
                busy = false;
            }
            return 0;
        }
    }
}
