using System;
using PrivaLix;
using PrivaLix.helper;

using PrivaLix.debug;
using System.Collections.Generic;
using Xamarin.Forms;

using Xamarin.Essentials;

namespace PrivaLix
{
	public class CoreAlert{

		/// <summary>
		/// Gets or sets the dialog show after list. If the system can't be show the Dialog or Snackbar it stores the text as List to show later.
		/// </summary>
		/// <value>The core dialog show after list.</value>
		public static List<string> CoreDialog_Show_After_List {
			// Dialog appends to the list. Show_Stored_Dialog removes each text it shows, so
			// only texts not yet shown stay in the list.
			get;
			set;
		} = new List<string> ();

		/// <summary>
		/// Snackbar the specified Snackbar_Text, Snackbar_Time.
		/// </summary>
		/// <param name="Snackbar_Text">Snackbar_ Text.</param>
		/// <param name="Snackbar_Time">Snackbar_ Time.</param>
		public static void Snackbar(string Snackbar_Text, int Snackbar_Time) {
			// Shown as a plain layer holding the text, closed again after Snackbar_Time milliseconds.
			LayerPage Snackbar_Layer = new LayerPage { Content = new Label { Text = Snackbar_Text, BackgroundColor = Color.White, Padding = 10 } };
			CoreViewmodel.CoreLayerNavigation_Instance.Open (Snackbar_Layer);
			Device.StartTimer (TimeSpan.FromMilliseconds (Snackbar_Time), () => {
				CoreViewmodel.CoreLayerNavigation_Instance.Close (Snackbar_Layer);
				return false;
			});
		}

		/// <summary>
		/// Snackbar the specified Snackbar_Text, Button_Action and Snackbar_Timeout.
		/// </summary>
		/// <param name="Snackbar_Text">Snackbar_Text.</param>
		/// <param name="Button_Action">Button_ Action.</param>
		/// <param name="Snackbar_Timeout">Snackbar_ Timeout.</param>
		public static void Snackbar(string Snackbar_Text, string Button_Action, int Snackbar_Timeout) {						
			
		}

		/// <summary>
		/// Shows an dialog with OK button only.
		/// </summary>
		/// <param name="Dialog_Title">Dialog_ Title.</param>
		/// <param name="Dialog_Text">Dialog_ Text.</param>
		public static async void  Dialog(string Dialog_Title, string Dialog_Text) {
			try {
				// An empty text shows nothing. A null text still passes this check.
				if (Dialog_Text != "") {
					// With no MainPage there is nothing to show the alert on. The text is queued,
					// and the title is not kept.
					if (Xamarin.Forms.Application.Current.MainPage != null) {

						MainThread.BeginInvokeOnMainThread (() => {
							// DisplayAlert must run on the UI thread. It is not awaited, so Dialog
							// returns before the user taps OK.
							Xamarin.Forms.Application.Current.MainPage.DisplayAlert (Dialog_Title, Dialog_Text, Translator.Instance ["OK"]);
						});
					} else {
						// sometimes it's need to store the Dialog box and show it later.
						CoreLog.debug ("CoreAlert Dialog store for later " + Dialog_Text,false);
						CoreDialog_Show_After_List.Add (Dialog_Text);
					}
				}
			} catch (Exception ex) {
				// This call is async void, so any exception must be caught here. Otherwise it
				// would go to the synchronization context and could crash the app.
				CoreExceptionHandler.SentryCoreB7Exception (ex);
			}
		}

		/// <summary>
		/// Shows an dialog with OK button only.
		/// </summary>
		/// <param name="Dialog_Text">Dialog_ Text.</param>
		public static async void Dialog(string Dialog_Text) {
			Dialog(Translator.Instance ["Advice"], Dialog_Text);
		}

		/// <summary>
		/// Dialog the specified Dialog_Title, Dialog_Text, Dialog_Accept and Dialog_Cancel.
		/// If the MainPage is nor available this function return immediate false.
		/// </summary>
		/// <param name="Dialog_Title">Dialog_ Title.</param>
		/// <param name="Dialog_Text">Dialog_ Text.</param>
		/// <param name="Dialog_Accept">Dialog_ Accept.</param>
		/// <param name="Dialog_Cancel">Dialog_ Cancel.</param>
		public static async System.Threading.Tasks.Task<bool> Dialog(string Dialog_Title, string Dialog_Text, string Dialog_Accept, string Dialog_Cancel) {
			try {
				if (Dialog_Text != "") {

					var doneSource = new System.Threading.Tasks.TaskCompletionSource<bool>();

					Xamarin.Forms.Device.BeginInvokeOnMainThread (async () => {
						try {
							// Unlike the OK-only Dialog, this does not check MainPage for null. A
							// null MainPage ends up in SetException.
							var result = await Xamarin.Forms.Application.Current.MainPage.DisplayAlert (Dialog_Title, Dialog_Text, Dialog_Accept, Dialog_Cancel);
							doneSource.SetResult(result);
						} catch (Exception e) {
							doneSource.SetException(e);  // ok for task to fault
						}
					});

					// Waits for the answer without blocking the calling thread, so it may be
					// awaited on the UI thread, where the queued lambda opens the alert.
					return await doneSource.Task;

				}
			} catch (Exception ex) {
				// A faulted task rethrows its exception at the await, and the method then
				// returns false.
				CoreExceptionHandler.SentryCoreB7Exception (ex);
			}
			return false;
		}

		/// <summary>
		/// Shows all stored dialogs. 
		/// </summary>
		public static async void Show_Stored_Dialog() {

			foreach (string Dialog_Text in CoreDialog_Show_After_List.ToArray ()) {
				// Each text is checked on its own, so texts stay queued while no page exists.
				// Every queued text uses the "Advice" title.
				if (Xamarin.Forms.Application.Current.MainPage != null) {
					CoreDialog_Show_After_List.Remove (Dialog_Text);
					MainThread.BeginInvokeOnMainThread (() => {
						Xamarin.Forms.Application.Current.MainPage.DisplayAlert (Translator.Instance ["Advice"], Dialog_Text, Translator.Instance ["OK"]);
					});
				}
			}
		}
	}
}
