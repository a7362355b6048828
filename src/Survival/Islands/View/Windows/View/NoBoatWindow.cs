/*
 * View for the no-boat popup that shows uppercased description text and can move itself between
 * the HUD controller and HUD interface parents.
 */
using UnityEngine;
using UnityEngine.UI;
using Acme.Gui;
using Acme.Gui.Signals;
using Survival.Views.UIView;

namespace Survival.Islands.View.Windows.View
{
    public class NoBoatWindow : UIPopupWindow1Button
    {
        [SerializeField] private Text _description;

        public void SetTextDescription(string text)
        {
            _description.text = text.ToUpper();
        }

        public void SetNormalTransform()
        {
            // Looks up the first UIHudInterface on every call, so one must exist in the scene.
            transform.parent = FindObjectOfType<UIHudInterface>().transform;
        }

        public void SetPopupTransofrm()
        {
            transform.parent = FindObjectOfType<UIHudController>().transform;
        }
    }
}
