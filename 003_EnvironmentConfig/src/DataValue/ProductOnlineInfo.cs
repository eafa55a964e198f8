/*
 * Groups a product's online addresses as plain strings; each field stays null until a caller
 * assigns it.
 */
namespace EnvironmentConfig.DataValue
{
    public class ProductOnlineInfo
    {
        public string OnlineRestoringKeyUrl;
        public string DownloadLanguagesUrl;
        public string DownloadSkinsUrl;
        public string FeedbackUrl;
        public string ErrorNotifyUrl;
        public string UpdateUrl;
        public string ExcludeListUrl;
        public string FreeRegistrationUrl;
        public string OeratorRequest;
    }
}
