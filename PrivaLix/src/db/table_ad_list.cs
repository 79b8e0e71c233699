using System;
using SQLite;

namespace PrivaLix.db
{
    /// <summary>
    /// One house ad (text link or banner) fetched from the API.
    /// </summary>
    [Table("ad_list")]
    public class table_ad_list
    {
        [PrimaryKey, AutoIncrement]
        public int Ad_List_ID { get; set; }
        public string Ad_List_Type { get; set; }
        public string Ad_List_Textlink { get; set; }
        public string Ad_List_Banner_URL { get; set; }
        public string Ad_List_URL { get; set; }
        public DateTime Ad_List_Get_DateTime { get; set; }
    }
}
