/*
 * Coordinates rewarded video, banners and ad-related popups. ShowVideo checks connectivity, starts
 * the loading indicator and stores the callback and placement. If the video is not ready it marks
 * a wait that Step polls each tick, showing the video once ready or reporting NoAdvertise after
 * six seconds. Both paths end in OnComplete, which stops loading, logs impression or
 * unavailability analytics, picks an alert window, and then calls the stored callback. The
 * ads-disabled flag is persisted in the data service and reread before each banner.
 */
using System;
using System.Collections.Generic;
using Acme.Analytics;
using Acme.Cloud.DataService.Interfaces;
using Acme.Gui.Controllers;
using Acme.Gui.Signals;
using Adrvertise;
using Advertising;
using Advertising.Enums;
using DefaultNamespace;
using Spreadsheets.Stepables;
using UnityEngine;
using UnityEngine.Audio;
using Zenject;

namespace DefaultNamespace
{
    public class AdvertiseShow : IInitializable, IStepable
    {
        #region Dependencies

        private readonly AdvertiseSplash _splash;
        private readonly AdvertiseManager _advertise;
        private readonly AnalyticsManager _analyticsManager;
        private readonly AnalyticsRaft _analyticsRaft;
        private readonly Transitions _transitions;
        private readonly Survival.Signals.TestAdvSwitch _advSwitch;
        private readonly IDataService _dataService;
        private readonly Pause _pause;
        private readonly AudioMixer _audioMixer;
        private readonly Other.Loading _loading;

        #endregion

        /// <summary>
        /// These hold one pending request: a second ShowVideo before completion replaces the
        /// callback, place and extra data.
        /// </summary>
        private Action<Result> _videoShowResult;
        private Action _videoShow;
        private string _placeShowVideo;
        private string _addAnalyticsData;
        private bool _isAdvEnable;


        private const string ADV_SAVE_KEY = "advertise.disable";
        private const string ADV_COUNT_KEY = "advertise.interstitial.count";
        private const string VIDEO_UNAVAILABLE_COUNTER = "video.unavailable.counter";

        private bool _advDisabled;
        private float _previousVolume;
        private bool _currentPause = true;

        private bool _needRemovePause = false;
        
        private bool _isWaitingVideo;
        /// <summary>
        /// DateTime.Now ticks when waiting began; Step measures the timeout from it.
        /// </summary>
        private long _waitingVideoTime;
        
        /// <summary>
        /// True from the moment the video is shown until CompleteVideo runs.
        /// </summary>
        public bool IsAdvertiseShowNow;

        public AdvertiseShow(
            AdvertiseSplash splash,
            AdvertiseManager advertise,
            AnalyticsManager analyticsManager,
            AnalyticsRaft analyticsRaft,
            Transitions transition,
            Survival.Signals.TestAdvSwitch advSwitch,
            IDataService dataService,
            Pause pause,
            AudioMixer audioMixer,
            Other.Loading loading)
        {
            _splash = splash;
            _advertise = advertise;
            _analyticsManager = analyticsManager;
            _analyticsRaft = analyticsRaft;
            _transitions = transition;
            _advSwitch = advSwitch;
            _dataService = dataService;
            _pause = pause;
            _audioMixer = audioMixer;
            this._loading = loading;

            // Subscriptions keep _isAdvEnable and _currentPause in step with their signals.
            _advSwitch.Listen(AdvSwitch);
            _pause.Listen(OnPause);
        }

        public void ShowInterstitial(string place, Action onSuccess = null)
        {
            Debug.Log("*********** interstitial is ready =" + _advertise.Controller.Interstitial().IsReady() + " ******************");
        }

        public void ShowVideo(string place, Action<Result> onComplete, string addAnalyticsData = null)
        {
            // Returns before anything is stored, so onComplete is not called in this case.
            if (NoInternet())
            {
                _transitions.Alert.Fire("NoInternet");
                return;
            }
            
           _loading.Run();
            
            _videoShowResult = onComplete;
            _placeShowVideo = place;
            _addAnalyticsData = addAnalyticsData;
            
            SetPauseForIOS(true);
            
            // Not ready yet: Step takes over and either shows the video or times out.
            if (!IsVideoReady())
            {
                _waitingVideoTime = DateTime.Now.Ticks;
                _isWaitingVideo = true;
                return;
            }
            
            _isWaitingVideo = false;
            ShowReadyVideo();
        }

        private void ShowReadyVideo()
        {
            IsAdvertiseShowNow = true;
            // The splash covers the game while the ad plays; it hides when the app regains focus.
            _splash.Show();
            _advertise.Controller.Video().Show(OnComplete);
        }

        private void OnComplete(Result result)
        {
            // Runs first so loading is stopped and analytics sent before the caller's callback.
            CompleteVideo(result);
            
            if (_videoShowResult == null) return;

            _videoShowResult(result);
        }

        private void CompleteVideo(Result result)
        {
            IsAdvertiseShowNow = false;

            if (_loading != null) _loading.Stop();
            SetPauseForIOS(false);
            
            switch (result)
            {
                case Result.Success:
                    // With extra data the place is nested, e.g. place "shop" with data "x" sends
                    // {ad_place: {shop: "x"}}; otherwise {ad_place: "shop"}.
                    if (!string.IsNullOrEmpty(_addAnalyticsData))
                    {
                        var dict = new Dictionary<string, object> {{_placeShowVideo, _addAnalyticsData}};
                        _analyticsManager.Event("ad.impression.vast", new Dictionary<string, object> {{"ad_place", dict}});
                    }
                    else
                    {
                        _analyticsManager.Event("ad.impression.vast", new Dictionary<string, object> {{"ad_place", _placeShowVideo}});
                    }

                    // Only successful views count toward the video milestones in AnalyticsRaft.
                    _analyticsRaft.ShowVideo();
                    break;
                case Result.NoInternet:
                    _transitions.Alert.Fire("NoInternet");
                    break;
                case Result.NoAdvertise:
                    _analyticsManager.Event("ad.impression.vast.unavailable", new Dictionary<string, object> {{"ad_place", _placeShowVideo}});

                    // Shows the unavailable window for the first three failures in a day, then a
                    // plain alert.
                    if (CanShowWindowVideoUnavailable())
                    {
                        _transitions.VideoUnavailable.Fire();
                    }
                    else
                    {
                        _transitions.Alert.Fire("NoVideo");
                    }
                    break;
            }
            
        }

        public void ShowBanner(BannerPlace place)
        {
            // Reread on each call so a flag saved by DisableAdvertise takes effect for the next
            // banner.
            LoadDisabledAdvetise();

            if (_advDisabled)
            {
                HideBanner();
                return;
            }

            // The place enum's integer value is passed as the second argument.
            _advertise.Controller.Banner().Show(BannerPosition.HorizontalTopCenter,(int)place);
        }

        public void HideBanner()
        {
            _advertise.Controller.Banner().Hide();
        }

        public bool IsVideoReady()
        {
            return  _advertise.Controller.Video().IsReady();
        }

        public bool NoInternet()
        {
            return Application.internetReachability == NetworkReachability.NotReachable;
        }

        public void Initialize()
        {
            LoadDisabledAdvetise();
        }

        public void DisableAdvertise()
        {
            _advDisabled = true;
            // Persisted so LoadDisabledAdvetise reads it back in later sessions.
            _dataService.SetBool(ADV_SAVE_KEY, _advDisabled);
            _dataService.Save();
        }

        private void LoadDisabledAdvetise()
        {
            // Defaults to enabled when no key is saved.
            _advDisabled = false;

            if (!_dataService.Has(ADV_SAVE_KEY)) return;

            _advDisabled = _dataService.GetBool(ADV_SAVE_KEY);
        }

        private void OnPause(bool current)
        {
            _currentPause = current;
        }

        private void SetPauseForIOS(bool pause)
        {
        }

        public void SetVolume(float value)
        {
            _audioMixer.SetFloat("Volume", value);
        }

        public float GetVolume()
        {
            float volume;
            _audioMixer.GetFloat("Volume", out volume);
            return volume;
        }

        private void AdvSwitch(bool isAdvEnable)
        {
            _isAdvEnable = isAdvEnable;
        }

        public bool IsPaused { get; private set; }

        [Serializable]
        private class VideoUnavailableCounter
        {
            public int Counter;
            public long TimeStamp;
        }
        
        /// <summary>
        /// Wraps window-open signals; DisableAdv and VideoUnavailable open the same NoAdvManager
        /// window type.
        /// </summary>
        public class Transitions
        {
            public readonly Acme.Gui.Signals.OpenSignal<global::Survival.Windows.AlertAttentionPopupManager, string> Alert;
            public readonly Acme.Gui.Signals.OpenSignal<global::Survival.Windows.NoAdvManager> DisableAdv;
            public readonly Acme.Gui.Signals.OpenSignal<global::Survival.Windows.NoAdvManager> VideoUnavailable;
            public Transitions(WindowsController windows)
            {
                Alert = windows.Window<global::Survival.Windows.AlertAttentionPopupManager, string>();
                DisableAdv = windows.Window<global::Survival.Windows.NoAdvManager>();
                VideoUnavailable = windows.Window<global::Survival.Windows.NoAdvManager>();
            }
        }

        /// <summary>
        /// Called every tick; does nothing unless ShowVideo left a request waiting.
        /// </summary>
        public void Step()
        {
            if (!_isWaitingVideo) return;
            
            if (IsVideoReady())
            {
                _isWaitingVideo = false;
                ShowReadyVideo();
                return;
            }

            // Whole seconds by integer division, e.g. 5.9 s counts as 5 and waiting continues; at
            // 6 it gives up.
            if (((DateTime.Now.Ticks - _waitingVideoTime)/TimeSpan.TicksPerSecond) >= 6)
            {
                _isWaitingVideo = false;
                // Goes through OnComplete so the caller's callback still receives NoAdvertise.
                OnComplete(Result.NoAdvertise);
            }
        }

        /// <summary>
        /// Counts failures in a window persisted under VIDEO_UNAVAILABLE_COUNTER. A new counter has
        /// TimeStamp 0, so its first call resets it, and it resets again once more than a day has
        /// passed since the stored timestamp. The counter is incremented and saved on each call,
        /// and the result is true while it is below 4, e.g. the fourth call in a window gives 4 and
        /// returns false.
        /// </summary>
        private bool CanShowWindowVideoUnavailable()
        {
            VideoUnavailableCounter counter = new VideoUnavailableCounter();
            if(_dataService.Has(VIDEO_UNAVAILABLE_COUNTER)) counter = _dataService.GetObject<VideoUnavailableCounter>(VIDEO_UNAVAILABLE_COUNTER);
            
            if (DateTime.Now.Ticks > counter.TimeStamp + new TimeSpan(1,0,0,0).Ticks)
            {
                counter.TimeStamp = DateTime.Now.Ticks;
                counter.Counter = 0;
            }

            counter.Counter++;
            _dataService.SetObject(VIDEO_UNAVAILABLE_COUNTER, counter);
            _dataService.Save();

            return counter.Counter < 4;
        }
    }
}
