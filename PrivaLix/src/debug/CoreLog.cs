/*
 * Writes app log lines to the console when a marker file exists, and keeps a newest-first
 * in-memory trail of every message not flagged sensitive, which error reports attach. Each of the
 * three methods checks the marker once, on the first call to any of them.
 */
using System;
using System.Threading;
using Xamarin.Essentials;

using System.IO;


namespace PrivaLix.debug
{
    public class CoreLog
    {
        
        /// <summary>
        /// Set before the marker check, so the file is read at most once per process run.
        /// </summary>
        private static bool Initialized = false;
        /// <summary>
        /// Only the file's existence counts, and only at the first log call, so creating it later
        /// takes effect on the next start.
        /// </summary>
        public static readonly string Debug_Log_Activate_Path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Debug_Activate.txt");
        
        public static bool Debug_Log_Active { get; set; } = false;

        public static String Error_Step_Log { get; set; }

        private static void initialized()
        {
            if (System.IO.File.Exists(CoreLog.Debug_Log_Activate_Path))
            {
                Debug_Log_Active = true;
            }
        }

        public static void debug(string message, bool isSensible = false)
        {

            if (!Initialized)
            {
                Initialized = true;
                initialized();
            }

            // Off the main thread, the managed thread id is appended, e.g. "Load async 7".
            if(!MainThread.IsMainThread){
                message += " async "+Thread.CurrentThread.ManagedThreadId;
            }

            if (Debug_Log_Active) {
                Console.WriteLine("PrivaLix "+message);
            }

            if (!isSensible) {
                // Prepends the entry, e.g. "<time> Load\n" goes before older entries, so the trail
                // reads newest first and grows with each call.
                Error_Step_Log = CoreClock.DateTimeMillisecondsNow() +" " +message+"\n"+Error_Step_Log;
            }
            
        }

        public static void debugJSON(string message, Object to_json, bool isSensible = false)
        {
            
            if (!Initialized)
            {
                Initialized = true;
                initialized();
            }
            
            if(!MainThread.IsMainThread){
                message += " async "+Thread.CurrentThread.ManagedThreadId;
            }

            if (Debug_Log_Active)
            {
                Console.WriteLine("PrivaLix "+message+" json "+CoreCoding.SerializeToJson(to_json));
            }

            if (!isSensible)
            {
                Error_Step_Log = CoreClock.DateTimeMillisecondsNow() +" " +message+" json "+CoreCoding.SerializeToJson(to_json)+"\n"+Error_Step_Log;
            }
            
        }
        
        public static void error(string message, bool isSensible = false)
        {
            if (!Initialized)
            {
                Initialized = true;
                initialized();
            }
            
            if (Debug_Log_Active) {



                // Unlike debug, this method adds the thread suffix only when console logging is
                // on, so otherwise its trail entries lack it.
                if (!MainThread.IsMainThread)
                {
                    message += " async "+Thread.CurrentThread.ManagedThreadId;
                }

               

                Console.Error.WriteLine("PrivaLix Error "+message);
            }

            if (!isSensible) {
                Error_Step_Log = CoreClock.DateTimeMillisecondsNow() +" " +message+"\n"+Error_Step_Log;
            }

        }
    }
}
