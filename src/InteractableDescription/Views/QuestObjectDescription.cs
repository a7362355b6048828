using Acme.Localization.Controllers;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace InteractableDescription.Views
{
    /// <summary>
    /// Caption under a quest object: the localised name of the object's uid.
    /// </summary>
    public class QuestObjectDescription : MonoBehaviour
    {
        [SerializeField]
        private Text _name;

        [Inject]
        private LocalizationManager _localization;

        public void SetName(string uid)
        {
            _name.text = _localization.Get(uid, "Name");
        }
    }
}
