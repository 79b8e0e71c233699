// Stand-in for Forms9Patch.Label: a Xamarin.Forms Label with a line limit (Lines) and a fitting mode (AutoFit).
using Xamarin.Forms;

namespace Forms9Patch
{
    /// <summary>How the label fits its text into the space it gets.</summary>
    public enum AutoFit
    {
        /// <summary>The font size is kept.</summary>
        None,
        /// <summary>The font shrinks so the text fits the width.</summary>
        Width,
    }

    public class Label : Xamarin.Forms.Label
    {
        public static readonly BindableProperty LinesProperty =
            BindableProperty.Create(nameof(Lines), typeof(int), typeof(Label), 0);

        public static readonly BindableProperty AutoFitProperty =
            BindableProperty.Create(nameof(AutoFit), typeof(AutoFit), typeof(Label), AutoFit.None);

        /// <summary>Most lines shown; 0 means no limit.</summary>
        public int Lines
        {
            get => (int)GetValue(LinesProperty);
            set => SetValue(LinesProperty, value);
        }

        public AutoFit AutoFit
        {
            get => (AutoFit)GetValue(AutoFitProperty);
            set => SetValue(AutoFitProperty, value);
        }
    }
}
