/*
 * Declares the error callback, receiving the EventSource and an error string.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnErrorDelegate(EventSource eventSource, string error);
}
