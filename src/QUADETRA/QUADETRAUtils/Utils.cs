/*
 * IsOnline makes a new InternetChecker on each read and returns its answer.
 */
namespace QUADETRA.QUADETRAUtils
{
    public static class Utils
    {
        public static bool IsOnline
        {
            get
            {
                return new InternetChecker().IsOnline();
            }
        }
    }
}
