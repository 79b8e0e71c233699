/*
 * Fetches one weight history entry from the server by its id. It posts the page name and the id to
 * CoreConfig.API_URL. Only a reply with Status "1" and a Weight_History object is turned into a
 * table_weight_history row and passed to API_Responce_Work, whose result is returned. Any
 * exception is reported to Sentry and leaves the result null.
 */
using System;
using System.Collections.Generic;
using ELRITO.ic_db;
using ELRITO.ic_viewmodel;
using PrivaLix.config;

namespace ELRITO.ic_class
{
    public partial class classWeight_History
    {
        /// <summary>
        /// Asks the server for one weight entry and stores it locally through API_Responce_Work.
        /// Returns null when the server has no such entry or the request fails.
        /// </summary>
        public static viewmodelWeight_History API_Request(int Weight_History_ID)
        {
            viewmodelWeight_History vmBMI_History = null;

            try
            {
                Dictionary<string, string> parameters = new Dictionary<string, string>
                {
                    { "page", "weight_history" },
                    { "Weight_History_ID", Weight_History_ID.ToString() }
                };

                Dictionary<string, object> Response = PrivaLix.CoreAPP_API.PostJSONObjectToURL(CoreConfig.API_URL, parameters, false);

                // Status is compared as text, so the number 1 and the string "1" both pass. A
                // missing key or any other status keeps the null result.
                if (Response.ContainsKey("Status") && Response["Status"].ToString() == "1" && Response.ContainsKey("Weight_History"))
                {
                    PrivaLix.debug.CoreLog.debug("classBMI_History API_Request got Weight_History_ID " + Weight_History_ID.ToString());

                    table_weight_history Sync_Data = ((Newtonsoft.Json.Linq.JObject)Response["Weight_History"]).ToObject<table_weight_history>();
                    vmBMI_History = API_Responce_Work(Sync_Data);
                }
            }
            catch (Exception ex)
            {
                PrivaLix.debug.CoreExceptionHandler.SentryException(ex);
            }

            return vmBMI_History;
        }
    }
}
