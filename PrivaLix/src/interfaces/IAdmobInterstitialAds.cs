/*
 * Platform contract that shows an AdMob interstitial through an awaitable Display.
 */
using System.Threading.Tasks;

namespace PrivaLix.interfaces
{
    public interface IAdmobInterstitialAds
    {
        Task Display();
    }
}
