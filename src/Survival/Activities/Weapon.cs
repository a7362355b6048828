using Other;
using Survival.Models;
using Survival.Weapon.Models;
using Zenject;

namespace Survival.Activities
{
    /// <summary>
    /// Base of the hand weapons: a tool activity that looks up the hitting figures of the held thing.
    /// </summary>
    public class Weapon : AudioActivity
    {
        [Inject] private WeaponModels _weapons;

        public Weapon(ArmsData armsData, AudioPlayer audioPlayer) : base(armsData, audioPlayer)
        {
        }

        protected WeaponModel GetWeapon(string uid)
        {
            return _weapons.Get(uid);
        }
    }
}
