using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.Win32;


namespace DeviceSettings
{
    /// <summary>
    /// Delivers functions to read and write the proxy settings (Url and port)
    /// and the settings of the network adapter.
    /// </summary>
    public static class Internet
    {
        private const uint cdwInternetOpenTypePreconfig = 0;        // use registry configuration
        private const uint cdwInternetOpenTypeDirect = 1;           // direct to net
        private const uint cdwInternetOpenTypeProxy = 3;            // via named proxy
        private const uint cdwInternetOpenTypePreconfigWithNoAutoproxy = 4;   // prevent using java/script/INS

        const string m_cstrRegistryKeyProxyServer = "Software\\Microsoft\\Windows\\CurrentVersion\\Internet Settings\\Connections";
        const string m_cstrRegistryValueProxyServer = "DefaultConnectionSettings";

        const string m_cstrRegistryKeyNetworkAdapter = "Comm\\LAN90001\\Parms\\TcpIp";
        const string m_cstrRegistryKeyMacAddress = "Comm\\LAN90001\\Parms";
        const string m_cstrEnableDhcp = "EnableDHCP";
        const string m_cstrMacAddress = "NetworkAddress";
        const string m_cstrIpAddress = "IpAddress";
        const string m_cstrSubnetMask = "Subnetmask";
        const string m_cstrDefaultGateway = "DefaultGateway";
        const string m_cstrDhcpIpAddress = "DhcpIPAddress";
        const string m_cstrDhcpSubnetMask = "DhcpSubnetMask";
        const string m_cstrDhcpDefaultGateway = "DhcpDefaultGateway";
        const string m_cstrDnsList = "DNS";
        const string m_cstrWinsList = "WINS";


        static RegistryKey m_clRegistryKeyProxyServer;
        static RegistryKey m_clRegistryKeyNetworkAdapter;
        #region Proxy

        /*************************************************************************
        * Function          : StoreProxySettings
        * Parameter         : Boolean boActivateProxy, string strProxyAddress,  
        *                     string strPort, boolean boBypassLocal
        * Return            : none
        * Description       : Method stores the proxy settings
        *************************************************************************/
        /// <summary>
        /// Stores dthe IP adress and the port of the proxy server
        /// </summary>
        /// <param name="boActivateProxy">Proxy is activated</param>
        /// <param name="strProxyAddress">IP address of the proxy</param>
        /// <param name="strPort">Proxy port</param>
        /// <param name="boBypassLocal">Activates bypassing the proxy server fo local adresses or web pages</param>
        public static void StoreProxySettings(bool boActivateProxy, string strProxyAddress, string strPort, bool boBypassLocal)
        {
            m_clRegistryKeyProxyServer = Registry.CurrentUser.CreateSubKey(m_cstrRegistryKeyProxyServer);
            string strProxyString = strProxyAddress + ':' + strPort;
            if (boBypassLocal)
            {
                // With bypass on, the bypass list is appended after the address and port; the
                // reader below finds it by its offset after the address-and-port length stored at
                // byte 12.
                strProxyString += "\u0007\0\0\0<local>\0>";
            }
            strProxyString += '\0';   // terminate string with 0

            // The blob is a 16-byte header followed by the ASCII proxy string, so the buffer is
            // the string length plus 16, with one byte per char because ASCII is used below.
            byte[] abystring = new byte[strProxyString.Length + 16];
            // Byte 0 holds 60; the reader never checks it.
            abystring[0] = 60;          // header size = 60
            // length of data column
            byte[] strlaenge = BitConverter.GetBytes((ushort)strProxyString.Length);
            // Bytes 4-5 hold the total string length including the bypass part and the terminating
            // zero; ReadProxySettings uses it as the count of characters to decode.
            strlaenge.CopyTo(abystring, 4);
            // length ip-address and port
            byte[] iplaenge = BitConverter.GetBytes((ushort)(strProxyAddress.Length + strPort.Length + 1));
            iplaenge.CopyTo(abystring, 12);
            // proxy activation
            if (boActivateProxy)
            {
                // Byte 8 is the access type: 3 means via the named proxy, 1 means direct.
                // ReadProxySettings treats only 3 as active.
                abystring[8] = (byte)cdwInternetOpenTypeProxy;
            }
            else
            {
                abystring[8] = (byte)cdwInternetOpenTypeDirect;
            }
            Encoding.ASCII.GetBytes(strProxyString, 0, strProxyString.Length, abystring, 16);	//16 - Offset 16 -> first Element of the proxystring

            object objecting = abystring;

            m_clRegistryKeyProxyServer.SetValue(m_cstrRegistryValueProxyServer, objecting);
            // Flushing makes the new blob persist; without it the value may be lost on power-off.
            Registry.CurrentUser.Flush();

        }
        /*************************************************************************
        * Function          : ReadProxySettings
        * Parameter         : ref Boolean boActivateProxy, ref string strProxyAddress,  
        *                     ref string strPort, ref boolean boBypassLocal
        * Return            : none
        * Description       : Method reads the proxy settings
        *************************************************************************/
        /// <summary>
        /// Reads  the IP adress and the port of the proxy server
        /// </summary>
        /// <param name="boActivateProxy">Proxy is activated</param>
        /// <param name="strProxyAddress">IP address of the proxy</param>
        /// <param name="strPort">Proxy port</param>
        /// <param name="boBypassLocal">Activates bypassing the proxy server fo local adresses or web pages</param>
        public static void ReadProxySettings(ref bool boActivateProxy, ref string strProxyAddress, ref string strPort, ref bool boBypassLocal)
        {
            byte[] abystring;
            object obydaten;

            // CreateSubKey opens the key or creates it empty; if the value is absent, GetValue
            // returns null and the default values are returned.
            m_clRegistryKeyProxyServer = Registry.CurrentUser.CreateSubKey(m_cstrRegistryKeyProxyServer);
            obydaten = m_clRegistryKeyProxyServer.GetValue(m_cstrRegistryValueProxyServer);
            abystring = (byte[])obydaten;
            // Proxy Activation
            if (abystring != null && abystring[8] == cdwInternetOpenTypeProxy)
            {
                boActivateProxy = true;
            }
            else
            {
                boActivateProxy = false;
            }

            // All offsets read here are those written by StoreProxySettings; a blob written in
            // another layout decodes to wrong substrings or throws.
            if (boActivateProxy == true)
            {
                // find length of the proxy-string
                ushort strlaenge = BitConverter.ToUInt16(abystring, 4);
                // find length of ip-address and  port
                ushort iplaenge = BitConverter.ToUInt16(abystring, 12);
                // converts byte array in a string
                string strprox = Encoding.ASCII.GetString(abystring, 16, strlaenge); //16 - Offset 16 -> first Element of the proxystring
                int i = strprox.IndexOf(':');
                if (i >= 0)
                {
                    strProxyAddress = strprox.Substring(0, i);
                    strPort = strprox.Substring((i + 1), iplaenge - (i + 1));
                }
                else
                {
                    strProxyAddress = strprox.Substring(0, strlaenge);
                    strPort = "";
                }

                // Everything after the address and port is the bypass part plus the terminating
                // zero.
                string strlocal = strprox.Substring(iplaenge, strlaenge - iplaenge);
                // The check is "> 0", so a match at the very start of the bypass part does not
                // count; the stored bypass text begins with non-letter characters.
                boBypassLocal = strlocal.IndexOf("local") > 0;
            }
            else
            {
                // default value
                strProxyAddress = "";
                strPort = "";
                boBypassLocal = false;
            }
        }
        #endregion


        #region Network Adapter
        /*************************************************************************
       * Function          : ReadNetworkSettings
       * Parameter         : out string strIpAddress, out string strSubnetMask,
       *                     out string strDefaultGateway, out string strMacAddress
       * Return            : none
       * Description       : Method reads the current network settings
       *************************************************************************/
        /// <summary>
        /// Reads the current network settings from the registry
        /// </summary>
        /// <param name="strIpAddress">IP address</param>
        /// <param name="strSubnetMask">Subnet mask</param>
        /// <param name="strDefaultGateway">Default gateway</param>
        /// <param name="strMacAddress">Mac address</param>
        public static void ReadNetworkSettings(out string strIpAddress, out string strSubnetMask,
            out string strDefaultGateway, out string strMacAddress)
        {

            object objTmp = new object();

            // Both keys sit under the same adapter name; the MAC value is a plain string and is
            // null when not set.
            RegistryKey clRegistryKeyMacAddress = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyMacAddress);
            objTmp = clRegistryKeyMacAddress.GetValue(m_cstrMacAddress);
            strMacAddress = (string)objTmp;

            m_clRegistryKeyNetworkAdapter = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyNetworkAdapter);
            objTmp = m_clRegistryKeyNetworkAdapter.GetValue(m_cstrEnableDhcp);
            // EnableDHCP must exist as a DWORD; a missing value makes the cast throw.
            bool boEnableDhcp = ((int)objTmp > 0);

            // With DHCP on, the addresses the DHCP client stored are returned, not the configured
            // static ones.
            if (boEnableDhcp)
            {
                objTmp = m_clRegistryKeyNetworkAdapter.GetValue(m_cstrDhcpIpAddress);
                strIpAddress = (string)objTmp;
                objTmp = m_clRegistryKeyNetworkAdapter.GetValue(m_cstrDhcpSubnetMask);
                strSubnetMask = (string)objTmp;
                objTmp = m_clRegistryKeyNetworkAdapter.GetValue(m_cstrDhcpDefaultGateway);
                strDefaultGateway = (string)objTmp;
            }
            else
            {
                objTmp = m_clRegistryKeyNetworkAdapter.GetValue(m_cstrIpAddress);
                strIpAddress = (string)objTmp;
                objTmp = m_clRegistryKeyNetworkAdapter.GetValue(m_cstrSubnetMask);
                strSubnetMask = (string)objTmp;
                objTmp = m_clRegistryKeyNetworkAdapter.GetValue(m_cstrDefaultGateway);
                strDefaultGateway = (string)objTmp;
            }

        }

        /*************************************************************************
        * Function          : ReadNetworkAdapterSettings
        * Parameter         : out bool boEnableDhcp,
        *                     out string strIpAddress, out string strSubnetMask,
        *                     out string strDefaultGateway, out string[] astrDns,
        *                     out string[] astrWins)
        * Return            : none
        * Description       : Method reads the current network settings from registry
        *************************************************************************/
        /// <param name="boEnableDhcp">Methode use DHCP</param>
        /// <param name="strIpAddress">IP address</param>
        /// <param name="strSubnetMask">Subnet mask</param>
        /// <param name="strDefaultGateway">Default gateway</param>
        /// <param name="astrDns">DNS address</param>
        /// <param name="astrWins">WINS Address</param>
        public static void ReadNetworkAdapterSettings(out bool boEnableDhcp, out string strIpAddress, out string strSubnetMask,
            out string strDefaultGateway, out string[] astrDns, out string[] astrWins)
        {

            // Unlike ReadNetworkSettings, this always returns the static values, even when DHCP is
            // on; missing values come back as null.
            m_clRegistryKeyNetworkAdapter = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyNetworkAdapter);

            object objTmp = new object();
            
            objTmp = m_clRegistryKeyNetworkAdapter.GetValue(m_cstrEnableDhcp);            
            boEnableDhcp = ((int)objTmp > 0);
            
            objTmp = m_clRegistryKeyNetworkAdapter.GetValue(m_cstrIpAddress);            
            strIpAddress = (string)objTmp;            

            objTmp = m_clRegistryKeyNetworkAdapter.GetValue(m_cstrSubnetMask);            
            strSubnetMask = (string)objTmp;            

            objTmp = m_clRegistryKeyNetworkAdapter.GetValue(m_cstrDefaultGateway);            
            strDefaultGateway = (string)objTmp;            

            objTmp = m_clRegistryKeyNetworkAdapter.GetValue(m_cstrDnsList);            
            astrDns = (string[])objTmp; 
            
            objTmp = m_clRegistryKeyNetworkAdapter.GetValue(m_cstrWinsList);            
            astrWins = (string[])objTmp;

        }
        /*************************************************************************
       * Function          : StoreNetworkAdapterSettingsEnableDhcp
       * Parameter         : string[] astrDns, string[] astrWins
       * Return            : bool
       * Description       : Activates DHCP in the registration
       *************************************************************************/
        /// <summary>
        /// Writes the new values in the registry
        /// </summary>
        /// <param name="astrDns">DNS</param>
        /// <param name="astrWins">WINS</param>
        public static bool StoreNetworkAdapterSettingsEnableDhcp(string[] astrDns, string[] astrWins)
        {
            // Returns true only when DHCP was off before, which tells the caller the address will
            // change.
            m_clRegistryKeyNetworkAdapter = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyNetworkAdapter);

            bool boIpAdressChanged = false;
            // Read before writing so the previous DHCP state can be compared.
            bool boEnableDhcpOld = ((int)m_clRegistryKeyNetworkAdapter.GetValue(m_cstrEnableDhcp)) > 0;

            // DNS and WINS are stored as multi-string values; a null array makes SetValue throw.
            m_clRegistryKeyNetworkAdapter.SetValue(m_cstrEnableDhcp, (int)1);
            m_clRegistryKeyNetworkAdapter.SetValue(m_cstrDnsList, astrDns);
            m_clRegistryKeyNetworkAdapter.SetValue(m_cstrWinsList, astrWins);

            Registry.LocalMachine.Flush();

            // to find out the necessity of changing IP adresses is not necessary every time
            // Active DHCP causes changes of address
            boIpAdressChanged = (boEnableDhcpOld != true);

            return (boIpAdressChanged);
        }
        /*************************************************************************
        * Function          : StoreNetworkAdapterSettingsDisableDhcp
        * Parameter         : string strIpAddress, string strSubnetMask, 
        *                     string strDefaultGateway, string[] astrDns, 
        *                     string[] astrWins
        * Return            : bool
        * Description       : deactives the DHCP in the registration
        *************************************************************************/    
        /// <summary>
        /// Writes the new values in the registry
        /// </summary>
        /// <param name="strIpAddress">IP Adress</param>
        /// <param name="strSubnetMask">Subnet mask</param>
        /// <param name="strDefaultGateway">Default gateway</param>
        /// <param name="astrDns">DNS</param>
        /// <param name="astrWins">WINS</param>
        public static bool StoreNetworkAdapterSettingsDisableDhcp(string strIpAddress, string strSubnetMask,
            string strDefaultGateway, string[] astrDns, string[] astrWins)
        {

            bool boIpAdressChanged = false;

            m_clRegistryKeyNetworkAdapter = Registry.LocalMachine.CreateSubKey(m_cstrRegistryKeyNetworkAdapter);

            // The old values are read first so the return value can report whether anything
            // affecting the address changed; a missing old string counts as a change.
            bool boEnableDhcpOld = ((int)m_clRegistryKeyNetworkAdapter.GetValue(m_cstrEnableDhcp)) > 0;
            string strIpAddressOld = (string)m_clRegistryKeyNetworkAdapter.GetValue(m_cstrIpAddress);            
            string strSubnetMaskOld = (string)m_clRegistryKeyNetworkAdapter.GetValue(m_cstrSubnetMask);            
            string strDefaultGatewayOld = (string)m_clRegistryKeyNetworkAdapter.GetValue(m_cstrDefaultGateway);            

            m_clRegistryKeyNetworkAdapter.SetValue(m_cstrEnableDhcp, (int)0);
            m_clRegistryKeyNetworkAdapter.SetValue(m_cstrIpAddress, strIpAddress);
            m_clRegistryKeyNetworkAdapter.SetValue(m_cstrSubnetMask, strSubnetMask);
            m_clRegistryKeyNetworkAdapter.SetValue(m_cstrDefaultGateway, strDefaultGateway);
            m_clRegistryKeyNetworkAdapter.SetValue(m_cstrDnsList, astrDns);
            m_clRegistryKeyNetworkAdapter.SetValue(m_cstrWinsList, astrWins);

            Registry.LocalMachine.Flush();

            // Switching off DHCP always counts as a change, as does any difference in address,
            // mask or gateway.
            boIpAdressChanged |= (boEnableDhcpOld != false);
            boIpAdressChanged |= (string.Compare(strIpAddressOld, strIpAddress) != 0);
            boIpAdressChanged |= (string.Compare(strSubnetMaskOld, strSubnetMask) != 0);
            boIpAdressChanged |= (string.Compare(strDefaultGatewayOld, strDefaultGateway) != 0);

            // to find out the necessity of changing IP adresses is not necessary every time
            // Active DHCP causes changes of address

            return (boIpAdressChanged);
        }
        #endregion

    }
}
