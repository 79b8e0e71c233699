/*
 * Schedules local notifications through Plugin.LocalNotification and mirrors them in the
 * notification_list table so they can be shown again later. Send builds the request from a
 * NotificationB7, stores a row when the database is ready, and hands the request to
 * NotificationCenter. Refresh reads all stored rows of one type and shows each again under its
 * stored ID. First_By_Type_And_Interval finds the next pending row. IDs come from Get_New_ID,
 * which keeps the last issued ID in CoreRun under Notification_List_ID_Highest so that successive
 * calls count upward.
 */
using System;
using System.Collections.Generic;
using PrivaLix.db;
using PrivaLix.debug;
using PrivaLix.viewmodel;
using Plugin.LocalNotification;
using Debug = PrivaLix.debug.CoreLog;
using static PrivaLix.config.CoreConfig;
using Xamarin.Essentials;

namespace PrivaLix
{
	public class CoreNotification
	{
		public static async void Send(NotificationB7 NotificationB7_Data)
		{
			CoreLog.debugJSON("PushB7 CoreNotification Send", NotificationB7_Data);
			try
			{
				int Random_ID = 0;
				Dictionary<string, string> Data = new Dictionary<string, string>();
				// Only a non-empty type and URL go into the payload, which is serialized to JSON
				// as ReturningData.
				if (!string.IsNullOrEmpty(NotificationB7_Data.Notification_Type))
				{
					Data.Add("Type", NotificationB7_Data.Notification_Type);
				}
				if (!string.IsNullOrEmpty(NotificationB7_Data.Notification_Url))
				{
					Data.Add("Link", NotificationB7_Data.Notification_Url);
				}
				// The stored row and the request share this ID, which lets Refresh show the
				// notification again under its original ID.
				Random_ID = Get_New_ID();
				// Before the database is initialized, the notification is still shown but no row
				// is stored, so Refresh cannot reissue it later.
				if (CoreDB.CoreDB_Property.Initialize_Finish)
				{
					CoreDB.Insert(new table_notification_list(){Notification_List_ID = Random_ID, 
						Notification_List_Type = NotificationB7_Data.Notification_Type,
						Notification_List_Key = NotificationB7_Data.Notification_Key,
						Notification_List_Interval = NotificationB7_Data.Notification_Interval,
						Notification_List_Title = NotificationB7_Data.Title, 
						Notification_List_Message = NotificationB7_Data.Message, 
						Notification_List_Vibration = NotificationB7_Data.Vibrate ? 1 : 0, 
						Notification_List_DateTime_Local = NotificationB7_Data.SendTime,
						Notification_List_Android_Channel_ID = NotificationB7_Data.Channel_ID,
						Notification_List_Android_Color = NotificationB7_Data.Color,
						Notification_List_Android_LED_Color = NotificationB7_Data.Color,
						Notification_List_Android_Icon_Name = NotificationB7_Data.Icon
					});
				}
				long[] Vibratiion_Data = new long[0];
				if (NotificationB7_Data.Vibrate)
				{
					// No delay, then 500 ms of vibration (Android patterns start with an off time); an
					// empty array means no vibration.
					Vibratiion_Data = new long[2] { 0, 500 };
				}
				var request = new NotificationRequest{
					NotificationId = Random_ID,
					Title = NotificationB7_Data.Title,
					Description = NotificationB7_Data.Message,
					ReturningData = CoreCoding.SerializeToJson(Data),
					NotifyTime = NotificationB7_Data.SendTime
				};
				// Android options are attached only on Android; other platforms get the plain
				// request.
				if (Operation_System == CoreDevice.Android)
				{	
					request.Android = new Plugin.LocalNotification.AndroidOptions
					{
						ChannelId = NotificationB7_Data.Channel_ID,
						Color = NotificationB7_Data.Color,
						LedColor = NotificationB7_Data.Color,
						IconName = NotificationB7_Data.Icon,
						VibrationPattern = Vibratiion_Data
					};
				}
				
				NotificationCenter.Current.Show(request);
				CoreLog.debugJSON("PushB7 CoreNotification Send show right", request);
			}
			catch (Exception ex)
			{
				CoreExceptionHandler.SentryCoreB7Exception(ex);
			}
		}
		public static async void Refresh(string Notification_Type_In)
		{
			CorePerformance.Track("CoreNotification Refresh " + Notification_Type_In);
			try
			{
				int Random_ID = 0;
				Random_ID = Get_New_ID();
				// Rows come back in ascending local send time, so notifications are shown again
				// from earliest to latest.
				List<table_notification_list> Query_Result = CoreDB.Query<table_notification_list>("select * from notification_list where Notification_List_Type=? order by Notification_List_DateTime_Local ASC", new object[]{Notification_Type_In});
				foreach (table_notification_list New_Notification in Query_Result)
				{
					long[] Vibratiion_Data = new long[0];
					if (New_Notification.Notification_List_Vibration == 1)
					{
						Vibratiion_Data = new long[2] { 0, 500 };
					}
					var request = new NotificationRequest{
						NotificationId = New_Notification.Notification_List_ID,
						Title = New_Notification.Notification_List_Title,
						Description = New_Notification.Notification_List_Message,
						ReturningData = CoreCoding.SerializeToJson(new Dictionary<string, string>() { { "Type", New_Notification.Notification_List_Type } }),
						NotifyTime = New_Notification.Notification_List_DateTime_Local
					};
					request.Android.ChannelId = New_Notification.Notification_List_Android_Channel_ID;
					request.Android.Color = New_Notification.Notification_List_Android_Color;
					request.Android.LedColor = New_Notification.Notification_List_Android_LED_Color;
					request.Android.IconName = New_Notification.Notification_List_Android_Icon_Name;
					request.Android.VibrationPattern = Vibratiion_Data;
					NotificationCenter.Current.Show(request);
				}
				
			}
			catch (Exception ex)
			{
				CoreExceptionHandler.SentryCoreB7Exception(ex);
			}
			// Pairs with the Track call at the start under the same label. It sits after the
			// catch, so it runs even when an exception was reported.
			CorePerformance.Track("CoreNotification Refresh " + Notification_Type_In,false);
		}
		public static table_notification_list First_By_Type_And_Interval(string Notification_Type_In,string Notification_Interval_In)
		{
			CoreLog.debug("PushB7 CoreNotification First_By_Type_And_Interval " + Notification_Type_In + " " + Notification_Interval_In);
			// A null or empty interval returns null without querying the database.
			if (string.IsNullOrEmpty(Notification_Interval_In))
			{
				return null;
			}
			// Picks the earliest row of this type and interval whose local send time is now or
			// later; limit 1 means at most one row is read.
			List<table_notification_list> Query_Result = CoreDB.Query<table_notification_list>("select * from notification_list where Notification_List_Type=? and Notification_List_Interval=? and Notification_List_DateTime_Local>=? order by Notification_List_DateTime_Local ASC limit 1", new object[]{Notification_Type_In,Notification_Interval_In,CoreClock.DateTimeNow(CoreClock.Clock_Format_Local)});
			if (Query_Result.Count>0)
			{
				CoreLog.debugJSON("PushB7 CoreNotification First_By_Type_And_Interval Found", Query_Result[0]);
				return Query_Result[0];
			}
			else
			{
				CoreLog.debug("PushB7 CoreNotification First_By_Type_And_Interval empty");
			}
			return null;
		}
		/// <summary>
		/// Tries three sources in order. First, the stored counter when it is above zero, e.g. 120
		/// gives 121 and saves 121. Second, the highest ID in notification_list plus one. Third, a
		/// random start. Every path saves its result, so later calls count up from it.
		/// </summary>
		static int Get_New_ID()
		{
			CoreLog.debug("PushB7 CoreNotification Get_New_ID start");
			var rnd = new Random();
			// Next excludes its upper bound, so this yields 10000 to 999998 and the fallback
			// result is 10001 to 999999.
			int Random_ID = rnd.Next(10000, 999999);
			int Select_ID = 0;
			try
			{
				if(CoreRun.Get<int>("Notification_List_ID_Highest") >0)
				{
					Select_ID = CoreRun.Get<int>("Notification_List_ID_Highest") + 1;
					CoreRun.Save("Notification_List_ID_Highest", Select_ID);
					return Select_ID;
				}
				else if (CoreDB.CoreDB_Property.Initialize_Finish)
				{
					List<table_notification_list> Query_Result = CoreDB.Query<table_notification_list>("select * from notification_list where 1 order by Notification_List_ID DESC limit 1");
					if (Query_Result.Count > 0)
					{
						Select_ID = Query_Result[0].Notification_List_ID + 1;
						CoreLog.debug("PushB7 CoreNotification Get_New_ID return " + Select_ID.ToString());
						CoreRun.Save("Notification_List_ID_Highest", Select_ID);
						return Select_ID;
					}
				}
				CoreLog.debug("PushB7 CoreNotification Get_New_ID last " + Random_ID.ToString());
			}
			catch (Exception ex)
			{
				CoreExceptionHandler.SentryCoreB7Exception(ex);
			}
			Select_ID = Random_ID + 1;
			CoreRun.Save("Notification_List_ID_Highest", Select_ID);
			return Select_ID;
		}
	}
}
