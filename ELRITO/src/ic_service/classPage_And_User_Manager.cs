/*
 * Supplies the app-specific page and user hooks that the shared PrivaLix core resolves through
 * Xamarin.Forms DependencyService, which the two assembly attributes register. The page manager
 * maps menu ids to page instances, builds the three-group flyout menu, strips the ad banner and
 * toolbar from the main page and picks the start page. Its menu building, ad removal and
 * start-page swap are queued onto the main thread. The user manager exchanges changed SQLite rows
 * with the server through CoreUserSync and, when rows arrive, has App refresh the stat and person
 * lists. Neither class keeps fields; shared state lives in CoreRun settings, CoreDB and static
 * pageMain members.
 */
#pragma warning disable IDE0161
[assembly: Dependency(typeof(ELRITO.ic_service.classPage_Manager))]
[assembly: Dependency(typeof(ELRITO.ic_service.classUser_Manager))]
namespace ELRITO.ic_service {

    class classPage_Manager : IPage_Manager {

        /// <summary>
        /// Registers a new page instance in CoreMenu.Menu_Page_List under the navigation name, or
        /// runs a screenshot action. The result is false only for an unknown name. "menu_home" and
        /// the two screenshot ids also return true though they register nothing, and a caught
        /// exception leaves the result true as well.
        /// </summary>
        public bool Open_Project_Page(string Page_Navigation_Name) {
            CoreLog.debug($"classPage_Manager Open_Project_Page {Page_Navigation_Name}");

            // Starts true so that every matched case, including the ones that add no page, reports
            // success without setting it again.
            bool Found_Page = true;

            try {
                switch (Page_Navigation_Name) {

                    case "menu_bmi_calculator":
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new ic_page.pageBMI_Calculator());
                        break;

                    case "menu_weight_history":
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new ic_page.pageWeight_History());
                        break;

                    case "menu_weight_stats":
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new ic_page.pageWeight_Stats());
                        break;

                    case "menu_person":
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new ic_page.pagePerson());
                        break;

                    case "menu_settings":
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new ic_page.pageSettings());
                        break;

                    case "menu_notification":
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new ic_page.pageSettingsNotification());
                        break;

                    case "settingGeneral":
                        CoreMenu.Menu_Page_List.Add(Page_Navigation_Name, new ic_page.pageSettingsGeneral());
                        break;

                    case "menu_fake_stats":
                        ic_class.Screenshot_Maker.Fake_Stats();
                        break;

                    case "menu_screenshot_make":
                        // The menu is hidden before the screenshot routine runs.
                        CoreMenu.Hide_Menu();
                        ic_class.Screenshot_Maker.Do();
                        break;

                    case "menu_home":
                        // nothing
                        break;

                    default:
                        Found_Page = false;
                        break;
                }
            } catch (Exception ex) {
                CoreExceptionHandler.SentryException(ex);
            }

            return Found_Page;
        }

        public void Create_Menu() {

            CoreLog.debug($"classPage_Manager Create_Menu");

            // The whole menu is built inside the main-thread callback, so MenuList is replaced
            // only once, on the UI thread.
            MainThread.BeginInvokeOnMainThread(() => {

                Menu_List Menu_List_1 = new() {
                    new Menu_Item { Id = "menu_home", Icon = "fas-home", Title = Translator.Instance["Nav_Home"] },
                    new Menu_Item { Id = "menu_bmi_calculator", Icon = "fas-calculator", Title = Translator.Instance["Nav_BMI_Calculator"] },
                };

                // The login entry is added only when the stored User_Login equals the empty
                // string. Any other stored value leaves it out.
                if (CoreRun.Get<string>("User_Login", null, false) == "") {
                    Menu_List_1.Add(new Menu_Item { Id = "menu_user_login", Icon = "fas-user", Title = Translator.Instance["Nav_User_Login"] });
                }

                Menu_List_1.Add(new Menu_Item { Id = "menu_weight_history", Icon = "fas-history", Title = Translator.Instance["Nav_Weight_History"] });
                Menu_List_1.Add(new Menu_Item { Id = "menu_weight_stats", Icon = "fas-chart-bar", Title = Translator.Instance["Nav_Weight_Stats"] });
                Menu_List_1.Add(new Menu_Item { Id = "menu_person", Icon = "fas-user", Title = Translator.Instance["Nav_Person"] });

                Menu_List_1.Add(new Menu_Item { Id = "menu_app_recommendations", Icon = "fas-box-open", Title = Translator.Instance["Nav_App_Recommendations"] });

                // The remove-ads entry depends on NoAdsView.HideToolbarAndMenu. Rebuilding the
                // menu after a purchase checks that call again.
                if (!NoAdsView.HideToolbarAndMenu()) {
                    Menu_List_1.Add(new Menu_Item { Id = "menu_noads", Icon = "fas-ad", Text_Color = "#c91d20", Title = Translator.Instance["Remove_Ads"] });
                }

                Menu_List_1.Heading = "a";

                Menu_List Menu_List_2 = new() {
                    new Menu_Item { Id = "menu_settings", Icon = "fas-cog", Title = Translator.Instance["Nav_Settings"] },
                    new Menu_Item { Id = "menu_notification", Icon = "fas-bell", Title = Translator.Instance["Nav_Settings_Notification"] },
                };
                Menu_List_2.Heading = "b";

                Menu_List Menu_List_3 = new() {
                    new Menu_Item { Id = "menu_app_rating", Icon = "fas-thumbs-up", Title = Translator.Instance["Nav_App_Rating"] },
                    new Menu_Item { Id = "menu_app_share", Icon = "fas-share-alt", Title = Translator.Instance["Nav_App_Recommentation"] },
                    new Menu_Item { Id = "menu_website", Icon = "fas-desktop", Title = Translator.Instance["Nav_Website"] },
                    new Menu_Item { Id = "menu_facebook", Icon = "fab-facebook", Title = Translator.Instance["Nav_Facebook"] },
                    new Menu_Item { Id = "menu_contact", Icon = "fas-envelope", Title = Translator.Instance["Nav_Contact"] },
                    new Menu_Item { Id = "menu_impress", Icon = "fas-building", Title = Translator.Instance["Nav_Impress"] },
                };
                Menu_List_3.Heading = "c";

                // The group order here sets the order of the three sections in the flyout.
                List<Menu_List> Menu_Group_List = new() { Menu_List_1, Menu_List_2, Menu_List_3 };

                CoreViewmodel.CoreMenu_Instance.MenuList = Menu_Group_List;
            });
        }

        /// <summary>
        /// Removes the banner from the main grid and collapses the grid to a single star row, so
        /// the remaining content takes the full height. It also drops every toolbar item. On the
        /// first purchase the menu is rebuilt so the remove-ads entry is checked again. Create_Menu
        /// queues its own main-thread call, so that rebuild runs after this callback.
        /// </summary>
        public void Hide_All_Ads(bool First_Purchased) {

            CoreLog.debug($"classPage_Manager Hide_All_Ads {First_Purchased}");

            MainThread.BeginInvokeOnMainThread(() => {

                ic_page.pageMain.Grid_Layout.Children.Remove(ic_page.pageMain.Banner_Layout);
                ic_page.pageMain.Grid_Layout.RowDefinitions.Clear();
                ic_page.pageMain.Grid_Layout.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

                ic_page.pageMain.thisMain.ToolbarItems.Clear();

                if (First_Purchased) {
                    Create_Menu();
                }

            });
        }

        /// <summary>
        /// Chooses the root page from the First_Setup_Finish setting. Until that is true the app
        /// shows the first-start page in a NavigationPage; afterwards it shows pageMain inside
        /// indexDefault.
        /// </summary>
        public void Check_Flyout_Default_Page() {

            CoreLog.debug("classPage_Manager Check_Flyout_Default_Page");

            try {
                if (!CoreRun.Get<bool>("First_Setup_Finish", null, false)) {
                    NavigationPage First_Start_Page = new NavigationPage(new ic_page.pageFirst_Start()) { Title = Translator.Instance["App_Name"] };

                    MainThread.BeginInvokeOnMainThread(() => {
                        Application.Current.MainPage = First_Start_Page;
                    });

                } else {

                    MainThread.BeginInvokeOnMainThread(() => {
                        Application.Current.MainPage = new PrivaLix.page.indexDefault(new ic_page.pageMain());
                    });
                }
            } catch (Exception ex) {
                CoreExceptionHandler.SentryException(ex);
            }
        }
    }

    class classUser_Manager : IUser_Manager {

        /// <summary>
        /// Sends the settings and the table rows changed since their last server sync (marked with
        /// DateTime.MinValue), stores the rows the answer brings back and marks the sent rows as
        /// synced. Rows that come back are matched on their hash and keep the local id. Returns
        /// whether rows came back, i.e. whether a refresh of the lists follows.
        /// </summary>
        public bool Sync_User_Data(bool Send_User_Content_To_API) {

            CoreLog.debug($"classUser_Manager Sync_User_Data {Send_User_Content_To_API}");

            // With no positive User_ID, the method returns before any table is read or any request
            // is sent.
            if (CoreRun.Get<int>("User_ID", null, false) <= 0) {
                return false;
            }

            Dictionary<string, string> Post = new Dictionary<string, string>();
            Dictionary<string, SQLite.TableMapping> Table_Mappings = new Dictionary<string, SQLite.TableMapping>();
            Dictionary<string, string> Sync_Columns = new Dictionary<string, string>();

            foreach (string Table_Name in PrivaLix.config.CoreUserConfig.Table_List_Sync_Possible) {
                SQLite.TableMapping Mapping = new SQLite.TableMapping(CoreDB.App_Databases[Table_Name]);
                Table_Mappings[Table_Name] = Mapping;
                // First throws if a sync-enabled table has no column ending in
                // "_Last_Server_Sync_DateTime". The name is cached here for the query, the update
                // and the incoming rows.
                Sync_Columns[Table_Name] = Mapping.Columns.First(c => c.Name.EndsWith("_Last_Server_Sync_DateTime")).Name;

                // When sending is off, Post stays empty. Start_To_Sync is still called, so rows
                // from the server are still applied, and no local rows are marked as synced.
                if (Send_User_Content_To_API) {
                    List<object> Changed_Rows = CoreDB.Query(Mapping, $"select * from {Table_Name} where {Sync_Columns[Table_Name]}=?", DateTime.MinValue);
                    if (Changed_Rows.Count > 0) {
                        Post["User_Table_List_" + Table_Name] = CoreCoding.SerializeToJson(Changed_Rows);
                    }
                }
            }

            Dictionary<string, object> Answer = CoreUserSync.Start_To_Sync(Post, Send_User_Content_To_API);

            bool Refresh_Follows = false;
            if (Answer.ContainsKey("Status") && Answer["Status"].ToString() == "1") {
                // One timestamp is taken for the whole sync. Sent rows and received rows get the
                // same value, which takes both off the DateTime.MinValue "changed" marker.
                DateTime Synced_DateTime = DateTime.UtcNow;
                foreach (string Table_Name in Table_Mappings.Keys) {
                    // Only tables whose rows were actually posted are marked as synced. Tables
                    // with no changed rows are left alone.
                    if (Post.ContainsKey("User_Table_List_" + Table_Name)) {
                        CoreDB.Execute($"update {Table_Name} set {Sync_Columns[Table_Name]}=? where {Sync_Columns[Table_Name]}=?", Synced_DateTime, DateTime.MinValue);
                    }

                    if (Answer.ContainsKey("User_Table_List_" + Table_Name)) {
                        SQLite.TableMapping.Column Hash_Column = Table_Mappings[Table_Name].Columns.First(c => c.Name.EndsWith("_Hash_For_Server"));
                        foreach (Newtonsoft.Json.Linq.JToken Row in (Newtonsoft.Json.Linq.JArray)Answer["User_Table_List_" + Table_Name]) {
                            // The incoming row gets the sync timestamp before it is stored, so the
                            // next sync does not send it back as a local change.
                            object Row_Data = Row.ToObject(Table_Mappings[Table_Name].MappedType);
                            Table_Mappings[Table_Name].FindColumn(Sync_Columns[Table_Name]).SetValue(Row_Data, Synced_DateTime);
                            // Rows are matched on their "_Hash_For_Server" column, not on the
                            // primary key. For example, if the server sends a row with hash H and
                            // local row 7 has hash H, the incoming object takes id 7 and
                            // InsertOrReplace overwrites row 7. With no match, the row is inserted
                            // as new.
                            List<object> Local_Rows = CoreDB.Query(Table_Mappings[Table_Name], $"select * from {Table_Name} where {Hash_Column.Name}=?", Hash_Column.GetValue(Row_Data));
                            if (Local_Rows.Count == 0) {
                                CoreDB.Insert(Row_Data);
                            } else {
                                Table_Mappings[Table_Name].PK.SetValue(Row_Data, Table_Mappings[Table_Name].PK.GetValue(Local_Rows[0]));
                                CoreDB.InsertOrReplace(Row_Data);
                            }
                        }
                        // This runs once for each table that received rows, so an answer with two
                        // such tables queues the list refresh twice.
                        User_Table_Has_Refreshed(Table_Name);
                        Refresh_Follows = true;
                    }
                }
            }

            return Refresh_Follows;
        }

        public void User_Cache_Has_Refreshed(string Which_Cache_Has_Updated) {
            CoreLog.debug($"classUser_Manager User_Cache_Has_Refreshed trigger {Which_Cache_Has_Updated}");
        }

        /// <summary>
        /// Both list refreshes run on the main thread whichever table changed, since the table name
        /// is only logged.
        /// </summary>
        public void User_Table_Has_Refreshed(string Which_Table_Has_Updated) {

            CoreLog.debug($"classUser_Manager User_Table_Has_Refreshed trigger {Which_Table_Has_Updated}");

            MainThread.BeginInvokeOnMainThread(async () => {
                App.Refresh_Stat_List();
                App.Refresh_Person_List();
            });
        }

        public void User_Has_Login() {
        }

        public void User_Has_Logout() {
        }
    }
}
