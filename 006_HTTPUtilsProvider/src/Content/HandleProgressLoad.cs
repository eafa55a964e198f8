/*
 * Signature of download progress: bytes read so far and the announced total.
 */
namespace HTTPUtils.Provider.Content
{
    public delegate void HandleProgressLoad(long loadedBytes, long totalBytes);
}
