/*
 * Measures how long named steps take and uploads the results as diagnostic data. Initialize
 * enables tracking only when the consent marker file exists and WiFi is among the connection
 * profiles at that moment; debug devices create the marker themselves. Track stores a start time
 * per group and, on the matching end, appends the elapsed milliseconds to a pending list, both
 * under one lock. Performance_Complete marks startup finished and sends the pending list, and
 * after that each Track has a one-in-five chance to send. Performance_Send swaps the pending list
 * for an empty one, posts the batch on a pool thread and keeps the session id the server returns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PrivaLix.config;
using Newtonsoft.Json;
using Plugin.FirebasePushNotification;
using Xamarin.Essentials;

namespace PrivaLix.debug
{
    public class CorePerformance
    {

        /// <summary>
        /// Until Performance_Complete sets this, Track never sends, so results collect until
        /// startup is over.
        /// </summary>
        public static bool Performace_Start_Is_Finish { get; set; } = false;
        /// <summary>
        /// Reported as Is_First_Start with every batch.
        /// </summary>
        public static bool Performace_First_Start_Ever { get; set; } = false;

        /// <summary>
        /// This is private, and in this class only Initialize sets it, to true. Deleting the marker
        /// through Performance_File does not turn tracking off until the next Initialize.
        /// </summary>
        private static bool Performace_Tracking_Allowed { get; set; } = false;
        
        /// <summary>
        /// Zero until the server returns an id. After that, every batch carries it.
        /// </summary>
        public static int Performance_Session_ID { get; set; } = 0;
        
        private static readonly string Diagnostic_Data_Send_Path = System.IO.Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal), "Diagnostic_Data_Send.txt");

        /// <summary>
        /// Holds one open start per group name. A group can be timed again once its end has been
        /// tracked.
        /// </summary>
        public static Dictionary<string, DateTime> Performance_Group_Start_DateTime_List { get; set; } = new Dictionary<string, DateTime>();
        /// <summary>
        /// Each finished measurement is its own one-entry dictionary, so a batch may hold the same
        /// group several times, e.g. [{"Load":1250},{"Load async":80}].
        /// </summary>
        public static List<Dictionary<string, int>> Performance_Group_List { get; set; } = new List<Dictionary<string, int>>();
        /// <summary>
        /// Track runs on any thread, so the two collections above are only touched under this lock.
        /// </summary>
        private static readonly object Performance_Lock = new object();

        /// <summary>
        /// Must run before Track, or nothing is recorded.
        /// </summary>
        public static void Initialize()
        {

            //Debug immer tracken
            if (CoreRun.Debug_Device)
            {
                // Creating the marker first makes the check below find it, so debug devices track
                // whenever WiFi is present.
                Performance_File(true);
            }

            //File Prüfung
            if (System.IO.File.Exists(CorePerformance.Diagnostic_Data_Send_Path))
            {
                CoreLog.debug("CorePerformance Initialize File Exist");
                
                //nur bei wifi
                if (Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi))
                {
                    CoreLog.debug("CorePerformance Initialize WiWi is on");
                    Performace_Tracking_Allowed = true;
                    
                }

            }
            else
            {
                CoreLog.debug("CorePerformance Initialize File not Exist");
            }

           
        }

        public static void Track(String Group, bool isStart = false)
        {
            try
            {
                // Stays 0 when an end arrives without a tracked start, and the entry is still
                // recorded with 0.
                int Duration_MS = 0;
                String debug_Log = Group;
                
                if (isStart)
                {
                    debug_Log += " start";
                }
                else
                {
                    debug_Log += " end";
                }

                // Logged even when tracking is off.
                CoreLog.debug(debug_Log);
                
                lock (Performance_Lock)
                {
                    if (CorePerformance.Performace_Tracking_Allowed)
                    {
                        if (isStart)
                        {
                            // A second start while the group is open is ignored, so the time runs
                            // from the first start.
                            if (!Performance_Group_Start_DateTime_List.ContainsKey(Group))
                            {
                                Performance_Group_Start_DateTime_List.Add(Group, DateTime.Now);
                            }
                        
                        }
                        else
                        {
                            //Finish
                            if (CorePerformance.Performance_Group_Start_DateTime_List.ContainsKey(Group))
                            {
                                // For example, a start 1.25 s earlier gives 1250. The cast drops
                                // fractions of a millisecond.
                                Duration_MS = (int) (DateTime.Now - CorePerformance.Performance_Group_Start_DateTime_List[Group]).TotalMilliseconds;
                                CorePerformance.Performance_Group_Start_DateTime_List.Remove(Group);
                            }

                            // The suffix is added after the start lookup, so start and end match
                            // on the bare name while the recorded name shows the thread.
                            if (!MainThread.IsMainThread)
                            {
                                Group += " async";
                            }

                            CorePerformance.Performance_Group_List.Add(new Dictionary<string, int>() {
                                [Group] = Duration_MS
                            });
                        
                            if (CoreLog.Debug_Log_Active) {
                                Console.WriteLine("PrivaLix.Performance "+Group+" "+Duration_MS);
                            }
                        
                        }
                    
                        // A new Random per call gives a one-in-five chance. Send takes
                        // Performance_Lock again, which works because C# locks are reentrant on
                        // the same thread.
                        if(Performace_Start_Is_Finish && new Random().Next(0, 5) == 0)
                        {
                            CorePerformance.Performance_Send();
                        }
                    
                    }
                }
                    
                
            }
            catch (System.Exception error)
            {
                // ignored
            }
            
        }

        public static void Performance_Complete(){
            
            Performace_Start_Is_Finish = true;
            //Performance speichern
            if (CorePerformance.Performace_Tracking_Allowed)
            {
                
                //Falsche Starts finden
                if (CoreLog.Debug_Log_Active && CorePerformance.Performance_Group_Start_DateTime_List.Count > 0)
                {
                    // The count above is read outside the lock. The copy taken under the lock lets
                    // the names print without holding it.
                    Dictionary<string, DateTime> Missing_Close_List;
                    lock (Performance_Lock) { Missing_Close_List = new Dictionary<string, DateTime>(CorePerformance.Performance_Group_Start_DateTime_List); }
                    foreach (var item in Missing_Close_List){
                        Console.WriteLine("PrivaLix.Performance Missing Close "+item.Key);
                    }
                    
                }

                // Sends everything timed during startup in one batch.
                CorePerformance.Performance_Send();
            }
            
        }

        /// <summary>
        /// Creates or deletes the consent marker. It does not change whether this run tracks, which
        /// Initialize decides, and the checks after it only log the resulting state.
        /// </summary>
        public static void Performance_File(bool Diagnostic_Data_Send)
        {
            try
            {
                CoreLog.debug("CorePerformance Performance_File set "+Diagnostic_Data_Send);
                if (Diagnostic_Data_Send)
                {
                    
                    if (!System.IO.File.Exists(CorePerformance.Diagnostic_Data_Send_Path))
                    {
                        // File.Create returns an open stream. Disposing it at once leaves an empty
                        // file that is not held open.
                        File.Create(CorePerformance.Diagnostic_Data_Send_Path).Dispose();
                    }
                }
                else
                {
                    if (System.IO.File.Exists(CorePerformance.Diagnostic_Data_Send_Path))
                    {
                        File.Delete(CorePerformance.Diagnostic_Data_Send_Path);
                    }
                }
                
                
                //File Prüfung
                if (System.IO.File.Exists(CorePerformance.Diagnostic_Data_Send_Path))
                {
                    CoreLog.debug("CorePerformance Performance_File File Exist");
                
                    //nur bei wifi
                    if (Connectivity.ConnectionProfiles.Contains(ConnectionProfile.WiFi))
                    {
                        CoreLog.debug("CorePerformance Performance_File WiWi is on");
                    }

                }
                else
                {
                    CoreLog.debug("CorePerformance Performance_File File not Exist");
                }
                
                
            }
            catch (System.Exception error)
            {
                // Failures such as denied file access are reported to the core Sentry project and
                // not rethrown.
                CoreExceptionHandler.SentryCoreB7Exception(error);
            }
            
        }
        
        public static void Performance_Send()
        {
            
            //nur bei wifi
            if (CorePerformance.Performace_Tracking_Allowed && CorePerformance.Performance_Group_List.Count > 0)
            {
                CoreLog.debug("CorePerformance Performance_Send send "+CorePerformance.Performance_Session_ID);

                List<Dictionary<string, int>> json_stat_temp;
                lock (Performance_Lock)
                {
                    // The batch is copied and the list replaced under the lock, so measurements
                    // made during the upload go into the next batch. Entries taken here are not
                    // put back, whatever the reply.
                    json_stat_temp = new List<Dictionary<string, int>>(CorePerformance.Performance_Group_List);
                    CorePerformance.Performance_Group_List = new List<Dictionary<string, int>>();
                }

                // Not awaited, so the caller returns before the upload runs.
                Task.Run(async () =>
                {

                    int isdebug = 0;
                    if (CoreRun.Debug_Device)
                    {
                        isdebug = 1;
                    }

                    int isFirstStart = 0;
                    if (CorePerformance.Performace_First_Start_Ever)
                    {
                        isFirstStart = 1;
                    }

                    Dictionary<string, string> Post = new Dictionary<string, string>();
                    Post["Platform"] = DeviceInfo.Platform.ToString();
                    Post["Platform_Version"] = DeviceInfo.VersionString;
                    Post["Manufacturer"] = DeviceInfo.Manufacturer;
                    Post["Model"] = DeviceInfo.Model;
                    Post["App_Version"] = CoreConfig.APP_Version.ToString();
                    Post["Is_Debug"] = isdebug.ToString();
                    Post["Is_First_Start"] = isFirstStart.ToString();

                    // Omitted until the server has returned an id.
                    if (CorePerformance.Performance_Session_ID > 0)
                    {
                        Post["Performance_Session_ID"] = CorePerformance.Performance_Session_ID.ToString();                        
                    }

                    // Serialized as a JSON array string inside the form field, e.g.
                    // [{"Load":1250}].
                    Post.Add("Performance_Log_V1", Newtonsoft.Json.JsonConvert.SerializeObject(json_stat_temp));
                    
                    System.Collections.Generic.Dictionary<string, object> result = CoreAPP_API.PostJSONObjectToURLShort(CoreConfig.API_URL+"diagnostic_data/", Post);
                    CoreLog.debugJSON("CorePerformance Performance_Send ready", result);
                    
                    // int.Parse throws on an id that is not an integer, which ends this task
                    // without updating the session id.
                    if (result.ContainsKey("Status") && result.ContainsKey("Performance_Session_ID"))
                    {
                        CorePerformance.Performance_Session_ID = int.Parse(result["Performance_Session_ID"].ToString());
                        CoreLog.debug("CorePerformance Performance_Send ready "+ result["Performance_Session_ID"]);
                    }
                }).ConfigureAwait(false);
                
            }
          
        }
        
    }
    
    
    
}
