/*
 * Fills a shared static list with translated labels for each configured notification interval,
 * gives it to the Notification_Interval_Weigh picker, and binds the page to
 * CoreViewmodel.CoreRun_Instance.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PrivaLix;
using PrivaLix.config;
using PrivaLix.helper;
using PrivaLix.debug;

using AiForms.Renderers;

namespace ELRITO.ic_page
{
	public partial class pageSettingsNotification : ContentPage
	{
        private static List<string> Notification_Interval_List_Origin = new List<string>();
        internal static List<string> Notification_Interval_List { get => Notification_Interval_List_Origin; set => Notification_Interval_List_Origin = value; }
        public pageSettingsNotification()
		{
            try
            {
            CoreLog.debug( "pageSettingsNotification initial", false );
			InitializeComponent ();
            // Clearing first stops a second page construction from duplicating labels in the
            // shared static list.
            Notification_Interval_List.Clear();
            foreach (var line in CoreConfig.Notification_Interval_List)
            {
                // Each label key is the prefix plus the config entry, so an entry "5" looks up
                // "Notification_Interval_5".
                Notification_Interval_List.Add( Translator.Instance["Notification_Interval_"+line] );
            }
            Notification_Interval_Weigh.Items = Notification_Interval_List;
            BindingContext = CoreViewmodel.CoreRun_Instance;
            }
            catch ( Exception ex )
            {
                // Setup failures are reported to Sentry and swallowed, so the page may open
                // without its items or binding.
                CoreExceptionHandler.SentryException( ex );
            }
        }
	}
}
