/*
 * Holds one recommended app's icon, title, description and store and page links for display.
 */
using System;
using PrivaLix.db;
using Xamarin.Forms;
using Xamarin.Essentials;
using System.ComponentModel;
using PrivaLix.debug;
using PrivaLix.config;

namespace PrivaLix.viewmodel
{
    public class viewmodelApp_Recommendation_List
    {
        public string Icon { get; set; }
        /// <summary>
        /// Builds a new UriImageSource from Icon on each read, through the implicit Uri conversion.
        /// A null or relative Icon makes new Uri throw.
        /// </summary>
        public ImageSource IconSource { get { return new Uri(Icon); } }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Facebook_ID { get; set; }
        public string Facebook_Page_Url { get; set; }
        public string Play_Store_Name { get; set; }
        public string Play_Store_Url { get; set; }
        public string APP_Store_Name { get; set; }
        public string APP_Store_Url { get; set; }

    }
}
