// Stand-in for UltimateXF.Widget.Charts.Models.LineChart: line data sets and the chart data that holds them.
using System.Collections.Generic;
using Xamarin.Forms;

namespace UltimateXF.Widget.Charts.Models.LineChart
{
    /// <summary>A line data set: its points and label.</summary>
    public interface ILineDataSetXF
    {
        List<EntryChart> Entries { get; }
        string Label { get; }
    }

    public class LineDataSetXF : ILineDataSetXF
    {
        public LineDataSetXF(List<EntryChart> entries, string label)
        {
            Entries = entries ?? new List<EntryChart>();
            Label = label;
        }

        public List<EntryChart> Entries { get; }
        public string Label { get; }

        public bool DrawCircleHole { get; set; } = true;
        public bool DrawValues { get; set; } = true;
        public bool DrawCircles { get; set; } = true;
        public float CircleRadius { get; set; }
        public List<Color> CircleColors { get; set; }
        public float FillAlpha { get; set; }
        public float LineWidth { get; set; }
        public List<Color> Colors { get; set; }
        public float CubicIntensity { get; set; }
        public LineDataSetMode Mode { get; set; } = LineDataSetMode.LINEAR;
    }

    public class LineChartData
    {
        public LineChartData(List<ILineDataSetXF> dataSets)
        {
            DataSets = dataSets ?? new List<ILineDataSetXF>();
        }

        public List<ILineDataSetXF> DataSets { get; }
    }
}
