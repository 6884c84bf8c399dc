using System;
using System.Collections;
using QUADETRA.QUADETRAExtendedPlayerPrefs;
using QUADETRA.QUADETRANative;
using QUADETRA.QUADETRAUtils;
using QUADETRA.QUADETRAYosh;

namespace QUADETRA.QUADETRACockpit
{
    /// <summary>
    /// The framework's start-up and the app-wide flags. Instance makes the kept object whose first
    /// frames open the game database, report progress and end with OnInitialized.
    /// </summary>
    public class Cockpit : SingletonGO<Cockpit>
    {
        private const string ADS_FREE = "AdsFree";

        public static event Action<int, string> OnProgress;
        public static event Action OnInitialized;

        public static bool AdsFree
        {
            get
            {
                return ExtendedPlayerPrefs.GetBool(ADS_FREE, false);
            }
        }

        public static void AdsFreeAcquired()
        {
            ExtendedPlayerPrefs.SetBool(ADS_FREE, true);
            ExtendedPlayerPrefs.Flush();
        }

        /// <summary>
        /// Marks that the app is left on purpose, so AdsManager shows no interstitial on return.
        /// </summary>
        public static void WillLeaveForActions()
        {
            SecurePlayerPrefs.SetInt("OutFromAppForActions", 1, "SECURE_PREFS_KEY");
        }

        public static void ShowNoConnectivityDialog()
        {
            SingletonGO<DialogManager>.Instance.Message("Soda Drops", "No internet connection, please try again later.", "OK");
        }

        void Start()
        {
            StartCoroutine(StartUp());
        }

        /// <summary>
        /// The handlers are dropped once start-up ends: they belong to this start-up only.
        /// </summary>
        private IEnumerator StartUp()
        {
            Progress(10, "Starting");
            yield return null;

            _ = Yosh.Instance;
            Progress(60, "Database ready");
            yield return null;

            Progress(100, "Done");
            yield return null;

            if (OnInitialized != null)
                OnInitialized();
            OnInitialized = null;
            OnProgress = null;
        }

        private static void Progress(int percent, string text)
        {
            if (OnProgress != null)
                OnProgress(percent, text);
        }
    }
}
