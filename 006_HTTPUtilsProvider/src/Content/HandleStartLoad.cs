/*
 * Signature of the start event, which gets the response's Content-Length or -1.
 */
namespace HTTPUtils.Provider.Content
{
    public delegate void HandleStartLoad(long totalBytes);
}
