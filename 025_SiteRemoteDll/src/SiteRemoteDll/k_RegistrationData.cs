namespace SiteRemoteDll
{
    using System;

    /// <summary>
    /// This machine's registration with the remote-management server: what the service reports
    /// and what the registration dialog asks for.
    /// </summary>
    public class k_RegistrationData
    {
        public bool mb_Registered;
        public string ms_HostName;
        public int mi_Port;
        public int mi_WebServicePort;
        public Guid machineGuid;
        public string ms_TerminalName;
        public string ms_ClientVersion;
        public string ms_UserName;
        public string ms_Password;
        public string ms_Street1;
        public string ms_City;
        public string ms_PostalCode;
        public string ms_State;
        public string ms_Country;
        public string ms_MobileNumber;
        public string ms_Notes;
    }
}
