/*
 * Maps one row of the SQLite table notification_list through sqlite-net attributes, with one
 * column per property.
 */
using System;
using SQLite;

namespace PrivaLix.db
{
    /// <summary>
    /// One scheduled local notification.
    /// </summary>
    [Table("notification_list")]
    public class table_notification_list
    {
        /// <summary>
        /// There is no AutoIncrement, so the inserting code must set the id; sqlite-net's Insert
        /// fails on a duplicate key.
        /// </summary>
        [PrimaryKey]
        public int Notification_List_ID { get; set; }
        public string Notification_List_Type { get; set; }
        public string Notification_List_Key { get; set; }
        public string Notification_List_Interval { get; set; }
        public string Notification_List_Title { get; set; }
        public string Notification_List_Message { get; set; }
        public int Notification_List_Vibration { get; set; }
        /// <summary>
        /// pageDebug_Notification sorts the list by this column, soonest first.
        /// </summary>
        public DateTime Notification_List_DateTime_Local { get; set; }
        public string Notification_List_Android_Channel_ID { get; set; }
        public int Notification_List_Android_Color { get; set; }
        public int Notification_List_Android_LED_Color { get; set; }
        public string Notification_List_Android_Icon_Name { get; set; }
    }
}
