/*
 * Opens and removes pages on the Detail navigation stack of the app's master-detail page. Each
 * operation is queued on the main thread and reports exceptions to CoreExceptionHandler instead of
 * throwing. Pages opened before the master-detail page exists wait in Page_List. When
 * MasterDetail_Navigation is set, the PropertyChanged event replays them in order through
 * Open_Page. The methods read the page through CoreViewmodel.CoreNavigation_Instance, so they act
 * on that shared instance.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using PrivaLix.debug;
using Xamarin.Essentials;

namespace PrivaLix.viewmodel
{
    public class viewmodelCoreNavigation : INotifyPropertyChanged
    {

        #region PropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        MasterDetailPage masterDetail_Navigation { get; set; }

        public MasterDetailPage MasterDetail_Navigation
        {
            get
            {
                return masterDetail_Navigation;
            }
            set
            {

                // Setting the same page again does nothing. A new page also makes the shared layer
                // navigation move its layer stack, after bindings are notified.
                if (masterDetail_Navigation != value)
                {
                    masterDetail_Navigation = value;
                    OnPropertyChanged("MasterDetail_Navigation");

                    CoreViewmodel.CoreLayerNavigation_Instance.Move_Layer_Stack();
                }
            }
        }

        /// <summary>
        /// Pages waiting for the master-detail page, kept in call order.
        /// </summary>
        List<ContentPage> Page_List = new List<ContentPage>();
        public void Open_Page(ContentPage Page_To)
        {
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() => {
                try
                {
                    if (CoreViewmodel.CoreNavigation_Instance.MasterDetail_Navigation == null)
                    {
                        // The handler is added once for each deferred page. With two waiting pages
                        // it runs twice: the first run replays both and clears the list, and the
                        // second finds the list empty.
                        PropertyChanged += CoreNavigation_PropertyChanged;

                        Page_List.Add(Page_To);

                    }
                    else
                    {
                        // Removes one handler subscription left by a deferred call. Two replayed
                        // pages remove the two subscriptions. Removing when none is present does
                        // nothing.
                        PropertyChanged -= CoreNavigation_PropertyChanged;

                        INavigation Detail_Navigation = CoreViewmodel.CoreNavigation_Instance.MasterDetail_Navigation.Detail.Navigation;
                        // A page chosen again that is not on top leaves the stack it is on (this one,
                        // or that of a replaced root page) and is pushed again.
                        if (Detail_Navigation.NavigationStack.Last() != Page_To)
                        {
                            if (Detail_Navigation.NavigationStack.Contains(Page_To))
                                Detail_Navigation.RemovePage(Page_To);
                            // PushAsync rejects a page that still has a parent, so the link to the
                            // old stack is cleared first.
                            Page_To.Parent = null;
                            Detail_Navigation.PushAsync(Page_To);
                        }
                    }
                }
                catch (Exception e)
                {
                    CoreExceptionHandler.SentryCoreB7Exception(e);
                }
            });

        }
        public void Remove_Page(ContentPage Page_Selected)
        {
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() => {
                try
                {
                    // Does nothing when no master-detail page is set, and unlike Open_Page, the
                    // removal is not kept for later.
                    if (CoreViewmodel.CoreNavigation_Instance.MasterDetail_Navigation != null)
                    {
                        CoreViewmodel.CoreNavigation_Instance.MasterDetail_Navigation.Detail.Navigation.RemovePage(Page_Selected);
                    }
                }
                catch (Exception e)
                {
                    CoreExceptionHandler.SentryCoreB7Exception(e);
                }
            });

        }
        public void Remove_Last()
        {
            Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() => {
                try
                {
                    if (CoreViewmodel.CoreNavigation_Instance.MasterDetail_Navigation != null)
                    {
                        // Pops the top Detail page without awaiting it. With no master-detail
                        // page, the request is dropped.
                        CoreViewmodel.CoreNavigation_Instance.MasterDetail_Navigation.Detail.Navigation.PopAsync();
                    }
                }
                catch (Exception e)
                {
                    CoreExceptionHandler.SentryCoreB7Exception(e);
                }
            });

        }

        void CoreNavigation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            try
            {
                CoreLog.debug($"PrivaLix.viewmodelCoreNavigation PropertyChanged {e.PropertyName}");

                // Reacts only to a change of MasterDetail_Navigation. Other property names are ignored.
                if (e.PropertyName == "MasterDetail_Navigation")
                {
                    if (Page_List.Count > 0)
                    {
                        foreach (ContentPage _Page in Page_List)
                        {
                            Open_Page(_Page);
                        }
                        // The list is cleared right after the replays are queued. Those queued
                        // calls find the master-detail page set, so they push the pages instead of
                        // adding them back.
                        Page_List.Clear();
                    }
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }
    }
}
