/*
 * Signature of the completion event, which receives the full response body and its loader.
 */
namespace HTTPUtils.Provider.Content
{
    public delegate void HandleCompleteLoad(byte[] bytes,
                                            ContentLoader contentLoader);
}
