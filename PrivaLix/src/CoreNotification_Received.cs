/*
 * Turns incoming Firebase data messages into local notifications. Received unpacks the "data" JSON
 * into title, message and payload, and Delegate filters the message by action code, excluded app
 * builds, user preferences, language and version. Only a message that passes every filter is sent
 * through CoreNotification.Send, on the advertise or global channel.
 */
using System;
using System.Collections.Generic;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.viewmodel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.FirebasePushNotification;

namespace PrivaLix
{
    public class CoreNotification_Received
    {
        /// <summary>
        /// Returns false when the message has no "data" key or when unpacking fails. Otherwise it
        /// returns what Delegate returns.
        /// </summary>
        public static bool Received(FirebasePushNotificationDataEventArgs p)
        {
            bool returner = false;
            CoreLog.debugJSON("PushB7 CoreNotification_Received", p);
            
            if (p.Data.ContainsKey("data"))
            {
                try
                {
                    if (!CoreRun.Started) { new CoreRun(); }
                    CoreLog.debugJSON("PushB7 CoreNotification_Received Data", p.Data);
                    // The "payload" entry is serialized JSON inside the data JSON, so it is
                    // decoded a second time. A missing "payload", "title" or "message" key throws
                    // KeyNotFoundException, which the catch below handles.
                    Dictionary<string, object> Push_Data = JsonConvert.DeserializeObject<Dictionary<string, object>>(p.Data["data"].ToString()); 
                    Dictionary<string, object> Payload = JsonConvert.DeserializeObject<Dictionary<string, object>>(Push_Data["payload"].ToString());
                    returner = CoreNotification_Received.Delegate(new Dictionary<string, object>{
                        { "Notification_Title", Push_Data["title"].ToString()
                    }, { "Notification_Content", Push_Data["message"].ToString()
                    }, { "Notification_Payload", Payload } });
                }
                catch (Exception exx)
                {
                    CoreExceptionHandler.SentryException(exx);
                }
            }
            return returner;
        }
        /// <summary>
        /// Returns false once a notification is sent, and also when any filter rejects it. True
        /// comes back only when every filter passed but the Action code is not in CodeList, so
        /// nothing was shown.
        /// </summary>
        public static bool Delegate(Dictionary<string, object> Notification_Intent_Data) //из формы уведомления + optional action
        {
            CoreLog.debug("PushB7 CoreNotification_Received start");
            // Action codes allowed to display. "Notify_Just_Show" passes only the general filters,
            // and "" is listed but is already rejected by the empty-code check.
            List<string> CodeList = new List<string> { "", "MDA", "Advertise", "Notification_Lang", "Notification_Version","Notify_Just_Show" };
            bool Show = true;
            string Title = "";
            string Message = "";
            string Notification_Lang = "";
            string Notification_Link = "";
            string Notification_Version = "";
            // Identifies this build as the lowercased OS string followed by the app version; for
            // example "Android" and "2.1" give "android2.1". It is matched against the ANA list
            // and the payload's Version.
            string Action = $"{CoreConfig.Operation_System_String.ToLower()}{CoreConfig.APP_Version}";// а потом сравнить
            Dictionary<string, object> Notification_Code = new Dictionary<string, object>();
            string Notify_Code = "";
            if (Notification_Intent_Data.ContainsKey("Notification_Title")) { Title = Notification_Intent_Data["Notification_Title"].ToString(); }
            if (Notification_Intent_Data.ContainsKey("Notification_Content")) { Message = Notification_Intent_Data["Notification_Content"].ToString(); }
            //Если формат сообщения верный то записываем его
            if (Notification_Intent_Data.ContainsKey("Notification_Payload"))
            {
                Notification_Code = (Dictionary<string, object>)Notification_Intent_Data["Notification_Payload"];
                if (Notification_Code.ContainsKey("Action")) { Notify_Code = Notification_Code["Action"].ToString(); }
                if (Notification_Code.ContainsKey("Lang")) { Notification_Lang = Notification_Code["Lang"].ToString().ToUpper(); }
                if (Notification_Code.ContainsKey("Link")) { Notification_Link = Notification_Code["Link"].ToString(); }
                if (Notification_Code.ContainsKey("Version")) { Notification_Version = Notification_Code["Version"].ToString(); }
            }
            // A payload without an Action value is never shown.
            if (string.IsNullOrWhiteSpace(Notify_Code))
            {
                CoreLog.debug("PushB7 CoreNotification_Received Firebase Notification_Action empty");
                Show = false;
            }
            //Exlude Device
            if (Show && Notification_Code.ContainsKey("ANA"))
            {
                CoreLog.debug("PushB7 CoreNotification_Received Firebase AppVersion " + Action);
                // ANA is read as a JSON array of build identifiers. Any entry equal to Action
                // hides the message on this build.
                JArray Device_Type = (JArray)Notification_Code["ANA"];
                CoreLog.debug("PushB7 CoreNotification_Received Firebase APP_Not_Allowed serial " + JsonConvert.SerializeObject(Device_Type).ToString());
                foreach (JToken token in Device_Type)
                {
                    CoreLog.debug("PushB7 CoreNotification_Received Firebase APP_Not_Allowed item " + token.ToString());
                    if (token.ToString() == Action)
                    {
                        CoreLog.debug("PushB7 CoreNotification_Received Firebase APP_Not_Allowed found it");
                        Show = false;
                    }
                }
            }
            //оборачиваем
            if(Show && Notify_Code == "MDA")
            {
                // MDA messages are never displayed; they only trigger the device's alive response
                // to the server.
                CoreLog.debug("PushB7 CoreNotification_Received Firebase MDA");
                //не отображать, синхронизировать статистику с сервером
                Show = false;
                CoreAPP_API.Answer_Alive_Mobile_Device();
            }
            //проверки по настройкам
            if (Show && CorePreferences.ContainsKey("Notification_Show_General"))
            {
                // General notifications are suppressed only when the preference exists and is
                // false; a missing key allows them.
                if (!CoreRun.Get<bool>("Notification_Show_General"))
                {
                    Show = false;
                }
            }
            //Реклама
            if (Show && Notify_Code == "Advertise")
            {
                CoreLog.debug("PushB7 CoreNotification_Received Firebase Advertise");
                // Both advertising filters apply only when the commercial preference has been
                // stored; without it, adverts pass regardless of language.
                if (CorePreferences.ContainsKey("Mobile_Device_Allowed_Commercial"))
                {
                    if (!CoreRun.Get<bool>("Mobile_Device_Allowed_Commercial"))
                    {
                        Show = false;
                    }
                    // Both sides are upper-cased, so a selected "en" matches a payload Lang of
                    // "en" or "EN".
                    if (CoreRun.Get<string>("Language_Selected").ToUpper() != Notification_Lang)
                    {
                        Show = false;
                    }
                }
            }
            //Фильтруем текст по языку интерфейса
            if (Show && Notify_Code == "Notification_Lang")
            {
                CoreLog.debug("PushB7 CoreNotification_Received Firebase Notification_Lang");
                if (CoreRun.Get<string>("Language_Selected").ToUpper() != Notification_Lang)
                {
                    Show = false;
                }
            }
            //Версия Проверяет совпадает ли версия
            if (Show && Notify_Code == "Notification_Version")
            {
                CoreLog.debug("PushB7 CoreNotification_Received Firebase Notification_Version");
                //если версии не совпадают
                if (Action != Notification_Version)
                {
                    Show = false;
                }
            }
            //Показываем
            if (Show && CodeList.Contains(Notify_Code))
            {
                CoreLog.debug("PushB7 CoreNotification_Received Firebase title: " + Title);
                CoreLog.debug("PushB7 CoreNotification_Received Firebase message: " + Message);
                //Реклама перемещается в своей канал
                string ChannelId = CorePushConfig.Notification_ID_Global;
                // Adverts go to the advertise channel; every other shown code uses the global
                // channel.
                if (Notify_Code == "Advertise")
                {
                    ChannelId = CorePushConfig.Notification_ID_Advertise;
                }
                CoreLog.debug("PushB7 CoreNotification_Received Show_Notification");
                CoreRun.Call_Stats("New_App_Notification");
                CoreNotification.Send(new NotificationB7()
                {
                    Channel_ID = ChannelId,
                    Color = CorePushConfig.Notification_Color,
                    Icon = CorePushConfig.Notification_Icon,
                    Title = Title,
                    Message = Message,
                    Vibrate = CoreRun.Get<bool>("Notification_Vibrate"),
                    Notification_Type = Notify_Code,
                    Notification_Url = Notification_Link
                });
                // Reset after sending, so the caller gets false for a notification that was shown.
                Show = false;
            }
            return Show;
        }
    }
}
