/*
 * Forwards the Unity lifecycle callbacks this singleton game object receives to delegates: quit,
 * each frame's update, and pause and resume, which become OnAppPause and OnAppFocus.
 */
using System;
using UnityEngine;

using QUADETRA.QUADETRAUtils;

namespace QUADETRA.Lives
{
    public partial class LivesController : SingletonGO<LivesController>
    {
        protected override void OnApplicationQuit()
        {
            base.OnApplicationQuit();
            if (OnAppQuit != null)
                OnAppQuit();
        }

        /// <summary>
        /// Static, so the last pause state seen is shared; a repeated pause or resume report with
        /// no change in state raises nothing.
        /// </summary>
        private static bool isPaused = false;

        void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                if (isPaused == false)
                {
                    isPaused = true;

                    if (OnAppPause != null)
                        OnAppPause();
                }
            }
            else
            {
                if (isPaused == true)
                {
                    isPaused = false;

                    if (OnAppFocus != null)
                        OnAppFocus();
                }
            }
        }

        #region Mono

        void Update()
        {
            if (OnAppUpdate != null)
                OnAppUpdate();
        }

        #endregion


    }
}
