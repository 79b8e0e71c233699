/*
 * Handles Firebase push registration, topic subscriptions and local display of notifications. Init
 * selects iOS channel IDs when needed and compares the current Firebase token with the cached
 * Notification_UID_Hash. It hooks logging handlers and decides whether enough hours have passed to
 * sync the device with the server again. Notification_Token_CoU caches a newly issued token and
 * starts a sync. Subscribe_Chose rebuilds the topic set from the user's preferences and stamps
 * Notification_Last_Sync_DateTime, the value Init reads for its resync interval. Check resets
 * scheduled notifications when the notification list versions rise and then runs the manager's
 * check.
 */
using System;
using System.Threading.Tasks;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.manager;
using PrivaLix.viewmodel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.FirebasePushNotification;
using Plugin.LocalNotification;

namespace PrivaLix
{
    public class CoreNotification_Center
    {
        /// <summary>
        /// Age in hours of Notification_Last_Sync_DateTime at which Init starts a new device sync;
        /// being public static, it can be changed before Init runs.
        /// </summary>
        public static int Reregister_To_Service_After_Hours = 24;
        /// <summary>
        /// Runs the startup steps in order: channel IDs first, then token caching, then event
        /// hooks, then the interval-based resync.
        /// </summary>
        public static void Init()
        {
            CoreLog.debug("CoreNotification_Center Init start");
            
            //IOS Notification ID
            if(CoreConfig.Operation_System == CoreDevice.iOS)
            {
                // Copies the iOS IDs over the shared channel fields, so later reads of
                // Notification_ID_Global, _Advertise and _DEBUG in this class and in
                // CoreNotification_Received get the iOS values.
                CorePushConfig.Notification_ID_Global = CorePushConfig.Notification_ID_IOS_Global;
                CorePushConfig.Notification_ID_Advertise = CorePushConfig.Notification_ID_IOS_Advertise;
                CorePushConfig.Notification_ID_DEBUG = CorePushConfig.Notification_ID_IOS_DEBUG;
            }

            if (CrossFirebasePushNotification.Current.Token != "")
            {
                CoreLog.debug("CoreNotification_Center Firebase token me " + CrossFirebasePushNotification.Current.Token + " token cache " + CoreRun.Get<string>("Notification_UID_Hash"));
                // A token that differs from the cached hash means Firebase issued a new one, so
                // the server must learn it.
                if (CrossFirebasePushNotification.Current.Token != CoreRun.Get<string>("Notification_UID_Hash"))
                {
                    CoreLog.debug("CoreNotification_Center Firebase token changed");
                    // The token is saved before the sync is queued, so the next Init sees it as
                    // unchanged and does not sync a second time.
                    CoreRun.Save<string>("Notification_UID_Hash", CrossFirebasePushNotification.Current.Token);
                    //Обновление токена
                    _ = Task.Run(async () =>
                    {
                        CoreAPP_API.Sync_Mobile_Device();
                    });
                }
            }
            //цикл входящих событий
            CrossFirebasePushNotification.Current.OnNotificationAction += (s, p) =>
            {
                CoreLog.debug("CoreNotification_Center Action");
                // Only logs the tapped action's identifier and its data pairs; nothing is
                // dispatched from here.
                if (!string.IsNullOrEmpty(p.Identifier))
                {
                    CoreLog.debug("ActionId: " + p.Identifier);
                    foreach (var data in p.Data)
                    {
                        CoreLog.debug($"{data.Key} : {data.Value}");
                    }
                }
            };
            //Уведомление отклонено
            CrossFirebasePushNotification.Current.OnNotificationDeleted += (s, p) =>
            {
                CoreLog.debug("CoreNotification_Center Dismissed");
            };
            //Подписка на клиент
            if (CrossFirebasePushNotification.Current.Token.ToString() != "")
            {
                // The resync timer is skipped when no token is present; on the first run with a
                // token it only records the current UTC time.
                if (CorePreferences.ContainsKey("Notification_Last_Sync_DateTime"))
                {
                    CoreLog.debug("CoreNotification_Center getCreationTime " + CoreRun.Get<DateTime>("Notification_Last_Sync_DateTime"));
                    // For example, a last sync 30 hours ago gives 30 >= 24 and triggers a resync,
                    // while 10 hours ago does nothing. This path does not refresh the timestamp;
                    // Subscribe_Chose does.
                    if (CoreClock.getHoursDiffs(CoreRun.Get<DateTime>("Notification_Last_Sync_DateTime"), CoreClock.Clock_Format_UTC) >= Reregister_To_Service_After_Hours)
                    {
                        CoreLog.debug("CoreNotification_Center restart subscribe");
                        //подписататься
                        //если UID_Hash актуальный
                        if (CoreRun.Get<string>("Notification_UID_Hash") != "0")
                        {
                            _ = Task.Run(async () =>
                            {
                                CoreAPP_API.Sync_Mobile_Device();
                            });
                        }
                        else
                        {
                            CoreLog.debug("CoreNotification_Center no firebase instance");
                        }   
                    }
                }
                else
                {
                    // Starts the interval clock, so the first resync comes 24 hours
                    // (Reregister_To_Service_After_Hours) after this point.
                    CoreRun.Save<DateTime>("Notification_Last_Sync_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                }
            }
        }
        /// <summary>
        /// Returns at once; the version check and manager check run on a background task, and any
        /// exception goes to CoreExceptionHandler instead of the caller.
        /// </summary>
        public static void Check()
        {
            CoreLog.debug("CoreNotification_Center Check start");
            _ = Task.Run(async () =>
            {
                try
                {
                    //Проверяет версии структуры уведомлений, при изменении принудительно отменяет все уведомления
                    bool Versions_Changed = false;
                    // For example, a stored version of 2 with a current value of 3 marks the list
                    // as changed. Equal or higher stored values leave it unchanged.
                    if (CoreRun.Get<int>("Core_Notification_List_Version") < CorePushConfig.Core_Notification_List_Version_Now)
                    {
                        Versions_Changed = true;
                    }
                    if (CoreRun.Get<int>("App_Notification_List_Version") < CorePushConfig.App_Notification_List_Version_Now)
                    {
                        Versions_Changed = true;
                    }
                    if (Versions_Changed)
                    {
                        // All notifications are cancelled before the new versions are saved, so an
                        // exception here leaves the old versions in place and the reset repeats on
                        // the next Check.
                        CoreNotification_Manager.Cancel_All_Notification();
                        CoreRun.Save<int>("Core_Notification_List_Version", CorePushConfig.Core_Notification_List_Version_Now);
                        CoreRun.Save<int>("App_Notification_List_Version", CorePushConfig.App_Notification_List_Version_Now);
                    }
                    //Запустить проверку
                    CoreNotification_Manager.Check_All_Notification();
                }
                catch (Exception ex)
                {
                    CoreExceptionHandler.SentryCoreB7Exception(ex);
                }
            });
        }
        /// <summary>
        /// Handler for a refreshed Firebase token: it overwrites the cached hash and syncs the
        /// device without comparing against the old value.
        /// </summary>
        public static void Notification_Token_CoU(FirebasePushNotificationTokenEventArgs p)
        {
            //Приехал новый токен
            try
            {
                // Starts CoreRun first when CoreRun.Started is false, so the Save and the sync
                // below run against a started CoreRun.
                if (!CoreRun.Started) { new CoreRun(); }
                CoreLog.debug("PushB7 CoreNotification_Center Firebase new TOKEN REC: " + p.Token);
                CoreRun.Save<string>("Notification_UID_Hash", p.Token);
                //Начать синхронизацию с сервером
                _ = Task.Run(async () =>
                {
                    CoreAPP_API.Sync_Mobile_Device();
                });
            }
            catch (Exception exx)
            {
                CoreExceptionHandler.SentryException(exx);
            }
        }
        /// <summary>
        /// Maps the channel name to a configured channel ID by exact, case-sensitive match.
        /// "Advertise" and "Debug" get their own channels, and any other value, including null,
        /// falls back to the global channel.
        /// </summary>
        public static void Notification_Show(string Notification_Channel_ID, string Notification_Title, string Notification_Content, string Notification_Type, DateTime Notification_Show_DateTime, bool Notification_Vibrate, string Notification_Url)
        {
            string ChannelId = CorePushConfig.Notification_ID_Global;
            if (Notification_Channel_ID == "Advertise")
            {
                ChannelId = CorePushConfig.Notification_ID_Advertise;
            }
            if (Notification_Channel_ID == "Debug")
            {
                ChannelId = CorePushConfig.Notification_ID_DEBUG;
            }
            // Notification_Show_DateTime is passed as Notify_DateTime_Local, so callers must give
            // a local time rather than UTC.
            CoreNotification.Send(new NotificationB7()
            {
                Channel_ID = ChannelId,
                Color = CorePushConfig.Notification_Color,
                LED_Color = CorePushConfig.Notification_LED_Color,
                Icon = CorePushConfig.Notification_Icon,
                Title = Notification_Title,
                Message = Notification_Content,
                Vibrate = Notification_Vibrate,
                Notify_DateTime_Local = Notification_Show_DateTime,
                Notification_Type = Notification_Type,
                Notification_Url = Notification_Url
            });
        }
        /// <summary>
        /// Does nothing without a token. Otherwise it removes every current topic and subscribes
        /// again to the global topic if general notifications are on, the advertise topic if
        /// commercial use is allowed, and the debug topic on debug devices.
        /// </summary>
        public static void Subscribe_Chose()
        {
            try
            {
                if (CrossFirebasePushNotification.Current.Token.ToString() != "")
                {
                    CoreLog.debug("PushB7 CoreNotification_Center subscribeChose");
                    //перепроверить
                    System.Collections.Generic.IList<string> Topics = CrossFirebasePushNotification.Current.SubscribedTopics;
                    // UnsubscribeAll runs only when topics exist; the current list is logged
                    // first.
                    if (Topics.Count > 0)
                    {
                        for (int i = 0; i < Topics.Count; i++)
                        {
                            CoreLog.debug("PushB7 CoreNotification_Center subscribeChose subcription is " + Topics[i]);
                        }
                        //Убрать все (переустановка)
                        CrossFirebasePushNotification.Current.UnsubscribeAll();
                    }
                    //General
                    if (CoreRun.Get<bool>("Notification_Show_General"))
                    {
                        CoreLog.debug("PushB7 CoreNotification_Center subscribeChose subscript " + CorePushConfig.Notification_ID_Global);
                        CrossFirebasePushNotification.Current.Subscribe(CorePushConfig.Notification_ID_Global);
                    }
                    else
                    {
                        // No unsubscribe call is needed here, because the topic was either removed
                        // by UnsubscribeAll above or never subscribed.
                        CoreLog.debug("PushB7 CoreNotification_Center subscribeChose unsubscript " + CorePushConfig.Notification_ID_Global);
                    }
                    //ADS
                    if (CoreRun.Get<bool>("Mobile_Device_Allowed_Commercial"))
                    {
                        CoreLog.debug("PushB7 CoreNotification_Center subscribeChose subscript " + CorePushConfig.Notification_ID_Advertise);
                        CrossFirebasePushNotification.Current.Subscribe(CorePushConfig.Notification_ID_Advertise);
                    }
                    else
                    {
                        CoreLog.debug("PushB7 CoreNotification_Center subscribeChose unsubscript " + CorePushConfig.Notification_ID_Advertise);
                    }
                    //Test
                    if (CoreRun.Debug_Device)
                    {
                        // The debug topic depends only on CoreRun.Debug_Device, not on any user
                        // preference.
                        CoreLog.debug("PushB7 CoreNotification_Center reSubscribeChose resubscript " + CorePushConfig.Notification_ID_DEBUG);
                        CrossFirebasePushNotification.Current.Subscribe(CorePushConfig.Notification_ID_DEBUG);
                    }

                    CoreLog.debug("PushB7 CoreNotification_Center subscribeChose subcriptions count is now " + Topics.Count.ToString());
                    // Records the subscription time that Init compares against
                    // Reregister_To_Service_After_Hours.
                    CoreRun.Save<DateTime>("Notification_Last_Sync_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }
        /// <summary>
        /// Instance method, unlike the other members, so it needs a CoreNotification_Center object
        /// to call.
        /// </summary>
        public void Clear_Notifications()
        {
            CrossFirebasePushNotification.Current.ClearAllNotifications();
        }
        /// <summary>
        /// Joins subscribed topics with a comma after each one, so ["a","b"] gives "a,b," and no
        /// topics give "".
        /// </summary>
        public static string Notification_Channel_Read()
        {
            string str = "";
            System.Collections.Generic.IList<string> Topics = CrossFirebasePushNotification.Current.SubscribedTopics;
            if (Topics.Count > 0)
            {
                for (int i = 0; i < Topics.Count; i++)
                {
                    str += Topics[i] + ",";
                }
            }
            return str;
        }
    }
}
