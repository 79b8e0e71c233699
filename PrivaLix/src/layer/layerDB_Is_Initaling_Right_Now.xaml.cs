using System;
using PrivaLix.debug;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
	{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class layerDB_Is_Initaling_Right_Now : PrivaLix.helper.LayerPage
		{
		/// <summary>
		/// "Database is being prepared" notice, opened by CoreDB.Layer_Show_Initial while the
		/// database is still loading. It has no close control: viewmodelCoreDB closes it when
		/// Initialize_Finish turns true.
		/// </summary>
		public layerDB_Is_Initaling_Right_Now()
			{
			CoreLog.debug ("layerDB_Is_Initaling_Right_Now start", false);

			InitializeComponent ();
			}

		protected override async void OnAppearing()
			{
			base.OnAppearing ();

			// viewmodelCoreDB only closes it on the change to true; if loading had already
			// finished when this opened, that change is past and the layer closes itself.
			if (CoreDB.CoreDB_Property.Initialize_Finish)
				{
				await CoreViewmodel.CoreLayerNavigation_Instance.Close (this);
				}
			}
		}
	}
