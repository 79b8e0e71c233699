/*
 * Plain holder for one notification's ID, type, title, message and local time, raising no change
 * events.
 */
using System;
namespace PrivaLix.viewmodel
{
    public class viewmodelNotification
    {
        public int Notification_ID { get; set; }
        public string Notification_Type { get; set; }
        public string Notify_Title { get; set; }
        public string Notify_Message { get; set; }
        public DateTime Notify_DateTime_Local { get; set; }
    }
}
