using System.Threading.Tasks;
using PrivaLix.interfaces;

namespace PrivaLix
{
    /// <summary>
    /// Stand-in for the platform screenshot: there is no rendered screen here, so the capture is empty.
    /// </summary>
    public class ScreenshotImplementation : IScreenshot
    {
        public Task<byte[]> CaptureAsync()
        {
            return Task.FromResult(new byte[0]);
        }
    }
}
