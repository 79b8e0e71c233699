/*
 * Supplies translated texts to XAML and to code. TranslateExtension turns a key into a one-way
 * binding to the indexer of the shared Translator, so Change_Language can refresh every bound text
 * by raising PropertyChanged for all properties. The indexer resolves each key for the current
 * two-letter culture code.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using PrivaLix.config;
using PrivaLix.debug;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.helper
{
    /// <summary>
    /// Lets the key be written as the extension's content as well as through the constructor.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension<BindingBase>, IMarkupExtension {

        public TranslateExtension() {
        }

        public TranslateExtension(string text) {
            Text = text;
        }

        public string Text { get; set; }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider) {
            return ProvideValue(serviceProvider);
        }

        /// <summary>
        /// Looks the key up once for use in code. The string does not change when the language
        /// does.
        /// </summary>
        public static string Value(string Text)
        {
            return Translator.Instance[Text];
        }
        
        public BindingBase ProvideValue(IServiceProvider serviceProvider)
        {
            var binding = new Binding();
            binding.Mode = BindingMode.OneWay;
            // For example, Text "Save" gives the path "[Save]", which reads
            // Translator.Instance["Save"].
            binding.Path = $"[{Text}]";
            binding.Source = Translator.Instance;

            return binding;
        }
    }
    
    public class Translator : INotifyPropertyChanged
    {
        /// <summary>
        /// The culture code used by every lookup. It starts as "de", and only Change_Language
        /// changes it.
        /// </summary>
        private static String CultureShort = "de"; 
        
        /// <summary>
        /// Lookup order is project resources, then PrivaLix resources, then the server. If the server
        /// reply lacks Status or Return_String, or a lookup throws, the key itself is returned.
        /// </summary>
        public string this[string text] {
            get {
                
                var culture = new CultureInfo(CultureShort);
                
                String result = null;
                
                

                try
                {
                    // A null Lazy means the project has no resources of its own.
                    if (CoreConfig.ResourceManagerProject != null) {
                        result = CoreConfig.ResourceManagerProject.Value.GetString(text, culture);
                    }

                    if (result == null) {
                        result = RESMRGlobal.Value.GetString(text,culture);
                        if (result == null) {
                            if (CoreConfig.ResourceManagerProject != null) {
                                result = CoreConfig.ResourceManagerProject.Value.GetString(text, culture);
                            }
                           
                            if (result == null)
                            {
                                System.Collections.Generic.Dictionary<string, string> Post = new System.Collections.Generic.Dictionary<string, string>();
                                Post.Add("page", "translation");
                                Post.Add("Search_String", text);

                                // Blocks on the server call for every key no resource holds.
                                // Nothing here stores the reply, so each read of such a key posts
                                // again.
                                System.Collections.Generic.Dictionary<string, object> result_translation = CoreAPP_API.PostJSONObjectToURLShort(CoreConfig.API_URL, Post);

                                if (result_translation.ContainsKey("Status") && result_translation.ContainsKey("Return_String"))
                                {
                                    result = result_translation["Return_String"].ToString();
                                }
                                else
                                {
                                    result = text;
                                }
                            }
                            
                        }
                    }
                    
                }
                catch (Exception error)
                {
                    // Reported and swallowed. Every lookup runs only while nothing is found, so
                    // the key itself is returned, as for a server reply without a text.
                    CoreExceptionHandler.SentryCoreB7Exception(error);
                    result = text;
                }
                

                return result;
            }
        }
    
        /// <summary>
        /// Resources under this base name in the assembly that holds TranslateExtension, created on
        /// first use.
        /// </summary>
        public static readonly Lazy<ResourceManager> RESMRGlobal = new Lazy<ResourceManager>(() => new ResourceManager("PrivaLix.Localization.LangResources", typeof(TranslateExtension).GetTypeInfo().Assembly));
        
        public static Translator Instance { get; } = new Translator();


        public event PropertyChangedEventHandler PropertyChanged;

        public void Invalidate()
        {
            // A null property name tells listeners that all properties changed, so every binding
            // on the indexer reads again.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
        }

        public static void Change_Language(string SearchFor)
        {
            // Setting the current code again triggers no refresh.
            if (CultureShort != SearchFor)
            {
                CultureShort = SearchFor;
                Instance.Invalidate();
            }
        }
    }
    
}
