// Stand-in for Xamarin.Essentials Launcher, Share and Clipboard: nothing is opened or shared on
// this machine; each request is recorded in a public list and printed to the console. The
// clipboard keeps its text.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>What the app asked the phone to open or share, in order.</summary>
    public static class Outbox
    {
        public static readonly List<string> Log = new List<string>();

        internal static void Add(string line)
        {
            lock (Log) Log.Add(line);
            Console.WriteLine("[essentials] " + line);
        }
    }

    public static class Launcher
    {
        /// <summary>Every URI given to OpenAsync.</summary>
        public static readonly List<string> Opened = new List<string>();

        /// <summary>Schemes an app on the phone would handle (no Facebook app etc. here).</summary>
        public static readonly List<string> Schemes = new List<string> { "http", "https", "mailto" };

        public static Task OpenAsync(string uri) => OpenAsync(new Uri(uri));

        public static Task OpenAsync(Uri uri)
        {
            lock (Opened) Opened.Add(uri.OriginalString);
            Outbox.Add("open " + uri.OriginalString);
            return Task.CompletedTask;
        }

        public static Task<bool> CanOpenAsync(string uri) => CanOpenAsync(new Uri(uri));

        public static Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(Schemes.Contains(uri.Scheme));
    }

    public abstract class ShareRequestBase
    {
        public string Title { get; set; }
        public System.Drawing.Rectangle PresentationSourceBounds { get; set; } = System.Drawing.Rectangle.Empty;
    }

    public class ShareTextRequest : ShareRequestBase
    {
        public ShareTextRequest() { }
        public ShareTextRequest(string text) { Text = text; }
        public ShareTextRequest(string text, string title) { Text = text; Title = title; }

        public string Subject { get; set; }
        public string Text { get; set; }
        public string Uri { get; set; }
    }

    public static class Share
    {
        /// <summary>Every text share request.</summary>
        public static readonly List<ShareTextRequest> Requests = new List<ShareTextRequest>();

        public static Task RequestAsync(string text) => RequestAsync(new ShareTextRequest(text));

        public static Task RequestAsync(string text, string title) => RequestAsync(new ShareTextRequest(text, title));

        public static Task RequestAsync(ShareTextRequest request)
        {
            lock (Requests) Requests.Add(request);
            Outbox.Add("share " + request.Title + ": " + request.Text + (request.Uri != null ? " " + request.Uri : ""));
            return Task.CompletedTask;
        }
    }

    public static class Clipboard
    {
        static string text;

        /// <summary>Every text put on the clipboard.</summary>
        public static readonly List<string> Copied = new List<string>();

        public static bool HasText => !string.IsNullOrEmpty(text);

        public static Task SetTextAsync(string value)
        {
            text = value;
            lock (Copied) Copied.Add(value);
            Outbox.Add("clipboard " + value);
            return Task.CompletedTask;
        }

        public static Task<string> GetTextAsync() => Task.FromResult(text);
    }
}
