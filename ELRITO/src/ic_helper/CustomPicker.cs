using Xamarin.Forms;

namespace ELRITO.ic_helper
{
    /// <summary>
    /// The app's picker; on Android it is drawn by the picker renderer with a drop-down arrow.
    /// </summary>
    public class CustomPicker : Picker
    {
    }
}
