/*
 * Defines the SQLite row of the person_list table: one person with sex, birth date, height and
 * target weight, plus text fields that hold the last weighing's weight, BMI, differences and their
 * colours. Height and target weight are each stored in both units along with the picker value.
 */
using SQLite;

namespace ELRITO.ic_db
{
    /// <summary>
    /// One tracked person with height, target weight and the figures of the last weighing.
    /// </summary>
    [Table("person_list")]
    public class table_person_list
    {
        /// <summary>
        /// SQLite assigns the id when the row is inserted, so a new object keeps 0 until then.
        /// </summary>
        [PrimaryKey, AutoIncrement]
        public int Person_ID { get; set; }
        public string Person_Hash_For_Server { get; set; }
        public string Person_Name { get; set; }
        public string Person_Sex { get; set; }
        public DateTime Person_Birth_Date { get; set; }
        public double Person_HeightCM { get; set; }
        public double Person_HeightFT { get; set; }
        public double Person_HeightIN { get; set; }
        public string Person_HeightPicker { get; set; }
        public double Person_HeightInCM { get; set; }
        public double Person_Target_WeightKg { get; set; }
        public double Person_Target_WeightLB { get; set; }
        public string Person_Target_WeightPicker { get; set; }
        public double Person_Target_WeightInKG { get; set; }
        public string Person_Want_To { get; set; }
        public DateTime Person_Insert_DateTime { get; set; }
        public DateTime Person_Last_Update_DateTime { get; set; }
        public string Person_Status_For_Server { get; set; }
        public DateTime Person_Last_Server_Sync_DateTime { get; set; }
        public DateTime Person_Weight_Last_DateTime { get; set; }
        /// <summary>
        /// These last-weighing figures and colours are strings, not numbers, so any sorting or
        /// arithmetic on them needs parsing first.
        /// </summary>
        public string Person_Weight_Last { get; set; }
        public string Person_BMI_Last { get; set; }
        public string Person_Weight_Last_Diff { get; set; }
        public string Person_Weight_Last_Diff_Color { get; set; }
        public string Person_Target_Weight_Diff { get; set; }
        public string Person_Target_Weight_Diff_Color { get; set; }
    }
}
