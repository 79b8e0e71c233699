using PrivaLix;

namespace PrivaLix.interfaces
{
    /// <summary>
    /// The project's reminders, created per type by the app.
    /// </summary>
    public interface INotification_Manager
    {
        void Check_All_Notification();
        void Create_Type_Notification(string Notification_Type, viewmodelCoreNotification_Interval Notification_Interval);
    }
}
