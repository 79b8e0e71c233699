using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Plugin.Iconize;

using ISettings = Xamarin.Essentials.Preferences;
using Console = System.Diagnostics.Debug;


using PrivaLix;
using PrivaLix.i8n;
using PrivaLix.helper;
using PrivaLix.display;

using x8n = ic_constants.constantCalc;

using ELRITO.ic_function;
using ELRITO.ic_helper;
using ELRITO.ic_static;
using ELRITO.ic_recource;
using ELRITO.ic_viewmodel;
using ELRITO.ic_settings;
using Forms9Patch;

namespace ELRITO.ic_page
{
    [Xamarin.Forms.Xaml.XamlCompilationAttribute(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class pageBMI_Calculator : ContentPage
    {
        /// <summary>
        /// Static, so every instance of this page shares this one dictionary and its entries
        /// outlive each page. A duplicate key passed to Add throws.
        /// </summary>
        private static Dictionary<string, viewmodelBMI_Table> bmi_List_Prepare = new Dictionary<string, viewmodelBMI_Table>();
    }
}
