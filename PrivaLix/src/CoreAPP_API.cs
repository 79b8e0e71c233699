/*
 * Sends form-encoded POST requests to the app's server API and returns the JSON reply as a
 * dictionary, plus two background tasks that register the device and report that it is alive.
 * PostJSONObjectToURL is the central path: it adds language, app hash, login data and queued
 * stat_sync rows to the caller's dictionary, encodes it with GetPostDataString, posts it, and then
 * acts on the reply by showing error and advice dialogs and saving LUD values.
 * GetJSONObjectFromURL, Sync_Mobile_Device and Answer_Alive_Mobile_Device all go through
 * PostJSONObjectToURL. PostJSONObjectToURLShort is a lighter variant with no stats, login data or
 * dialogs. State is shared through CoreRun settings and the static sync flag.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using PrivaLix.config;
using PrivaLix.debug;
using PrivaLix.helper;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;

namespace PrivaLix
{
	public class CoreAPP_API
	{
		/// <summary>
		/// Set by Sync_Mobile_Device while a sync runs and cleared at the end of its background
		/// task, so a call made during a running sync does nothing.
		/// </summary>
		private static bool Mobile_Device_Sync_Right_Now = false;

		/// <summary>
		/// Gets the JSO object from URL with calling url.
		/// </summary>
		/// <returns>The JSO object from URL.</returns>
		/// <param name="urlstring">Urlstring.</param>
		public static Dictionary<string, object> GetJSONObjectFromURL(string urlstring) {
			
			// The dictionary is empty, but PostJSONObjectToURL still adds its standard parameters,
			// so this sends a POST and never a GET.
			Dictionary<string, string> postData = new Dictionary<string, string> ();
			return CoreAPP_API.PostJSONObjectToURL (urlstring, postData);
		}

		/// <summary>
		/// Gets the post data string from a postobjekt. fe: Property1=value1&Propterty2=value2
		/// </summary>
		/// <returns>The post data string from a postobjekt.</returns>
		/// <param name="postObject">postobjekt</param>
		public static string GetPostDataString(Dictionary<string, string> postObject) {
		
			// Pairs follow the dictionary's enumeration order. For example, {page:
			// "mobile_device", OS: "a b"} gives "page=mobile_device&OS=a+b" because
			// WebUtility.UrlEncode turns spaces into '+'. An empty dictionary gives "".
			var sb = new StringBuilder();
			bool firstValue = true;
			foreach (var kvp in postObject)
			{
				if (firstValue) 
				{
					firstValue = false;
				} 
				else
				{
					sb.Append("&");
				}
				sb.Append(WebUtility.UrlEncode(kvp.Key));
				sb.Append("=");

				// A null value still writes its key, giving "key=".
				if (kvp.Value != null) {
					sb.Append(WebUtility.UrlEncode(kvp.Value));	
				} else {
					sb.Append("");
				}
			}

			return sb.ToString();
		}

		/// <summary>
		/// Posts a post object to URL and return generated JSO object.
		/// </summary>
		/// <returns>The JSO object to URL.</returns>
		/// <param name="urlstring">Urlstring.</param>
		/// <param name="postObject">Postobjekt.</param>
		public static Dictionary<string, object> PostJSONObjectToURL(string urlstring, Dictionary<string, string> postObject, bool Show_Dialog_On_Exception = true) {
			
			// The caller's dictionary is modified in place. L and APP_HASH are added with Add, so
			// a dictionary that already holds either key throws an ArgumentException before the
			// try block is reached.
			Dictionary<string, object> returnObject = new Dictionary<string, object> ();

			// Additional Params
			postObject.Add ("L", CoreRun.Language);

			// The indexer overwrites an existing key instead of throwing, unlike Add.
			if (CoreRun.Get<string> ("Language_Selected") != "") {				
				postObject ["L_S"] = CoreRun.Get<string> ("Language_Selected");
			}

			postObject.Add ("APP_HASH", CoreConfig.API_URL_Hash);

			if (CoreRun.Get<string> ("Counter_Sub") != "") {				
				postObject ["Counter_Sub"] = CoreRun.Get<string> ("Counter_Sub");
			}

			// When this branch runs, the user ID and login hash are sent together.
			if (CoreRun.Get<int> ("User_ID").ToString () != "") {				
				postObject ["User_Login_ID"] = CoreRun.Get<int> ("User_ID").ToString ();
				postObject ["User_Login_Hash"] = CoreRun.Get<string> ("User_Login_Hash");
			}

			// Stays 0 when no stats are sent, which skips the cleanup delete after the response.
			int Stat_Sync_Last_ID = 0;
			// Stats are handled only once the database is ready. On a debug device the queued rows
			// are deleted and not sent.
			if (CoreDB.CoreDB_Property.DB_Is_Perfect) {
				if (CoreRun.Debug_Device == false) {
					// send Stat_Sync
					List<db.table_stat_sync> table_stat_syncs = CoreDB.Query<db.table_stat_sync> ("select * from stat_sync where 1");

					// The sent rows are deleted only once the server has answered, so a failed
					// POST keeps them for the next call.
					if (table_stat_syncs.Count > 0) {
						postObject.Add ("Stat_Sync", JsonConvert.SerializeObject(table_stat_syncs));

						// The ID of the last row returned is the upper bound for the delete after
						// the response. Rows inserted later with higher IDs stay queued.
						Stat_Sync_Last_ID = table_stat_syncs [table_stat_syncs.Count - 1].Stat_Sync_ID;
					}
				} else {
					CoreDB.Execute("delete from stat_sync where 1");
				}
			}

			// Built after every extra parameter has been added, so those parameters are part of
			// the encoded body.
			string postString = GetPostDataString (postObject);

			CoreLog.debug ("CoreAPP_API PostJSONObjectToURL content " + urlstring);

			try {
				
				WebRequest req = WebRequest.Create (urlstring);
				req.Method = "POST";

				byte[] sentData = Encoding.UTF8.GetBytes (postString);

				req.ContentType = "application/x-www-form-urlencoded";
				// The length is the UTF-8 byte count, not the character count, so non-ASCII text
				// still matches the body size.
				req.ContentLength = sentData.Length;

				Stream sendStream = req.GetRequestStream ();
	
				sendStream.Write (sentData, 0, sentData.Length);

				sendStream.Close ();

				// For an error status code, GetResponse throws a WebException, and the first catch
				// handles it.
				using (var httpResponse = req.GetResponse () as HttpWebResponse) {

					// Cleanup
					if (Stat_Sync_Last_ID > 0) {
						// Runs once any response has arrived, before the status is checked.
						CoreDB.Execute ("delete from stat_sync where Stat_Sync_ID<=?", Stat_Sync_Last_ID);
					}

					// A status other than OK leaves the using block and ends at the final return
					// null.
					if (httpResponse.StatusCode != HttpStatusCode.OK) {
						CoreRun.Internet_Is_Useable = true;
					} else {

						using (var sr = new StreamReader (httpResponse.GetResponseStream ())) {
							var result = sr.ReadToEnd ();
							// A blank body returns the empty dictionary without any dialog.
							if (String.IsNullOrWhiteSpace (result)) {
								return returnObject;
							}
							CoreLog.debug ("CoreAPP_API PostJSONObjectToURL return content " + result);

							// Only a body that parses as a JSON object is acted on. Any other body
							// shows the request-problem dialog when dialogs are enabled.
							if (CoreCoding.IsValidJson<Dictionary<string, object>> (result)) {
								returnObject = JsonConvert.DeserializeObject<Dictionary<string, object>> (result);

								CoreRun.Internet_Is_Useable = true;

								if (returnObject.ContainsKey ("v")) {

									CoreLog.debug ("CoreAPP_API PostJSONObjectToURL start3");

									int Server_New_Version = Int32.Parse (returnObject ["v"].ToString ());
								}

								if (returnObject.ContainsKey ("Error_Array")) {

									CoreLog.debug ("CoreAPP_API PostJSONObjectToURL got Error_Array");

									// Only the keys are used, as translation keys, and the lists
									// are ignored. For example, {"E1":[],"E2":["x"]} shows one
									// dialog with the translations of E1 and E2 on two lines. This
									// dialog appears even when Show_Dialog_On_Exception is false.
									// If the value is not a JSON object, the cast throws and the
									// general catch handles it.
									Dictionary<string, List<string>> Error_Array = ((JObject)returnObject ["Error_Array"]).ToObject<Dictionary<string, List<string>>> ();
									if (Error_Array.Count > 0) {
										string Error_Message = "";

										foreach (KeyValuePair<string, List<string>> Entry in Error_Array) {
											string Message_Key = Entry.Key;

											if (Error_Message.Length > 0) {
												Error_Message = Error_Message + "\n" + Translator.Instance [Message_Key];
											} else {
												Error_Message = Translator.Instance [Message_Key];
											}

										}

										if (Error_Message.Length > 0) {
											CoreAlert.Dialog (Error_Message);
										}
									}
								}

								if (returnObject.ContainsKey ("Advice_Array")) {

									CoreLog.debug ("CoreAPP_API PostJSONObjectToURL got Advice_Array");

									// Handled the same way as Error_Array, with its own separate
									// dialog.
									Dictionary<string, List<string>> Advice_Array = ((JObject)returnObject ["Advice_Array"]).ToObject<Dictionary<string, List<string>>> ();
									if (Advice_Array.Count > 0) {
										string Advice_Message = "";

										foreach (KeyValuePair<string, List<string>> Entry in Advice_Array) {
											string Message_Key = Entry.Key;

											if (Advice_Message.Length > 0) {
												Advice_Message = Advice_Message + "\n" + Translator.Instance [Message_Key];
											} else {
												Advice_Message = Translator.Instance [Message_Key];
											}

										}

										if (Advice_Message.Length > 0) {
											CoreAlert.Dialog (Advice_Message);
										}
									}
								}

								if (returnObject.ContainsKey ("LUD")) {

									CoreLog.debug ("CoreAPP_API PostJSONObjectToURL LUD");

									// Each entry is saved as a setting named "Login_Cache_" plus
									// its key, so key "Name" is stored as "Login_Cache_Name".
									// Entries with a null key or value are skipped.
									Dictionary<string, object> LUD = ((JObject)returnObject ["LUD"]).ToObject<Dictionary<string, object>> ();
									if (LUD.Count > 0) {

										foreach (KeyValuePair<string, object> Entry in LUD) {
											if (Entry.Key != null && Entry.Value != null) {
												CoreLog.debug ("CoreAPP_API PostJSONObjectToURL save " + Entry.Key + ": " + Entry.Value.ToString ());

												string Database_Key = Entry.Key;
												CoreRun.Save<string> ("Login_Cache_" + Database_Key, Entry.Value);
											}
										}
									}
								}
							} else {
								// This is the only dialog in the success path that depends on the
								// flag.
								if (Show_Dialog_On_Exception == true) {
									CoreAlert.Dialog (TranslateExtension.Value ("API_Problem_Request"));
								}
							}

							CoreLog.debug ("CoreAPP_API PostJSONObjectToURL finish");

							return returnObject;
						}
					}
				}
			} catch (WebException ex) {

				// Covers connection failures and error status codes, and returns the empty
				// dictionary.
				CoreLog.debug ("CoreAPP_API type " + ex.GetType ()?.ToString () + " Message " + ex.Message);
				if (Show_Dialog_On_Exception == true) {
					CoreAlert.Dialog (TranslateExtension.Value ("API_Problem_Request_Internet_Missing"));
				}
				return returnObject;
			} catch (Exception ex) {
				// Any other exception, such as a failed cast or parse of the reply, is reported
				// through the exception handler and also returns the empty dictionary.
				CoreExceptionHandler.SentryCoreB7Exception (ex);
				CoreLog.debug ("CoreAPP_API type " + ex.GetType ()?.ToString () + " Message " + ex.Message);
				if (Show_Dialog_On_Exception == true) {
					CoreAlert.Dialog (TranslateExtension.Value ("API_Problem_Request"));
				}
				return returnObject;
			}

			// Reached only when the status is not OK, because every other path returns earlier.
			return null;
		}


		/// <summary>
		/// Posts a post object to URL and return generated JSO object.
		/// </summary>
		/// <returns>The JSO object to URL.</returns>
		/// <param name="urlString">Urlstring.</param>
		/// <param name="postObject">Postobjekt.</param>
		public static Dictionary<string, object> PostJSONObjectToURLShort(string urlString, Dictionary<string, string> postObject) {

			// Unlike PostJSONObjectToURL, this sends no stats or login data, upper-cases L_S and
			// never shows dialogs. It still adds L and APP_HASH with Add to the caller's
			// dictionary.
			Dictionary<string, object> returnObject = new Dictionary<string, object> ();

			// Additional Params
			postObject.Add ("L", CoreRun.Language);

			if (CoreRun.Get<string> ("Language_Selected") != "") {				
				postObject ["L_S"] = CoreRun.Get<string> ("Language_Selected").ToUpper();
			}

			postObject.Add ("APP_HASH", CoreConfig.API_URL_Hash);

			try {	
				
				WebRequest req = WebRequest.Create (urlString);
				req.Method = "POST";
								
				string postString = GetPostDataString (postObject);

				CoreLog.debug ("CoreAPP_API PostJSONObjectToURLShort content " + urlString);

				byte[] sentData = Encoding.UTF8.GetBytes (postString);
				req.ContentType = "application/x-www-form-urlencoded";
				req.ContentLength = sentData.Length;

				Stream sendStream = req.GetRequestStream ();
				sendStream.Write (sentData, 0, sentData.Length);

				sendStream.Close ();

				using (var httpResponse = req.GetResponse () as HttpWebResponse) {

					// A non-OK status or a blank body ends at the final return null. A non-JSON
					// body returns the empty dictionary.
					if (httpResponse.StatusCode == HttpStatusCode.OK) {

						using (var sr = new StreamReader (httpResponse.GetResponseStream ())) {
							var result = sr.ReadToEnd ();
							if (!String.IsNullOrWhiteSpace (result)) {
								CoreLog.debug ("CoreAPP_API PostJSONObjectToURL return content " + result);

								if (CoreCoding.IsValidJson<Dictionary<string, object>> (result)) {
									CoreLog.debug ("CoreAPP_API PostJSONObjectToURL content is json");
									returnObject = JsonConvert.DeserializeObject<Dictionary<string, object>> (result);

									CoreRun.Internet_Is_Useable = true;
								}
									
								CoreLog.debug ("CoreAPP_API PostJSONObjectToURL finish");
								return returnObject;
							}
						}
					}
				}
			} catch (WebException ex) {

				// A WebException returns the empty dictionary, while any other exception falls
				// through to return null.
				CoreLog.debug ("CoreAPP_API error web Return " + ex);

				return returnObject;
			} catch (Exception ex) {
				CoreLog.debug ("CoreAPP_API error normal Return " + ex);
			}

			return null;
		}

		/// <summary>
		/// Syncs the MobileDevice with the server. It send the device update status. If the mobiledevice doesn't exists, it's created.
		/// </summary>
		/// <returns>The mobile device.</returns>
		public static async System.Threading.Tasks.Task<bool> Sync_Mobile_Device() {
			// Without this check, a second call during a running sync would start another request.
			if (Mobile_Device_Sync_Right_Now == false) {

				Mobile_Device_Sync_Right_Now = true;

				CoreLog.debug ("CoreAPP_API Sync_Mobile_Device start");

				// The sync time is saved before any work, even if no notification hash exists and
				// nothing is sent.
				CoreRun.Save<DateTime> ("Notification_Last_Sync_DateTime", CoreClock.DateTimeNow (CoreClock.Clock_Format_UTC));

				// The work runs on the thread pool and is awaited, so the caller resumes only
				// after the sync finishes. The method returns true in every case, including a
				// skipped sync.
				await System.Threading.Tasks.Task.Run (async () => {
					try {

						// Nothing is sent until a notification hash exists.
						if (CoreRun.Get<string> ("Notification_UID_Hash") != "") {

							// wait between 1 and 5 seconds, this is for more load balance
							int wait = new Random ().Next(1000, 5000);
							// Random.Next excludes its upper bound, so the delay is 1000 to 4999
							// ms. Integer division logs it as 1 to 4 seconds.
							CoreLog.debug ("CoreAPP_API Sync_Mobile_Device do in " + (wait/1000).ToString() + " seconds");
							await System.Threading.Tasks.Task.Delay (wait);

							// resubscript
							Mod_CoreNotificationSubscription.Subscript();

							CoreLog.debug ("CoreAPP_API Sync_Mobile_Device doit");

							// update

							Dictionary<string, string> postData = new Dictionary<string, string> () {
								{ "page", "mobile_device" },
								{ "MDAC", CoreRun.Get<bool> ("Mobile_Device_Allowed_Commercial").ToString () },
								{ "MDV",CoreConfig.APP_Version.ToString () },
								{ "OS", CoreConfig.Operation_System_String }
							};

							// Unlike the alive report, CBEN and USTATE are always added here, even
							// when empty.
							postData.Add ("MDFID", CoreRun.Get<string> ("Notification_UID_Hash"));
							postData.Add ("MDID", CoreRun.Get<int> ("Mobile_Device_ID").ToString ());

							postData.Add ("CBEN", CoreRun.Get<string> ("Child_Benefit_End_Number"));
							postData.Add ("USTATE", CoreRun.Get<string> ("User_State"));

							// Passing false suppresses the request-problem dialogs, though
							// Error_Array and Advice_Array dialogs can still appear.
							Dictionary<string, object> returnObject = CoreAPP_API.PostJSONObjectToURL (CoreConfig.API_URL, postData, false);

							CoreLog.debug ("CoreAPP_API Sync_Mobile_Device got responce");

							if (returnObject.ContainsKey ("Status")) {
								string Status = returnObject ["Status"].ToString ();

								CoreLog.debug ("CoreAPP_API Sync_Mobile_Device found status " + Status);

								// Status "1" stores the server's device ID, which
								// Answer_Alive_Mobile_Device needs before it sends anything. If
								// MDID is missing or not a number, int.Parse throws and the catch
								// below handles it.
								if (Status == "1") {
									CoreLog.debug ("CoreAPP_API Sync_Mobile_Device found MDID");

									int MobileDeviceID = int.Parse (returnObject ["MDID"].ToString ());
									CoreRun.Save<int> ("Mobile_Device_ID", MobileDeviceID);								
								}
							}
						}

					} catch (Exception ex) {
						CoreExceptionHandler.SentryException (ex);
					}

					// Placed after the catch, so the flag is cleared even when the sync fails,
					// which lets later calls run.
					Mobile_Device_Sync_Right_Now = false;
				});
			}

			return true;
		}

		/// <summary>
		/// Tells the server the device is alive. It send general and notification state. Also the Child Benefit End State and softwareversion.
		/// </summary>
		public static async void Answer_Alive_Mobile_Device() {

			CoreLog.debug ("CoreAPP_API Answer_Alive_Mobile_Device start");

			// Runs only after Sync_Mobile_Device has stored a device ID.
			if (CoreRun.Get<int> ("Mobile_Device_ID") > 0) {
				await System.Threading.Tasks.Task.Run (async () => {

					// wait between 1 and 120 seconds, this is for more load balance
					int wait = new Random ().Next(1000, 120000);
					// The delay is 1000 to 119999 ms, logged as 1 to 119 seconds.
					CoreLog.debug ("CoreAPP_API Answer_Alive_Mobile_Device do in " + (wait/1000).ToString() + " seconds");
					await System.Threading.Tasks.Task.Delay (wait);
					CoreLog.debug ("CoreAPP_API Answer_Alive_Mobile_Device doit");

					// create the device object
					Dictionary<string, string> postData = new Dictionary<string, string> () {
						{ "page", "mobile_device_alive" },
						{ "MDID", CoreRun.Get<int> ("Mobile_Device_ID").ToString ()},
						{ "MDFID", CoreRun.Get<string> ("Notification_UID_Hash") },
						{ "MDNS", CoreRun.Get<bool> ("Notification_Show_General").ToString () },
						{ "MDAC", CoreRun.Get<bool> ("Mobile_Device_Allowed_Commercial").ToString () },
						{ "MDV",CoreConfig.APP_Version.ToString () },
						{ "OS", CoreConfig.Operation_System_String }
					};

					// These optional fields are sent only when they have a value.
					if (CoreRun.Get<string> ("Child_Benefit_End_Number") != "") {
						postData.Add ("CBEN", CoreRun.Get<string> ("Child_Benefit_End_Number"));
					}

					if (CoreRun.Get<string> ("User_State") != "") {
						postData.Add ("USTATE", CoreRun.Get<string> ("User_State"));
					}

					// The server's reply is not used.
					CoreAPP_API.PostJSONObjectToURL (CoreConfig.API_URL, postData, false);
				});
			}

		}

		/// <summary>
		/// Urlencodes the specified String_To_Encode.
		/// </summary>
		/// <param name="String_To_Encode">String_To_Encode.</param>
		public static string Urlencode(string String_To_Encode) {
			// Uses the same encoding as GetPostDataString.
			return WebUtility.UrlEncode (String_To_Encode);
		}
	}
}
