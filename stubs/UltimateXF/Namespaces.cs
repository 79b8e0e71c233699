// Stand-in for UltimateXF namespaces the app names in `using` lines but takes nothing from
// (UltimateXF.Core, UltimateXF.Widget.Charts.Models.Data, UltimateXF.Widget.Charts.Models.BarChart).
// A namespace exists for `using` only when it holds a type, so each gets one empty marker type.
namespace UltimateXF.Core
{
    internal static class NamespaceMarker { }
}

namespace UltimateXF.Widget.Charts.Models.Data
{
    internal static class NamespaceMarker { }
}

namespace UltimateXF.Widget.Charts.Models.BarChart
{
    internal static class NamespaceMarker { }
}
