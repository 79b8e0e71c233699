namespace PrivaLix.interfaces
{
    /// <summary>
    /// The project's part of the account: its data sync and the login events.
    /// </summary>
    public interface IUser_Manager
    {
        bool Sync_User_Data(bool Send_User_Content_To_API);
        void User_Cache_Has_Refreshed(string Which_Cache_Has_Updated);
        void User_Has_Login();
        void User_Has_Logout();
    }
}
