/*
 * Code-behind for the registration form: the constructor fills the links and the country list, the
 * country choice fills the state list, and the password box writes into the view model. OK calls
 * Register, which runs the view model's registration on a worker thread behind a wait dialog and
 * turns the outcome into a number. OkButton_Click maps that number to a message, a retry that
 * replaces, or shutdown on success.
 */
using System;
using System.Diagnostics;
using System.ServiceModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Dralevio.Common.Text;
using QuaraFen.Shared;
using ViewBase = QuaraFen.Shared.ViewBase;
using QuaraFen.ScreensaverConfig.ModuleDefinitions;
using QuaraFen.ScreensaverConfig.ViewModels;
using Microsoft.Practices.Composite.Modularity;
using Microsoft.Practices.Composite.Regions;
using Unity;


namespace QuaraFen.ScreensaverConfig
{
    /// <summary>
    /// Interaction logic for RegisterView.xaml
    /// </summary>
    public partial class RegisterView : ViewBase
    {
        /// <summary>
        /// Resolved from the container in the constructor; all dialog texts, titles and the server
        /// name come from it.
        /// </summary>
        private IStringTable stringTable;

        public RegisterView(IUnityContainer container, RegisterViewModel viewModel) :
            base(viewModel)
        {
            stringTable = container.Resolve<IStringTable>();
            
            InitializeComponent();
            // Focus is set right after InitializeComponent, once the named controls exist.
            MachineNameEdt.Focus();

            string defaultServerName = stringTable["DefaultServerName"];
            RegisterHereLnk.NavigateUri = new Uri("http://" + defaultServerName);
            PasswordLostLnk.NavigateUri = new Uri("http://" + defaultServerName);

            foreach (string country in RegisterViewModel.Countries)
            {
                CountryDrp.Items.Add(country);
            }
            CountryDrp.SelectedIndex = 0;
        }

        private void Hyperlink_Click(object sender, RoutedEventArgs e)
        {
            var hyperlink = sender as Hyperlink;
            if (hyperlink == null)
                return;
            try
            {
                // The link target is handed to the shell, which opens it with the default handler
                // for its scheme; failures are swallowed so the form stays usable.
                Process.Start(new ProcessStartInfo(hyperlink.NavigateUri.ToString()));
            }
            catch 
            { 
                // catch all: if something goes wrong it simply does not open a browser
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Application.Current.Shutdown(0);
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string message;
                // The first attempt never replaces; replacing is only requested after the user
                // agrees at code 201.
                int registerResult = Register(false, out message);

                switch (registerResult)
                {
                    // Example: Register(false) gives 201, the user picks Yes, Register(true) gives
                    // 0, and control falls through to the shutdown at the end of the method.
                    case 201:
                        // Screen name exists; replace or not:
                        MessageBoxResult result =
                            MessageBox.Show(stringTable["ReplaceMachineQstMsg"],
                                            stringTable["RegisterDialogTitle"],
                                            MessageBoxButton.YesNo,
                                            MessageBoxImage.Question);

                        if (result == MessageBoxResult.Yes)
                        {
                            registerResult = Register(true, out message);
                            // A failed replace is reported and keeps the form open; success breaks
                            // to the shutdown below.
                            if (registerResult != 0)
                            {
                                MessageBox.Show(stringTable["RegistrationFailedMsg"] + message,
                                                stringTable["RegisterDialogTitle"]);
                                return;
                            }
                        }
                        else if (result == MessageBoxResult.No)
                        {
                            return;
                        }
                        break;
                    case 202:
                        MessageBox.Show(stringTable["MachineNameExistsMsg"], stringTable["RegisterDialogTitle"]);
                        return;
                    case 203:
                        MessageBox.Show(stringTable["MachineNameInWasteMsg"], stringTable["RegisterDialogTitle"]);
                        return;
                    // Any code without its own case, including -1 from a local exception, shows
                    // the failure text followed by the message from Register.
                    default:
                        MessageBox.Show(stringTable["RegistrationFailedMsg"] + message, stringTable["RegisterDialogTitle"]);
                        return;
                    case 0:
                        // OK, registration succeded
                        break;
                }
            }
            catch (Exception ex)
            {
                // Register catches its own exceptions, so this catch covers the rest of the
                // switch, such as the message boxes.
                MessageBox.Show(stringTable["RegistrationFailedMsg"] + ' ' + ex.Message, 
                                stringTable["RegisterDialogTitle"]);
                return;
            }

            // Exit application
            // this will also quit the service configuration program.
            Application.Current.Shutdown(0);
        }

        /// <summary>
        /// Returns 0 when the action finished without an exception, the fault's integer detail for
        /// a FaultException&lt;int&gt;, and -1 for anything else; errorMessage carries the
        /// exception message. RunAction rethrows what the worker thread threw, which is how service
        /// faults reach these catch blocks.
        /// </summary>
        private int Register(bool replaceIfNameExists, out string errorMessage)
        {
            errorMessage = String.Empty;
            try
            {
                using (var waitDialog = new IndependentWaitDialog(Application.Current.MainWindow, stringTable["RegisteringMsg"],
                                                                  stringTable["WaitDlgTitle"]))
                {
                    // The lambda runs on the worker thread started by RunAction, while this thread
                    // keeps pumping messages until that thread ends.
                    waitDialog.RunAction(() => (ViewModel as RegisterViewModel).Register(replaceIfNameExists));
                }

                return 0;
            }
            catch (FaultException<int> exc)
            {
                errorMessage = exc.Message;
                return exc.Detail;
            }
            catch(Exception ex)
            {
                errorMessage = ex.Message;
                return -1;
            }
        }

        private void CountryDrp_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The list is rebuilt from scratch on each change; only "Germany" and "United States",
            // matched by their exact text, get real state lists.
            StateDrp.Items.Clear();
            bool enableStateDrp = false;

            if (CountryDrp.SelectedItem != null && CountryDrp.SelectedItem.ToString() == "Germany")
            {
                foreach (string name in RegisterViewModel.StatesGermany)
                {
                    StateDrp.Items.Add(name);
                }
                enableStateDrp = true;
            }
            else if (CountryDrp.SelectedItem != null && CountryDrp.SelectedItem.ToString() == "United States")
            {
                foreach (string name in RegisterViewModel.StatesUsa)
                {
                    StateDrp.Items.Add(name);
                }
                enableStateDrp = true;
            }
            else
            {
                // Other countries get a single placeholder entry and a disabled list, so index 0
                // below still selects something.
                StateDrp.Items.Add(stringTable["SelectStateNRDrp"]);
            }
            StateDrp.SelectedIndex = 0;
            StateDrp.IsEnabled = enableStateDrp;
        }

        /// <summary>
        /// A PasswordBox's Password cannot be bound in XAML, so each change is copied into the view
        /// model by hand.
        /// </summary>
        private void PasswordEdt_PasswordChanged(object sender, RoutedEventArgs e)
        {
            (ViewModel as RegisterViewModel).Password = PasswordEdt.Password;
        }
    }
}
