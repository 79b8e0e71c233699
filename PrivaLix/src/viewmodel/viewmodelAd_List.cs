/*
 * Supplies the banner and text-link ads that views bind to. Each Check method runs only while the
 * run-time value Ads_Allowed_Show is true. It asks CoreTextlinkAds for an ad of its type and, if
 * one comes back, assigns the matching property, which raises PropertyChanged. The backing fields
 * are static, so every instance shares the last ad found. Only the instance whose setter ran
 * notifies its own bindings.
 */
using PrivaLix.db;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.ComponentModel;
using PrivaLix.debug;
using System.Threading.Tasks;
using PrivaLix.config;
using System.Resources;
using PrivaLix.layer;
using PrivaLix.helper;

namespace PrivaLix.viewmodel
{
    public class viewmodelAd_List : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// Shared by all instances, and null until an ad is first found.
        /// </summary>
        static viewmodelAd ad_List_Banner;
        public viewmodelAd Ad_List_Banner
        {
            get
            {
                return ad_List_Banner;
            }
            set
            {
                ad_List_Banner = value;
                OnPropertyChanged("Ad_List_Banner");
            }
        }
        /// <summary>
        /// Always returns true, whether or not an ad was found or ads are allowed. The method
        /// contains no await, so it finishes synchronously and hands back a completed task.
        /// </summary>
        public async Task<bool> Check_Ad_List_Banner()
        {
            CoreLog.debug("viewmodelAd_List Check_Ad_List_Banner start");

            if (CoreRun.Get<bool>("Ads_Allowed_Show"))
            {
                viewmodelAd JackPot_Ad = CoreTextlinkAds.GetAds("Banner");
                if (JackPot_Ad != null)
                {
                    CoreLog.debug("viewmodelAd_List Check_Ad_List_Banner got ad");

                    // When no ad comes back, the previous banner stays in place and no
                    // notification is raised.
                    Ad_List_Banner = JackPot_Ad;
                }
                else
                {
                    CoreLog.debug("viewmodelAd_List Check_Ad_List_Banner no ad");
                }
            }
            return true;

        }

        static viewmodelAd ad_List_Textlink;
        public viewmodelAd Ad_List_Textlink
        {
            get
            {
                return ad_List_Textlink;
            }
            set
            {
                ad_List_Textlink = value;
                OnPropertyChanged("Ad_List_Textlink");
            }
        }

        public async Task<bool> Check_Ad_List_Textlink()
        {
            CoreLog.debug("viewmodelAd_List Check_Ad_List_Textlink start");

            if (CoreRun.Get<bool>("Ads_Allowed_Show"))
            {
                // Before the pick, deletes cached ad rows fetched a day or more ago in UTC. At
                // 12:00 UTC, rows stamped 12:00 the day before or earlier are removed. Only this
                // text-link check prunes the table.
                CoreDB.Execute("delete from ad_list where Ad_List_Get_DateTime<=?", CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC).AddDays(-1));
                

                viewmodelAd JackPot_Ad = CoreTextlinkAds.GetAds("Textlink");
                if (JackPot_Ad != null)
                {
                    CoreLog.debug("viewmodelAd_List Check_Ad_List_Textlink got ad");

                    Ad_List_Textlink = JackPot_Ad;
                }
                else
                {
                    CoreLog.debug("viewmodelAd_List Check_Ad_List_Textlink no ad");
                }
            }
            return true;

        }



    }
}
