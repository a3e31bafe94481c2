/*
 * Puts one static front over several rewarded-video providers, treated as a priority list in the
 * order given to Init. A state machine holds either the active provider or a no-provider state.
 * Show, isAvailable and GetExpectedReward first call ActivateNextProvider, which keeps the current
 * provider while it is usable and otherwise switches to the first available one. Rewards from
 * every provider reach onReward, while start and finish come only from the active one. Init must
 * run first, since _context is null until then.
 */
namespace Zenmetor.VideoAds
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Zenmetor.VideoAds.Internal;
    public class VideoAds
    {
        private class Logger : LoggerSingleton<Logger>
        {
            public Logger() : base()
            {
                SetLoggerName("Package.VideoAds");
            }
        }

        /// <summary>
        /// Empty default handlers keep the events non-null unless subscribers remove them.
        /// </summary>
        public static event Action onStarted = () => { };
        public static event Action onFinished = () => { };
        public static event Action<uint> onReward = (i) => { };

        private static List<Providers.IProviderImpl> _providers = null;
        private static StateContext<IVideoAdsState> _context;
        private static string _debugInfo = string.Empty;

        public static void Init(IProvider[] providers)
        {
            // Only the first call takes effect; later calls are ignored, even when they pass other
            // providers.
            if (_providers == null)
            {
                _providers = new List<Providers.IProviderImpl>();

                StringBuilder sb = new StringBuilder(string.Empty);
                //Init each provider
                foreach (var provider in providers)
                {
                    var providerImpl = provider.Init();
                    // This subscription is never removed, so a reward that arrives after its
                    // provider has been switched away is still forwarded.
                    providerImpl.onReward += OnReward;
                    _providers.Add(providerImpl);

                    sb.Append(providerImpl.debugInfo).Append("\n");
                }
                _debugInfo = sb.ToString();

                _context = new StateContext<IVideoAdsState>();
                // With an empty array this settles on NoAvailableProvidersState.
                ActivateNextProvider();
            }
        }

        public static void Show()
        {
            ActivateNextProvider();
            _context.state.Show();
        }

        public static bool isAvailable { 
            get {
                ActivateNextProvider();
                return _context.state.isAvailable;
            }
        }

        public static string debugInfo { get { return _debugInfo; } }

        public static uint GetExpectedReward()
        {
            ActivateNextProvider();
            return _context.state.GetExpectedReward();
        }

        private static void OnReward(uint amount)
        {
            if(onReward != null)
                onReward(amount);
        }

        private static void ActivateNextProvider()
        {
            // A provider stays selected while it is available or its video is playing. Otherwise
            // the list is scanned from the start. For example, with A unavailable and B available,
            // B becomes active and stays active while available, even if A becomes available
            // again.
            if(_context.state == null || !_context.state.isAvailable)
            {
                //Get available and activate it
                foreach (var provider in _providers)
                {
                    if(provider.isAvailable)
                    {
                        // Transit exits the old state first, so the previous provider is
                        // deactivated before this one activates.
                        _context.Transit(new ActiveProviderState(provider));
                        return;
                    }
                }
                //Goto State without providers
                if(_context.state == null || !(_context.state is NoAvailableProvidersState))
                    _context.Transit(new NoAvailableProvidersState());
            }
        }

        private interface IVideoAdsState
        {
            void Enter();
            void Exit();
            void Show();

            bool isAvailable{get;}

            uint GetExpectedReward();
        }

        private class StateContext<TState> where TState:class, IVideoAdsState
        {
            /// <summary>
            /// The old state exits, the state is null while transitionFunc runs, and then the new
            /// one enters. A null toState leaves no state.
            /// </summary>
            public void Transit(TState toState, Action transitionFunc = null)
            {
                if (_state != null)
                    _state.Exit();

                _state = null;

                if (transitionFunc != null)
                    transitionFunc();

                _state = toState;
                if (_state != null)
                    _state.Enter();
            }

            public TState state { get { return _state; } }

            TState _state;
        }

        class ActiveProviderState : IVideoAdsState
        {
            Providers.IProviderImpl _provider;

            /// <summary>
            /// Keeps isAvailable true during playback, so ActivateNextProvider does not swap
            /// providers mid-video.
            /// </summary>
            bool _videoIsPlaying = false;

            public ActiveProviderState(Providers.IProviderImpl provider)
            {
                _provider = provider;
            }

            #region IVideoAdsState
            public void Enter()
            {
                // Start and finish handlers are added on Enter and removed on Exit, so only the
                // active state relays them.
                _provider.Activate();
                _provider.onStarted += OnStarted;
                _provider.onFinished += OnFinished;
            }

            public void Exit()
            {
                _provider.Deactivate();
                _provider.onStarted -= OnStarted;
                _provider.onFinished -= OnFinished;
            }

            public void Show()
            {
                // If the provider has no video ready, nothing plays and the flag stays false.
                if(_provider.isAvailable)
                {
                    _videoIsPlaying = true;
                    _provider.Show();
                }
            }

            public bool isAvailable { get {
                return _provider.isAvailable || _videoIsPlaying; 
            } }

            public uint GetExpectedReward()
            {
                return _provider.GetExpectedReward();
            }
            #endregion


            void OnStarted()
            {
                if (VideoAds.onStarted != null)
                    VideoAds.onStarted();
            }

            void OnFinished()
            {
                // Clearing the flag first lets ActivateNextProvider judge the provider by its own
                // availability and move on if it has no further video.
                _videoIsPlaying = false;
                if (VideoAds.onFinished != null)
                    VideoAds.onFinished();
                ActivateNextProvider();
            }
        }

        /// <summary>
        /// Used when no provider is available: Show does nothing, isAvailable is false and the
        /// expected reward is 0.
        /// </summary>
        class NoAvailableProvidersState : IVideoAdsState
        {
            public NoAvailableProvidersState()
            {
            }

            #region IVideoAdsState
            public void Enter()
            {
            }

            public void Exit()
            {
            }

            public void Show()
            {
            }

            public bool isAvailable { get{ 
                return false; 
            } }

            public uint GetExpectedReward()
            {
                return 0;
            }
            #endregion

        }
    }
}
