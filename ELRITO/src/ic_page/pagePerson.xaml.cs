/*
 * Shows the person page, whose visible state comes from the person pagemodel set as its binding
 * context. The constructor subscribes to the global pagemodel's property changes, so any later
 * change to Person_List_OC re-runs Refresh_Listview. Refresh_Listview shows the add form when the
 * list is empty, and the list with an add button otherwise. Tapping a row hands its data to the
 * person pagemodel for editing. Exceptions are logged through CoreExceptionHandler rather than
 * propagated.
 */
using System;
using Xamarin.Forms;
using Forms9Patch;
using ELRITO.ic_viewmodel;

#pragma warning disable CA1416

namespace ELRITO.ic_page
{
    [Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class pagePerson : Xamarin.Forms.ContentPage
    {

        public static Xamarin.Forms.StackLayout Person_Delete_Show_StackLayout;

        public pagePerson()
        {
            try
            {
                InitializeComponent();

                PrivaLix.debug.CoreLog.debug("pagePerson start", false);

                NavigationPage.SetHasBackButton(this, true);

                ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_Global_Instance.PropertyChanged += Edit_Global_PropertyChanged;

                // The list state is set here only when App.Refresh_User_Content returns false; on
                // true no refresh happens in the constructor.
                if (!App.Refresh_User_Content())
                {
                    Refresh_Listview();
                }

                this.BindingContext = ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_Person_Instance;

            }
            catch (Exception ex)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryException(ex);
            }

        }

        private void Refresh_Listview()
        {
            PrivaLix.debug.CoreLog.debug("pagePerson Refresh_Listview start", false);

            // With zero persons there is nothing to pick from, so the add form opens directly;
            // otherwise the form is hidden behind the add button.
            if (ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_Global_Instance.Person_List_OC.Count == 0)
            {
                ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_Person_Instance.Person_Add_Show();
            }
            else
            {
                ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_Person_Instance.Person_Add_New_Button_Visible = true;
                ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_Person_Instance.Person_Form_Visible = false;
                // Raised by name so bindings on Person_List_Box_Visible re-read it, since nothing
                // here sets it directly.
                ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_Person_Instance.OnPropertyChanged("Person_List_Box_Visible");
            }
        }

        private async void OnPersonSelected(object sender, EventArgs e)
        {
            PrivaLix.debug.CoreLog.debugJSON("pagePerson OnPersonSelected", e, false);

            try
            {

                // A sender that is not a StackLayout throws and is caught below; a binding context
                // of another type gives null and the tap is ignored.
                viewmodelPerson_List_Row selectedPerson_List = ((Xamarin.Forms.StackLayout)sender).BindingContext as viewmodelPerson_List_Row;

                if (selectedPerson_List == null)
                {
                    return;
                }

                ELRITO.ic_pagemodel.Pagemodel_Holder.Pagemodel_Person_Instance.Person_Edit_Show(selectedPerson_List);

            }
            catch (Exception ex)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryException(ex);
            }

        }


        private void Edit_Global_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            try
            {
                PrivaLix.debug.CoreLog.debug("pagePerson PropertyChanged " + e.PropertyName, false);
                
                // Other global property changes are logged but otherwise ignored.
                if (e.PropertyName == "Person_List_OC")
                {
                    Refresh_Listview();
                }
            }
            catch (Exception ex)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryException(ex);
            }
        }


    }
}
