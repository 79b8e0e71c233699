/*
 * Sends exception reports to Sentry and error logs to the app's own API. SentryException and
 * SentryCoreB7Exception log the message, then on a pool thread start the Sentry SDK for one event,
 * attach device text, tags, CoreLog's newest-first step trail and a device-based user id, and
 * close the SDK again. The two differ in DSN, release and user id: the first uses the configured
 * project DSN and the app version, the second a fixed core DSN and the PrivaLix assembly version.
 * Send_Error_Log_List runs synchronously, posts cached preferences plus the step trail, and
 * returns whether the server confirmed it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using PrivaLix.config;
using PrivaLix.helper;
using Sentry;
using Xamarin.Essentials;

namespace PrivaLix.debug
{
    public class CoreExceptionHandler {

        /// <summary>
        /// Forwards only the exception. SentryException returns at its first await, so this returns
        /// before the report has been sent.
        /// </summary>
        public void UncaughtException(Thread thread, Exception exception) {
            SentryException(exception);
        }
        
        /// <summary>
        /// Fixed to a single newline on every platform. It joins lines in the device text of both
        /// reports and in the error log.
        /// </summary>
        private static readonly string LINE_SEPARATOR = "\n";
        
        /// <summary>
        /// async void, so callers cannot await it; a failure while sending is dropped here. It
        /// returns at the first await and the report is sent later on a pool thread.
        /// </summary>
        public static async void SentryException(Exception exception)
        {
            
            // Logged before the report is built, so the message is already at the top of
            // Error_Step_Log when that trail is attached as an extra below.
            CoreLog.error(exception.Message);

            // Project reports go to Sentry only when a project DSN is configured (a placeholder is
            // not a URL). The message is logged either way.
            if (Uri.IsWellFormedUriString(CoreConfig.Sentry_DSN, UriKind.Absolute))
            {
                try
                {
                    await Task.Run(async () =>
                    {
                        // This local name hides System.Environment inside the lambda. Only debug
                        // devices report as "debug".
                        String Environment = "production";
                        if (CoreRun.Debug_Device)
                        {
                            Environment = "debug";
                        }
                    
                        // Each report starts the SDK for this one event. Disposing the returned
                        // handle at the end of the block closes it again, so nothing stays
                        // initialized between reports.
                        using(SentrySdk.Init(o =>
                        {
                            o.Dsn = CoreConfig.Sentry_DSN;
                            // Makes the SDK write its own diagnostic output, in production too.
                            o.Debug = true;
                            o.Release = CoreConfig.APP_Version.ToString();
                            o.Environment = Environment;
                        })) {
                            //Versions und Device Daten einholen
                            String errorReportString = "";

                            // Device text, for example "Device: <model>\n************ FIRMWARE
                            // ************\nSystem: Android\nRelease: 14\n\n************ APP
                            // ************\nVersion: 2.1".
                            StringBuilder device = new StringBuilder();
                            device.Append("Device: ");
                            device.Append(DeviceInfo.Model);
                            device.Append("\n************ FIRMWARE ************\n");
                            device.Append("System: ");
                            device.Append(DeviceInfo.Platform);
                            device.Append(LINE_SEPARATOR);
                            device.Append("Release: ");
                            device.Append(DeviceInfo.VersionString);
                            device.Append(LINE_SEPARATOR);

                            device.Append("\n************ APP ************\n");
                            device.Append("Version: ");
                            device.Append(AppInfo.VersionString);

                            // The builder always writes its fixed labels, so this string is never
                            // empty and the Device extra is always set.
                            errorReportString = device.ToString();
                            // Tags, extras and the user set in this callback apply to this event
                            // only.
                            SentrySdk.CaptureException(exception, scope =>
                            {
                                scope.SetTag("Brand", DeviceInfo.Manufacturer);
                                scope.SetTag("Device", DeviceInfo.Model);
                                scope.SetTag("Operation_System", CoreConfig.Operation_System_String);
                                scope.SetTag("Language_Device", CultureInfo.CurrentCulture.ToString());
                                scope.SetTag("Language_App", CoreRun.Get<string>("Language_Selected"));

                                scope.SetExtra("Error_Step_Log", CoreLog.Error_Step_Log);
                            
                                if (errorReportString != "") {
                                    scope.SetExtra("Device", errorReportString);
                                }

                                // The user id is the stored device id as text, e.g. 42 becomes
                                // "42". The core report adds the project as a prefix.
                                scope.User = new SentryUser { Id = CoreRun.Get<int>("Mobile_Device_ID").ToString() };
                            });
                        }
                    });
                }
                catch (Exception)
                {
                    // A report that fails is dropped; it must not fail the app.
                }
            }
        }
        
        /// <summary>
        /// Reports errors of the shared core. The release is the PrivaLix assembly version, so
        /// GetB7Assembly must contain a "PrivaLix" entry, or the lookup throws inside the task and
        /// nothing is sent.
        /// </summary>
        public static async void SentryCoreB7Exception(Exception exception)
        {
            
            // Read on the calling thread before anything is logged, outside the try block.
            System.Collections.Generic.Dictionary<string, string> Assembly_List = CoreMaster.GetB7Assembly();

            CoreLog.error(exception.Message);

            // The core DSN is fixed here, so unlike SentryException no URL check decides whether
            // to send.
            var CoreDsn = "https://00000000000000000000000000000000@sentry.example/1";
            try
            {
                await Task.Run(async () =>
                {
                    String Environment = "production";
                    if (CoreRun.Debug_Device)
                    {
                        Environment = "debug";
                    }
                
                    using(SentrySdk.Init(o =>
                    {
                        o.Dsn = CoreDsn;
                        o.Debug = true;
                        o.Release = Assembly_List["PrivaLix"];
                        o.Environment = Environment;
                    })) {
                        //Versions und Device Daten einholen
                        String errorReportString = "";

                        StringBuilder device = new StringBuilder();
                        device.Append("Device: ");
                        device.Append(DeviceInfo.Model);
                        device.Append("\n************ FIRMWARE ************\n");
                        device.Append("System: ");
                        device.Append(DeviceInfo.Platform);
                        device.Append(LINE_SEPARATOR);
                        device.Append("Release: ");
                        device.Append(DeviceInfo.VersionString);
                        device.Append(LINE_SEPARATOR);

                        device.Append("\n************ APP ************\n");
                        device.Append("Version: ");
                        device.Append(AppInfo.VersionString);

                        errorReportString = device.ToString();


                        SentrySdk.CaptureException(exception, scope =>
                        {
                            scope.SetTag("Brand", DeviceInfo.Manufacturer);
                            scope.SetTag("Device", DeviceInfo.Model);
                            scope.SetTag("Operation_System", CoreConfig.Operation_System_String);
                            scope.SetTag("Language_Device", CultureInfo.CurrentCulture.ToString());
                            scope.SetTag("Language_App", CoreRun.Get<string>("Language_Selected"));

                            scope.SetExtra("Error_Step_Log", CoreLog.Error_Step_Log);
                        
                            if (errorReportString != "") {
                                scope.SetExtra("Device", errorReportString);
                            }

                            // For example, project "Shop" and device 42 give the user id
                            // "Shop-42".
                            scope.User = new SentryUser { Id = CoreConfig.Project+"-"+ CoreRun.Get<int>("Mobile_Device_ID").ToString()};
                        });
                    }
                });
            }
            catch (Exception)
            {
                // A report that fails is dropped; it must not fail the app.
            }
        }


        /// <summary>
        /// Runs on the calling thread and blocks on the post. Returns true only when the reply has
        /// a Status that prints as "1", and only then shows the confirmation dialog. Any other
        /// reply returns false without a message.
        /// </summary>
        public static bool Send_Error_Log_List(String User_Name, String User_Mail)
        {
            bool success = false;
            
            System.Collections.Generic.Dictionary<String, String> Post = new System.Collections.Generic.Dictionary<String, String>();
            
            Post["User_Name"] = User_Name;
            Post["User_Mail"] = User_Mail;
            // All stored preferences travel as one JSON string.
            Post["App_Cache_Data"] = CoreCoding.SerializeToJson(CorePreferences.GetAll());
            Post["App_Error_Project"] = CoreConfig.Project;
            Post["App_Error_Version"] = CoreConfig.APP_Version.ToString();
            Post["App_Error_System"] = CoreConfig.Operation_System_String;
            
            // Unlike the Sentry reports, no device model or firmware is added. The text holds the
            // header, "IS SHORT ERROR", the app version, two newlines and then the step trail.
            StringBuilder device = new StringBuilder();
            device.Append("************ DEVICE INFORMATION ***********\n");
            
            
            device.Append("IS SHORT ERROR");
            
            device.Append("\n************ APP ************\n");
            device.Append("Version: ");
            device.Append(CoreConfig.APP_Version);

            device.Append(LINE_SEPARATOR);
            device.Append(LINE_SEPARATOR);
            
            device.Append("Error Step Log:\n\n");
            
            // The newest entry comes first, since CoreLog prepends each line.
            device.Append(CoreLog.Error_Step_Log);
            
            device.Append(LINE_SEPARATOR);
            

            Post["App_Error_Text"] = device.ToString();
            
            System.Collections.Generic.Dictionary<string, object> result = CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL+"app_error_list/", Post, true);

            // Comparing ToString() lets both a numeric 1 and a string "1" count as success.
            if (result.ContainsKey("Status") && result["Status"].ToString() == "1")
            {
                CoreAlert.Dialog(Translator.Instance["Setting_Send_Error_Protocol_Sended"]);
                success = true;
            }

            return success;
        }

    }
}
