/*
 * Manages one shared SQLite connection for the app. On start it finds or creates the database
 * file, copying it from embedded resources when it is missing, and rebuilds it when the stored
 * versions are older than the current ones. Initialize resets the progress flags and runs
 * InitializeDB, which calls Check_Path, then Create_DB if needed, then Create_Connection, then
 * either Renew_DB or marks the database perfect. Renew_DB keeps the rows of the old tables in
 * memory, deletes and recreates the files, and inserts those rows back. The static wrapper methods
 * route reads and writes through the single connection and turn failures into empty or zero
 * results. They pass SQLite error messages to Catch_Exception, which opens repair or loading
 * layers, and the progress flags live on CoreDB_Property.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq.Expressions;
using System.Threading;
using SQLite;
using PrivaLix.debug;
using Xamarin.Forms;

namespace PrivaLix
{
    /// <summary>
    /// All members are static, so the connection, paths and version numbers are shared by the whole
    /// process; DB_Name, DB_Version_Now and App_Databases must be set before Initialize.
    /// </summary>
    public class CoreDB
    {
        /// <summary>
        /// When true, Initialize starts InitializeDB on a thread-pool task and returns before the
        /// database is ready; when false, it runs inline on the calling thread.
        /// </summary>
        public static bool DB_Connection_Run_In_Task { get; set; } = false;

        /// <summary>
        /// Holds the progress flags (start, finish, fresh, renewed, filled, perfect, repaired) and
        /// the open layer references that the methods below read and set.
        /// </summary>
        public static viewmodel.viewmodelCoreDB CoreDB_Property = new viewmodel.viewmodelCoreDB();

        /// <summary>
        /// Set by Check_Path when the main file is found; while it stays false, InitializeDB runs
        /// Create_DB.
        /// </summary>
        private static bool Database_File_Exist = false;
        /// <summary>
        /// Set by Create_DB when three resources matched DB_Name; Renew_DB then skips restoring the
        /// prefilled tables, because the copied file brings their rows.
        /// </summary>
        public static bool Database_Created_From_Raw = false;
        /// <summary>
        /// Set true once Create_DB_From_Tables has built the registered tables from their types.
        /// </summary>
        private static bool Database_Fresh_Created_From_Tablesview = false; // add in 1.2.1.330
        /// <summary>
        /// The single connection. It is null until Create_Connection runs and again after Close_DB,
        /// and that null is what lets Create_Connection open a new one.
        /// </summary>
        private static SQLiteConnection Database_Sync;

        /// <summary>
        /// File name of the database, also matched as a substring to find its embedded resources;
        /// InitializeDB throws when it is blank.
        /// </summary>
        public static string DB_Name = "";

        /// <summary>
        /// Core schema version; a stored Core_DB_Version below it makes InitializeDB renew the
        /// database.
        /// </summary>
        public static readonly int Core_DB_Version_Now = 9;
        /// <summary>
        /// App schema version set by the app; zero makes InitializeDB throw, and a stored
        /// DB_Version below it triggers Renew_DB.
        /// </summary>
        public static int DB_Version_Now = 0;

        /// <summary>
        /// Versions read before any renewal, so later code can still see what the device had at
        /// start after Renew_DB saves the new ones.
        /// </summary>
        public static int DB_Version_At_Start = 0;
        public static int Core_DB_Version_At_Start = 0;

        /// <summary>
        /// The wrappers go through this getter, so they use whatever connection Database_Sync holds
        /// at the moment of the call, including null after Close_DB.
        /// </summary>
        private static SQLiteConnection Connection_Sync
        {
            get { return Database_Sync; }
        }

        /// <summary>
        /// Maps each table name to its sqlite-net mapped type; the create, renew, wipe and check
        /// loops all walk this map.
        /// </summary>
        public static Dictionary<string, Type> App_Databases { get; set; }
        /// <summary>
        /// Names of tables whose rows ship inside the embedded database; Renew_DB reads Count on
        /// it, so it must be set before a renewal.
        /// </summary>
        public static List<string> App_Databases_Prefilled { get; set; }
        /// <summary>
        /// Rows read from the old tables during Renew_DB, keyed by table name, and replaced by an
        /// empty dictionary after the restore.
        /// </summary>
        private static Dictionary<string, List<object>> App_Databases_Backup_Old_Tables { get; set; }

        // Development Settings for Test:
        public static bool Force_App_Database_Fake_Long_Loading { get; set; } = false;
        /// <summary>
        /// When true, InitializeDB renews the database even when the stored versions are current.
        /// </summary>
        public static bool Force_App_Database_Renew { get; set; } = false;

        /// <summary>
        /// Full path of the main database file, set by Check_Path or Create_Clean_DB_For_Copy; the
        /// -shm and -wal companions are derived by appending suffixes to it.
        /// </summary>
        private static string Database_Path_Cache;

        /// <summary>
        /// Resets the flags when an earlier run has started, then runs InitializeDB inline or on a
        /// task, as DB_Connection_Run_In_Task selects.
        /// </summary>
        public static void Initialize()
        {
            CoreLog.debug("CoreDB Initialize " + CoreDB.DB_Version_Now.ToString());

            if (CoreDB_Property.Initialize_Start)
            {
                CoreDB_Property.Initialize_Start = false; // this is for retrying without restart the app

                // The outcome flags are cleared as well, so a retry starts from the same state as
                // a first launch.
                CoreDB_Property.Initialize_Finish = false;
                CoreDB_Property.DB_Fresh_Created = false;
                CoreDB_Property.DB_Renewed = false;
                CoreDB_Property.DB_Is_Filled = false;
                CoreDB_Property.DB_Is_Perfect = false;
            }


            if (CoreDB.DB_Connection_Run_In_Task)
            {
                // The returned task is not kept, so the only sign of completion is
                // Initialize_Finish on CoreDB_Property.
                System.Threading.Tasks.Task.Run(() =>
                {

                    InitializeDB();
                }).ConfigureAwait(false);
            }
            else
            {
                InitializeDB();
            }

        }

        /// <summary>
        /// Runs once per Initialize_Start cycle: it validates the settings, finds or creates the
        /// file, opens the connection, then either renews the database or marks it perfect, and
        /// finally sets Initialize_Finish.
        /// </summary>
        private static void InitializeDB()
        {
            // Development Tools:
            if (CoreDB.Force_App_Database_Fake_Long_Loading)
            {
                CoreLog.debug("CoreDB Fake_Long_Loading");
                // Blocks the current thread for 20 seconds to simulate slow loading.
                System.Threading.Thread.Sleep(20000);
                System.Threading.Tasks.Task.Delay(20000);
            }

            // The guard flag is set before any work, so a second call returns without doing
            // anything, whether it comes while this run is going or after it finished without a
            // reset by Initialize.
            if (!CoreDB_Property.Initialize_Start)
            {
                CoreDB_Property.Initialize_Start = true;

                CorePerformance.Track("CoreDB InitializeDB", true);

                // Test for Setting
                if (string.IsNullOrWhiteSpace(DB_Name))
                {
                    // These three checks come before the try below, so their exceptions go to the
                    // caller of InitializeDB instead of the report handler, and Initialize_Finish
                    // stays false.
                    throw new Exception("CoreDB DB_Name are empty");
                }

                if (DB_Version_Now == 0)
                {
                    throw new Exception("CoreDB DB_Version_Now are empty");
                }

                if (CoreDB.App_Databases.Count == 0)
                {
                    throw new Exception("CoreDB App_Databases are empty");
                }


                try
                {
                    // A missing key is stored as 0; when Create_DB makes a new file, it overwrites
                    // this with the current versions before the check below.
                    if (!CorePreferences.ContainsKey("DB_Version"))
                        CoreRun.Save<int>("DB_Version", 0); // new Database

                    // this records are needet
                    if (!CoreDB.App_Databases.ContainsKey("ad_list"))
                        CoreDB.App_Databases.Add("ad_list", typeof(db.table_ad_list));

                    // These three tables join the app's map, so they are created, renewed and
                    // checked like the app's own tables.
                    if (!CoreDB.App_Databases.ContainsKey("notification_list"))
                        CoreDB.App_Databases.Add("notification_list", typeof(db.table_notification_list));

                    if (!CoreDB.App_Databases.ContainsKey("stat_sync"))
                        CoreDB.App_Databases.Add("stat_sync", typeof(db.table_stat_sync));

                    // use db raw as default when exist:
                    Check_Path();
                    CoreLog.debug("CoreDB db Core_DB_Path " + CoreRun.Get<string>("Core_DB_Path"));

                    // Only a missing main file leads to Create_DB; an existing file is opened as
                    // it is and judged by the version check below.
                    if (CoreDB.Database_File_Exist == false)
                    {
                        Create_DB();
                    }

                    // After Create_DB the connection is already open and this call does nothing;
                    // otherwise it opens the existing file.
                    Create_Connection();

                    // Read before Renew_DB, which saves the new versions.
                    DB_Version_At_Start = CoreRun.Get<int>("DB_Version");
                    Core_DB_Version_At_Start = CoreRun.Get<int>("Core_DB_Version");

                    // Example: stored DB_Version 3 with DB_Version_Now 4 renews; stored DB_Version
                    // 4 and Core_DB_Version 9 without the force flag take the perfect branch. Both
                    // branches then tell the platform IDB_Manager that the database has started.
                    if ((CoreRun.Get<int>("DB_Version") < CoreDB.DB_Version_Now) || (CoreRun.Get<int>("Core_DB_Version") < CoreDB.Core_DB_Version_Now) || CoreDB.Force_App_Database_Renew == true)
                    {
                        Renew_DB();

                        DependencyService.Get<interfaces.IDB_Manager>().DB_Is_Startet();
                    }
                    else
                    {
                        CoreLog.debug("CoreDB InitializeDB throw DB_Is_Perfect");
                        CoreDB_Property.DB_Is_Perfect = true;

                        DependencyService.Get<interfaces.IDB_Manager>().DB_Is_Startet();

                        CoreLog.debug("CoreDB db perfect");
                    }

                    // Tablecheck
                    if (CoreRun.Debug_Device)
                    {
                        // Only on debug devices: compares each registered type with the real table
                        // columns and alerts on gaps.
                        Check_All_Tables();
                    }
                }
                catch (Exception ex)
                {
                    // Failures are reported and swallowed; Initialize_Finish is still set below,
                    // so finish does not imply success.
                    CoreExceptionHandler.SentryCoreB7Exception(ex);
                }

                CoreDB_Property.Initialize_Finish = true;

                CorePerformance.Track("CoreDB InitializeDB", false);
            }
        }

        /// <summary>
        /// Decides which folder holds the database, stores the choice in Core_DB_Path, fills
        /// Database_Path_Cache and sets Database_File_Exist.
        /// </summary>
        private static void Check_Path()
        {
            CoreLog.debug("CoreDB Check_Path start");

            string wal = "";
            string shm = "";

            // Only when no folder is stored yet: it looks for an existing file first, then probes
            // for a writable folder.
            if (string.IsNullOrWhiteSpace(CoreRun.Get<string>("Core_DB_Path")))
            {
                CoreLog.debug("CoreDB Check_Path not path set");

                // check Database Exist in ApplicationData Directory
                if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CoreDB.DB_Name)))
                {
                    CoreLog.debug("CoreDB Check_Path 1 not path set but db exist");
                    CoreRun.Save<string>("Core_DB_Path", "ApplicationData");
                    CoreDB.Database_File_Exist = true;
                }

                // check Database Exist in Personal Directory
                if (File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), CoreDB.DB_Name)))
                {
                    // Checked after ApplicationData, so when both folders hold a file the stored
                    // choice ends up as Personal.
                    CoreLog.debug("CoreDB Check_Path 2 not path set but db exist");
                    CoreRun.Save<string>("Core_DB_Path", "Personal");
                    CoreDB.Database_File_Exist = true;
                }

                // check if path exist for db, just save the absolute path for
                if (string.IsNullOrWhiteSpace(CoreRun.Get<string>("Core_DB_Path")))
                {
                    // No file in either folder: creating and deleting a .txt file next to the
                    // target tests whether the folder is writable. ApplicationData is tried first
                    // and Personal on failure, and a choice is saved only after the create
                    // succeeds.
                    string Database_Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CoreDB.DB_Name);
                    try
                    {
                        CoreLog.debug("CoreDB Check_Path 1 not path check path");
                        System.IO.File.Create(Database_Path + ".txt").Dispose();

                        CoreRun.Save<string>("Core_DB_Path", "ApplicationData");

                        System.IO.File.Delete(Database_Path + ".txt");
                    }
                    catch (Exception)
                    {
                        Database_Path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), CoreDB.DB_Name);
                        CoreLog.debug("CoreDB Check_Path check " + Database_Path);

                        try
                        {
                            CoreLog.debug("CoreDB Check_Path 2 not path check path");
                            System.IO.File.Create(Database_Path + ".txt").Dispose();

                            CoreRun.Save<string>("Core_DB_Path", "Personal");

                            System.IO.File.Delete(Database_Path + ".txt");

                        }
                        catch (Exception ex2)
                        {
                            // When both probes fail, Core_DB_Path stays blank and the branch below
                            // falls back to Personal.
                            CoreExceptionHandler.SentryCoreB7Exception(ex2);
                        }
                    }
                }
            }

            wal = "";
            shm = "";

            // Any value other than ApplicationData, blank included, selects Personal.
            if (CoreRun.Get<string>("Core_DB_Path") == "ApplicationData")
            {
                Database_Path_Cache = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CoreDB.DB_Name);
                shm = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CoreDB.DB_Name + "-shm");
                wal = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), CoreDB.DB_Name + "-wal");
            }
            else
            {
                Database_Path_Cache = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), CoreDB.DB_Name);
                shm = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), CoreDB.DB_Name + "-shm");
                wal = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), CoreDB.DB_Name + "-wal");
            }

            // These checks only log which of the three files exist; the decision follows after
            // them.
            if (File.Exists(Database_Path_Cache))
            {
                CoreLog.debug("CoreDB Check_Path File exist " + Database_Path_Cache);
            }
            else
            {
                CoreLog.debug("CoreDB Check_Path File missing " + Database_Path_Cache);
            };

            if (File.Exists(shm))
            {
                CoreLog.debug("CoreDB Check_Path File exist " + shm);
            }
            else
            {
                CoreLog.debug("CoreDB Check_Path File missing " + shm);
            }
            ;

            if (File.Exists(wal))
            {
                CoreLog.debug("CoreDB Check_Path File exist " + wal);
            }
            else
            {
                CoreLog.debug("CoreDB Check_Path File missing " + wal);
            }


            // The main file counts as present with or without its journal companions; only a
            // missing file lets Create_DB run and copy from resources.
            if (File.Exists(Database_Path_Cache))
            {
                CoreDB.Database_File_Exist = true;
            }
        }

        /// <summary>
        /// Opens a connection only when none is held, so repeated calls reuse the open one.
        /// </summary>
        private static void Create_Connection()
        {
            try
            {
                if (Database_Sync == null)
                {
                    CoreLog.debug("CoreDB Create_Connection do");
                    // ReadWrite with Create makes SQLite create an empty file when the path is
                    // missing, which Create_DB relies on before building tables. Write-ahead
                    // logging is what places the -wal and -shm files beside the main file. The
                    // false argument stores DateTime values as text rather than ticks.
                    Database_Sync = new SQLiteConnection(Database_Path_Cache, SQLiteOpenFlags.ReadWrite | SQLiteOpenFlags.Create | SQLiteOpenFlags.SharedCache, false);
                    Database_Sync.EnableWriteAheadLogging();
                }
            }
            catch (Exception ex)
            {
                // A failed open leaves Database_Sync null, and the wrappers then fail inside their
                // own catch blocks.
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
        }

        /// <summary>
        /// Builds a new database file. It copies the embedded resources whose names contain
        /// DB_Name, builds the tables from their types when no main file results, then opens the
        /// connection and records the current versions.
        /// </summary>
        private static void Create_DB()
        {
            // Set even when Renew_DB calls this, so a renewal also reports a fresh creation.
            CoreDB_Property.DB_Fresh_Created = true;

            CorePerformance.Track("CoreDB Create_DB", true);
            try
            {
                int got_files = 0;

                string[] resources = config.CoreConfig.Project_Assembly.GetManifestResourceNames();
                foreach (string resource in resources)
                {
                    CoreLog.debug("CoreDB Create_DB found " + resource);
                    // Substring match, so names ending in DB_Name, DB_Name-shm and DB_Name-wal all
                    // count, and each match raises got_files.
                    if (resource.Contains(CoreDB.DB_Name))
                    {
                        CoreLog.debug("CoreDB Create_DB work " + resource);

                        got_files++;

                        string atend = "";

                        // The suffix decides the target: a resource ending in DB_Name-shm goes to
                        // the path plus -shm, -wal likewise, and any other match goes to the main
                        // path, so two such matches overwrite each other in resource order.
                        if (resource.EndsWith(CoreDB.DB_Name + "-shm"))
                        {
                            atend = "-shm";
                        }

                        if (resource.EndsWith(CoreDB.DB_Name + "-wal"))
                        {
                            atend = "-wal";
                        }


                        using (BinaryReader reader = new BinaryReader(config.CoreConfig.Project_Assembly.GetManifestResourceStream(resource)))
                        {
                            // FileMode.Create truncates an existing file, so the copied bytes
                            // replace anything left at the target.
                            using (var outputStream = new BinaryWriter(new FileStream(Database_Path_Cache + atend, FileMode.Create)))
                            {
                                // Copies in 2048-byte chunks until Read returns 0 at the end of
                                // the resource stream.
                                byte[] buffer = new byte[2048];
                                int bytesRead;
                                while ((bytesRead = reader.Read(buffer, 0, buffer.Length)) > 0)
                                {
                                    outputStream.Write(buffer, 0, bytesRead);
                                }
                            }
                        }
                    }
                }

                // Three matches fit the main file plus its -shm and -wal companions; only then is
                // the database marked as a raw copy and the platform manager told.
                if (got_files == 3)
                {
                    CoreLog.debug("CoreDB Create_DB is hardcopy");
                    Database_Created_From_Raw = true;
                    DependencyService.Get<interfaces.IDB_Manager>().DB_Is_Hardcopy();
                }

                // No resource produced a main file, so Create_Connection makes an empty one and
                // the tables are built from the registered types.
                if (File.Exists(Database_Path_Cache) == false) // Second chance for creation
                {
                    Create_Connection();
                    CoreLog.debug("CoreDB Create_DB create from tables");
                    Create_DB_From_Tables();
                }
                else
                {
                    // The copied file is opened and stamped with the current versions, so the
                    // version check in InitializeDB does not renew it again.
                    Create_Connection();

                    CoreRun.Save<int>("DB_Version", CoreDB.DB_Version_Now);
                    CoreRun.Save<int>("Core_DB_Version", CoreDB.Core_DB_Version_Now);
                }

            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            CorePerformance.Track("CoreDB Create_DB", false);
        }

        /// <summary>
        /// Rebuilds the database while keeping user data. It reads each registered table that
        /// exists into memory, closes and deletes the files, and runs Create_DB. It then inserts
        /// the kept rows back, except for prefilled tables that came with a raw copy.
        /// </summary>
        private static void Renew_DB()
        {
            CorePerformance.Track("CoreDB Renew_DB", true);

            try
            {
                // Only logs the prefilled table names.
                if (App_Databases_Prefilled.Count > 0)
                {
                    foreach (string atable in App_Databases_Prefilled)
                    {
                        CoreLog.debug("CoreDB Renew_DB App_Database_Prefilled " + atable);
                    }
                }

                // The platform manager gets one hook before the old tables are read and another
                // after they are restored.
                DependencyService.Get<interfaces.IDB_Manager>().Migrate_DB_Check_Before_Renew();

                App_Databases_Backup_Old_Tables = new Dictionary<string, List<object>>();

                foreach (var _Table in CoreDB.App_Databases)
                {
                    string db_name = _Table.Key;
                    Type db_typeof = _Table.Value;


                    CoreLog.debug("CoreDB Renew_DB check if " + db_name + " needed Database_Created_From_Raw " + CoreDB.Database_Created_From_Raw.ToString() + " " + App_Databases_Prefilled.Contains(db_name));

                    // Missing tables are skipped, so only tables present in the old file are
                    // backed up.
                    if (TableExists(db_name))
                    {
                        try
                        {
                            CoreLog.debug("CoreDB Renew_DB " + db_name + " exist");
                            // Rows are read through the current type's mapping, so only columns
                            // that match a mapped property carry over; a failed read gives an
                            // empty list through the catch inside Query.
                            var db_table = new TableMapping(db_typeof);
                            string sql = "SELECT * FROM " + db_name + " where 1";
                            var result = CoreDB.Query(db_table, sql);
                            CoreLog.debug("CoreDB Renew_DB " + db_name + " found " + result.Count + " entries");
                            // insert
                            App_Databases_Backup_Old_Tables.Add(db_name, result);
                        }
                        catch (Exception ex)
                        {
                            CoreExceptionHandler.SentryCoreB7Exception(ex);
                        }

                    }

                }

                // The connection is closed before the files are deleted, and Create_DB writes the
                // new files at the unchanged Database_Path_Cache.
                Close_DB();
                Delete_DB();
                Create_DB();
                // Opens the connection when Create_DB did not; otherwise it reuses the open one.
                Create_Connection();

                // Becomes true when a prefilled table from a raw copy arrives empty, which leads
                // to the refresh layer instead of the perfect state.
                bool need_to_update = false;

                foreach (var _Table in CoreDB.App_Databases)
                {
                    string db_name = _Table.Key;
                    Type db_typeof = _Table.Value;


                    bool do_backup = true;

                    if (App_Databases_Prefilled.Count > 0)
                    {
                        // Prefilled tables are restored from the backup only when the new file was
                        // built from tables; after a raw copy, the copy's rows stay and the old
                        // rows are not inserted.
                        if (CoreDB.Database_Created_From_Raw == true && App_Databases_Prefilled.Contains(db_name))
                        {
                            CoreLog.debug("CoreDB Renew_DB " + db_name + " not needed");
                            do_backup = false;

                            var db_table = new TableMapping(db_typeof);
                            string sql = "SELECT * FROM " + db_name + " where 1";
                            var result = CoreDB.Query(db_table, sql);
                            // Example: a raw copy whose prefilled notification_list holds 0 rows
                            // sets need_to_update.
                            if (result.Count == 0)
                            {
                                need_to_update = true;
                            }

                            continue;
                        }
                    }


                    // Example: 12 backed-up rows of ad_list are inserted in one transaction and
                    // the table is read back; a count of 12 logs success, and any other count only
                    // skips that log.
                    if (App_Databases_Backup_Old_Tables.ContainsKey(db_name) & do_backup)
                    {
                        List<object> list = App_Databases_Backup_Old_Tables[db_name];
                        CoreLog.debug("CoreDB Renew_DB " + db_name + " add " + list.Count + " entries");

                        CoreDB.InsertAll(list);

                        var db_table = new TableMapping(db_typeof);
                        string sql = "SELECT * FROM " + db_name + " where 1";
                        var result = CoreDB.Query(db_table, sql);
                        if (result.Count == list.Count)
                        {
                            CoreLog.debug("CoreDB Renew_DB " + db_name + " works perfect!");
                        }
                    }
                }

                DependencyService.Get<interfaces.IDB_Manager>().Migrate_DB_Check_After_Renew();

                // The backup is dropped after the restore, so the kept rows do not stay in memory.
                App_Databases_Backup_Old_Tables = new Dictionary<string, List<object>>();

                // With the versions saved, the next start takes the perfect branch.
                CoreRun.Save<int>("DB_Version", CoreDB.DB_Version_Now);
                CoreRun.Save<int>("Core_DB_Version", CoreDB.Core_DB_Version_Now);

                // An empty prefilled table shows the refresh layer and leaves DB_Is_Perfect false;
                // otherwise the database is marked renewed and perfect, and the prefilled
                // notifications are resynced.
                if (need_to_update)
                {
                    CoreLog.debug("CoreDB Renew_DB Need_To_Fill_Prefilled_DB");
                    Layer_Show_Refresh();
                }
                else
                {
                    CoreLog.debug("CoreDB Renew_DB throw DB_Is_Perfect");
                    CoreDB_Property.DB_Renewed = true;
                    CoreDB_Property.DB_Is_Perfect = true;

                    // fix for when internet is disconnected
                    PrivaLix.manager.CoreNotification_Manager.Resync_Prefilled_Notification();
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            CorePerformance.Track("CoreDB Renew_DB", false);
        }

        /// <summary>
        /// Entry point for a corrupt file: it runs the full renewal, whose backup reads give empty
        /// lists when the old tables cannot be read, then marks the database repaired.
        /// </summary>
        public static void DB_Is_Currupt()
        {
            CoreLog.debug("CoreDB DB_Is_Currupt");
            Renew_DB();
            CoreDB_Property.DB_Repaired = true;
        }

        public static void Layer_Show_Refresh()
        {
            CoreLog.debug("CoreDB Layer_Show_Refresh");
            // Skips when a refresh or repair layer is already stored; the layer is created and
            // opened on the main thread because it is UI.
            if (CoreDB_Property.Layer_Refresh == null && CoreDB_Property.Layer_Repaired == null)
            {
                CoreLog.debug("CoreDB Layer_Show_Refresh show");
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    CoreDB_Property.Layer_Refresh = new layer.layerDB_Must_Be_Refreshed();
                    CoreViewmodel.CoreLayerNavigation_Instance.Open(CoreDB_Property.Layer_Refresh);
                });
            }
        }

        public static void Layer_Show_Initial()
        {
            CoreLog.debug("CoreDB Layer_Show_Initial");
            // Skips when a loading layer is already stored; it is created and opened on the main
            // thread.
            if (CoreDB_Property.Layer_Initial == null)
            {
                CoreLog.debug("CoreDB Layer_Show_Initial show");
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    CoreDB_Property.Layer_Initial = new layer.layerDB_Is_Initaling_Right_Now();
                    CoreViewmodel.CoreLayerNavigation_Instance.Open(CoreDB_Property.Layer_Initial);
                });
            }
        }

        /// <summary>
        /// Empties each registered table that is not in App_Databases_Prefilled and removes its row
        /// from sqlite_sequence, so AUTOINCREMENT ids start again at 1; prefilled tables keep their
        /// rows.
        /// </summary>
        public static void Wipe_DB_To_Factory_Setting()
        {
            CorePerformance.Track("CoreDB Wipe_DB_To_Factory_Setting", true);
            try
            {
                foreach (var _Table in CoreDB.App_Databases)
                {
                    string db_name = _Table.Key;
                    if (!App_Databases_Prefilled.Contains(db_name))
                    {
                        CoreDB.Execute("DELETE FROM " + db_name);
                        CoreDB.Execute("DELETE FROM sqlite_sequence where name=?", db_name);
                    }
                }
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }
            CorePerformance.Track("CoreDB Wipe_DB_To_Factory_Setting", false);
        }

        /// <summary>
        /// Drops and recreates each registered table from its type on the open connection, then
        /// records the current versions; Create_Connection must have run first.
        /// </summary>
        private static void Create_DB_From_Tables()
        {
            CorePerformance.Track("CoreDB Create_DB_From_Tables", true);
            try
            {
                foreach (var _Table in CoreDB.App_Databases)
                {
                    string db_name = _Table.Key;
                    Type db_type = _Table.Value;

                    CoreLog.debug("CoreDB Create_DB_From_Tables App_Database_Name " + db_name);

                    if (TableExists(db_name))
                    {
                        DropTable(new TableMapping(db_type));
                    }
                    CreateTable(db_type);
                }

                Database_Fresh_Created_From_Tablesview = true;

                CoreRun.Save<int>("DB_Version", CoreDB.DB_Version_Now);
                CoreRun.Save<int>("Core_DB_Version", CoreDB.Core_DB_Version_Now);
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            CorePerformance.Track("CoreDB Create_DB_From_Tables", false);
        }

        /// <summary>
        /// Closes the connection and sets it to null, so the next Create_Connection opens a new
        /// one.
        /// </summary>
        private static void Close_DB()
        {
            CorePerformance.Track("CoreDB Close_DB", true);

            try
            {
                if (CoreDB.Database_Sync != null)
                {
                    CoreDB.Database_Sync.Close();
                    CoreDB.Database_Sync = null;
                }

            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            CorePerformance.Track("CoreDB Close_DB", false);
        }

        /// <summary>
        /// Removes the main file and its -shm and -wal companions; File.Delete does not throw for a
        /// file that is absent. This must follow Close_DB, so the files are no longer open.
        /// </summary>
        private static void Delete_DB()
        {
            CorePerformance.Track("CoreDB Delete_DB", true);

            try
            {
                System.IO.File.Delete(Database_Path_Cache);
                System.IO.File.Delete(Database_Path_Cache + "-shm");
                System.IO.File.Delete(Database_Path_Cache + "-wal");
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            CorePerformance.Track("CoreDB Delete_DB", false);
        }

        public static bool TableExists(string tableName)
        {
            CoreLog.debug("CoreDB TableExists " + tableName);

            try
            {
                List<SQLiteConnection.ColumnInfo> dinfo = new List<SQLiteConnection.ColumnInfo>();
                dinfo = Connection_Sync.GetTableInfo(tableName);
                if (dinfo.Count > 0)
                {
                    CoreLog.debug("CoreDB TableExists " + tableName + " true");
                    return true;
                }
                else
                {
                    CoreLog.debug("CoreDB TableExists " + tableName + " false");
                    return false;
                }

            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Builds an empty database in the Personal folder from the registered types and lets the
        /// platform manager fill it. It then ends the process, so nothing after this call runs.
        /// </summary>
        public static void Create_Clean_DB_For_Copy()
        {
            CoreLog.debug("CoreDB Create_Clean_DB_For_Copy");
            Close_DB();
            // Sets the path to Personal without changing the stored Core_DB_Path.
            Database_Path_Cache = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), CoreDB.DB_Name);
            Delete_DB();
            Create_Connection();

            foreach (var _Table in CoreDB.App_Databases)
            {
                string db_name = _Table.Key;
                Type db_type = _Table.Value;


                CoreLog.debug("CoreDB Create_Clean_DB_For_Copy App_Database_Name " + db_name);
                if (TableExists("App_Database_Name"))
                {
                    DropTable(new TableMapping(db_type));
                }
                CreateTable(db_type);
            }

            DependencyService.Get<interfaces.IDB_Manager>().Fill_Empty_DB_Force();

            CoreLog.debug("CoreDB Create_Clean_DB_For_Copy kill app");

            System.Diagnostics.Process.GetCurrentProcess().Kill();
        }

        /// <summary>
        /// On failure the exception is reported and Created is returned, the same value a real
        /// creation gives.
        /// </summary>
        public static SQLite.CreateTableResult CreateTable(Type ty, SQLite.CreateFlags createFlags = SQLite.CreateFlags.None)
        {
            try
            {
                return Connection_Sync.CreateTable(ty, createFlags);
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            return CreateTableResult.Created;
        }


        /// <summary>
        /// On failure it returns 0 after reporting.
        /// </summary>
        public static int DropTable(TableMapping map)
        {
            try
            {
                return Connection_Sync.DropTable(map);
            }
            catch (Exception ex)
            {
                CoreExceptionHandler.SentryCoreB7Exception(ex);
            }

            return 0;
        }

        /// <summary>
        /// The wrappers below share one pattern. They call the connection, and on an exception they
        /// pass it to Catch_Exception, report it and return an empty list or 0, so the exception
        /// never reaches the caller.
        /// </summary>
        public static List<object> Query(TableMapping map, string query, params object[] args)
        {
            try
            {
                return Connection_Sync.Query(map, query, args);
            }
            catch (Exception ex)
            {
                Catch_Exception(ex);

                if (CoreRun.Debug_Device)
                {
                    CoreExceptionHandler.SentryException(ex);
                }
                else
                {
                    CoreExceptionHandler.SentryException(ex);
                }
            }

            return new List<object>();
        }

        /// <summary>
        /// Typed form: rows are mapped onto new T instances, and a failure returns an empty
        /// List&lt;T&gt;.
        /// </summary>
        public static List<T> Query<T>(string query, params object[] args) where T : new()
        {
            try
            {
                return Connection_Sync.Query<T>(query, args);
            }
            catch (Exception ex)
            {
                Catch_Exception(ex);

                if (CoreRun.Debug_Device)
                {
                    CoreExceptionHandler.SentryException(ex);
                }
                else
                {
                    CoreExceptionHandler.SentryException(ex);
                }
            }

            return new List<T>();
        }

        public static int Insert(object obj)
        {
            try
            {
                return Connection_Sync.Insert(obj);
            }
            catch (Exception ex)
            {
                Catch_Exception(ex);

                if (CoreRun.Debug_Device)
                {
                    CoreExceptionHandler.SentryException(ex);
                }
                else
                {
                    CoreExceptionHandler.SentryException(ex);
                }
            }

            return 0;
        }

        public static int InsertOrReplace(object obj)
        {
            try
            {
                return Connection_Sync.InsertOrReplace(obj);
            }
            catch (Exception ex)
            {
                Catch_Exception(ex);

                if (CoreRun.Debug_Device)
                {
                    CoreExceptionHandler.SentryException(ex);
                }
                else
                {
                    CoreExceptionHandler.SentryException(ex);
                }
            }

            return 0;
        }

        /// <summary>
        /// With runInTransaction true, all rows go in as one transaction; the result is the number
        /// of rows inserted, or 0 after a failure.
        /// </summary>
        public static int InsertAll(IEnumerable objects, bool runInTransaction = true)
        {
            try
            {
                return Connection_Sync.InsertAll(objects, runInTransaction);
            }
            catch (Exception ex)
            {
                Catch_Exception(ex);

                if (CoreRun.Debug_Device)
                {
                    CoreExceptionHandler.SentryException(ex);
                }
                else
                {
                    CoreExceptionHandler.SentryException(ex);
                }
            }

            return 0;
        }

        public static int Update(object obj)
        {
            try
            {
                return Connection_Sync.Update(obj);
            }
            catch (Exception ex)
            {
                Catch_Exception(ex);

                if (CoreRun.Debug_Device)
                {
                    CoreExceptionHandler.SentryException(ex);
                }
                else
                {
                    CoreExceptionHandler.SentryException(ex);
                }
            }

            return 0;
        }

        public static int Delete(object obj)
        {
            try
            {
                return Connection_Sync.Delete(obj);
            }
            catch (Exception ex)
            {
                Catch_Exception(ex);

                if (CoreRun.Debug_Device)
                {
                    CoreExceptionHandler.SentryException(ex);
                }
                else
                {
                    CoreExceptionHandler.SentryException(ex);
                }
            }

            return 0;
        }

        /// <summary>
        /// Executes a statement whose ? parameters are bound from args and returns the affected row
        /// count, or 0 on failure.
        /// </summary>
        public static int Execute(string query, params object[] args)
        {
            try
            {
                return Connection_Sync.Execute(query, args);
            }
            catch (Exception ex)
            {
                Catch_Exception(ex);

                if (CoreRun.Debug_Device)
                {
                    CoreExceptionHandler.SentryException(ex);
                }
                else
                {
                    CoreExceptionHandler.SentryException(ex);
                }
            }

            return 0;
        }

        /// <summary>
        /// For each registered type, every mapped column must appear in the real table, compared
        /// ignoring case; extra table columns are not flagged. Example: a type with a created_at
        /// column against an ad_list table without it logs ad_list.created_at and raises the
        /// dialog.
        /// </summary>
        private static void Check_All_Tables()
        {
            CoreLog.debug("CoreDB Check_All_Tables");
            bool error = false;

            foreach (var item in CoreDB.App_Databases)
            {
                string app_name = item.Key;
                Type db_typeof = item.Value;

                List<SQLiteConnection.ColumnInfo> res = new List<SQLiteConnection.ColumnInfo>();
                // A missing table returns no columns, so every mapped field of that type is
                // reported missing.
                res = CoreDB.Connection_Sync.GetTableInfo(app_name);

                var db_table = new TableMapping(db_typeof);
                foreach (var field in db_table.Columns)
                {
                    bool got_fields = false;
                    foreach (SQLiteConnection.ColumnInfo item2 in res)
                    {
                        got_fields = string.Compare(field.Name, item2.Name, StringComparison.OrdinalIgnoreCase) == 0;
                        if (got_fields)
                            break;
                    }
                    if (!got_fields)
                    {
                        error = true;
                        CoreLog.debug("CoreDB Check_All_Tables error in field missing " + app_name + "." + field.Name);
                    }
                }
            }
            if (error)
            {
                CoreLog.debug("CoreDB Check_All_Tables error in table");
                CoreAlert.Dialog("Error in DB table. Create new sql file.");
            }
        }

        /// <summary>
        /// Sorts failures by SQLite message prefix. A missing table or column opens the repair
        /// layer when the database was already perfect, or the loading layer during setup. A
        /// malformed image opens the repair layer, and other messages are only logged.
        /// </summary>
        private static void Catch_Exception(Exception ex)
        {
            CoreLog.debug("CoreDB Catch_Exception " + ex.Message);
            if (ex.Message.StartsWith("no such table") || (ex.Message.StartsWith("no such column")))
            {
                if (CoreDB_Property.DB_Is_Perfect == true)
                {
                    // Wenn eine Datenbankabfrage via Simple GUI fehl schlägt, aber die Datenbank schon längst fertig geladen wurde (z.b wenn das Update bereits vor Wochen kam)
                    if (CoreDB_Property.Layer_Repaired == null)
                    {
                        Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                        {
                            CoreDB_Property.Layer_Repaired = new layer.layerDB_Must_Be_Repaired();
                            CoreViewmodel.CoreLayerNavigation_Instance.Open(CoreDB_Property.Layer_Repaired);
                        });
                    }
                }
                else
                {
                    Layer_Show_Initial();
                }
            }
            if (ex.Message.StartsWith("database disk image is malformed"))
            {
                if (CoreDB_Property.Layer_Repaired == null)
                {
                    Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                    {
                        CoreDB_Property.Layer_Repaired = new layer.layerDB_Must_Be_Repaired();
                        CoreViewmodel.CoreLayerNavigation_Instance.Open(CoreDB_Property.Layer_Repaired);
                    });
                }
            }
        }

        /// <summary>
        /// Doubles single quotes for use inside an SQL string literal, so it's becomes it''s; null
        /// stays null.
        /// </summary>
        public static string Escape(string s)
        {
            if (s == null)
            {
                return null;
            }
            return s.Replace("'", "''");
        }

        /// <summary>
        /// Returns the cached main file path, which is null until Check_Path or
        /// Create_Clean_DB_For_Copy sets it.
        /// </summary>
        public static string Get_Path_Right_Now()
        {
            return Database_Path_Cache;
        }
    }
}
