// Stand-in for AiForms.Renderers.SettingsView: a settings list made of sections (Root), styled by 15 bindable look properties.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace AiForms.Renderers
{
    /// <summary>
    /// SettingsView here is a plain View that keeps its sections in an ObservableCollection; in
    /// AiForms.Renderers it derives from Xamarin.Forms TableView.
    /// </summary>
    [ContentProperty(nameof(Root))]
    public class SettingsView : View
    {
        public SettingsView()
        {
            Root.CollectionChanged += OnRootChanged;
        }

        /// <summary>The sections, in display order. Each added section gets this view as parent and its BindingContext.</summary>
        public ObservableCollection<Section> Root { get; } = new ObservableCollection<Section>();

        private void OnRootChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (Section s in e.OldItems)
                    if (s.Parent == this) s.Parent = null;
            if (e.NewItems != null)
                foreach (Section s in e.NewItems)
                {
                    s.Parent = this;
                    SetInheritedBindingContext(s, BindingContext);
                }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var s in Root) SetInheritedBindingContext(s, BindingContext);
        }

        public static readonly BindableProperty HasUnevenRowsProperty = Create(nameof(HasUnevenRows), typeof(bool), false);
        public bool HasUnevenRows { get => (bool)GetValue(HasUnevenRowsProperty); set => SetValue(HasUnevenRowsProperty, value); }

        public static readonly BindableProperty SeparatorColorProperty = Create(nameof(SeparatorColor), typeof(Color), Color.Default);
        public Color SeparatorColor { get => (Color)GetValue(SeparatorColorProperty); set => SetValue(SeparatorColorProperty, value); }

        public static readonly BindableProperty HeaderBackgroundColorProperty = Create(nameof(HeaderBackgroundColor), typeof(Color), Color.Default);
        public Color HeaderBackgroundColor { get => (Color)GetValue(HeaderBackgroundColorProperty); set => SetValue(HeaderBackgroundColorProperty, value); }

        public static readonly BindableProperty CellBackgroundColorProperty = Create(nameof(CellBackgroundColor), typeof(Color), Color.Default);
        public Color CellBackgroundColor { get => (Color)GetValue(CellBackgroundColorProperty); set => SetValue(CellBackgroundColorProperty, value); }

        public static readonly BindableProperty CellTitleColorProperty = Create(nameof(CellTitleColor), typeof(Color), Color.Default);
        public Color CellTitleColor { get => (Color)GetValue(CellTitleColorProperty); set => SetValue(CellTitleColorProperty, value); }

        public static readonly BindableProperty CellValueTextColorProperty = Create(nameof(CellValueTextColor), typeof(Color), Color.Default);
        public Color CellValueTextColor { get => (Color)GetValue(CellValueTextColorProperty); set => SetValue(CellValueTextColorProperty, value); }

        public static readonly BindableProperty CellTitleFontSizeProperty = Create(nameof(CellTitleFontSize), typeof(double), -1.0);
        public double CellTitleFontSize { get => (double)GetValue(CellTitleFontSizeProperty); set => SetValue(CellTitleFontSizeProperty, value); }

        public static readonly BindableProperty CellValueTextFontSizeProperty = Create(nameof(CellValueTextFontSize), typeof(double), -1.0);
        public double CellValueTextFontSize { get => (double)GetValue(CellValueTextFontSizeProperty); set => SetValue(CellValueTextFontSizeProperty, value); }

        public static readonly BindableProperty CellDescriptionColorProperty = Create(nameof(CellDescriptionColor), typeof(Color), Color.Default);
        public Color CellDescriptionColor { get => (Color)GetValue(CellDescriptionColorProperty); set => SetValue(CellDescriptionColorProperty, value); }

        public static readonly BindableProperty CellDescriptionFontSizeProperty = Create(nameof(CellDescriptionFontSize), typeof(double), -1.0);
        public double CellDescriptionFontSize { get => (double)GetValue(CellDescriptionFontSizeProperty); set => SetValue(CellDescriptionFontSizeProperty, value); }

        public static readonly BindableProperty CellAccentColorProperty = Create(nameof(CellAccentColor), typeof(Color), Color.Default);
        public Color CellAccentColor { get => (Color)GetValue(CellAccentColorProperty); set => SetValue(CellAccentColorProperty, value); }

        public static readonly BindableProperty SelectedColorProperty = Create(nameof(SelectedColor), typeof(Color), Color.Default);
        public Color SelectedColor { get => (Color)GetValue(SelectedColorProperty); set => SetValue(SelectedColorProperty, value); }

        public static readonly BindableProperty HeaderFontSizeProperty = Create(nameof(HeaderFontSize), typeof(double), -1.0);
        public double HeaderFontSize { get => (double)GetValue(HeaderFontSizeProperty); set => SetValue(HeaderFontSizeProperty, value); }

        public static readonly BindableProperty HeaderTextColorProperty = Create(nameof(HeaderTextColor), typeof(Color), Color.Default);
        public Color HeaderTextColor { get => (Color)GetValue(HeaderTextColorProperty); set => SetValue(HeaderTextColorProperty, value); }

        public static readonly BindableProperty FooterFontSizeProperty = Create(nameof(FooterFontSize), typeof(double), -1.0);
        public double FooterFontSize { get => (double)GetValue(FooterFontSizeProperty); set => SetValue(FooterFontSizeProperty, value); }

        public static readonly BindableProperty FooterTextColorProperty = Create(nameof(FooterTextColor), typeof(Color), Color.Default);
        public Color FooterTextColor { get => (Color)GetValue(FooterTextColorProperty); set => SetValue(FooterTextColorProperty, value); }

        private static BindableProperty Create(string name, System.Type type, object defaultValue) =>
            BindableProperty.Create(name, type, typeof(SettingsView), defaultValue);
    }
}
