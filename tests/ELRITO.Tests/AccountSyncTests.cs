using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using SQLite;
using Xunit;

namespace ELRITO.Tests
{
    /// <summary>
    /// Two phones (two data folders, each run as the start program) on one account, through the
    /// server stand-in started here on a free port; ELRITO_API_URL points the app at it.
    /// </summary>
    public class AccountSyncTests
    {
        // The person is picked in the add-weight layer as a user would; the weight is added in a run
        // of its own, before dialogs of the same run are needed.
        const string Pick_Anna = "pick \"picker 1\" \"Anna - (Age: 0 / Height: 170 cm)\"";

        static string[] Add_Weight(string Kg) => new[] { "tap Enter your current weight", Pick_Anna, "type \"Your weight\" " + Kg, "tap Save weight", "wait 1" };

        static double[] Weights(string Data_Folder)
        {
            using var db = new SQLiteConnection(AppRun.Database(Data_Folder));
            return db.QueryScalars<double>("select Weight_History_UserWeightInKG from weight_history order by Weight_History_ID").ToArray();
        }

        [Fact]
        public void Account_made_on_one_phone_logs_in_on_a_second_and_both_exchange_their_weights()
        {
            var port_finder = new TcpListener(IPAddress.Loopback, 0);
            port_finder.Start();
            int port = ((IPEndPoint)port_finder.LocalEndpoint).Port;
            port_finder.Stop();
            var server = ELRITO.Server.Server.Start(port);
            Environment.SetEnvironmentVariable("ELRITO_API_URL", $"http://127.0.0.1:{port}/");
            try
            {
                string a = AppRun.New_Data_Folder(), b = AppRun.New_Data_Folder();

                AppRun.Run(a, new[] { "type Name Anna", "type \"Your height\" 170", "tap Add person now" }.Concat(Add_Weight("80")).ToArray());
                string output = AppRun.Run(a, "menu", "tap Log in", "tap Register", "type \"Login name\" anna", "type Password secret1", "type \"Email address\" anna@example.org",
                    "tap Create account now", "answer OK", "tap switch", "tap Create account now", "wait 2", "menu");
                Assert.Contains("\"Please accept the terms and conditions.\"", output);
                Assert.Contains("#User_Login_Name_Header \"anna\"", AppRun.Last_Screen(output));

                output = AppRun.Run(b, new[] { "tap Log in", "type \"Login name\" anna", "type Password wrong", "tap Log in now", "answer OK",
                    "type Password secret1", "tap Log in now", "wait 2", "show" }.Concat(Add_Weight("79")).ToArray());
                Assert.Contains("\"Login name or password is wrong.\"", output);
                Assert.Contains("label \"80 kg\"", output);
                Assert.Equal("Anna", Assert.Single(AppRun.Persons(b)).Person_Name);

                AppRun.Run(a, Add_Weight("78"));
                Assert.Equal(new[] { 80.0, 78, 79 }, Weights(a));
                AppRun.Run(b, Add_Weight("77"));
                Assert.Equal(new[] { 80.0, 79, 77, 78 }, Weights(b));
            }
            finally
            {
                Environment.SetEnvironmentVariable("ELRITO_API_URL", null);
                server.Stop();
            }
        }
    }
}
