using System;
using System.Threading.Tasks;
using PrivaLix.debug;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
	{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class layerDB_Must_Be_Repaired : PrivaLix.helper.LayerPage
		{
		private bool Repair_Is_Running = false;

		/// <summary>
		/// Opened by CoreDB when a query fails on a missing table or column after loading, or on a
		/// malformed file. Nothing else closes this layer.
		/// </summary>
		public layerDB_Must_Be_Repaired()
			{
			CoreLog.debug ("layerDB_Must_Be_Repaired start", false);

			InitializeComponent ();
			}

		async void OnTapped(object sender, EventArgs e)
			{
			CoreLog.debug ("layerDB_Must_Be_Repaired click on " + sender, false);

			if (Repair_Is_Running) return;
			Repair_Is_Running = true;
			Repair_Running.IsVisible = true;
			Repair_Running.IsRunning = true;

			try
				{
				// DB_Is_Currupt rebuilds the file, keeps the user rows it can read and sets
				// DB_Repaired. The layer stays up while that runs.
				await Task.Run (() => CoreDB.DB_Is_Currupt ());
				}
			catch (Exception ex)
				{
				CoreExceptionHandler.SentryCoreB7Exception (ex);
				}

			// Cleared so CoreDB can show the notice again if a later query fails.
			CoreDB.CoreDB_Property.Layer_Repaired = null;
			await CoreViewmodel.CoreLayerNavigation_Instance.Close (this);
			}
		}
	}
