/*
 * Fills a panel from one Set call: a level caption, an icon sprite looked up through
 * UISupport.SetSprite by its string key, and a description text.
 */
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Windows.Panels.NewStations {
    public class DescriptionPanel : MonoBehaviour {
        [SerializeField]
        private Text _level;

        [SerializeField]
        private Image _icon;

        [SerializeField]
        private Text _description;

        public void Set(string level, string icon, string description) {
            _level.text = level;
            
            UISupport.SetSprite(_icon, icon);

            _description.text = description;
        }
    }
}
