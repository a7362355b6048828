/*
 * Extends the power-up panel with before and after icons that share one sprite key, markers that
 * appear only for video offers, and an optional pair of captions. This Initialize takes different
 * parameters from the inherited one. The level and bonus texts still come from the base
 * Initialize.
 */
using Acme.Helpers;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Windows.Panels.NewStations {
    public class PowerUpsStatusPanel : PowerUpsNetPanel {
        [SerializeField]
        private Image _imageBefore;
        
        [SerializeField]
        private Image _imageAfter;
        
        [SerializeField]
        private Text _textBefore;
        
        [SerializeField]
        private Text _textAfter;

        [SerializeField]
        private Image[] _forVideo;

        public void Initialize(string icon, bool forVideo, string textBefore = "", string textAfter = "") {
            UISupport.SetSprite(_imageBefore, icon);
            UISupport.SetSprite(_imageAfter, icon);

            // Each marker is shown or hidden by forVideo. Both caption widths become 28 for video
            // and 100 otherwise, and their heights are kept. The widths are written again on every
            // pass, and when there are no markers at all they keep their previous values.
            for (int i = 0, size = _forVideo.Length; i < size; ++i) {
                _forVideo[i].gameObject.SetActive(forVideo);
                
                var rectTransform = _textBefore.GetComponent<RectTransform>();
                rectTransform.sizeDelta = forVideo ? new Vector2(28f, rectTransform.sizeDelta.y) : new Vector2(100f, rectTransform.sizeDelta.y);
                
                rectTransform = _textAfter.GetComponent<RectTransform>();
                rectTransform.sizeDelta = forVideo ? new Vector2(28f, rectTransform.sizeDelta.y) : new Vector2(100f, rectTransform.sizeDelta.y);
            }

            // Only textBefore decides visibility. An empty textBefore hides both captions and
            // leaves their old text in place, so textAfter is ignored in that case.
            if (textBefore.Equals(string.Empty)) {
                _textBefore.Deactivate();
                _textAfter.Deactivate();
            }
            else {
                _textBefore.Activate();
                _textAfter.Activate();

                _textBefore.text = textBefore;
                _textAfter.text = textAfter;
            }
        }
    }
}
