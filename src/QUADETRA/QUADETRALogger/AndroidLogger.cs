/*
 * Sends each log level to the android.util.Log static method with the same letter, tagged from
 * LoggerSettings. It uses a Java class handle that is disposed after every call.
 */
using UnityEngine;

namespace QUADETRA.QUADETRALogger
{
	/// <summary>
	/// Android logger ( Log with JavaNative )
	/// </summary>
	internal class AndroidLogger : ILogger
	{
		/// <summary>
		/// Read once when the logger is created, so LoggerSettings.Instance must be ready then;
		/// later tag changes are not seen.
		/// </summary>
		private string UnityAndroidTag = LoggerSettings.Instance.AndroidLogTag;

		public void v(object msg)
		{
			using (AndroidJavaClass Log = new AndroidJavaClass("android.util.Log"))
			{
				// Any message is passed as its text, e.g. a number or an exception.
				Log.CallStatic<int>("v", UnityAndroidTag, System.Convert.ToString(msg));
			}
		}

		public void d(object msg)
		{
			using (AndroidJavaClass Log = new AndroidJavaClass("android.util.Log"))
			{
				Log.CallStatic<int>("d", UnityAndroidTag, System.Convert.ToString(msg));
			}
		}

		public void i(object msg)
		{
			using (AndroidJavaClass Log = new AndroidJavaClass("android.util.Log"))
			{
				Log.CallStatic<int>("i", UnityAndroidTag, System.Convert.ToString(msg));
			}
		}

		public void w(object msg)
		{
			using (AndroidJavaClass Log = new AndroidJavaClass("android.util.Log"))
			{
				Log.CallStatic<int>("w", UnityAndroidTag, System.Convert.ToString(msg));
			}
		}

		public void e(object msg)
		{
			using (AndroidJavaClass Log = new AndroidJavaClass("android.util.Log"))
			{
				Log.CallStatic<int>("e", UnityAndroidTag, System.Convert.ToString(msg));
			}
		}
	}
}
