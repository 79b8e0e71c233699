using System;
using System.Threading.Tasks;
using PrivaLix.debug;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
	{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class layerDB_Must_Be_Refreshed : PrivaLix.helper.LayerPage
		{
		private bool Refresh_Is_Running = false;

		/// <summary>
		/// Opened by CoreDB.Layer_Show_Refresh when a renewed database lacks its prefilled rows;
		/// in that case DB_Is_Perfect is never set. Nothing else closes this layer.
		/// </summary>
		public layerDB_Must_Be_Refreshed()
			{
			CoreLog.debug ("layerDB_Must_Be_Refreshed start", false);

			InitializeComponent ();
			}

		async void OnTapped(object sender, EventArgs e)
			{
			CoreLog.debug ("layerDB_Must_Be_Refreshed click on " + sender, false);

			if (Refresh_Is_Running) return;
			Refresh_Is_Running = true;
			Refresh_Running.IsVisible = true;
			Refresh_Running.IsRunning = true;

			try
				{
				// Initialize is CoreDB's retry without restarting the app: it resets the status
				// flags and loads the database again. The layer stays up while that runs.
				await Task.Run (() => CoreDB.Initialize ());
				}
			catch (Exception ex)
				{
				CoreExceptionHandler.SentryCoreB7Exception (ex);
				}

			// Cleared so CoreDB can show the notice again if a later load needs it.
			CoreDB.CoreDB_Property.Layer_Refresh = null;
			await CoreViewmodel.CoreLayerNavigation_Instance.Close (this);
			}
		}
	}
