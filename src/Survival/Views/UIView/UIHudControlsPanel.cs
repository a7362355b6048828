/*
 * Runs the in-game HUD. Listen wires the look and move touch controls to the player's input axes
 * and binds every HUD button to a callback; Unlisten stops the sticks and detaches them. Other
 * methods toggle, select or animate individual widgets. The tutorial handlers chain touch events
 * to the injected step signal. LateUpdate turns an Escape release into the exit callback when only
 * one window is open.
 */
using System;
using Acme.Gui.Abstractions;
using Acme.Gui.Controllers;
using Acme.Interfaces;
using Acme.Joys;
using DG.Tweening;
using Survival.Signals;
using Survival.Widgets;
using Survival.Widgets.UI.Button;
using Survival.Widgets.UI.Controll;
using Survival.Windows;
using Zenject;
using Other.UISupport;
using UnityEngine;
using UnityEngine.UI;

namespace Survival.Views.UIView
{
    public class UIHudControlsPanel : AbstractPanel
    {
        [SerializeField]
        private GameObject _joystickLook;
        [SerializeField]
        private GameObject _joystickMove;
        [SerializeField]
        private UISimpleButton _pauseButton;
        [SerializeField]
        private UISelectorButton _mapButton;
        [SerializeField]
        private UISelectorButton _homeButton;
        [SerializeField]
        private UISimpleButton _backpackButton;

        [SerializeField]
        private UISelectorButton _craftingButton;

        [SerializeField]
        private GameObject _craftRedMark;
        
        [SerializeField]
        private UISimpleButton _actionButton;
        [SerializeField]
        private UISimpleButton _replaceButton;
        [SerializeField]
        private Image _actionImage;
        [SerializeField]
        private UIProgressBarHideable _power;
        [SerializeField]
        private Tutorial.UITutorialView _tutorialView;
        [SerializeField]
        private Transform _aim;

        /// <summary>
        /// Injected step signal; the tutorial handlers subscribe to it and fire "Move" on it.
        /// </summary>
        [Inject]
        private TutorialStepDone _stepDone;

        /// <summary>
        /// Injected window controller; LateUpdate reads its open-window count.
        /// </summary>
        [Inject]
        private WindowsController _windows;

        [Header("----- Dublon -----")]
        [SerializeField]
        private Text _dublonTime;
        [SerializeField]
        private UISimpleButton _buttonDubli;
        [SerializeField]
        private Animator _animDublonDescr;
        [SerializeField]
        private  PrimitiveView.SplashView _itemAdd;


        [Header("Enemy damage")]
        [SerializeField]
        private Text _damageText;
        [SerializeField]
        private Animator _damageAnimator;

        [Header("Плывем к якорю")]
        [SerializeField]
        private GlobalMap.MapView.PopWindows.AnchorSwimControl _anchorSwim;

        private Action _onBackpack;
        /// <summary>
        /// Last screen state passed to OnScreenStateChange.
        /// </summary>
        private ScreenState _opened;
        /// <summary>
        /// True while OnLookDone is subscribed to _stepDone, so the subscription is never added
        /// twice.
        /// </summary>
        private bool _listenStep;
        /// <summary>
        /// Cached on the first SetBlink call that reaches it.
        /// </summary>
        private Animator _actionButtonAnimator;

        /// <summary>
        /// Stored by Listen and invoked from LateUpdate on Escape.
        /// </summary>
        private Action _exitGame;

        public UITouchpad LookTouchpad { get; private set; }

        public UIStick MoveTouchpad { get; private set; }

        private void Start()
        {
            // Moves the aim transform last among its siblings so it draws above the other HUD
            // children.
            _aim.SetAsLastSibling();
        }

        public void Listen(JoysPlayer player, Action onPause, Action onMap, Action onBackpack, Action onCrafting,
            Action onAction, Action<bool, UnityEngine.EventSystems.PointerEventData> onPress, Action onDubli,
            Action onHome, Action onReplace, Action onExitGame)
        {
            // Reuses a touchpad component already on each joystick object, or adds one if none is
            // present.
            LookTouchpad = _joystickLook.GetComponent<UITouchpad>() ?? _joystickLook.AddComponent<UITouchpad>();
            MoveTouchpad = _joystickMove.GetComponent<UIStick>() ?? _joystickMove.AddComponent<UIStick>();
            // The look pad drives the player's yaw and pitch; the move stick drives its sideways
            // and straight axes.
            LookTouchpad.Listen(player.Yaw, player.Pitch);
            MoveTouchpad.Listen(player.Sideways, player.Straight);
            _onBackpack = onBackpack;
            _exitGame = onExitGame;

            _pauseButton.Listen(onPause);
            _mapButton.Listen(onMap);
            _homeButton.Listen(onHome);
            _backpackButton.Listen(onBackpack);
            _craftingButton.Listen(onCrafting);
            _actionButton.Listen(onAction);
            // The action button gets a click callback and also a press callback that receives the
            // pointer data.
            _actionButton.ListenPress(onPress);
            _replaceButton.Listen(onReplace);
            _buttonDubli.Listen(onDubli);
        }

        public void ShowSwimAnchor(bool show)
        {
            _anchorSwim.Show(show);
        }

        /// <summary>
        /// Expects Listen to have run, since both touchpads are assigned there. The sticks are
        /// stopped before unbinding so no movement input stays applied.
        /// </summary>
        public override void Unlisten()
        {
            LookTouchpad.StopMove();
            MoveTouchpad.StopMove();

            UnlistenIJoypad(_joystickLook);
            UnlistenIJoypad(_joystickMove);

            _actionButton.Unlisten();
            _pauseButton.Unlisten();
            _mapButton.Unlisten();
            _homeButton.Unlisten();
            _backpackButton.Unlisten();
            _craftingButton.Unlisten();
            _replaceButton.Unlisten();

            _buttonDubli.Unlisten();
        }    

        /// <summary>
        /// Logs an error and returns if the object is missing or destroyed, or has no IJoypad
        /// component; otherwise it unbinds that joypad.
        /// </summary>
        private void UnlistenIJoypad(GameObject joystick)
        {
            if (!joystick)
            {
                Debug.LogErrorFormat("[{0}] gameObject == null", GetType());
                return;
            }

            var joypad = joystick.GetComponent<IJoypad>();
            if (joypad == null)
            {
                Debug.LogErrorFormat("[{0}] IJoypad == null in {1}", GetType(), joystick.name);
                return;
            }

            joypad.Unlisten();
        }

        private void ListenTutorial()
        {
            MoveTouchpad.OnTouch += OnTouchMove;
            // The move handler is added with +=, but the look handler is assigned, which replaces
            // any handler already set.
            LookTouchpad.OnTouch = OnTouchLook;

            _tutorialView.Listen();
            _tutorialView.StartTutorial();
        }

        /// <summary>
        /// Runs once: it clears its own handler, then subscribes OnLookDone unless _listenStep
        /// shows it is already subscribed.
        /// </summary>
        private void OnTouchLook()
        {
            LookTouchpad.OnTouch = null;

            if (!_listenStep)
            {
                _stepDone.Listen(OnLookDone);
                _listenStep = true;
            }
        }

        /// <summary>
        /// Ignores every step except "Look". On "Look" it removes the subscription and resets the
        /// flag, so a later look touch can subscribe again.
        /// </summary>
        private void OnLookDone(string step)
        {
            if (step == "Look")
            {
                if (_listenStep)
                {
                    _stepDone.Unlisten(OnLookDone);
                    _listenStep = false;
                }
            }
        }

        /// <summary>
        /// Removes itself so only the first touch counts. After a 2-second DOTween delay it stops
        /// the stick and fires the "Move" step.
        /// </summary>
        private void OnTouchMove()
        {
            MoveTouchpad.OnTouch -= OnTouchMove;
            DOVirtual.DelayedCall(2, () =>
            {
                MoveTouchpad.StopMove();
                _stepDone.Fire("Move");
            });
        }


        public void SetDublonButton(bool active)
        {
            // A missing or destroyed button is tolerated and nothing is changed.
            if (!_buttonDubli)
                return;
            
            _buttonDubli.gameObject.SetActive(active);

        }
        
        public void SetPower(float amount)
        {
            // Clamps to the 0..1 range, so 1.3 becomes 1 and -0.2 becomes 0.
            _power.Set(Mathf.Clamp(amount, 0, 1));
        }

        public void SetAction(string icon)
        {
            _actionImage.sprite = UISupport.GetSprite(icon);
        }

        public void OnScreenStateChange(ScreenState state)
        {
            // Any state change clears the damage label.
            if (_damageText)
                _damageText.text = string.Empty;
            _opened = state;
            // Leaving the World state stops the move stick so the player does not keep walking
            // behind a menu. The null check covers calls made before Listen.
            if (_opened != ScreenState.World)
            {
                if (MoveTouchpad)
                    MoveTouchpad.StopMove();
            }
        }

        public void DublonClose()
        {
            try
            {
                // Passing true to DOKill completes any running tween on the button's transform
                // first. The new shake runs for 0.2 s with strength 1, vibrato 10, randomness 90,
                // no snapping and a fade-out.
                _buttonDubli.transform.DOKill(true);
                _buttonDubli.transform.DOShakePosition(.2f, 1f, 10, 90, false, true);
            }
            catch (NullReferenceException e)
            {
                Debug.LogError(e.Message);
            }
        }

        public void SetDublonTime(string time)
        {
            _dublonTime.text = time;
        }

        public void ShowItemGet(Survival.Views.PrimitiveView.Models.ItemAdd item)
        {
            // The item splash is optional; when it is not assigned, the call does nothing.
            if (_itemAdd == null)
                return;
            _itemAdd.ShowItemGet(item);
        }

        public void ShowDublonDescription()
        {
            _animDublonDescr.SetTrigger("Show");
        }


        /// <summary>
        /// Does nothing while the action icon is inactive. The icon's Animator is fetched once and
        /// then its "Cond" bool is set.
        /// </summary>
        public void SetBlink(bool cond)
        {
            if (!_actionImage.isActiveAndEnabled)
                return;
            if (_actionButtonAnimator == null)
            {
                _actionButtonAnimator = _actionImage.GetComponent<Animator>();
            }

            _actionButtonAnimator.SetBool("Cond", cond);
        }

        private void LateUpdate()
        {
            // The check runs in LateUpdate, after the frame's other updates. Escape fires the exit
            // callback only if the controller reports exactly one open window and Listen has
            // stored a callback.
            if(_windows != null && _windows.OpenWindows() == 1 && Input.GetKeyUp(KeyCode.Escape) && _exitGame != null)
            {
                _exitGame();
            }
        }

        public void ShowActionButton(bool cond)
        {
            if (_actionButton == null || _actionButton.gameObject == null)
                return;
            // SetActive is called only when the state actually changes.
            if (_actionButton.gameObject.activeSelf != cond)
            {
                _actionButton.gameObject.SetActive(cond);
            }
        }

        /// <summary>
        /// Simulates a tap: a click on the interactable component, a pointer-down, then a
        /// pointer-up 0.1 s later. Each handler receives null event data.
        /// </summary>
        public void PressActionButton()
        {
            _actionButton.GetComponent<InteractableInterface.StandartView.InteractableComponent>().OnPointerClick(null);
            _actionButton.OnPointerDown(null);
            DOVirtual.DelayedCall(.1f, () => { _actionButton.OnPointerUp(null); });
        }

        public void ShowButtons(bool showMap, bool showHome, bool showReplace)
        {
            // Each button is toggled only if its active state differs from the requested one.
            if (_mapButton.gameObject.activeSelf != showMap)
            {
                _mapButton.gameObject.SetActive(showMap);
            }

            if (_homeButton.gameObject.activeSelf != showHome)
            {
                _homeButton.gameObject.SetActive(showHome);
            }
            
            if (_replaceButton.gameObject.activeSelf != showReplace)
            {
                _replaceButton.gameObject.SetActive(showReplace);
            }
        }

        public void SelectMapButton(bool select)
        {
            _mapButton.ShowSelect(select);
        }

        public void SelectHomeButton(bool select)
        {
            _homeButton.ShowSelect(select);
        }

        public void SelectCraftButton(bool select)
        {
            _craftingButton.ShowSelect(select);
        }

        public void ShowEnemyDamage(int amount)
        {
            // The check on this catches a destroyed component. The call returns silently if the
            // panel is gone or either damage widget is missing.
            if (this == null || gameObject == null || _damageText == null || _damageAnimator == null)
                return;

            _damageText.text = amount.ToString();
            _damageAnimator.SetTrigger("Damage");
        }

        public void ShowRedButtonForCraft(bool show)
        {
            _craftRedMark.SetActive(show);
        }
    }
}
