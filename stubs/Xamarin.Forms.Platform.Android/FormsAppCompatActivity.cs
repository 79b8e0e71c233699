// Stand-in for Forms' FormsAppCompatActivity: the activity that hosts a Forms Application. It
// hands the app to the phone stand-in and turns the activity's life (start, pause, resume, back,
// new intents) into the app's start, sleep and resume.
using System;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;
        bool started, sleeping;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        protected override void OnCreate(global::Android.OS.Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            Phone.Activity = this;
        }

        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            Phone.Show(application);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application != null && !started)
            {
                started = true;
                application.SendStart();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (application != null && sleeping)
            {
                sleeping = false;
                application.SendResume();
            }
        }

        protected override void OnPause()
        {
            base.OnPause();
            if (application != null && !sleeping)
            {
                sleeping = true;
                application.SendSleep();
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Phone.ActivityEnded(this);
        }

        /// <summary>Forms handles back first (closes a modal page, pops a navigation page, closes
        /// the menu); otherwise the activity ends.</summary>
        public override void OnBackPressed()
        {
            if (Phone.SendBackToForms()) return;
            base.OnBackPressed();
        }

        protected override void OnNewIntent(global::Android.Content.Intent intent) => base.OnNewIntent(intent);

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [global::Android.Runtime.GeneratedEnum] global::Android.Content.PM.Permission[] grantResults)
            => base.OnRequestPermissionsResult(requestCode, permissions, grantResults);

        protected override void OnActivityResult(int requestCode, global::Android.App.Result resultCode, global::Android.Content.Intent data)
            => base.OnActivityResult(requestCode, resultCode, data);
    }
}
