/*
 * Carries one local notification's content and timing. SendTime picks the moment it fires.
 */
using System;
using Plugin.LocalNotification;
namespace PrivaLix.viewmodel
{
	public class NotificationB7
	{
		/// <summary>
		/// The static defaults are copied into Title and Sound at construction, so changing them
		/// later affects only notifications created afterwards.
		/// </summary>
		public static string DefaultTitle { get; set; }
		public static string DefaultSound { get; set; }

		public int Id { get; set; }
		public string Icon { get; set; }
		public int Color { get; set; }
		public int LED_Color { get; set; }
		public string Channel_ID { get; set; }
		public string Title { get; set; } = DefaultTitle;
		public string Message { get; set; }
		public string Sound { get; set; } = DefaultSound;
		public string Notification_Type { get; set; }
		public string Notification_Key { get; set; }
		public string Notification_Interval { get; set; }
		public string Notification_Url { get; set; }
		public bool Vibrate { get; set; }
        public DateTime? Notify_DateTime_Local { get; set; }
        public DateTime? Date { get; set; }
		/// <summary>
		/// True when either date is set.
		/// </summary>
		public bool IsScheduled
		{
			get
			{
				if (Date == null && Notify_DateTime_Local == null) return false;
				else return true;
			}
		}
		/// <summary>
		/// Date wins over Notify_DateTime_Local. With neither set, it returns five seconds after
		/// now, so two reads made a second apart differ by a second.
		/// </summary>
		public DateTime SendTime
		{
			get
			{
				DateTime Notify_Time = DateTime.Now.AddSeconds(5);

				if (Date != null)
				{
					return Date.Value;
				}
				if (Notify_DateTime_Local.HasValue)
				{
					Notify_Time = Notify_DateTime_Local.Value;
				}
				return Notify_Time;
			}
		}
	}
}
