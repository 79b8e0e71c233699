/*
 * Puts an inner Button and an ActivityIndicator in one Grid cell, so the indicator sits over the
 * button. Three bindable properties pass text, background colour and command on to the inner
 * button through their change callbacks. Callers call ButtonClickStart before long work and
 * ButtonClickEnd after it.
 */
using System;
using System.Windows.Input;
using Xamarin.Forms;

namespace PrivaLix.helper;

/// <summary>
/// A button with a busy indicator over it. ButtonClicked is raised with this control as the
/// sender; ButtonClickStart disables the button and shows the indicator, ButtonClickEnd undoes
/// both. The inner button takes the app style "Button_With_Busy_Indicator_Button".
/// </summary>
public class ButtonWithBusyIndicator : ContentView
{
    private readonly Button _button;
    private readonly ActivityIndicator _busy_indicator;

    public event EventHandler ButtonClicked;

    /// <summary>
    /// The callback runs only when the value changes, so the default null leaves the inner button's
    /// text unset until Text is given.
    /// </summary>
    public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text),
        typeof(string),
        typeof(ButtonWithBusyIndicator),
        null,
        propertyChanged: (bindable, oldValue, newValue) => ((ButtonWithBusyIndicator)bindable)._button.Text = (string)newValue);
    public string Text
    {
        set => SetValue(TextProperty, value);
        get => (string)GetValue(TextProperty);
    }

    public static readonly BindableProperty ButtonBgColorProperty = BindableProperty.Create(nameof(ButtonBgColor),
        typeof(Color),
        typeof(ButtonWithBusyIndicator),
        Color.Default,
        propertyChanged: (bindable, oldValue, newValue) => ((ButtonWithBusyIndicator)bindable)._button.BackgroundColor = (Color)newValue);
    public Color ButtonBgColor
    {
        set => SetValue(ButtonBgColorProperty, value);
        get => (Color)GetValue(ButtonBgColorProperty);
    }

    /// <summary>
    /// A command also lets the inner button's CanExecute drive its enabled state.
    /// </summary>
    public static readonly BindableProperty ButtonCommandProperty = BindableProperty.Create(nameof(ButtonCommand),
        typeof(ICommand),
        typeof(ButtonWithBusyIndicator),
        null,
        propertyChanged: (bindable, oldValue, newValue) => ((ButtonWithBusyIndicator)bindable)._button.Command = (ICommand)newValue);
    public ICommand ButtonCommand
    {
        set => SetValue(ButtonCommandProperty, value);
        get => (ICommand)GetValue(ButtonCommandProperty);
    }

    public ButtonWithBusyIndicator()
    {
        _button = new Button();
        // The style is a dynamic resource, so it is looked up in the app resources and follows any
        // change to that resource.
        _button.SetDynamicResource(StyleProperty, "Button_With_Busy_Indicator_Button");
        // The event is raised again with this control as sender, so handlers see the wrapper and
        // not the inner button.
        _button.Clicked += (sender, e) => ButtonClicked?.Invoke(this, e);

        _busy_indicator = new ActivityIndicator
        {
            Color = Color.White,
            IsRunning = false,
            IsVisible = false,
            HorizontalOptions = LayoutOptions.Center,
            VerticalOptions = LayoutOptions.Center,
        };

        // With no rows or columns both children share cell 0,0, and the indicator, added later,
        // draws on top.
        Grid grid = new Grid();
        grid.Children.Add(_button);
        grid.Children.Add(_busy_indicator);
        Content = grid;
    }

    /// <summary>
    /// Disabling the button stops more clicks while the work runs.
    /// </summary>
    public void ButtonClickStart()
    {
        _button.IsEnabled = false;
        _busy_indicator.IsVisible = true;
        _busy_indicator.IsRunning = true;
    }

    public void ButtonClickEnd()
    {
        _busy_indicator.IsRunning = false;
        _busy_indicator.IsVisible = false;
        _button.IsEnabled = true;
    }
}
