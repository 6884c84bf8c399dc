/*
 * Settings asset, loaded by type name through SettingsObject, holding the Android log tag.
 */
using QUADETRA.QUADETRAUtils;

namespace QUADETRA.QUADETRALogger
{
	public class LoggerSettings : SettingsObject<LoggerSettings>
	{
		public string AndroidLogTag;
	}
}
