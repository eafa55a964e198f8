/*
 * Shows the feedback form for the suite's product info, or for a component named by the first
 * argument, and reports any failure in an exception dialog.
 */
using System;
using System.Windows.Forms;
using TouchCommanderEnviromentConfig;
using EnvironmentConfig.DataValue;
using CommonDialog;

namespace feedback
{
    class feedback
    {
        [STAThread]
        static void Main(string[] args)
        {
            try
            {
                ProductInfo productInfo = TouchCommanderSuiteEnviroments.CreateSuiteInfo();
                if (args.Length > 0)
                {
                    ProductInfo cmdProdInfo = TouchCommanderSuiteRegistryConfigInfo.CreateComponentProductInfo(args[0]);
                    // The component keeps its own identity but takes its online, language and
                    // component settings from the suite.
                    cmdProdInfo.productOnlineInfo = productInfo.productOnlineInfo;
                    cmdProdInfo.langInfo = productInfo.langInfo;
                    cmdProdInfo.Components = productInfo.Components;

                    productInfo = cmdProdInfo;
                }
                // Only an empty reseller id gets the fixed default; a null one is left unchanged.
                if (productInfo.ResellerId == "") productInfo.ResellerId = "Jalnovex";

                FeedbackForm.ShowFeedback(productInfo);
            }
            catch (Exception esp)
            {
                DialogHelper.ShowDialogException(esp, "FeedBack");
            }
        }
    }
}
