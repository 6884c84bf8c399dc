using System;
using UnityEngine;

namespace QUADETRA.Lives
{
	/// <summary>
	/// Watch Unity event methods (for using it in lives manager)
	/// </summary>
	public partial class LivesController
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
	}
}
