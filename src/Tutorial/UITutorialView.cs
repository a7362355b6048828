using DG.Tweening;
using Survival.Signals;
using UnityEngine;
using Zenject;

namespace Tutorial
{
    /// <summary>
    /// First-run hints over the HUD: the move hint until the "Move" step is done, then the look
    /// hint, which reports the "Look" step two seconds later.
    /// </summary>
    public class UITutorialView : MonoBehaviour
    {
        private const float LookDuration = 2f;

        [SerializeField] private GameObject _moveHint;
        [SerializeField] private GameObject _lookHint;

        [Inject] private TutorialStepDone _stepDone;

        private bool _listen;

        public void Listen()
        {
            if (_listen) return;

            _stepDone.Listen(OnStepDone);
            _listen = true;
        }

        public void StartTutorial()
        {
            _moveHint.SetActive(true);
            _lookHint.SetActive(false);
        }

        private void OnStepDone(string step)
        {
            if (step != "Move") return;

            _moveHint.SetActive(false);
            _lookHint.SetActive(true);
            DOVirtual.DelayedCall(LookDuration, () =>
            {
                _lookHint.SetActive(false);
                _stepDone.Unlisten(OnStepDone);
                _listen = false;
                _stepDone.Fire("Look");
            });
        }
    }
}
