/*
 * Raises triggerAction on Unity Update frames at widening intervals, from StartTriggering until
 * StopTriggering. The gap between triggers starts at 200 frames and grows toward 5000.
 */
using UnityEngine;

namespace Zenmetor.VideoAds.Internal
{
    public class PeriodicTrigger : MonoBehaviour
    {
        private class Logger : LoggerSingleton<Logger>
        {
            public Logger() : base()
            {
                SetLoggerName("Package.VideoAds.PeriodicTrigger");
            }
        }

        public event System.Action triggerAction;

        const ulong _maxUpdates = 5000;
        const ulong _minUpdates = 200;
        ulong _updatesCount = 0;
        ulong _nextUpdateToGo = 0;
        ulong _currentStep = 0;
        bool _triggering = false;

        bool TriggerOnThisUpdate()
        {
            _updatesCount++;
            if (_updatesCount >= _nextUpdateToGo)
            {
                _currentStep++;
                _updatesCount = 0;
                // The gap is 200 + 4800 * (1 - 1/step). Step 1 gives 200, step 2 gives 2600 and
                // step 3 about 3400, approaching 5000 but staying below it.
                _nextUpdateToGo = _minUpdates + (ulong)((_maxUpdates - _minUpdates) * (1 - 1.0f / _currentStep));
                return true;
            }
            return false;
        }

        private void Update()
        {
            if (_triggering)
            {
                if (TriggerOnThisUpdate() && triggerAction != null)
                    triggerAction();
            }
        }

        public void StartTriggering()
        {
            _updatesCount = 0;
            _currentStep = 0;
            // A zero target makes the first Update after starting fire at once.
            _nextUpdateToGo = 0;
            _triggering = true;
        }

        public void StopTriggering()
        {
            _triggering = false;
        }
    }
}
