// Replacement for the maker's ads front (Acme.Gui.Controllers.AdvertiseManager): hands the game the ads SDK's
// controller (stand-in in stubs/Advertising), whose video, interstitial and banner the game drives.
using Advertising;

namespace Acme.Gui.Controllers
{
    public class AdvertiseManager
    {
        public AdvertiseController Controller { get; } = new AdvertiseController();
    }
}
