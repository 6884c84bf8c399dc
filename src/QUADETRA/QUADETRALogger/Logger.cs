using UnityEngine;

namespace QUADETRA.QUADETRALogger
{
	/// <summary>
	/// Hands each message to the logger of the platform the game runs on.
	/// </summary>
	public static class Logger
	{
		private static ILogger logger;

		private static ILogger Platform
		{
			get
			{
				if (logger == null)
				{
					if (Application.platform == RuntimePlatform.Android)
						logger = new AndroidLogger();
					else
						logger = new EditorLogger();
				}
				return logger;
			}
		}

		public static void d(object msg)
		{
			Platform.d(msg);
		}

		public static void e(object msg)
		{
			Platform.e(msg);
		}
	}
}
