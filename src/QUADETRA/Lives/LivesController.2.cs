using System;
using UnityEngine;

namespace QUADETRA.Lives
{
	/// <summary>
	/// Watch Unity event methods (for using it in lives manager)
	/// </summary>
	public class LivesController : MonoBehaviour
	{
		/// <summary>
		/// Static, so every LivesManager hears the one controller in the scene.
		/// </summary>
		public static event Action OnAppFocus;

		public static event Action OnAppPause;

		public static event Action OnAppUpdate;

		public static event Action OnAppQuit;

		/// <summary>
		/// Only gaining focus is forwarded, which reloads saved state.
		/// </summary>
		private void OnApplicationFocus(bool hasFocus)
		{
			if(OnAppFocus == null)
				return;

			if(hasFocus)
			{
				OnAppFocus();
			}
		}

		private void OnApplicationPause(bool isPaused)
		{
			if(OnAppPause == null)
				return;

			// Only the pause side is forwarded, which saves state.
			if(isPaused)
			{
				OnAppPause();
			}
		}

		private void Update()
		{
			if(OnAppUpdate == null)
				return;

			OnAppUpdate();
		}

		private void OnApplicationQuit()
		{
			if(OnAppQuit == null)
				return;

			OnAppQuit();
		}
	}
}
