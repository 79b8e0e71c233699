/*
 * Finds a text link ad of a given type, looking first in the local ad_list table. If none is
 * stored there, it asks the API's ad_view endpoint and saves the answer to that table, so later
 * calls for the same type find it locally. Both lookups hand back their result through the static
 * Ad_For_Format field rather than through their return values. GetAds clears that field first and
 * returns whatever it holds at the end, which is null when neither lookup finds an ad.
 */
using PrivaLix.config;
using PrivaLix.db;
using PrivaLix.debug;
using PrivaLix.viewmodel;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PrivaLix
{
    // This class loads text link ads from the local table or from the API
    public class CoreTextlinkAds
    {
        /// <summary>
        /// Shared result field. GetAds clears it and reads it after the lookups set it, so a call
        /// sees only an ad of its own type.
        /// </summary>
        static viewmodelAd Ad_For_Format;

        public static viewmodelAd GetAds(string App_Ads_Type)
        {
            CoreLog.debug("CoreTextlinkAds GetAds start App_Ads_Type " + App_Ads_Type);
            Ad_For_Format = null;

            // GetAdsFromTable contains no await, so it runs to completion before handing back its
            // Task. The field is therefore already set when the check below runs, and the
            // discarded Task carries nothing needed.
            GetAdsFromTable(App_Ads_Type);
            
            if (Ad_For_Format != null)
            {
                CoreLog.debug("CoreTextlinkAds GetAds found ad App_Ads_Type " + App_Ads_Type);
                return Ad_For_Format;
            } 
            
            // GetAdsFromApi also has no await and so finishes before this returns. A failed or
            // incomplete response leaves the field null.
            GetAdsFromApi(App_Ads_Type);

            return Ad_For_Format;
        }

        static async Task<bool> GetAdsFromTable(string App_Ads_Type)
        {
            CoreLog.debug("CoreTextlinkAds GetAdsFromStorage start App_Ads_Type " + App_Ads_Type);

            // At most one row is read, so when several ads share a type, the database decides
            // which one is shown.
            List<table_ad_list> db_ad_list = CoreDB.Query<table_ad_list>("select * from ad_list where Ad_List_Type=? limit 1", App_Ads_Type);

            if (db_ad_list.Count > 0)
            {
                viewmodelAd Core_Ad = new viewmodelAd();
                Core_Ad.Create(db_ad_list[0]);

                Ad_For_Format = Core_Ad;

                return true;
            }
            else
            {
                return false;
            }
        }

        static async Task<bool> GetAdsFromApi(string App_Ads_Type)
        {
            CorePerformance.Track("CoreTextlinkAds GetAdsFromApi");

            try
            {
                CoreLog.debug("CoreTextlinkAds GetAdsFromApi start App_Ads_Type " + App_Ads_Type);

                //GET + POST

                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "Type", App_Ads_Type }
                };

                Dictionary<string, object> Response = CoreAPP_API.PostJSONObjectToURLShort(CoreConfig.API_URL + "ad_view/", parameters);

                // Both keys must be present, but the value of Status itself is not checked.
                if (Response.ContainsKey("Status") && Response.ContainsKey("Ad"))
                {
                    // If Ad holds a JSON value that is not an object, this cast throws and the
                    // catch below leaves the field null.
                    JObject Jobject = (JObject)Response["Ad"];

                    CoreLog.debugJSON("CoreTextlinkAds GetAdsFromApi got content App_Ads_Type " + App_Ads_Type + " " + Response["Ad"].GetType().ToString(), Jobject);

                    //Convert Data From JSON

                    viewmodelAd Core_Ad = Jobject.ToObject<viewmodelAd>();

                    // Stamped with the fetch time in UTC before the insert-or-replace below, which
                    // overwrites a stored row with the same key.
                    Core_Ad.App_Ads_Get_DateTime = CoreClock.DateTimeNow(CoreClock.Clock_Format_UTC);

                    CoreLog.debugJSON("CoreTextlinkAds GetAdsFromApi finish App_Ads_Type " + App_Ads_Type, Core_Ad);

                    //Save DB

                    CoreDB.InsertOrReplace(new table_ad_list { 

                        Ad_List_ID = Core_Ad.App_Ads_ID,
                        Ad_List_Type = Core_Ad.App_Ads_Type,
                        Ad_List_Textlink = Core_Ad.App_Ads_Textlink,
                        Ad_List_Banner_URL = Core_Ad.App_Ads_Banner_URL,
                        Ad_List_URL = Core_Ad.App_Ads_URL,
                        Ad_List_Get_DateTime = Core_Ad.App_Ads_Get_DateTime 

                    });

                    // Send data back

                    Ad_For_Format = Core_Ad;
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            CorePerformance.Track("CoreTextlinkAds GetAdsFromApi", false);

            // Returns true even when nothing was found or an exception was caught, so the outcome
            // is visible only through Ad_For_Format.
            return true;
        }
    }
}
