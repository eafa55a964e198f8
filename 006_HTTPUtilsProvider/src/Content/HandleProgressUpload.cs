/*
 * Signature of upload progress, counting file bytes sent across all files.
 */
namespace HTTPUtils.Provider.Content
{
    public delegate void HandleProgressUpload(long uploadedBytes, long totalBytes);
}
