/*
 * Defines the SQLite row of the weight_history table: one weighing linked by Person_ID, with the
 * sex, age, height and weight at that moment in both units and their pickers, plus the BMI value,
 * its state and the sync status.
 */
using SQLite;

namespace ELRITO.ic_db
{
    /// <summary>
    /// One weighing of a person, with the body figures and BMI of that moment.
    /// </summary>
    [Table("weight_history")]
    public class table_weight_history
    {
        /// <summary>
        /// SQLite assigns the id on insert, as in table_person_list.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Weight_History_ID { get; set; }
        public string Weight_History_Hash_For_Server { get; set; }
        public int Person_ID { get; set; }
        public string Weight_History_UserSex { get; set; }
        public int Weight_History_UserAge { get; set; }
        public double Weight_History_UserBMI { get; set; }
        public double Weight_History_UserHeightCM { get; set; }
        public double Weight_History_UserHeightFT { get; set; }
        public double Weight_History_UserHeightIN { get; set; }
        public string Weight_History_UserHeightPicker { get; set; }
        public double Weight_History_UserHeightInCM { get; set; }
        public double Weight_History_UserWeightKg { get; set; }
        public double Weight_History_UserWeightLB { get; set; }
        public string Weight_History_UserWeightPicker { get; set; }
        public double Weight_History_UserWeightInKG { get; set; }
        public string Weight_History_BMI_State { get; set; }
        /// <summary>
        /// An unset DateTime column holds DateTime.MinValue, the default of the struct.
        /// </summary>
        public DateTime Weight_History_Insert_DateTime { get; set; }
        public string Weight_History_Status_For_Server { get; set; }
        public int Weight_History_Is_Last { get; set; }
        public DateTime Weight_History_Last_Server_Sync_DateTime { get; set; }
    }
}
