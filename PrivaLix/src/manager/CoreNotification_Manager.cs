/*
 * Keeps the app's scheduled local notifications in step with its notification types. For each
 * type, a resync cancels the rows stored in the notification_list table together with their
 * matching platform notifications. It then asks the platform INotification_Manager, resolved
 * through DependencyService, to create new ones, and saves a per-type last-sync timestamp. The
 * full and single-type resyncs share one static busy flag, so one of them does not start while
 * another is running. The prefilled resync and the cancel methods do not check that flag.
 */
using System;
using System.Collections.Generic;
using PrivaLix.config;
using PrivaLix.db;
using PrivaLix.debug;
using PrivaLix.interfaces;
using Plugin.LocalNotification;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaLix.manager
{
    public class CoreNotification_Manager
    {
        /// <summary>
        /// Busy flag shared by Resync_All_Notification and Resync_Type_Notification; a call made
        /// while it is true returns without doing anything, and the request is not queued.
        /// </summary>
        static bool Notification_Sync_Is_Running = false;
        static List<string> Notification_Must_Sync_After_Run = new List<string>();

        /// <summary>
        /// Hands the check entirely to the platform INotification_Manager.
        /// </summary>
        public static void Check_All_Notification()
        {
            DependencyService.Get<INotification_Manager>().Check_All_Notification();
        }

        /// <summary>
        /// Loops over every type in Notification_Type_Possible_List and, for each one, cancels it,
        /// recreates it and saves its sync time in that order.
        /// </summary>
        public static void Resync_All_Notification()
        {
            CoreLog.debug($"CoreNotification_Manager Resync_All_Notification");

            try
            {
                // If an exception is thrown after this point, the catch clears the flag again, so
                // later Resync_All and Resync_Type calls still run.
                if (!Notification_Sync_Is_Running)
                {
                    Notification_Sync_Is_Running = true;

                    if (CorePushConfig.Notification_Type_Possible_List.Count > 0)
                    {
                        foreach (string Notification_Type_Element in CorePushConfig.Notification_Type_Possible_List)
                        {
                            viewmodelCoreNotification_Interval Notification_Interval = null;

                            // Only types in Notification_Type_With_Interval_List get an interval,
                            // built from the stored string under "Notification_Interval_" + type
                            // (for type X, the key is Notification_Interval_X); all other types
                            // pass null.
                            if (CorePushConfig.Notification_Type_With_Interval_List.Count > 0 && CorePushConfig.Notification_Type_With_Interval_List.Contains(Notification_Type_Element))
                            {
                                Notification_Interval = new viewmodelCoreNotification_Interval(Notification_Type_Element, CoreRun.Get<string>("Notification_Interval_" + Notification_Type_Element, null));
                            }

                            // Cancel_Type_Notification contains no await, so it runs to completion
                            // before the new notifications are created, and it catches its own
                            // exceptions, so a failed cancel does not stop this loop.
                            Cancel_Type_Notification(Notification_Type_Element);

                            DependencyService.Get<INotification_Manager>().Create_Type_Notification(Notification_Type_Element, Notification_Interval);

                            // Key is built as "Notification_" + type + "_Last_Sync_DateTime", for
                            // example Notification_X_Last_Sync_DateTime for type X.
                            CoreRun.Save<DateTime>("Notification_" + Notification_Type_Element + "_Last_Sync_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                        }
                    }

                    Notification_Sync_Is_Running = false;
                }
            }
            catch (Exception ex)
            {
                Notification_Sync_Is_Running = false;
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        /// <summary>
        /// Same steps as the full resync for one type; a type that is not in
        /// Notification_Type_Possible_List is ignored, and the busy flag is still cleared.
        /// </summary>
        public static void Resync_Type_Notification(string Notification_Type_In)
        {
            CoreLog.debug($"CoreNotification_Manager Resync_Type_Notification {Notification_Type_In}");

            try
            {
                if (!Notification_Sync_Is_Running)
                {
                    Notification_Sync_Is_Running = true;

                    if (CorePushConfig.Notification_Type_Possible_List.Contains(Notification_Type_In))
                    {
                        viewmodelCoreNotification_Interval Notification_Interval = null;

                        if (CorePushConfig.Notification_Type_With_Interval_List.Count > 0 && CorePushConfig.Notification_Type_With_Interval_List.Contains(Notification_Type_In))
                        {
                            Notification_Interval = new viewmodelCoreNotification_Interval(Notification_Type_In, CoreRun.Get<string>("Notification_Interval_" + Notification_Type_In, null));
                        }

                        Cancel_Type_Notification(Notification_Type_In);

                        DependencyService.Get<INotification_Manager>().Create_Type_Notification(Notification_Type_In, Notification_Interval);

                        CoreRun.Save<DateTime>("Notification_" + Notification_Type_In + "_Last_Sync_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                    }

                    Notification_Sync_Is_Running = false;
                }
            }
            catch (Exception ex)
            {
                Notification_Sync_Is_Running = false;
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        /// <summary>
        /// Resyncs only the prefilled types, without checking or setting the busy flag, so it can
        /// run at the same time as the other resyncs.
        /// </summary>
        public static void Resync_Prefilled_Notification()
        {
            CoreLog.debug($"CoreNotification_Manager Resync_Prefilled_Notification");

            try
            {
                if (CorePushConfig.Notification_Type_Prefilled_List.Count > 0)
                {
                    foreach (string Notification_Type_Element in CorePushConfig.Notification_Type_Prefilled_List)
                    {
                        viewmodelCoreNotification_Interval Notification_Interval = null;

                        if (CorePushConfig.Notification_Type_With_Interval_List.Count > 0 && CorePushConfig.Notification_Type_With_Interval_List.Contains(Notification_Type_Element))
                        {
                            Notification_Interval = new viewmodelCoreNotification_Interval(Notification_Type_Element, CoreRun.Get<string>("Notification_Interval_" + Notification_Type_Element, null));
                        }

                        Cancel_Type_Notification(Notification_Type_Element);

                        DependencyService.Get<INotification_Manager>().Create_Type_Notification(Notification_Type_Element, Notification_Interval);

                        CoreRun.Save<DateTime>("Notification_" + Notification_Type_Element + "_Last_Sync_DateTime", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC));
                    }
                }

            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        /// <summary>
        /// Resets the sync time of every possible type, empties notification_list, and then queues
        /// a cancel of all platform notifications on the UI thread.
        /// </summary>
        public static void Cancel_All_Notification()
        {
            CoreLog.debug($"CoreNotification_Manager Cancel_All_Notification");

            try
            {
                if (CorePushConfig.Notification_Type_Possible_List.Count > 0)
                {
                    foreach (string Notification_Type_Element in CorePushConfig.Notification_Type_Possible_List)
                    {
                        // DateTime.MinValue is the reset value written for each type's last sync.
                        CoreRun.Save<DateTime>("Notification_" + Notification_Type_Element + "_Last_Sync_DateTime", DateTime.MinValue);
                    }
                }

                // In SQLite, "where 1" is true for every row, so this deletes the whole table.
                CoreDB.Execute("delete from notification_list where 1");

                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    NotificationCenter.Current.CancelAll();
                });
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        /// <summary>
        /// Looks up the stored rows for one type in ascending local time, cancels each platform
        /// notification by its stored ID, and then deletes that row.
        /// </summary>
        public static async void Cancel_Type_Notification(string Notification_Type_In)
        {
            CoreLog.debug($"CoreNotification_Manager Cancel_Type_Notification {Notification_Type_In}");

            try
            {
                //cancel only feature notification not user generated list
                foreach (table_notification_list Notification_List_Element in CoreDB.Query<table_notification_list>("select * from notification_list where Notification_List_Type=? order by Notification_List_DateTime_Local ASC", Notification_Type_In))
                {
                    bool Cancel_Notification = true;

                    CoreLog.debug($"PelvaLix CoreNotification Cancel_Type found notification {Notification_List_Element.Notification_List_ID.ToString()} Notification_List_Type {Notification_List_Element.Notification_List_Type} Notification_List_DateTime_Local {Notification_List_Element.Notification_List_DateTime_Local.ToString()}");

                    if (Cancel_Notification)
                    {
                        CoreLog.debug($"PelvaLix CoreNotification Cancel_Type delete notification {Notification_List_Element.Notification_List_ID.ToString()}");

                        Plugin.LocalNotification.NotificationCenter.Current.Cancel(Notification_List_Element.Notification_List_ID);

                        CoreDB.Delete(Notification_List_Element);
                    }
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        /// <summary>
        /// Same as Cancel_Type_Notification, but only rows whose Notification_List_Key also matches
        /// the given key are cancelled and deleted.
        /// </summary>
        public static async void Cancel_Type_Key_Notification(string Notification_Type_In, string Notification_List_Key_In)
        {
            CoreLog.debug($"CoreNotification_Manager Cancel_Type_Key_Notification {Notification_Type_In} {Notification_List_Key_In}");

            try
            {
                //cancel only feature notification not user generated list
                foreach (table_notification_list Notification_List_Element in CoreDB.Query<table_notification_list>("select * from notification_list where Notification_List_Type=? and Notification_List_Key=? order by Notification_List_DateTime_Local ASC", Notification_Type_In, Notification_List_Key_In))
                {
                    bool Cancel_Notification = true;

                    CoreLog.debug($"CoreNotification_Manager Cancel_Type_Key_Notification found notification {Notification_List_Element.Notification_List_ID.ToString()} Notification_List_Type {Notification_List_Element.Notification_List_Type} Notification_List_DateTime_Local {Notification_List_Element.Notification_List_DateTime_Local.ToString()}");

                    if (Cancel_Notification)
                    {
                        CoreLog.debug($"CoreNotification_Manager Cancel_Type_Key_Notification delete notification {Notification_List_Element.Notification_List_ID.ToString()}");

                        Plugin.LocalNotification.NotificationCenter.Current.Cancel(Notification_List_Element.Notification_List_ID);

                        CoreDB.Delete(Notification_List_Element);
                    }
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }
    }
}
