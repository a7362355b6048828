// Stand-in for the ads SDK (Advertising.*): a rewarded video "plays" at once (the app loses and regains focus) and
// reports that it was watched to the end, a banner only remembers that it is shown. With env RAFT_ADS=none, or
// AdvertiseController.Ready = false set by a test, no ad is ready and a video reports Result.NoAdvertise.
using System;

namespace Advertising.Enums
{
    /// The outcome of a video: Success when it was watched to the end.
    public enum Result
    {
        Success,
        NoAdvertise,
        NoInternet
    }
}

namespace Advertising
{
    using Advertising.Enums;

    public enum BannerPosition
    {
        HorizontalTopCenter
    }

    /// The SDK's entry point (AdvertiseManager.Controller): one video, interstitial and banner per controller.
    public class AdvertiseController
    {
        /// Stand-in only: whether an ad is available (false when env RAFT_ADS=none); tests may set it.
        public static bool Ready = Environment.GetEnvironmentVariable("RAFT_ADS") != "none";

        private readonly VideoAdvertise _video = new VideoAdvertise();
        private readonly InterstitialAdvertise _interstitial = new InterstitialAdvertise();
        private readonly BannerAdvertise _banner = new BannerAdvertise();

        public VideoAdvertise Video()
        {
            return _video;
        }

        public InterstitialAdvertise Interstitial()
        {
            return _interstitial;
        }

        public BannerAdvertise Banner()
        {
            return _banner;
        }
    }

    public class VideoAdvertise
    {
        public bool IsReady()
        {
            return AdvertiseController.Ready;
        }

        /// A video that plays covers the app, which loses focus until it ends, as on a phone.
        public void Show(Action<Result> onComplete)
        {
            if (!AdvertiseController.Ready)
            {
                onComplete(Result.NoAdvertise);
                return;
            }

            UnityEngine.Engine.Send("OnApplicationFocus", false);
            UnityEngine.Engine.Send("OnApplicationFocus", true);
            onComplete(Result.Success);
        }
    }

    public class InterstitialAdvertise
    {
        public bool IsReady()
        {
            return AdvertiseController.Ready;
        }
    }

    public class BannerAdvertise
    {
        /// Stand-in only: whether the banner is shown, and where.
        public bool IsShown { get; private set; }

        public int Place { get; private set; }

        public void Show(BannerPosition position, int place)
        {
            IsShown = true;
            Place = place;
        }

        public void Hide()
        {
            IsShown = false;
        }
    }
}
