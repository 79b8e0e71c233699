using SQLite;

namespace PrivaLix.db
{
    /// <summary>
    /// One counted event of a day, sent with the next API post and then deleted.
    /// </summary>
    [Table("stat_sync")]
    public class table_stat_sync
    {
        [PrimaryKey, AutoIncrement]
        public int Stat_Sync_ID { get; set; }
        public string Stat_Sync_Date_US { get; set; }
        public string Stat_Sync_Field { get; set; }
        public int Stat_Sync_Count { get; set; }
    }
}
