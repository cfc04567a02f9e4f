/*
 * Code-behind for the unregister form. Unregister and RemoveRegistration each run a view-model
 * call on a worker thread behind a wait dialog and report the outcome. OnOkBtnClick uses the
 * number Unregister returns to decide whether to refresh MainView, to offer or perform removal of
 * the local registration data, or to show an error. Cancel ends the application, and the password
 * box writes into the view model on each change.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Unity;
using Dralevio.Common.Text;
using QuaraFen.Shared;
using ViewBase = QuaraFen.Shared.ViewBase;
using QuaraFen.ScreensaverConfig.ModuleDefinitions;
using QuaraFen.ScreensaverConfig.ViewModels;


namespace QuaraFen.ScreensaverConfig
{
    /// <summary>
    /// Interaction logic for UnregisterView.xaml
    /// </summary>
    public partial class UnregisterView : ViewBase
    {
        private IStringTable stringTable;
        /// <summary>
        /// Used after a successful unregister to find the view active in "MainRegion".
        /// </summary>
        private IRegionManager regionManager;

        public UnregisterView(IUnityContainer container, UnregisterViewModel viewModel) :
            base(viewModel)
        {
            regionManager = container.Resolve<IRegionManager>();
            stringTable = container.Resolve<IStringTable>();
            
            InitializeComponent();
            this.PasswordLostLnk.NavigateUri = new Uri("http://" + stringTable["DefaultServerName"].TrimEnd('/') + "/pub/forgotpwd/forgotpwd.aspx");
            this.UserNameEdt.Focus();
        }

        private void OnCancelBtnClick(object ak_Sender, EventArgs ak_EventArgs)
        {
             Application.Current.Shutdown(0);
        }

        private void OnOkBtnClick(object ak_Sender, EventArgs ak_EventArgs)
        {
            // 0 = "unregistration succeeded"
            // Anything else is some type of error.
            string errorMessage;
            // Result codes are 0 for success, -1 for an exception that is not a
            // FaultException<int>, and otherwise the fault's integer detail.
            int unregisterResult = Unregister(out errorMessage);
            switch (unregisterResult)
            {
                case 0:
                    // Unregistration succeeded, refresh the main view
                    var mainRegion = regionManager.Regions["MainRegion"];
                    // Only the first active view is taken, and it is cast to MainView, which
                    // Module registers in this region.
                    var vie = mainRegion.ActiveViews;
                    System.Collections.IEnumerator enumerator = vie.GetEnumerator();
                    enumerator.MoveNext();
                    MainView mainView = (MainView)enumerator.Current;
                    mainView.Refresh();
                    break;
                // The user chooses here: Yes tries to remove the local registration data and shows
                // a second message if that fails, while No just closes the message box and leaves
                // the form as it is.
                case -1:
                    // Otherwhise some non software error ocurred whilst unregistration
                    MessageBoxResult res = MessageBox.Show(stringTable["UnregistrationFailedMsg"] + " " + errorMessage + "\n" + stringTable["RemoveRegMsg"], 
                                                           stringTable["UnregisterDialogTitle"], 
                                                           MessageBoxButton.YesNo);
                    if (res == MessageBoxResult.Yes)
                    {
                        // Ask the user if the registration data (screen names have to be removed
                        // since unregistration failed
                        if (!RemoveRegistration(out errorMessage))
                        {
                            MessageBox.Show(stringTable["RemoveRegFailedMsg"] + " " + errorMessage,
                                            stringTable["UnregisterDialogTitle"]);
                            return;
                        }
                    }
                    break;
                // No question is asked here and removal runs at once; on success the switch just
                // ends, without refreshing the main view.
                case 115:
                    // Delete registration data if tried to unregister with no previous registration data
                    if (!RemoveRegistration(out errorMessage))
                    {
                        MessageBox.Show(stringTable["RemoveRegFailedMsg"] + " " + errorMessage, 
                                        stringTable["UnregisterDialogTitle"]);
                        return;
                    }
                    break;
                // Any other code, such as a fault detail without its own case, only shows the
                // failure text with the message.
                default:
                    // Tell user about the problem: OK
					MessageBox.Show(stringTable["UnregistrationFailedMsg"] + ' ' + errorMessage, 
                                    stringTable["UnregisterDialogTitle"], MessageBoxButton.OK);
					break;
			}
        }

        /// <summary>
        /// click handler for the hyperlinks
        /// uses the Uri as url and opens browser
        /// </summary>
        /// <param name="sender">Hyperlink</param>
        /// <param name="e"></param>
        public void BrowserLink(Object sender, EventArgs e)
        {
            // Same pattern as the register form: the link is opened through the shell and errors
            // are swallowed.
            var hyperlink = sender as Hyperlink;
            if (hyperlink == null)
                return;
            try
            {
                Process.Start(new ProcessStartInfo(hyperlink.NavigateUri.ToString()));
            }
            catch
            { 
                // catch all: if something goes wrong it simply does not open a browser
            }
        }

        /// <summary>
        /// Returns true and a null message when the view model's RemoveRegistrationData finished
        /// without an exception, otherwise false with the exception's message; every exception type
        /// is treated the same.
        /// </summary>
        private bool RemoveRegistration(out string as_ErrorMessage)
        {
            try
            {
                using (var waitDialog = new IndependentWaitDialog(Application.Current.MainWindow, 
                                                                  stringTable["RemovingRegMsg"],
                                                                  stringTable["WaitDlgTitle"]))
                {
                    // RunAction disables the owner window, pumps messages until the worker thread
                    // ends, and rethrows that thread's exception here.
                    waitDialog.RunAction(() => (ViewModel as UnregisterViewModel).RemoveRegistrationData());
                }
                as_ErrorMessage = null;
                return true;
            }
            catch (Exception ex)
            {
                as_ErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Unlike RemoveRegistration, it maps a FaultException&lt;int&gt; to its integer detail so
        /// the caller can branch on the code; as_ErrorMessage is null on success.
        /// </summary>
        private int Unregister(out string as_ErrorMessage)
        {
            try
            {
                using (var waitDialog = new IndependentWaitDialog(Application.Current.MainWindow, 
                                                                  stringTable["UnregisteringMsg"],
                                                                  stringTable["WaitDlgTitle"]))
                {
                    waitDialog.RunAction(() => (ViewModel as UnregisterViewModel).Unregister());
                }
                as_ErrorMessage = null;
                // 0 = "unregistration succeeded"
                return 0;
            }
            catch(FaultException<int> exf)
            {
              as_ErrorMessage = exf.Message;
              // Example: a fault with detail 115 returns 115, and OnOkBtnClick then removes the
              // local registration data.
              return exf.Detail;
            }
            catch (Exception exception)
            {
                as_ErrorMessage = exception.Message;
                // Unknown error
                return -1;
            }
        }

        /// <summary>
        /// PasswordBox.Password is not bindable, so each change is copied into the view model.
        /// </summary>
        private void PasswordEdt_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (ViewModel as UnregisterViewModel).Password = PasswordEdt.Password;
        }
    }
}
