/*
 * Five one-letter log methods that each platform logger implements; Logger uses d and e.
 */
namespace QUADETRA.QUADETRALogger
{
	public interface ILogger
	{
		void v(object msg);
		void d(object msg);
		void i(object msg);
		void w(object msg);
		void e(object msg);
	}
}
