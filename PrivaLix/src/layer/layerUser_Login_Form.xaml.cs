using System;
using PrivaLix.debug;
using PrivaLix.pagemodel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaLix.layer
	{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class layerUser_Login_Form : PrivaLix.helper.LayerPage
		{
		/// <summary>
		/// The login form as a pop-up (opened from the first-start page). It shares the model of
		/// pageUser_Login, so entries typed in either place show in both.
		/// </summary>
		public layerUser_Login_Form()
			{
			CoreLog.debug ("layerUser_Login_Form start", false);

			InitializeComponent ();

			BindingContext = Pagemodel_CoreHolder.Pagemodel_User_Login_Run;
			}

		void User_Login_Completed(object sender, EventArgs e)
			{
			// Enter in the name field moves to the password; enter in the password field logs in.
			if (sender == User_Login_Entry)
				{
				User_Password_Entry.Focus ();
				}
			else
				{
				OnTapped (User_Login_Button, e);
				}
			}

		async void OnTapped(object sender, EventArgs e)
			{
			CoreLog.debug ("layerUser_Login_Form click on " + sender, false);

			if (sender == User_Login_Button)
				{
				try
					{
					// The login command runs to the end before Execute returns. Failures show their
					// own dialog and leave the form open for another try.
					Pagemodel_CoreHolder.Pagemodel_User_Login_Run.User_Login_Command.Execute (null);
					}
				catch (Exception ex)
					{
					CoreExceptionHandler.SentryCoreB7Exception (ex);
					}

				// A successful login stores the user id.
				if (CoreRun.Get<int> ("User_ID", null, false) == 0)
					{
					return;
					}
				}

			await CoreViewmodel.CoreLayerNavigation_Instance.Close (this);
			}
		}
	}
