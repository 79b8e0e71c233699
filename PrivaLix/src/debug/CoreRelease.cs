/*
 * Reports the running build to the release-history endpoint. On a pool thread it collects the name
 * and version of each assembly loaded in the current domain, sorts them by name, and posts them
 * with the app hash, the app, cache and database versions and, when found, the PrivaLix version.
 * The call is not awaited, and the reply is only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using PrivaLix.config;
using Newtonsoft.Json;

namespace PrivaLix.debug
{
    public class CoreRelease
    {
        
        public static void Release_Send()
        {
            CoreLog.debug("CoreRelease Release_Send send");

            
            Task.Run(async () =>
            {

                
                
                //Assemblies finden
                Dictionary<string, string> Assembly_List = new Dictionary<string, string>();
                
                Assembly[] assemblies;
                // Lists only the assemblies loaded at this moment, so ones loaded later are
                // missing.
                assemblies = Thread.GetDomain().GetAssemblies();

                for(int i=0; i < assemblies.Length; i++) {
                    
                    // The first assembly with a given name wins, and another version with the same
                    // name is skipped.
                    if (!Assembly_List.ContainsKey(assemblies[i].GetName().Name))
                    {
                        Assembly_List.Add(assemblies[i].GetName().Name, assemblies[i].GetName().Version.ToString());
                    }
                    
                }
                
                CoreLog.debug("CoreRelease Release_Send send 1");
                
                //Assemblies sortiert in Dic schreiben
                var Assembly_List_String = Assembly_List.OrderBy(key => key.Key).ToDictionary(keyItem => keyItem.Key, valueItem => valueItem.Value);

                
                //Nur MIREREL Modul Assembly
                Dictionary<string, string> Assembly_List_B7 = CoreMaster.GetB7Assembly();
            
                CoreLog.debug("CoreRelease Release_Send send 2");
                

                Dictionary<string, string> Post = new Dictionary<string, string>();
                
                Post["App_Hash"] = CoreConfig.Release_App_Hash;
                Post["App_Version"] = CoreConfig.APP_Version.ToString();
                Post["Cache_Version"] = CoreConfig.Cache_Version_Now.ToString();
                Post["DB_Version"] = CoreDB.DB_Version_Now.ToString();
                Post["Core_DB_Version"] = CoreDB.Core_DB_Version_Now.ToString();
                
                // Sent only when the PrivaLix assembly was found.
                if (Assembly_List_B7.ContainsKey("PrivaLix"))
                {
                    Post.Add("PrivaLix_Version", Assembly_List_B7["PrivaLix"]);                        
                }
                

                Post.Add("Assembly_List", Newtonsoft.Json.JsonConvert.SerializeObject(Assembly_List_String));
                
                
                // Goes to Release_URL, not the API_URL used by the other reports.
                System.Collections.Generic.Dictionary<string, object> result = CoreAPP_API.PostJSONObjectToURLShort(CoreConfig.Release_URL+"app_release_history/", Post);
                
                CoreLog.debugJSON("CoreRelease Release_Send ready", result);
                

            }).ConfigureAwait(false);
          
        }
        
    }
    
}
