/*
 * Platform contract whose CaptureAsync returns a screen capture as bytes.
 */
using System.Threading.Tasks;

namespace PrivaLix.interfaces
{
    public interface IScreenshot
    {
        Task<byte[]> CaptureAsync();
    }
}
