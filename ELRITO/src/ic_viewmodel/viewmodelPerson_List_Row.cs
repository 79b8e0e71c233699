/*
 * Wraps one table_person_list row for display. The constructor copies the row's columns into flat
 * properties, works out the age from the birth date, and formats the last weigh date. The original
 * row stays reachable through Table_Person_Data. The text getters rebuild their output on each
 * read from the copied values: height in centimetres or feet and inches, target weight in kg or
 * lb, and translated labels for sex and goal through Translator. The copied values are a snapshot,
 * so later edits to the row do not show up in them.
 */
using System;
using PrivaLix;
using PrivaLix.debug;
using PrivaLix.helper;
using ELRITO.ic_db;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace ELRITO.ic_viewmodel
{
    /// <summary>
    /// A view model that wraps a table_person
    /// </summary>
    public class viewmodelPerson_List_Row
    {
        /// <summary>
        /// The table person to wrap
        /// </summary>
        public table_person_list Table_Person_Data { get; set; }

        /// <summary>
        /// Wrapped table_person Properties
        /// </summary>
        public int Person_ID { get; set; }
        public string Person_Name { get; set; }
        /// <summary>
        /// Builds "name - (Age: n / Height: h)" with translated labels. Example: picker "cm" and
        /// 180.46 give "180.5 cm", while any other picker with 5 feet and 11 inches gives 5"11.
        /// </summary>
        public string Person_Select_Text
        {
            get
            {
                string heigtData = Person_HeightFT + "\"" + Person_HeightIN;
                if (Person_HeightPicker == "cm") { heigtData = Math.Round(float.Parse(Person_HeightCM.ToString()), 1) + " cm"; }
                return Person_Name + " - (" + Translator.Instance["Age"] + ": "+Person_Age.ToString()+" / "+ Translator.Instance["Height"] + ": "+heigtData+")";
            }
        }
        public string Person_Sex { get; set; }
        /// <summary>
        /// "w" maps to female and "m" to male; every other value, null included, gives the diverse
        /// label, and all three are lowercased.
        /// </summary>
        public string Person_Sex_Text
        {
            get
            {
                if (Person_Sex == "w") { return Translator.Instance["Female"].ToLower(); }
                else if (Person_Sex == "m") { return Translator.Instance["Male"].ToLower(); }
                else { return Translator.Instance["Divers"].ToLower(); }
            }
        }
        public DateTime Person_Birth_Date { get; set; }
        public int Person_Age { get; set; }
        /// <summary>
        /// Shows the birth date formatted in local clock format, followed by the age in
        /// parentheses.
        /// </summary>
        public string Person_Birth_Date_Text
        {
            get
            {
                return String.Format("{0} ({1})", CoreClock.getDate(Person_Birth_Date,CoreClock.Clock_Format_Local), Person_Age);
            }
        }
        public double Person_HeightCM { get; set; }
        public double Person_HeightFT { get; set; }
        public double Person_HeightIN { get; set; }
        public string Person_HeightPicker { get; set; }
        public double Person_HeightInCM { get; set; }
        /// <summary>
        /// Any picker other than "cm", null included, falls back to feet and inches.
        /// </summary>
        public string Person_Height
        {
            get
            {
                if(Person_HeightPicker == "cm")
                {
                    return Math.Round(float.Parse(Person_HeightCM.ToString()), 1) + " cm";
                } else
                {
                    return Person_HeightFT + "\"" + Person_HeightIN;
                }
            }
        }
        /// <summary>
        /// Both target units are kept together with the picked unit, and the getters below decide
        /// which one to show.
        /// </summary>
        public double Person_Target_WeightKg { get; set; }
        public double Person_Target_WeightLB { get; set; }
        public string Person_Target_WeightPicker { get; set; }
        public double Person_Target_WeightInKG { get; set; }
        /// <summary>
        /// The test here is for "kg", so any other or missing picker shows pounds.
        /// </summary>
        public string Person_Target_Weight
        {
            get
            {
                if (Person_Target_WeightPicker == "kg")
                {
                    return Math.Round(float.Parse(Person_Target_WeightKg.ToString()), 1).ToString() + " kg";
                }else
                {
                    return Math.Round(float.Parse(Person_Target_WeightLB.ToString()), 1).ToString() + " lb";
                }
            }
        }

        /// <summary>
        /// False only when neither target value is above zero; viewmodelWeight_History computes a
        /// target difference only when this is true.
        /// </summary>
        public bool Person_Target_Weight_Exist
        {
            get
            {
                if (Person_Target_WeightKg > 0 || Person_Target_WeightLB > 0) { return true; } else { return false; }
            }
        }

        public string Person_Want_To { get; set; }
        /// <summary>
        /// Only "DOWN" gives the lose-weight label; any other value, null included, shows gain.
        /// </summary>
        public string Person_Want_To_Text
        {
            get
            {
                if (Person_Want_To == "DOWN") { return Translator.Instance["Lose_Weight"]; }
                else { return Translator.Instance["Gain_Weight"]; }
            }
        }
        public DateTime Person_Weight_Last_DateTime { get; set; }
        public string Person_Weight_Last_DateTime_Nice { get; set; }
        /// <summary>
        /// The last weight, BMI, difference values and their colour names arrive as stored strings
        /// and are shown unchanged.
        /// </summary>
        public string Person_Weight_Last { get; set; }
        public string Person_BMI_Last { get; set; }
        public string Person_Weight_Last_Diff { get; set; }
        public string Person_Weight_Last_Diff_Color { get; set; }
        public string Person_Target_Weight_Diff { get; set; }
        public string Person_Target_Weight_Diff_Color { get; set; }
        /// <summary>
        /// Insert and last update times are copied as they are, and none of the getters use them.
        /// </summary>
        public DateTime Person_Insert_DateTime { get; set; }
        public DateTime Person_Last_Update_DateTime { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="viewmodelPerson_List_Row"/> class.
        /// </summary>
        /// <param name="Table_Person_Data_In">The table Person to wrap.</param>
        public viewmodelPerson_List_Row(table_person_list Table_Person_Data_In)
        {
            // A null row throws at this log line before any property is set.
            CoreLog.debug("viewmodelPerson_List start 1 " + Table_Person_Data_In.Person_Target_WeightPicker,false);
            Table_Person_Data = Table_Person_Data_In;
            Person_ID = Table_Person_Data_In.Person_ID;
            Person_Name = Table_Person_Data_In.Person_Name;
            Person_Sex = Table_Person_Data_In.Person_Sex;
            Person_Birth_Date = Table_Person_Data_In.Person_Birth_Date;
            Person_Age = CoreClock.getAge(Table_Person_Data_In.Person_Birth_Date, CoreClock.Clock_Format_Local);
            Person_HeightCM = Table_Person_Data_In.Person_HeightCM;
            Person_HeightFT = Table_Person_Data_In.Person_HeightFT;
            Person_HeightIN = Table_Person_Data_In.Person_HeightIN;
            Person_HeightPicker = Table_Person_Data_In.Person_HeightPicker;
            Person_HeightInCM = Table_Person_Data_In.Person_HeightInCM;
            // Both Person_Target_WeightKg and Person_Target_WeightInKG are filled from the row's
            // Person_Target_WeightInKG column.
            Person_Target_WeightKg = Table_Person_Data_In.Person_Target_WeightInKG;
            Person_Target_WeightLB = Table_Person_Data_In.Person_Target_WeightLB;
            Person_Target_WeightPicker = Table_Person_Data_In.Person_Target_WeightPicker;
            Person_Target_WeightInKG = Table_Person_Data_In.Person_Target_WeightInKG;
            Person_Want_To = Table_Person_Data_In.Person_Want_To;
            Person_Weight_Last_DateTime = Table_Person_Data_In.Person_Weight_Last_DateTime;
            // The last weigh date uses the UTC clock format, while Person_Birth_Date_Text uses the
            // local one.
            Person_Weight_Last_DateTime_Nice = CoreClock.getDate(Table_Person_Data_In.Person_Weight_Last_DateTime, CoreClock.Clock_Format_UTC);
            Person_Weight_Last = Table_Person_Data_In.Person_Weight_Last;
            Person_BMI_Last = Table_Person_Data_In.Person_BMI_Last;
            Person_Weight_Last_Diff = Table_Person_Data_In.Person_Weight_Last_Diff;
            Person_Weight_Last_Diff_Color = Table_Person_Data_In.Person_Weight_Last_Diff_Color;
            Person_Target_Weight_Diff = Table_Person_Data_In.Person_Target_Weight_Diff;
            Person_Target_Weight_Diff_Color = Table_Person_Data_In.Person_Target_Weight_Diff_Color;
            Person_Insert_DateTime = Table_Person_Data_In.Person_Insert_DateTime;
            Person_Last_Update_DateTime = Table_Person_Data_In.Person_Last_Update_DateTime;
            CoreLog.debug("viewmodelPerson_List start fertig", false);
        }
    }
}
