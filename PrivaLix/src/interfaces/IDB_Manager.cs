namespace PrivaLix.interfaces
{
    /// <summary>
    /// The project's database steps that CoreDB runs while it creates or renews the database.
    /// </summary>
    public interface IDB_Manager
    {
        void DB_Is_Startet();
        void DB_Is_Hardcopy();
        void Fill_Empty_DB_Force();
        void Migrate_DB_Check_Before_Renew();
        void Migrate_DB_Check_After_Renew();
    }
}
