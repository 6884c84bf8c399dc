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
	}
}
