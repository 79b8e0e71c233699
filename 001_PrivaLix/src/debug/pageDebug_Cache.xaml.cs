using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace PrivaLix.debug {
    public partial class pageDebug_Cache : ContentPage {

        /// <summary>
        /// Builds the page in code; the password section and content section are bound to separate
        /// visibility flags, so the binding context decides which one shows.
        /// </summary>
        private void InitializeComponent() {
            Title = "Debug cache";
            BackgroundColor = (Color)FindResource("PaleBackColorPrimary");

            var scrollView = new ScrollView();
            var rootStack = new StackLayout();
            var contentSection = new StackLayout();
            var contentFrame = new Frame();
            var contentStack = new StackLayout();

            var passwordEntry = new Entry {
                Placeholder = "Passwort",
                Style = (Style)FindResource("Form_Entry")
            };
            passwordEntry.SetBinding(Entry.TextProperty, new Binding("Debug_Password_Entry"));

            var infoButton = new Button {
                Text = "Zeige Info",
                TextColor = (Color)FindResource("TextColor")
            };
            infoButton.SetBinding(Button.CommandProperty, new Binding("Open_Debug_Menu"));

            var passwordFrame = new Frame {
                Style = (Style)FindResource("Frame_Element"),
                Content = new StackLayout { Children = { passwordEntry, infoButton } }
            };

            var passwordSection = new StackLayout { Children = { passwordFrame } };
            passwordSection.SetBinding(VisualElement.IsVisibleProperty, new Binding("Password_Input_Visible"));

            contentSection.SetBinding(VisualElement.IsVisibleProperty, new Binding("Debug_Content_Visible"));
            contentFrame.Style = (Style)FindResource("Frame_Element");

            MDID = CreateEntry();
            Topic = CreateEntry();
            Lang = CreateEntry();
            Assamblies = CreateLabel("", "Form_Label_Before_Entry");
            First_Start = CreateEntry();
            App_Rating = CreateEntry();
            App_Rating_Ago = CreateEntry();
            User_Reg = CreateEntry();
            User_Reg_Ago = CreateEntry();
            Facebook = CreateEntry();
            Facebook_Ago = CreateEntry();
            App_Recommendations = CreateEntry();
            App_Recommendations_Ago = CreateEntry();
            Interstitial = CreateEntry();
            Interstitial_Ago = CreateEntry();
            Key_For_Search = CreateEntry();
            Value_For_Search = CreateEntry();

            Search_Button = new Button { Text = "Search" };
            Search_Button.Clicked += Button_Clicked;

            var searchFrame = new Frame {
                Style = (Style)FindResource("Frame_Element"),
                Content = new StackLayout {
                    Children = {
                        CreateLabel("Search", "Form_Label_Title"),
                        new StackLayout { Children = { CreateLabel("Key", "Form_Label_Before_Entry"), Key_For_Search } },
                        new StackLayout { Children = { CreateLabel("Value", "Form_Label_Before_Entry"), Value_For_Search } },
                        Search_Button
                    }
                }
            };

            cache_list = new StackLayout { VerticalOptions = LayoutOptions.FillAndExpand };
            var cacheItemTemplate = new DataTemplate();
            var templateLoader = new pageDebug_Cache.fs();
            templateLoader.parentValues = new object[] { cacheItemTemplate, cache_list, contentStack, contentFrame, contentSection, rootStack, scrollView, this };
            templateLoader.root = this;
            ((IDataTemplate)cacheItemTemplate).LoadTemplate = templateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(cache_list, cacheItemTemplate);

            contentStack.Children.Add(CreateLabel("MDID", "Form_Label_Before_Entry"));
            contentStack.Children.Add(MDID);
            contentStack.Children.Add(CreateLabel("Topic", "Form_Label_Before_Entry"));
            contentStack.Children.Add(Topic);
            contentStack.Children.Add(CreateLabel("Lang", "Form_Label_Before_Entry"));
            contentStack.Children.Add(Lang);
            contentStack.Children.Add(CreateLabel("Assamblies", "Form_Label_Before_Entry"));
            contentStack.Children.Add(Assamblies);
            contentStack.Children.Add(CreateLabel("First_Start", "Form_Label_Before_Entry"));
            contentStack.Children.Add(First_Start);
            contentStack.Children.Add(CreateLabel("Layer", "Form_Label_Title"));
            contentStack.Children.Add(CreateLabel("App_Rating", "Form_Label_Before_Entry"));
            contentStack.Children.Add(CreateRow(App_Rating, App_Rating_Ago));
            contentStack.Children.Add(CreateLabel("User_Reg", "Form_Label_Before_Entry"));
            contentStack.Children.Add(CreateRow(User_Reg, User_Reg_Ago));
            contentStack.Children.Add(CreateLabel("Facebook", "Form_Label_Before_Entry"));
            contentStack.Children.Add(CreateRow(Facebook, Facebook_Ago));
            contentStack.Children.Add(CreateLabel("App_Recommendations", "Form_Label_Before_Entry"));
            contentStack.Children.Add(CreateRow(App_Recommendations, App_Recommendations_Ago));
            contentStack.Children.Add(CreateLabel("Interstitial", "Form_Label_Before_Entry"));
            contentStack.Children.Add(CreateRow(Interstitial, Interstitial_Ago));
            contentStack.Children.Add(searchFrame);
            contentStack.Children.Add(CreateLabel("Cache", "Form_Label_Title"));
            contentStack.Children.Add(cache_list);

            contentFrame.Content = contentStack;
            contentSection.Children.Add(contentFrame);

            rootStack.Children.Add(passwordSection);
            rootStack.Children.Add(contentSection);

            scrollView.Content = rootStack;
            Content = scrollView;
        }

        /// <summary>
        /// Looks up only Application.Current.Resources, so every style key must exist there; a
        /// missing key throws KeyNotFoundException.
        /// </summary>
        private static object FindResource(string key) {
            return Application.Current.Resources[key];
        }

        private static Label CreateLabel(string text, string styleKey) {
            return new Label { Text = text, Style = (Style)FindResource(styleKey) };
        }

        private static Entry CreateEntry() {
            return new Entry { Text = "", Style = (Style)FindResource("Form_Entry") };
        }

        private static StackLayout CreateRow(View first, View second) {
            return new StackLayout {
                Orientation = StackOrientation.Horizontal,
                Children = { first, second }
            };
        }
    }
}
