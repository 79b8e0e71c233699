// Stand-in for AiForms.Renderers.Section: a titled group of cells inside a SettingsView.
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace AiForms.Renderers
{
    /// <summary>
    /// Section here is an Element holding its own Cells collection; in AiForms.Renderers it derives
    /// from Xamarin.Forms TableSectionBase&lt;Cell&gt;.
    /// </summary>
    [ContentProperty(nameof(Cells))]
    public class Section : Element
    {
        public Section()
        {
            Cells.CollectionChanged += OnCellsChanged;
        }

        /// <summary>The cells, in display order. Each added cell gets this section as parent and its BindingContext.</summary>
        public ObservableCollection<CellBase> Cells { get; } = new ObservableCollection<CellBase>();

        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(Section), null);

        public static readonly BindableProperty FooterTextProperty =
            BindableProperty.Create(nameof(FooterText), typeof(string), typeof(Section), null);

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        public string FooterText
        {
            get => (string)GetValue(FooterTextProperty);
            set => SetValue(FooterTextProperty, value);
        }

        private void OnCellsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (CellBase c in e.OldItems)
                    if (c.Parent == this) c.Parent = null;
            if (e.NewItems != null)
                foreach (CellBase c in e.NewItems)
                {
                    c.Parent = this;
                    SetInheritedBindingContext(c, BindingContext);
                }
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var c in Cells) SetInheritedBindingContext(c, BindingContext);
        }
    }
}
