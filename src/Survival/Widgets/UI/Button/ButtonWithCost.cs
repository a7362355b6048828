using System;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Widgets.UI.Button
{
    /// <summary>
    /// Button whose price decides its kind: a negative cost is free, zero is a rewarded video and
    /// a positive cost is paid in dublons. A disabled button ignores clicks.
    /// </summary>
    public class ButtonWithCost : MonoBehaviour
    {
        public enum CostType
        {
            Free,
            Video,
            Dublon
        }

        [SerializeField]
        private UnityEngine.UI.Button _button;
        [SerializeField]
        private Text _cost;
        [SerializeField]
        private GameObject _videoIcon;
        [SerializeField]
        private GameObject _dublonIcon;

        private CostType _type;

        public void Listen(Action<int> onClick, int index)
        {
            _button.onClick.RemoveAllListeners();
            _button.onClick.AddListener(() =>
            {
                if (enabled)
                    onClick(index);
            });
        }

        public void Unlisten()
        {
            _button.onClick.RemoveAllListeners();
        }

        public void SetType(int cost)
        {
            _type = cost < 0 ? CostType.Free : cost == 0 ? CostType.Video : CostType.Dublon;
            _videoIcon.SetActive(_type == CostType.Video);
            _dublonIcon.SetActive(_type == CostType.Dublon);
            _cost.text = _type == CostType.Dublon ? cost.ToString() : string.Empty;
        }

        public new CostType GetType()
        {
            return _type;
        }
    }
}
