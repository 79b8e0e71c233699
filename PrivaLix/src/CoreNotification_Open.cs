/*
 * Handles a tap on a local notification: its Data string is read as JSON, and if it holds a "Link"
 * key, that link is opened with Xamarin.Essentials Launcher.
 */
using System.Collections.Generic;
using PrivaLix.debug;
using Newtonsoft.Json;
using Plugin.LocalNotification;
using Xamarin.Essentials;

namespace PrivaLix
{
    public class CoreNotification_Open
    {
        public static bool Delegate(NotificationTappedEventArgs e)
        {
            CoreLog.debugJSON("PushB7 CoreNotification_Open Delegate start", e);
            Dictionary<string, string> Notofication_ExtraInfo = new Dictionary<string, string>();
            // Returns true when the tap carries no data. Data that is present returns false
            // whether or not a link was found.
            if (string.IsNullOrWhiteSpace(e.Data))
            {
                return true;
            }
            // Data that fails the JSON check leaves the dictionary empty, so no link is opened.
            if (CoreCoding.IsValidJson<Dictionary<string, object>>(e.Data))
            {
                Notofication_ExtraInfo = JsonConvert.DeserializeObject<Dictionary<string, string>>(e.Data);
            }
            //если ссылки нет, то ничего не делаем
            if (Notofication_ExtraInfo.ContainsKey("Link"))
            {
                Launcher.OpenAsync(Notofication_ExtraInfo["Link"]);
            }
            return false;
        }
    }
}
