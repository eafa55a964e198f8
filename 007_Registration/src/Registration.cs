/*
 * Command-line entry point that runs free registration, ordering or key restoring through one
 * ActivationController, chosen by the first argument, and shows any exception in a dialog.
 */
using System;
using CommonDialog.Activation;
using System.Windows.Forms;
using TouchCommanderEnviromentConfig;

namespace Registration
{
    class Registration
    {
        #region メイン
        static void Main(string[] args)
        {
            try
            {
                // With no argument the program exits without doing anything.
                if (args.Length < 1)
                    return;

                ActivationController controller = new ActivationController(TouchCommanderSuiteEnviroments.CreateSuiteInfo(),
                                                                            EnvironmentConfig.License.Locker.Instance);

                // The comparison ignores case and surrounding spaces, and an unrecognized word
                // runs nothing.
                if (args[0].ToLower().Trim() == "registration")
                {
                    // 無料登録処理を実行する
                    controller.ExecFreeRegistration();
                    Application.Exit();
                }
                else if (args[0].ToLower().Trim() == "ordering")
                {
                    // Prefers SMS ordering when it is available, otherwise online purchasing.
                    if(controller.IsAvaliableSmsSending())
                        controller.ExecSmsOrder();
                    else
                        controller.ExecOnlinePurchasing();
                    Application.Exit();
                }
                else if (args[0].ToLower().Trim() == "restore")
                {
                    controller.ExecRestoringKey();
                    Application.Exit();
                }
            }
            catch(Exception ex)
            {
                // This also catches failures from building the controller, which are reported
                // under the Registration caption.
                DialogHelper.ShowDialogException(ex, "Registration");
            }
        }
        #endregion

    }
}
