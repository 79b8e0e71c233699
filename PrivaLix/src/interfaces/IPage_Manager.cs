namespace PrivaLix.interfaces
{
    /// <summary>
    /// The project's pages and menu, implemented by the app and found through DependencyService.
    /// </summary>
    public interface IPage_Manager
    {
        bool Open_Project_Page(string Page_Navigation_Name);
        void Create_Menu();
        void Hide_All_Ads(bool First_Purchased);
        void Check_Flyout_Default_Page();
    }
}
