/*
 * Declares shared HTTP types: connection and request lifecycle states, supported methods and
 * protocols, a protocol interface, and the callback delegates a request uses for headers,
 * redirects, progress and completion.
 */
using System;
using System.Collections.Generic;

namespace BestHTTP
{
    internal delegate void HTTPConnectionRecycledDelegate(ConnectionBase conn);

    internal enum HTTPConnectionStates
    {
        Initial = 0,
        Processing = 1,
        Redirected = 2,
        Upgraded = 3,
        WaitForProtocolShutdown = 4,
        WaitForRecycle = 5,
        Free = 6,
        AbortRequested = 7,
        TimedOut = 8,
        Closed = 9
    }

    /// <summary>
    /// Backed by byte, so each method value fits in one byte; Get is 0.
    /// </summary>
    public enum HTTPMethods : byte
    {
        Get = 0,
        Head = 1,
        Post = 2,
        Put = 3,
        Delete = 4,
        Patch = 5
    }

    public enum HTTPRequestStates
    {
        Initial = 0,
        Queued = 1,
        Processing = 2,
        Finished = 3,
        Error = 4,
        Aborted = 5,
        ConnectionTimedOut = 6,
        TimedOut = 7
    }

    public interface IProtocol
    {
        bool IsClosed { get; }
        void HandleEvents();
    }

    public delegate void OnBeforeHeaderSendDelegate(HTTPRequest req);

    /// <summary>
    /// Unlike the other callbacks, the redirect delegate returns a bool, and it receives the
    /// original request, the response and the target Uri.
    /// </summary>
    public delegate bool OnBeforeRedirectionDelegate(HTTPRequest originalRequest, HTTPResponse response, Uri redirectUri);

    public delegate void OnDownloadProgressDelegate(HTTPRequest originalRequest, int downloaded, int downloadLength);

    public delegate void OnHeaderEnumerationDelegate(string header, List<string> values);

    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);

    public delegate void OnUploadProgressDelegate(HTTPRequest originalRequest, long uploaded, long uploadLength);

    /// <summary>
    /// Unknown is 0, the default value of an unset field of this type.
    /// </summary>
    public enum SupportedProtocols
    {
        Unknown = 0,
        HTTP = 1,
        WebSocket = 2,
        ServerSentEvents = 3
    }
}
