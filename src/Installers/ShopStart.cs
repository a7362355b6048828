using DefaultNamespace;
using Zenject;

namespace Installers
{
    /// <summary>
    /// Shows the game's banner when the scene starts, unless a purchase disabled ads.
    /// </summary>
    public class ShopStart : IInitializable
    {
        private readonly AdvertiseShow _advertise;

        public ShopStart(AdvertiseShow advertise)
        {
            _advertise = advertise;
        }

        public void Initialize()
        {
            _advertise.ShowBanner(BannerPlace.Game);
        }
    }
}
