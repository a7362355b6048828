/*
 * Full-screen cover shown over the game while an ad plays, kept across scene loads. Show reparents
 * it under the HUD controller, or under a Canvas when no HUD exists, moves it last so it draws
 * above its siblings, and resets scale and position. Hide deactivates it and moves it back under
 * the Zenject ProjectContext. It also hides itself when the app regains focus while shown.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class AdvertiseSplash : MonoBehaviour
    {
        private bool _show;
        
        private void Start()
        {
            DontDestroyOnLoad(this);
        }

        public void Show()
        {
            SetParent();
            gameObject.SetActive(true);
            _show = true;
            Debug.Log("************* SHOW SPLASH ***************");
        }
        
        private void SetParent()
        {
            Transform parent = transform;
            var hud = FindObjectOfType<Acme.Gui.UIHudController>();
            if (hud == null)
            {
                var canvas = FindObjectOfType<Canvas>();
                if (canvas != null) parent = canvas.transform;
            }
            else parent = hud.transform;

            transform.parent = parent;
            transform.SetAsLastSibling();
            transform.localScale = new Vector3(1f,1f,1f);
            transform.localPosition = Vector3.zero;
        }
        public void Hide()
        {
            gameObject.SetActive(false);
            _show = false;
            
            var context = FindObjectOfType<Zenject.ProjectContext>();
            if (context != null) transform.parent = context.transform;
            
            Debug.Log("************* HIDE SPLASH ***************");
        }

        private void OnApplicationFocus(bool hasFocus)
        {
            if (hasFocus && _show) Hide();
        }
    }
}
