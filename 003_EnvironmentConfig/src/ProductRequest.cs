using System;
using System.Text;
using EnvironmentConfig.DataValue;
using HTTPUtils.Provider;
using HTTPUtils.Provider.Content;

namespace EnvironmentConfig
{
    /// <summary>
    /// A request to one of the vendor's services about a product, as the feedback, error report
    /// and update forms send it.
    /// </summary>
    public class ProductRequest
    {
        /// <summary>
        /// The product's version, reseller, release type and language; a missing version or
        /// language goes as the text "null".
        /// </summary>
        public static void AddProductParams(Params prms, ProductInfo productInfo)
        {
            prms.addParam(new Param("version", productInfo.Version != null ? productInfo.Version.ToString() : "null"));
            prms.addParam(new Param("resellerId", productInfo.ResellerId));
            prms.addParam(new Param("releaseType", productInfo.ReleaseType.ToString()));
            prms.addParam(new Param("lang", productInfo.langInfo != null ? productInfo.langInfo.CurrentLang : "null"));
        }

        /// <summary>
        /// Posts on this thread; the reply's text, or null when the address cannot be reached.
        /// </summary>
        public static string Post(string url, Params prms)
        {
            string reply = null;
            try
            {
                ContentLoader loader = new ContentLoader(url, RequestType.Just_POST, false);
                loader.completeLoad += delegate(byte[] bytes, ContentLoader contentLoader) { reply = Encoding.UTF8.GetString(bytes); };
                loader.Load(prms);
            }
            catch (Exception)
            {
                // An empty or malformed address is answered like an unreachable one.
            }
            return reply;
        }

        /// <summary>
        /// True when the service answered that it processed the request.
        /// </summary>
        public static bool PostProcessed(string url, Params prms)
        {
            string reply = Post(url, prms);
            return reply != null && reply.Trim() == "status=processed";
        }
    }
}
