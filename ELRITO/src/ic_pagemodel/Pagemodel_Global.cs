/*
 * Holds the app-wide person list, the currently shown person and the weight-statistics chart data,
 * all in static fields, so every instance shares one state. Assigning a new list also picks the
 * person to show: the stored Person_ID_Selected if it is in the list, else the previously shown
 * person, else the first row, or null when the list is empty. Setting a non-null person saves its
 * ID through CoreRun and calls App.Refresh_Stat_List before notifying. The chart lists notify only
 * when they are replaced.
 */
using PrivaLix;
using PrivaLix.debug;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace ELRITO.ic_pagemodel
{
    public class Pagemodel_Global: INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Logs and raises only when a handler is attached, so a change with no subscriber leaves
        /// no log line.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                CoreLog.debug("Pagemodel_Global OnPropertyChanged " + propertyName);

                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Static, so replacing the list through any instance replaces it for all instances.
        /// Notifications go only to handlers of the instance whose setter ran.
        /// </summary>
        private static System.Collections.ObjectModel.ObservableCollection<ELRITO.ic_viewmodel.viewmodelPerson_List_Row> person_List_OC = new System.Collections.ObjectModel.ObservableCollection<ELRITO.ic_viewmodel.viewmodelPerson_List_Row>();
        public System.Collections.ObjectModel.ObservableCollection<ELRITO.ic_viewmodel.viewmodelPerson_List_Row> Person_List_OC
        {
            get
            {
                return person_List_OC;
            }
            set
            {
                // Notifies even when the same collection is assigned again. The value must not be
                // null, since value.Count is read right after.
                person_List_OC = value;
                OnPropertyChanged("Person_List_OC");
                CoreLog.debugJSON("Pagemodel_Global change Person_List_OC to", value);

                if (value.Count > 0)
                {
                    CoreLog.debug("Pagemodel_Global Person_List_OC over 0");
                    ELRITO.ic_viewmodel.viewmodelPerson_List_Row user_to_set = null;

                    // Example: rows with IDs 3, 5 and 7, previous person 5. A stored
                    // Person_ID_Selected of 7 picks 7, and a stored 9 keeps 5. If neither the
                    // stored ID nor the previous person is in the list, 3 is picked.
                    if(Person_Now_Store != null)
                    {
                        user_to_set = value.FirstOrDefault(x => x.Person_ID == Person_Now_Store.Person_ID);
                    }

                    // The stored ID overrides the previous person only when it is above zero and
                    // found in the new list.
                    if (CoreRun.Get<int>("Person_ID_Selected") > 0)
                    {
                        CoreLog.debug("Pagemodel_Global Person_List_OC has Person_ID_Selected " + CoreRun.Get<int>("Person_ID_Selected").ToString());
                        ELRITO.ic_viewmodel.viewmodelPerson_List_Row person_Selected = value.FirstOrDefault(x => x.Person_ID == CoreRun.Get<int>("Person_ID_Selected"));
                        if (person_Selected != null)
                        {
                            user_to_set = person_Selected;
                        }
                    }

                    if (user_to_set == null)
                    {
                        CoreLog.debug("Pagemodel_Global Person_List_OC first position");
                        user_to_set = value[0];
                    }

                    if (user_to_set != null)
                    {
                        Person_Now = user_to_set;
                    }
                }
                else
                {
                    CoreLog.debug("Pagemodel_Global Person_List_OC is 0");
                    Person_Now = null;
                }
            }
        }

        /// <summary>
        /// Person_Now_Store keeps the last non-null person even after an empty list sets Person_Now
        /// to null, so a later list containing that ID can select it again.
        /// </summary>
        private static ELRITO.ic_viewmodel.viewmodelPerson_List_Row Person_Now_Store = null;
        private static ELRITO.ic_viewmodel.viewmodelPerson_List_Row person_Now = null;
        public ELRITO.ic_viewmodel.viewmodelPerson_List_Row Person_Now
        {
            get
            {
                return person_Now;
            }
            set
            {
                // Compares by reference, so a new row object for the same person still counts as a
                // change and runs the refresh again.
                if (person_Now != value)
                {
                    CoreLog.debugJSON("Pagemodel_Global change Person_Now to", value);

                    person_Now = value;

                    // A null person is neither stored nor saved, so Person_ID_Selected keeps the
                    // last chosen ID. For a non-null person, the stats refresh runs before the
                    // Person_Now notification.
                    if(value != null)
                    {
                        Person_Now_Store = value;
                        CoreRun.Save<int>("Person_ID_Selected", value.Person_ID);

                        App.Refresh_Stat_List();
                    }

                    OnPropertyChanged("Person_Now");
                }
            }
        }

        private static List<string> weight_Stats_Label_List = new List<string>();
        public List<string> Weight_Stats_Label_List
        {
            get
            {
                return weight_Stats_Label_List;
            }
            // Only replacing the list notifies. Adding to or clearing the returned list in place
            // raises nothing, and the same holds for the three chart lists below.
            set
            {
                weight_Stats_Label_List = value;
                OnPropertyChanged("Weight_Stats_Label_List");
            }
        }

        private static List<UltimateXF.Widget.Charts.Models.EntryChart> weight_Stats_Target_Weight_List = new List<UltimateXF.Widget.Charts.Models.EntryChart>();
        public List<UltimateXF.Widget.Charts.Models.EntryChart> Weight_Stats_Target_Weight_List
        {
            get
            {
                return weight_Stats_Target_Weight_List;
            }
            set
            {
                weight_Stats_Target_Weight_List = value;
                OnPropertyChanged("Weight_Stats_Target_Weight_List");
            }
        }

        private static List<UltimateXF.Widget.Charts.Models.EntryChart> weight_Stats_Weight_List = new List<UltimateXF.Widget.Charts.Models.EntryChart>();
        public List<UltimateXF.Widget.Charts.Models.EntryChart> Weight_Stats_Weight_List
        {
            get
            {
                return weight_Stats_Weight_List;
            }
            set
            {
                weight_Stats_Weight_List = value;
                OnPropertyChanged("Weight_Stats_Weight_List");
            }
        }

        private static List<UltimateXF.Widget.Charts.Models.EntryChart> weight_Stats_BMI_List = new List<UltimateXF.Widget.Charts.Models.EntryChart>();
        public List<UltimateXF.Widget.Charts.Models.EntryChart> Weight_Stats_BMI_List
        {
            get
            {
                return weight_Stats_BMI_List;
            }
            set
            {
                weight_Stats_BMI_List = value;
                OnPropertyChanged("Weight_Stats_BMI_List");
            }
        }
    }
}
