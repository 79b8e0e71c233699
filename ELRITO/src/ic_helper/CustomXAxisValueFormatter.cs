using System.Collections.Generic;
using UltimateXF.Widget.Charts.Models.Formatters;

namespace ELRITO.ic_helper
{
    /// <summary>
    /// Shows the label list entry for each X position of the chart, e.g. value 2 shows the third
    /// label. Positions outside the list show nothing.
    /// </summary>
    public class CustomXAxisValueFormatter : IAxisValueFormatterXF
    {
        private readonly List<string> Label_List;

        public CustomXAxisValueFormatter(List<string> Label_List_In)
        {
            Label_List = Label_List_In;
        }

        public string GetFormattedValue(float value, int axisIndex)
        {
            int index = (int)value;
            if (index >= 0 && index < Label_List.Count)
            {
                return Label_List[index];
            }
            return "";
        }
    }
}
