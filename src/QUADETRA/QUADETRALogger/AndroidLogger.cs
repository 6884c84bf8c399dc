using UnityEngine;

namespace QUADETRA.QUADETRALogger
{
	/// <summary>
	/// Android logger ( Log with JavaNative )
	/// </summary>
	internal class AndroidLogger : ILogger
	{
		/// <summary>
		/// The tag is read once, when the logger is created.
		/// </summary>
		private string UnityAndroidTag = QUADETRA.QUADETRAUtils.SettingsObject<LoggerSettings>.Instance.AndroidLogTag;

		/// <summary>
		/// Each call opens and disposes its own handle to the Android Log class.
		/// </summary>
		public void v(object msg)
		{
			using (AndroidJavaClass Log = new AndroidJavaClass("android.util.Log"))
			{
				// The message is cast to string, so only string messages can be passed.
				Log.CallStatic<int>("v", UnityAndroidTag, (string)msg);
			}
		}

		public void d(object msg)
		{
			using (AndroidJavaClass Log = new AndroidJavaClass("android.util.Log"))
			{
				Log.CallStatic<int>("d", UnityAndroidTag, (string)msg);
			}
		}

		public void i(object msg)
		{
			using (AndroidJavaClass Log = new AndroidJavaClass("android.util.Log"))
			{
				Log.CallStatic<int>("i", UnityAndroidTag, (string)msg);
			}
		}

		public void w(object msg)
		{
			using (AndroidJavaClass Log = new AndroidJavaClass("android.util.Log"))
			{
				Log.CallStatic<int>("w", UnityAndroidTag, (string)msg);
			}
		}

		public void e(object msg)
		{
			using (AndroidJavaClass Log = new AndroidJavaClass("android.util.Log"))
			{
				Log.CallStatic<int>("e", UnityAndroidTag, (string)msg);
			}
		}
	}
}
