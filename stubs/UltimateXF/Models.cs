// Stand-in for UltimateXF.Widget.Charts.Models (+ .Component, .Legend, .Formatters): chart points, enums and axis/legend/description configs.
using Xamarin.Forms;

namespace UltimateXF.Widget.Charts.Models
{
    /// <summary>One chart point.</summary>
    public class EntryChart
    {
        public EntryChart(float x, float y)
        {
            X = x;
            Y = y;
        }

        public float X { get; set; }
        public float Y { get; set; }
    }

    public enum XAXISPosition { TOP, BOTTOM }

    public enum LineDataSetMode { LINEAR, HORIZONTAL_BEZIER }
}

namespace UltimateXF.Widget.Charts.Models.Formatters
{
    /// <summary>Turns an X value into its axis label.</summary>
    public interface IAxisValueFormatterXF
    {
        string GetFormattedValue(float value, int axisIndex);
    }
}

namespace UltimateXF.Widget.Charts.Models.Component
{
    public class ChartDescription
    {
        public string Text { get; set; }
    }

    public class XAxisConfig
    {
        public XAXISPosition XAXISPosition { get; set; }
        public int LabelCount { get; set; }
        public bool ForceLabels { get; set; }
        public Formatters.IAxisValueFormatterXF AxisValueFormatter { get; set; }
    }

    public class YAxisConfig
    {
        public Color GridColor { get; set; } = Color.Default;
        public bool DrawGridLinesBehindData { get; set; }
        public bool Enabled { get; set; } = true;
    }
}

namespace UltimateXF.Widget.Charts.Models.Legend
{
    public class LegendXF
    {
        public bool Enabled { get; set; } = true;
    }
}
