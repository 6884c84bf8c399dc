/*
 * Names the HTTP authentication schemes, Basic and Digest, with Unknown as zero.
 */
namespace BestHTTP.Authentication
{
    public enum AuthenticationTypes
    {
        Unknown = 0,
        Basic = 1,
        Digest = 2
    }
}
