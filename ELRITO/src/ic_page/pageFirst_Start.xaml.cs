/*
 * Builds a first-start form in code for entering a person's name, sex, birthday, height, target
 * weight and goal, plus add-person and login buttons. Labels come from the translator, and inputs
 * bind to a page model taken from Pagemodel_Holder. Setup is timed and its errors are reported.
 */
using ELRITO.ic_helper;
using Plugin.Iconize;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ELRITO.ic_pagemodel;
using SQLite;
using PrivaLix.debug;
using PrivaLix.helper;

namespace ELRITO.ic_page
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class pageFirst_Start : ContentPage
    {
        public pageFirst_Start()
        {
            CorePerformance.Track(nameof(pageFirst_Start), true);
            try
            {
                InitializeComponent();
                // Sets the back-button text that pages pushed from this one show when returning
                // here, localized through the translator.
                NavigationPage.SetBackButtonTitle(this, Translator.Instance["Back"]);

                // Bindings built without a source, such as Person_Name_Entry or
                // First_Start_Command, resolve against this model once it is assigned.
                BindingContext = Pagemodel_Holder.Pagemodel_First_Try_Instance;

            }
            catch (System.Exception e)
            {
                // Reports and swallows the error, so the page still opens, possibly without its
                // layout or binding.
                CoreExceptionHandler.SentryException(e);

            }



            // Runs after the try/catch so the timing span is closed even when setup throws; the
            // true/false pair must stay balanced.
            CorePerformance.Track(nameof(pageFirst_Start), false);
        }


        /// <summary>
        /// Builds the page in code; binding paths without a translator source resolve against the
        /// BindingContext.
        /// </summary>
        private void InitializeComponent()
        {
            var translator = Translator.Instance;
            var resources = Application.Current.Resources;

            SetBinding(Page.TitleProperty, new Binding("[App_Name]", source: translator));
            BackgroundColor = (Color)resources["AppUserBackground2"];

            var backgroundBrush = new LinearGradientBrush
            {
                StartPoint = new Point(0, 0),
                EndPoint = new Point(1, 1)
            };
            backgroundBrush.GradientStops.Add(new GradientStop { Color = (Color)resources["AppUserBackground1"], Offset = 0f });
            backgroundBrush.GradientStops.Add(new GradientStop { Color = (Color)resources["AppUserBackground2"], Offset = 1f });

            var scrollView = new ScrollView { Background = backgroundBrush };
            var mainLayout = new StackLayout { Spacing = 0 };

            var logoLayout = new StackLayout { HeightRequest = 150 };
            logoLayout.Children.Add(new Image
            {
                Source = ImageSource.FromFile("elvedor_launcher_icon.png"),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 100,
                WidthRequest = 100
            });
            mainLayout.Children.Add(logoLayout);

            var formFrame = new Frame
            {
                Style = (Style)resources["Frame_Element"],
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(5, 0)
            };
            var formLayout = new StackLayout();

            formLayout.Children.Add(new Language_Picker());

            var newPersonLabel = new Label { Style = (Style)resources["Form_Label_Title"] };
            newPersonLabel.SetBinding(Label.TextProperty, new Binding("[Add_New_Person]", source: translator));
            formLayout.Children.Add(newPersonLabel);

            var nameLabel = new Label
            {
                Style = (Style)resources["Form_Label_Before_Entry"],
                Padding = new Thickness(0, 15, 0, 0)
            };
            nameLabel.SetBinding(Label.TextProperty, new Binding("[Person_Name]", source: translator));
            formLayout.Children.Add(nameLabel);

            var nameEntry = new Entry
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Style = (Style)resources["Form_Entry"]
            };
            nameEntry.SetBinding(Entry.TextProperty, new Binding("Person_Name_Entry"));
            formLayout.Children.Add(nameEntry);

            var sexLabel = new Label
            {
                Style = (Style)resources["Form_Label_Left_Entry"],
                Padding = new Thickness(0, 15, 0, 0)
            };
            sexLabel.SetBinding(Label.TextProperty, new Binding("[Sex]", source: translator));
            formLayout.Children.Add(sexLabel);

            var sexLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };

            var sexWomanButton = new IconButton
            {
                Text = "fas-venus",
                HeightRequest = 50,
                WidthRequest = 50,
                TextColor = Color.White,
                FontSize = 25
            };
            sexWomanButton.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Person_Sex_Woman_Color"));
            sexWomanButton.SetBinding(Button.CommandProperty, new Binding("Person_Sex_Woman"));
            sexLayout.Children.Add(sexWomanButton);

            var sexManButton = new IconButton
            {
                Text = "fas-mars",
                HeightRequest = 50,
                WidthRequest = 50,
                TextColor = Color.White,
                FontSize = 25
            };
            sexManButton.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Person_Sex_Man_Color"));
            sexManButton.SetBinding(Button.CommandProperty, new Binding("Person_Sex_Man"));
            sexLayout.Children.Add(sexManButton);

            var sexDiverseButton = new IconButton
            {
                Text = "fas-transgender",
                HeightRequest = 50,
                WidthRequest = 50,
                TextColor = Color.White,
                FontSize = 25
            };
            sexDiverseButton.SetBinding(VisualElement.BackgroundColorProperty, new Binding("Person_Sex_Diverse_Color"));
            sexDiverseButton.SetBinding(Button.CommandProperty, new Binding("Person_Sex_Diverse"));
            sexLayout.Children.Add(sexDiverseButton);

            formLayout.Children.Add(sexLayout);

            var birthdayLabel = new Label
            {
                Style = (Style)resources["Form_Label_Left_Entry"],
                Padding = new Thickness(0, 15, 0, 0)
            };
            birthdayLabel.SetBinding(Label.TextProperty, new Binding("[Person_Birthday]", source: translator));
            formLayout.Children.Add(birthdayLabel);

            var birthdayPicker = new DatePicker
            {
                Style = (Style)resources["Form_Entry"],
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            birthdayPicker.SetBinding(DatePicker.DateProperty, new Binding("Person_Birthday_Entry"));
            birthdayPicker.SetBinding(DatePicker.MaximumDateProperty, new Binding("Person_Birthday_Entry_Max"));
            formLayout.Children.Add(birthdayPicker);

            var heightLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(5)
            };

            var heightLabel = new Forms9Patch.Label
            {
                Style = (Style)resources["Form_Label_Left_Entry"],
                Lines = 1,
                AutoFit = Forms9Patch.AutoFit.Width,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            heightLabel.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("[Your_Height]", source: translator));
            heightLayout.Children.Add(heightLabel);

            var heightCMLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            heightCMLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Person_HeightPickerIsCM"));

            var heightCMEntry = new DecEntry
            {
                Keyboard = Keyboard.Numeric,
                Style = (Style)resources["Form_Entry"],
                WidthRequest = 100,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "0",
                Margin = new Thickness(0),
                HorizontalTextAlignment = TextAlignment.Center
            };
            heightCMEntry.SetBinding(Entry.TextProperty, new Binding("Person_HeightCM_Entry"));
            heightCMLayout.Children.Add(heightCMEntry);
            heightLayout.Children.Add(heightCMLayout);

            var heightFTINLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            heightFTINLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Person_HeightPickerIsFTIN"));

            var heightFTEntry = new DecEntry
            {
                Keyboard = Keyboard.Numeric,
                Style = (Style)resources["Form_Entry"],
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "0",
                Margin = new Thickness(0),
                HorizontalTextAlignment = TextAlignment.Center
            };
            heightFTEntry.SetBinding(Entry.TextProperty, new Binding("Person_HeightFT_Entry"));
            heightFTINLayout.Children.Add(heightFTEntry);

            var heightINEntry = new DecEntry
            {
                Keyboard = Keyboard.Numeric,
                Style = (Style)resources["Form_Entry"],
                WidthRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Placeholder = "0",
                Margin = new Thickness(0),
                HorizontalTextAlignment = TextAlignment.Center
            };
            heightINEntry.SetBinding(Entry.TextProperty, new Binding("Person_HeightIN_Entry"));
            heightFTINLayout.Children.Add(heightINEntry);
            heightLayout.Children.Add(heightFTINLayout);

            var heightPicker = new CustomPicker
            {
                ItemDisplayBinding = new Binding("Value"),
                MinimumWidthRequest = 80,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0),
                BackgroundColor = (Color)resources["EntryBackground"],
                TextColor = (Color)resources["EntryTextColor"]
            };
            heightPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("Person_HeightPicker_Items"));
            heightPicker.SetBinding(Picker.SelectedItemProperty, new Binding("Person_HeightPicker_Selected"));
            heightLayout.Children.Add(heightPicker);

            formLayout.Children.Add(heightLayout);

            var voluntaryFrame = new Frame { Style = (Style)resources["Frame_Small_Element"] };
            var voluntaryLayout = new StackLayout();

            var voluntaryLabel = new Label
            {
                TextColor = (Color)resources["TextColor"],
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 17,
                HeightRequest = 25,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start
            };
            voluntaryLabel.SetBinding(Label.TextProperty, new Binding("[Voluntary_Information]", source: translator));
            voluntaryLayout.Children.Add(voluntaryLabel);

            var targetWeightLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(5, 0)
            };

            var targetWeightLabel = new Label
            {
                TextColor = (Color)resources["TextColor"],
                VerticalTextAlignment = TextAlignment.Center,
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                FontSize = 16,
                HeightRequest = 25,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Start
            };
            targetWeightLabel.SetBinding(Label.TextProperty, new Binding("[Target_Weight]", source: translator));
            targetWeightLayout.Children.Add(targetWeightLabel);

            var targetWeightEntries = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };

            var targetWeightKGLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 80
            };
            targetWeightKGLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Person_Target_WeightPickerIsKG"));

            var targetWeightKGEntry = new DecEntry
            {
                Keyboard = Keyboard.Numeric,
                Style = (Style)resources["Form_Entry"],
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Placeholder = "0",
                Margin = new Thickness(0),
                HorizontalTextAlignment = TextAlignment.Center
            };
            targetWeightKGEntry.SetBinding(Entry.TextProperty, new Binding("Person_Target_WeightKG_Entry"));
            targetWeightKGLayout.Children.Add(targetWeightKGEntry);
            targetWeightEntries.Children.Add(targetWeightKGLayout);

            var targetWeightLBLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                WidthRequest = 80
            };
            targetWeightLBLayout.SetBinding(VisualElement.IsVisibleProperty, new Binding("Person_Target_WeightPickerIsLB"));

            var targetWeightLBEntry = new DecEntry
            {
                Keyboard = Keyboard.Numeric,
                Style = (Style)resources["Form_Entry"],
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End,
                Placeholder = "0",
                Margin = new Thickness(0),
                HorizontalTextAlignment = TextAlignment.Center
            };
            targetWeightLBEntry.SetBinding(Entry.TextProperty, new Binding("Person_Target_WeightLB_Entry"));
            targetWeightLBLayout.Children.Add(targetWeightLBEntry);
            targetWeightEntries.Children.Add(targetWeightLBLayout);

            targetWeightLayout.Children.Add(targetWeightEntries);

            var targetWeightPicker = new CustomPicker
            {
                ItemDisplayBinding = new Binding("Value"),
                MinimumWidthRequest = 80,
                FontSize = 16,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0),
                BackgroundColor = (Color)resources["EntryBackground"],
                TextColor = (Color)resources["EntryTextColor"]
            };
            targetWeightPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("Person_Target_WeightPicker_Items"));
            targetWeightPicker.SetBinding(Picker.SelectedItemProperty, new Binding("Person_Target_WeightPicker_Selected"));
            targetWeightLayout.Children.Add(targetWeightPicker);

            voluntaryLayout.Children.Add(targetWeightLayout);

            var wantToLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0),
                Margin = new Thickness(5)
            };

            var wantToLabel = new Forms9Patch.Label
            {
                Style = (Style)resources["Form_Label_Left_Entry"],
                Lines = 1,
                AutoFit = Forms9Patch.AutoFit.Width,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            wantToLabel.SetBinding(Xamarin.Forms.Label.TextProperty, new Binding("[I_Would_Like]", source: translator));
            wantToLayout.Children.Add(wantToLabel);

            var wantToPicker = new CustomPicker
            {
                ItemDisplayBinding = new Binding("Value"),
                FontSize = 16,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0),
                BackgroundColor = (Color)resources["EntryBackground"],
                TextColor = (Color)resources["EntryTextColor"]
            };
            wantToPicker.SetBinding(Picker.ItemsSourceProperty, new Binding("Person_Want_To_Picker_Items"));
            wantToPicker.SetBinding(Picker.SelectedItemProperty, new Binding("Person_Want_To_Picker_Selected"));
            wantToLayout.Children.Add(wantToPicker);

            voluntaryLayout.Children.Add(wantToLayout);
            voluntaryFrame.Content = voluntaryLayout;
            formLayout.Children.Add(voluntaryFrame);

            var addPersonButton = new ButtonWithBusyIndicator { Margin = new Thickness(5) };
            addPersonButton.SetBinding(ButtonWithBusyIndicator.TextProperty, new Binding("[Person_Add_Now]", source: translator));
            addPersonButton.SetBinding(ButtonWithBusyIndicator.ButtonCommandProperty, new Binding("First_Start_Command"));
            formLayout.Children.Add(addPersonButton);

            var dividerLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(10)
            };
            dividerLayout.Children.Add(new BoxView
            {
                BackgroundColor = new Color(0.3333333432674408, 0.3333333432674408, 0.3333333432674408, 1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 1
            });

            var orLabel = new Label
            {
                TextColor = (Color)resources["TextColor"],
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 15
            };
            orLabel.SetBinding(Label.TextProperty, new Binding("[Or]", source: translator));
            dividerLayout.Children.Add(orLabel);

            dividerLayout.Children.Add(new BoxView
            {
                BackgroundColor = new Color(0.3333333432674408, 0.3333333432674408, 0.3333333432674408, 1),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 1
            });
            formLayout.Children.Add(dividerLayout);

            var loginButton = new ButtonWithBusyIndicator { ButtonBgColor = (Color)resources["AppUserRLButtonBackground"] };
            loginButton.SetBinding(ButtonWithBusyIndicator.TextProperty, new Binding("[User_Login_Button_Text]", source: translator));
            loginButton.SetBinding(ButtonWithBusyIndicator.ButtonCommandProperty, new Binding("User_Login_Command"));
            formLayout.Children.Add(loginButton);

            formFrame.Content = formLayout;
            mainLayout.Children.Add(formFrame);
            scrollView.Content = mainLayout;
            Content = scrollView;
        }
    }
}
