/*
 * Builds the general settings page. On construction it refills a static list with the display
 * values of the possible languages and gives that list to the language picker. It then binds the
 * page to the shared core view model instance.
 */
#region Using Directives

using PrivaLix;
using PrivaLix.config;
using PrivaLix.helper;
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace ELRITO.ic_page
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageSettingsGeneral : ContentPage
    {
        #region Private Fields

        /// <summary>
        /// Static, so every instance of the page shares this one list.
        /// </summary>
        private static List<String> LanguageItemsSource_Origin = new List<string>();

        #endregion Private Fields

        #region Internal Properties

        internal static List<String> LanguageItemsSource { get => LanguageItemsSource_Origin; set => LanguageItemsSource_Origin = value; }

        #endregion Internal Properties

        #region Public Constructors

        public pageSettingsGeneral()
        {
            InitializeComponent();
            NavigationPage.SetHasBackButton(this, true);

            // ItemSource
            LanguageItemsSource.Clear();
            // The list is cleared just before this, so creating the page again does not add
            // duplicate entries. Only each pair's value is added, in enumeration order, and the
            // keys are dropped.
            foreach (KeyValuePair<String, String> s in CoreConfig.Language_Possible)
            {
                LanguageItemsSource.Add(s.Value);
            }

            LanguagePicker.Items = LanguageItemsSource;

            // BindingContexte
            this.BindingContext = CoreViewmodel.CoreRun_Instance;
        }

        #endregion Public Constructors
    }
}
