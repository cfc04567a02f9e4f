using System;
using System.Linq;
using Dralevio.Common.Text;
using Dralevio.Longinus.Client.Service;
using Dralevio.Longinus.Common.Contracts.Service;
using Unity;
using QuaraFen.Shared;

namespace QuaraFen.ScreensaverConfig.ViewModels
{
    /// <summary>
    /// The registration form (RegisterView binds its fields here) and the registration of this
    /// machine with the remote-management server through the remote client service, as 025's
    /// registration page does it. The service refuses with FaultException&lt;int&gt;: 201 the name
    /// exists (register again with replaceIfNameExists to replace it), 202 the name exists, 203 the
    /// name is in the waste bin, 104 wrong user name or password.
    /// </summary>
    public class RegisterViewModel : ViewModelBase
    {
        public static readonly string[] Countries =
        {
            "Afghanistan", "Albania", "Algeria", "Andorra", "Angola", "Antigua and Barbuda", "Argentina", "Armenia",
            "Australia", "Austria", "Azerbaijan", "Bahamas", "Bahrain", "Bangladesh", "Barbados", "Belarus", "Belgium",
            "Belize", "Benin", "Bhutan", "Bolivia", "Bosnia and Herzegovina", "Botswana", "Brazil", "Brunei", "Bulgaria",
            "Burkina Faso", "Burundi", "Cambodia", "Cameroon", "Canada", "Cape Verde", "Central African Republic", "Chad",
            "Chile", "China", "Colombia", "Comoros", "Congo", "Costa Rica", "Croatia", "Cuba", "Cyprus", "Czech Republic",
            "Democratic Republic of the Congo", "Denmark", "Djibouti", "Dominica", "Dominican Republic", "Ecuador", "Egypt",
            "El Salvador", "Equatorial Guinea", "Eritrea", "Estonia", "Eswatini", "Ethiopia", "Fiji", "Finland", "France",
            "Gabon", "Gambia", "Georgia", "Germany", "Ghana", "Greece", "Grenada", "Guatemala", "Guinea", "Guinea-Bissau",
            "Guyana", "Haiti", "Honduras", "Hungary", "Iceland", "India", "Indonesia", "Iran", "Iraq", "Ireland", "Israel",
            "Italy", "Ivory Coast", "Jamaica", "Japan", "Jordan", "Kazakhstan", "Kenya", "Kiribati", "Kuwait", "Kyrgyzstan",
            "Laos", "Latvia", "Lebanon", "Lesotho", "Liberia", "Libya", "Liechtenstein", "Lithuania", "Luxembourg",
            "Madagascar", "Malawi", "Malaysia", "Maldives", "Mali", "Malta", "Marshall Islands", "Mauritania", "Mauritius",
            "Mexico", "Micronesia", "Moldova", "Monaco", "Mongolia", "Montenegro", "Morocco", "Mozambique", "Myanmar",
            "Namibia", "Nauru", "Nepal", "Netherlands", "New Zealand", "Nicaragua", "Niger", "Nigeria", "North Korea",
            "North Macedonia", "Norway", "Oman", "Pakistan", "Palau", "Panama", "Papua New Guinea", "Paraguay", "Peru",
            "Philippines", "Poland", "Portugal", "Qatar", "Romania", "Russia", "Rwanda", "Saint Kitts and Nevis",
            "Saint Lucia", "Saint Vincent and the Grenadines", "Samoa", "San Marino", "Sao Tome and Principe",
            "Saudi Arabia", "Senegal", "Serbia", "Seychelles", "Sierra Leone", "Singapore", "Slovakia", "Slovenia",
            "Solomon Islands", "Somalia", "South Africa", "South Korea", "South Sudan", "Spain", "Sri Lanka", "Sudan",
            "Suriname", "Sweden", "Switzerland", "Syria", "Taiwan", "Tajikistan", "Tanzania", "Thailand", "Timor-Leste",
            "Togo", "Tonga", "Trinidad and Tobago", "Tunisia", "Turkey", "Turkmenistan", "Tuvalu", "Uganda", "Ukraine",
            "United Arab Emirates", "United Kingdom", "United States", "Uruguay", "Uzbekistan", "Vanuatu", "Vatican City",
            "Venezuela", "Vietnam", "Yemen", "Zambia", "Zimbabwe"
        };

        public static readonly string[] StatesGermany =
        {
            "Baden-Württemberg", "Bavaria", "Berlin", "Brandenburg", "Bremen", "Hamburg", "Hesse", "Lower Saxony",
            "Mecklenburg-Western Pomerania", "North Rhine-Westphalia", "Rhineland-Palatinate", "Saarland", "Saxony",
            "Saxony-Anhalt", "Schleswig-Holstein", "Thuringia"
        };

        public static readonly string[] StatesUsa =
        {
            "Alabama", "Alaska", "Arizona", "Arkansas", "California", "Colorado", "Connecticut", "Delaware",
            "District of Columbia", "Florida", "Georgia", "Hawaii", "Idaho", "Illinois", "Indiana", "Iowa", "Kansas",
            "Kentucky", "Louisiana", "Maine", "Maryland", "Massachusetts", "Michigan", "Minnesota", "Mississippi",
            "Missouri", "Montana", "Nebraska", "Nevada", "New Hampshire", "New Jersey", "New Mexico", "New York",
            "North Carolina", "North Dakota", "Ohio", "Oklahoma", "Oregon", "Pennsylvania", "Rhode Island",
            "South Carolina", "South Dakota", "Tennessee", "Texas", "Utah", "Vermont", "Virginia", "Washington",
            "West Virginia", "Wisconsin", "Wyoming"
        };

        /// <summary>
        /// The machine's name defaults to the computer's, the server to the string table's
        /// DefaultServerName, the port to the server's usual one.
        /// </summary>
        public RegisterViewModel(IUnityContainer container)
            : base(container)
        {
            MachineName = Environment.MachineName;
            ServerName = container.Resolve<IStringTable>()["DefaultServerName"];
            Port = 8086;
        }

        public string MachineName { get; set; }
        public int Port { get; set; }
        public string ServerName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string StreetNo { get; set; }
        public string Street { get; set; }
        public string ZipCode { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Country { get; set; }
        public string Comments { get; set; }

        /// <summary>
        /// Runs on the wait dialog's worker thread. A state is sent only when it is one of the
        /// country's states (the box of other countries holds a placeholder).
        /// </summary>
        public void Register(bool replaceIfNameExists)
        {
            var states = Country == "Germany" ? StatesGermany : Country == "United States" ? StatesUsa : new string[0];
            using (var client = new k_ServiceClientBase<IClientRegistration>())
            {
                client.Face.Register(UserName, Password, ServerName, Port, MachineName, (Street + " " + StreetNo).Trim(), City,
                    ZipCode, states.Contains(State) ? State : "", Country, "", ClientProductFeatures.Siteremote, Comments,
                    replaceIfNameExists);

                bool registered;
                string serverName;
                int serverPort, webServicePort;
                Guid machineGuid;
                client.Face.GetRegistrationData(out registered, out serverName, out serverPort, out webServicePort, out machineGuid);
                if (!registered)
                    throw new InvalidOperationException("Fatal error on Register");
            }
        }
    }
}
