/*
 * Sends a product activation request as a form POST and turns the server's text reply into one of
 * three events. Activate packs the customer id, owner name and product details into parameters for
 * the loader created in the constructor. The loader's completion callback parses the reply into
 * SuccessedActivation or ActivationRejected. A cancelled load or any parse failure ends in
 * ActivationError. Results arrive only through these events, so subscribers attach before calling
 * Activate.
 */
namespace CommonDialog.Activation
{
    using System;
    using System.Text;
    using EnvironmentConfig.DataValue;
    using HTTPUtils.Provider;
    using HTTPUtils.Provider.Content;

    public class ProductOnlineActivationProvider : IDisposable
    {
        public event SuccessedActivationHandler SuccessedActivation;
        public event ActivationRejectedHandler ActivationRejected;
        public event ActivationErrorHandler ActivationError;

        protected ProductInfo productInfo;
        private string baseUrl;
        private string activationType;
        private ContentLoader contentLoader;

        public ProductOnlineActivationProvider(string activationType, string baseUrl, ProductInfo productInfo)
        {
            this.activationType = activationType;
            this.productInfo = productInfo;
            this.baseUrl = baseUrl;

            // The loader is bound to baseUrl once, and both callbacks are wired before any
            // request, so each Activate call on this instance reuses the same loader and handlers.
            contentLoader = new ContentLoader(baseUrl, RequestType.Just_POST, true);
            contentLoader.cancel += new HandleCancelLoad(this.onCancelLoadHandle);
            contentLoader.completeLoad += new HTTPUtils.Provider.Content.HandleCompleteLoad(this.HandleCompleteLoad);
        }

        public void Activate(string customerId, string ownerName)
        {
            Param typeParam = new Param("activationType", activationType);
            Param customerIdParam = new Param("ownerId", customerId);
            Param ownerNameParam = new Param("ownerName", ownerName);
            // A missing Version or langInfo is sent as the literal text "null" rather than being
            // dropped from the request.
            Param versionParam = new Param("version", (productInfo.Version != null) ? productInfo.Version.ToString() : "null");
            Param resellerIdParam = new Param("resellerId", productInfo.ResellerId);
            Param releaseTypeParam = new Param("releaseType", productInfo.ReleaseType.ToString());
            Param currentLang = new Param("lang", productInfo.langInfo != null ? productInfo.langInfo.CurrentLang : "null");

            Params _params = new Params();
            _params.addParam(typeParam);
            _params.addParam(customerIdParam);
            _params.addParam(ownerNameParam);
            _params.addParam(versionParam);
            _params.addParam(resellerIdParam);
            _params.addParam(releaseTypeParam);
            _params.addParam(currentLang);
            contentLoader.Load(_params);
        }

        /// <summary>
        /// HandleCompleteLoad's catch block also calls this, so transport cancellation and
        /// malformed replies both reach subscribers as ActivationError, with the exception carried
        /// in the args.
        /// </summary>
        private void onCancelLoadHandle(object sender, CancelLoadArgs cancelArgs)
        {
            if (ActivationError != null)
            {
                ActivationError(cancelArgs.exeption);
            }
        }

        /// <summary>
        /// Expects a UTF-8 reply whose first line is "name=status" and whose second line holds a
        /// value after '='. For example, "status=processed\nserial=ABC" raises
        /// SuccessedActivation("ABC"). Only the text between the first and second '=' is used. A
        /// status other than "processed" or "reject" raises no event.
        /// </summary>
        private void HandleCompleteLoad(byte[] bytes, ContentLoader contentLoader)
        {
            string serialNumber = string.Empty;
            string responceMessage = string.Empty;

            try
            {
                responceMessage = Encoding.UTF8.GetString(bytes, 0, bytes.Length);
                string[] splittedMessage = responceMessage.Split('\n');
                string[] statusMessage = splittedMessage[0].Split('=');
                string status = statusMessage[1];
                if (status == "processed")
                {
                    string[] serialNumberMessage = splittedMessage[1].Split('=');
                    serialNumber = serialNumberMessage[1];

                    OnSuccessedActivation(serialNumber);
                }
                else if (status == "reject")
                {
                    string[] regRejectMessage = splittedMessage[1].Split('=');
                    string rejectReason = regRejectMessage[1];
                    // Reject reasons other than "wrong_id" and "locked" map to
                    // RejectReason.Unknow.
                    var reason = RejectReason.Unknow;
                    if (rejectReason == "wrong_id")
                    {
                        reason = RejectReason.WrongId;
                    }
                    else if (rejectReason == "locked")
                    {
                        reason = RejectReason.LockedId;
                    }

                    OnActivationRejected(reason);
                }
            }
            catch (Exception e)
            {
                // Any failure above lands here, such as a one-line reply or a line without '='.
                // The raw reply text becomes the message of a new exception that wraps the
                // original.
                CancelLoadArgs ca = new CancelLoadArgs();
                ca.isError = true;
                ca.exeption = new Exception(responceMessage, e);
                onCancelLoadHandle(this, ca);
            }
        }

        private void OnActivationRejected(RejectReason ra)
        {
            if (ActivationRejected != null)
            {
                ActivationRejected(ra);
            }
        }

        private void OnSuccessedActivation(string serialNumber)
        {
            if (SuccessedActivation != null)
            {
                SuccessedActivation(serialNumber);
            }
        }

        /// <summary>
        /// Only cancels the loader; it neither detaches the loader callbacks nor clears the events.
        /// </summary>
        public void Dispose()
        {
            if (contentLoader != null)
            {
                contentLoader.CancelLoad();
            }
        }
    }
}
