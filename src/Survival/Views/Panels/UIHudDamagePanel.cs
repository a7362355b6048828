using Acme.Gui.Abstractions;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.Panels
{
    /// <summary>
    /// HUD overlay that flashes when the player is hurt and shows the damage taken; zone damage
    /// also turns the pointer towards where it came from.
    /// </summary>
    public class UIHudDamagePanel : AbstractPanel
    {
        [SerializeField]
        private Text _amount;
        [SerializeField]
        private Animator _animator;
        [SerializeField]
        private Transform _pointer;

        public void OnDamage(int amount)
        {
            _amount.text = "-" + amount;
            _animator.SetTrigger("Damage");
        }

        public void OnDamageZone(int amount, Vector3 position)
        {
            var direction = position - Camera.main.transform.position;
            var angle = Mathf.Atan2(direction.x, direction.z) * Mathf.Rad2Deg - Camera.main.transform.eulerAngles.y;
            _pointer.localRotation = Quaternion.Euler(0, 0, -angle);
            OnDamage(amount);
        }
    }
}
