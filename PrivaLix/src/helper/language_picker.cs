/*
 * Provides a rounded, tappable row that shows a globe icon, the translated word for "Language" and
 * the currently selected language in a highlighted pill. A tap opens the language-change layer
 * through the shared layer navigation. The constructor subscribes to the run singleton's
 * PropertyChanged through a weak reference. When the selected language changes, both labels are
 * refreshed on the main thread.
 */
using System;
using PrivaLix.layer;
using PrivaLix.debug;
using Xamarin.Forms;
using Xamarin.Forms.Shapes;
using Path = Xamarin.Forms.Shapes.Path;

namespace PrivaLix.helper;

public class Language_Picker : Frame
{
    private Label _title_label;
    private Label _lang_label;
    public Language_Picker()
    {

        BackgroundColor = Color.FromHex("#bfbfbf");
        CornerRadius = 20;
        Padding = 0;
        Margin = new Thickness(0, 0, 0, 15);
        var Gesture = new TapGestureRecognizer();
        Gesture.Tapped += (sender, e) =>
        {
            CoreViewmodel.CoreLayerNavigation_Instance.Open(new layerLanguage_Change());
        };
        GestureRecognizers.Add(Gesture);

        var Stack = new StackLayout
        {
            Orientation = StackOrientation.Horizontal,
            Spacing = 0,
        };
        Stack.Children.Add(new Image
        {
            Source = "language_globel.png",
            HeightRequest = 30,
            Margin = new Thickness(5, 5, 0, 5),
        });
        _title_label = new Label
        {
            Text = Translator.Instance["Language"],
            TextColor = Color.FromHex("#4c4c4c"),
            FontSize = 20,
            Margin = 5,
            VerticalOptions = LayoutOptions.Center
        };
        Stack.Children.Add(_title_label);

        Stack.Children.Add(new Frame
        {
            BackgroundColor = (Color)Application.Current.Resources["AppHighlight"],
            CornerRadius = 20,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            Padding = new Thickness(10,0),
            Content = _lang_label = new Label
            {
                Text = CoreViewmodel.CoreRun_Instance.App_Cache_Data_Language_Selected,
                TextColor = (Color)Application.Current.Resources["AppHighlightTextColor"],
                FontSize = 22,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                LineBreakMode = LineBreakMode.NoWrap,
                FontAttributes = FontAttributes.Bold,
                VerticalOptions = LayoutOptions.Center
            }
        });

        Content = Stack;

        // Keeps both labels in step with later language changes. The long-lived singleton holds
        // this picker only weakly, so a closed page and its picker can still be freed.
        var Picker_Reference = new WeakReference<Language_Picker>(this);
        // Declared as null first so the lambda can refer to itself when it unsubscribes.
        System.ComponentModel.PropertyChangedEventHandler Handler = null;
        Handler = (sender, e) =>
        {
            // Once the picker has been collected, the next event of any name removes this handler,
            // so the dead subscription is cleaned up lazily.
            if (Picker_Reference.TryGetTarget(out Language_Picker Picker)) { Picker.CoreRun_Instance_PropertyChanged(sender, e); }
            else { CoreViewmodel.CoreRun_Instance.PropertyChanged -= Handler; }
        };
        CoreViewmodel.CoreRun_Instance.PropertyChanged += Handler;
    }

    async void CoreRun_Instance_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
    {
        CoreLog.debug("Language_Picker CoreRun_Instance_PropertyChanged " + e.PropertyName);
        try
        {
            // All other property names are ignored.
            if (e.PropertyName == "Language_Selected")
            {
                #region
                // The labels are updated on the main thread, whichever thread raised the event.
                Xamarin.Essentials.MainThread.BeginInvokeOnMainThread(() =>
                {
                    _title_label.Text = Translator.Instance["Language"];
                    _lang_label.Text = CoreViewmodel.CoreRun_Instance.App_Cache_Data_Language_Selected;
                });
                #endregion
            }
        }
        catch (Exception ex)
        {
            // This handler is async void, so an uncaught exception could not be awaited by any
            // caller. It is reported here instead of being rethrown.
            CoreExceptionHandler.SentryException(ex);
        }
    }
}
