/*
 * Routes v, d and i to Debug.Log, and w and e to the console's warning and error logs.
 */
using UnityEngine;

namespace QUADETRA.QUADETRALogger
{
	/// <summary>
	/// Editor logger for logging in UnityEditor
	/// </summary>
	public class EditorLogger : ILogger
	{
		public void v(object msg)
		{
			Debug.Log(msg);
		}
		public void d(object msg)
		{
			Debug.Log(msg);
		}
		public void i(object msg)
		{
			Debug.Log(msg);
		}
		public void w(object msg)
		{
			Debug.LogWarning(msg);
		}
		public void e(object msg)
		{
			Debug.LogError(msg);
		}
	}
}
