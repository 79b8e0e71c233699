using Xamarin.Forms;

namespace PrivaLix.helper;

/// <summary>
/// Entry for decimal numbers. The readers accept "." and "," as the decimal mark.
/// </summary>
public class DecEntry : Entry
{
    public DecEntry()
    {
        Keyboard = Keyboard.Numeric;
    }
}
