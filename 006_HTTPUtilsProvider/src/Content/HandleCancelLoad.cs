/*
 * Signature of the cancel event; the sender is the ContentLoader that raises it.
 */
namespace HTTPUtils.Provider.Content
{
    public delegate void HandleCancelLoad(object sender,
                                    CancelLoadArgs cancelArgs);
}
