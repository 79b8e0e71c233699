/*
 * Checks language switching end to end, and checks that a language picker does not stay in memory
 * once nothing uses it. The switch test takes the last screen before the tap on "Sprache" as the
 * German state and the final screen as the English state, checking one text from each resource
 * file.
 */
using System;
using System.Runtime.CompilerServices;
using PrivaLix.helper;
using Xamarin.Forms.Platform.Android;
using Xunit;

namespace ELRITO.Tests
{
    public class LanguageTests
    {
        [Fact]
        public void Choosing_Deutsch_turns_the_texts_of_both_resource_files_German_and_English_turns_them_back()
        {
            string output = AppRun.Run(AppRun.New_Data_Folder(), "tap Language", "tap Deutsch", "show", "tap Sprache", "tap English");

            string german = AppRun.Last_Screen(output.Substring(0, output.IndexOf("> tap Sprache")));
            Assert.Contains("label \"Sprache\"", german);                  // PrivaLix LangResources
            Assert.Contains("label \"Neue Person hinzufügen\"", german);   // ELRITO AppResources

            string english = AppRun.Last_Screen(output);
            Assert.Contains("label \"Language\"", english);
            Assert.Contains("label \"Add new person\"", english);
        }
    }

    [Collection("app")]
    public class LanguagePickerTests
    {
        /// <summary>
        /// NoInlining keeps the picker's only strong reference inside this method's frame, so the
        /// reference is gone once the method returns and the garbage collector can free the picker.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        static WeakReference New_Picker() => Phone.Run(() => new WeakReference(new Language_Picker()));

        [Fact]
        public void A_language_picker_no_longer_used_is_freed()
        {
            WeakReference picker = New_Picker();
            // Collecting, waiting for finalizers and collecting again also reclaims objects kept
            // alive only until their finalizers ran.
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            Assert.False(picker.IsAlive);
        }
    }
}
