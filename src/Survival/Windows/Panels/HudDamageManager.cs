/*
 * Forwards plain and positioned damage signals to the damage panel while the HUD listens. Listen
 * and Unlisten check _listen, so repeated calls subscribe and unsubscribe only once.
 */
using Acme.Gui.Interfaces;
using Survival.Signals;
using Survival.Views.Panels;
using UnityEngine;

namespace Survival.Windows.Panels
{
    public class HudDamageManager : IHud
    {
        private readonly UIHudDamagePanel _view;
        private readonly Damage _onDamage;
        private readonly DamageWithPosition _onZoneDamage;
        private bool _listen;

        public HudDamageManager(UIHudDamagePanel view,
            Damage onDamage, DamageWithPosition onZoneDamage)
        {
            _view = view;
            _onDamage = onDamage;
            _onZoneDamage = onZoneDamage;
        }

        public string Uid => "Damage";

        public void Attach(Transform parent)
        {
            _view.Attach(parent);
        }

        public void Detach()
        {
            _view.Detach();
        }

        public void Listen()
        {
            if (_listen) return;

            _onDamage.Listen(OnDamage);
            _onZoneDamage.Listen(OnDamageZone);

            _listen = true;
        }

        public void Unlisten()
        {
            if (!_listen) return;

            _onDamage.Unlisten(OnDamage);
            _onZoneDamage.Unlisten(OnDamageZone);

            _listen = false;
        }

        /// <summary>
        /// The cause is ignored; only the amount reaches the view.
        /// </summary>
        private void OnDamage(string cause, int amount)
        {
            _view.OnDamage(amount);
        }
        
        /// <summary>
        /// The position is passed to the view together with the amount.
        /// </summary>
        private void OnDamageZone(string cause, int amount, Vector3 position)
        {
            _view.OnDamageZone(amount,position);
        }
    }
}
