// Stand-in for AiForms.Renderers cells (ButtonCell, SwitchCell, TextPickerCell, TimePickerCell): bindable rows of a Section.
using System;
using System.Collections;
using System.Windows.Input;
using Xamarin.Forms;

namespace AiForms.Renderers
{
    /// <summary>What every cell has: a title.</summary>
    public abstract class CellBase : Element
    {
        /// <summary>
        /// CellBase here derives from Element; in AiForms.Renderers it derives from Xamarin.Forms
        /// Cell, so Cell members such as Tapped and IsEnabled are absent here.
        /// </summary>
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(CellBase), null);

        public string Title
        {
            get => (string)GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }
    }

    /// <summary>A row that runs Command with CommandParameter when tapped.</summary>
    public class ButtonCell : CellBase
    {
        public static readonly BindableProperty TitleAlignmentProperty =
            BindableProperty.Create(nameof(TitleAlignment), typeof(TextAlignment), typeof(ButtonCell), TextAlignment.Center);

        /// <summary>
        /// Nothing in this stub runs Command; in AiForms.Renderers a tap on the cell executes it
        /// with CommandParameter.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ButtonCell), null);

        public static readonly BindableProperty CommandParameterProperty =
            BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ButtonCell), null);

        public TextAlignment TitleAlignment
        {
            get => (TextAlignment)GetValue(TitleAlignmentProperty);
            set => SetValue(TitleAlignmentProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }
    }

    /// <summary>An on/off row; On is bound two-way, as a user flipping the switch changes the source.</summary>
    public class SwitchCell : CellBase
    {
        public static readonly BindableProperty OnProperty =
            BindableProperty.Create(nameof(On), typeof(bool), typeof(SwitchCell), false, BindingMode.TwoWay);

        public static readonly BindableProperty DescriptionProperty =
            BindableProperty.Create(nameof(Description), typeof(string), typeof(SwitchCell), null);

        public bool On
        {
            get => (bool)GetValue(OnProperty);
            set => SetValue(OnProperty, value);
        }

        public string Description
        {
            get => (string)GetValue(DescriptionProperty);
            set => SetValue(DescriptionProperty, value);
        }
    }

    /// <summary>A row picking one of Items; SelectedItem is bound two-way.</summary>
    public class TextPickerCell : CellBase
    {
        public static readonly BindableProperty ItemsProperty =
            BindableProperty.Create(nameof(Items), typeof(IList), typeof(TextPickerCell), null);

        public static readonly BindableProperty SelectedItemProperty =
            BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(TextPickerCell), null, BindingMode.TwoWay);

        public IList Items
        {
            get => (IList)GetValue(ItemsProperty);
            set => SetValue(ItemsProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }
    }

    /// <summary>A row picking a time of day; Time is bound two-way.</summary>
    public class TimePickerCell : CellBase
    {
        public static readonly BindableProperty TimeProperty =
            BindableProperty.Create(nameof(Time), typeof(TimeSpan), typeof(TimePickerCell), TimeSpan.Zero, BindingMode.TwoWay);

        public TimeSpan Time
        {
            get => (TimeSpan)GetValue(TimeProperty);
            set => SetValue(TimeProperty, value);
        }
    }
}
