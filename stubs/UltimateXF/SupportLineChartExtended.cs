// Stand-in for UltimateXF.Widget.Charts.SupportLineChartExtended: the line-chart view with its bindable chart data and configs.
using System;
using System.Linq;
using Xamarin.Forms;
using UltimateXF.Widget.Charts.Models.Component;
using UltimateXF.Widget.Charts.Models.LineChart;

namespace UltimateXF.Widget.Charts
{
    public class SupportLineChartExtended : View
    {
        /// <summary>
        /// Chart data set here is only printed to the console, with each set's Y values;
        /// UltimateXF's view draws a chart from it.
        /// </summary>
        public static readonly BindableProperty ChartDataProperty =
            BindableProperty.Create(nameof(ChartData), typeof(LineChartData), typeof(SupportLineChartExtended), null,
                propertyChanged: (b, o, n) =>
                {
                    var data = (LineChartData)n;
                    Console.WriteLine($"[UltimateXF] line chart got {(data == null ? "no data" : data.DataSets.Count + " data set(s)")}");
                    foreach (var set in data?.DataSets ?? new System.Collections.Generic.List<ILineDataSetXF>())
                        Console.WriteLine($"[UltimateXF]   {set.Label}: {string.Join(" ", set.Entries.Select(e => e.Y.ToString("0.#")))}");
                });

        public static readonly BindableProperty XAxisProperty =
            BindableProperty.Create(nameof(XAxis), typeof(XAxisConfig), typeof(SupportLineChartExtended), null);

        public static readonly BindableProperty AxisLeftProperty =
            BindableProperty.Create(nameof(AxisLeft), typeof(YAxisConfig), typeof(SupportLineChartExtended), null);

        public static readonly BindableProperty AxisRightProperty =
            BindableProperty.Create(nameof(AxisRight), typeof(YAxisConfig), typeof(SupportLineChartExtended), null);

        public static readonly BindableProperty LegendProperty =
            BindableProperty.Create(nameof(Legend), typeof(Models.Legend.LegendXF), typeof(SupportLineChartExtended), null);

        public static readonly BindableProperty DescriptionChartProperty =
            BindableProperty.Create(nameof(DescriptionChart), typeof(ChartDescription), typeof(SupportLineChartExtended), null);

        public static readonly BindableProperty MaxVisibleCountProperty =
            BindableProperty.Create(nameof(MaxVisibleCount), typeof(int), typeof(SupportLineChartExtended), 0);

        public LineChartData ChartData
        {
            get => (LineChartData)GetValue(ChartDataProperty);
            set => SetValue(ChartDataProperty, value);
        }

        public XAxisConfig XAxis
        {
            get => (XAxisConfig)GetValue(XAxisProperty);
            set => SetValue(XAxisProperty, value);
        }

        public YAxisConfig AxisLeft
        {
            get => (YAxisConfig)GetValue(AxisLeftProperty);
            set => SetValue(AxisLeftProperty, value);
        }

        public YAxisConfig AxisRight
        {
            get => (YAxisConfig)GetValue(AxisRightProperty);
            set => SetValue(AxisRightProperty, value);
        }

        public Models.Legend.LegendXF Legend
        {
            get => (Models.Legend.LegendXF)GetValue(LegendProperty);
            set => SetValue(LegendProperty, value);
        }

        public ChartDescription DescriptionChart
        {
            get => (ChartDescription)GetValue(DescriptionChartProperty);
            set => SetValue(DescriptionChartProperty, value);
        }

        /// <summary>Most values drawn on the chart.</summary>
        public int MaxVisibleCount
        {
            get => (int)GetValue(MaxVisibleCountProperty);
            set => SetValue(MaxVisibleCountProperty, value);
        }
    }
}
