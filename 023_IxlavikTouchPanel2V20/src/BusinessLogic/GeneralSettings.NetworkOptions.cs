/*
 * Holds the editable panel settings as properties of one partial settings element:
 * password-protected shortcuts and the user level each one requires, network addressing, browser
 * proxy and pages, service contact data, and the captions of the commissioning and data-exchange
 * screens. Every setter compares the new value with its backing field, and only on a change stores
 * it and reports the old and new value through PropertyChanged. The switches marked
 * AffectsPropertyVisibility do this inside an undo transaction and then call
 * PropertyVisibilityChanged. Many getters fill a missing value lazily from a default or localized
 * resource text and write it into the field without any change notification. The Company getter
 * also seeds the address, phone and homepage fields, so its first read decides their defaults.
 */
namespace Ixlavik.TouchPanel2V20.BusinessLogic
{
    using System;

    public partial class GeneralSettings : Element
    {
        #region Passwordschutz

        ///<summary>
        /// Die Parameter-Shortcut-Passworteingabe der Maildaten- und Konfigurationsdateien für aktiviert/deaktiviert von Button_DataExchange.
        ///</summary>
        [DisplayOrder(860)]
        [LocalizedText(">ElementGeneralSettings_PasswordProtectionDataExchange", "8|PropCategory_CaptionPasswordProtection")]
        [System.ComponentModel.DefaultValue(false)]
        [AffectsPropertyVisibility]
        public bool PasswordProtectionDataExchange
        {
            // Returns the backing field directly. The DefaultValue(false) attribute assigns
            // nothing itself; it only declares the default to designers and serializers that read
            // it.
            get { return m_boPasswordProtectionDataExchange; }
            // The setter runs a fixed sequence: equality check, undo transaction, store, notify,
            // visibility refresh, then close the transaction. Any new step belongs inside the try,
            // so that a failure still ends the transaction.
            set
            {
                // Object.Equals boxes both bools and compares their values. Assigning the current
                // value therefore returns at once, without opening an undo transaction or raising
                // a notification.
                if (!Object.Equals(value, m_boPasswordProtectionDataExchange))
                {
                    // The transaction is opened before the field is touched, so the store, the
                    // PropertyChanged call and the visibility refresh all happen while it is open.
                    ParentUndoUnit clUndoUnit = StartUndoTransaction();
                    try
                    {
                        // The old value must be read before the assignment below, because
                        // PropertyChanged receives both values, for example false then true when
                        // the switch is turned on.
                        bool boOldValue = m_boPasswordProtectionDataExchange;
                        m_boPasswordProtectionDataExchange = value;
                        PropertyChanged("PasswordProtectionDataExchange", boOldValue, m_boPasswordProtectionDataExchange);

                        // Runs after the field and the change notification are updated, so
                        // whatever it evaluates already sees the new switch state.
                        PropertyVisibilityChanged();

                        // On success the transaction is closed with the default completion, in
                        // contrast to the explicit false passed in the catch block.
                        EndUndoTransaction(clUndoUnit);
                    }
                    catch (Exception)
                    {
                        // Any exception from the notification or the visibility refresh ends the
                        // open transaction with false before it escapes, so no transaction is left
                        // open. The bare throw below rethrows the same exception with its stack
                        // trace intact.
                        EndUndoTransaction(clUndoUnit, false);
                        throw;
                    }
                }
            }
        }

        ///<summary>
        /// Die Benutzerebene, ab der die Parameter geändert werden: im Datenaustausch.
        ///</summary>
        [DisplayOrder(861)]
        [LocalizedText(">>ElementGeneralSettings_PasswordUserDataExchange", "8|PropCategory_CaptionPasswordProtection")]
        public UserRef PasswordUserDataExchange
        {
            get
            {
                // A null field and an empty UserRef both count as unset. Either is replaced by a
                // UserRef built from the UInt16 value 0, with the cast selecting the UInt16
                // constructor overload, so this getter never returns null.
                if (m_clPasswordUserDataExchange == null || m_clPasswordUserDataExchange.IsEmpty)
                {
                    // The replacement is written straight to the field, without PropertyChanged or
                    // an undo transaction, so listeners are not told about this default.
                    m_clPasswordUserDataExchange = new UserRef((UInt16)0);
                }
                return m_clPasswordUserDataExchange;
            }
            set
            {
                // Object.Equals accepts null on either side, so assigning null is stored and
                // reported as a change. The next read then substitutes a fresh UserRef(0) again.
                if (!Object.Equals(value, m_clPasswordUserDataExchange))
                {
                    // Unlike the switch above, this setter opens no undo transaction and triggers
                    // no visibility refresh; it only stores the value and reports the old and new
                    // value.
                    UserRef clOldValue = m_clPasswordUserDataExchange;
                    m_clPasswordUserDataExchange = value;
                    PropertyChanged("PasswordUserDataExchange", clOldValue, m_clPasswordUserDataExchange);
                }
            }
        }

        ///<summary>
        /// Die Parameter-Shortcut-Passworteingabe für die Skriptdateien aktiviert/deaktiviert von Button_WriteScript.
        ///</summary>
        [DisplayOrder(870)]
        [LocalizedText(">ElementGeneralSettings_PasswordProtectionScriptFile", "8|PropCategory_CaptionPasswordProtection")]
        [System.ComponentModel.DefaultValue(true)]
        [AffectsPropertyVisibility]
        public bool PasswordProtectionScriptFile
        {
            get { return m_boPasswordProtectionScriptFile; }
            // Same undo-guarded sequence as PasswordProtectionDataExchange. Its DefaultValue
            // attribute declares true instead of false, which again is metadata only and does not
            // set the field.
            set
            {
                if (!Object.Equals(value, m_boPasswordProtectionScriptFile))
                {
                    // Opening the transaction before the store keeps the change, its notification
                    // and the visibility refresh in one transaction. On failure, the catch below
                    // ends it with false and rethrows.
                    ParentUndoUnit clUndoUnit = StartUndoTransaction();
                    try
                    {
                        bool boOldValue = m_boPasswordProtectionScriptFile;
                        m_boPasswordProtectionScriptFile = value;
                        PropertyChanged("PasswordProtectionScriptFile", boOldValue, m_boPasswordProtectionScriptFile);

                        // Called only after the new value is stored and announced, so a visibility
                        // evaluation never sees the old script-file switch state.
                        PropertyVisibilityChanged();

                        EndUndoTransaction(clUndoUnit);
                    }
                    catch (Exception)
                    {
                        // Ends the transaction as not completed before rethrowing, so a failing
                        // listener does not leave the undo system with an open transaction.
                        EndUndoTransaction(clUndoUnit, false);
                        throw;
                    }
                }
            }
        }

        ///<summary>
        /// Die Benutzerebene, ab der die Parameter geändert werden: im Skript.
        ///</summary>
        [DisplayOrder(871)]
        [LocalizedText(">>ElementGeneralSettings_PasswordUserScriptFile", "8|PropCategory_CaptionPasswordProtection")]
        public UserRef PasswordUserScriptFile
        {
            get
            {
                // Same lazy substitution as PasswordUserDataExchange. A null or empty reference
                // becomes a UserRef built from 0 and is stored silently, so merely reading this
                // property can change the field without any change event.
                if (m_clPasswordUserScriptFile == null || m_clPasswordUserScriptFile.IsEmpty)
                {
                    m_clPasswordUserScriptFile = new UserRef((UInt16)0);
                }
                return m_clPasswordUserScriptFile;
            }
            set
            {
                // Plain store-and-notify with no undo transaction. A null assignment is reported,
                // and the next read replaces it with UserRef(0).
                if (!Object.Equals(value, m_clPasswordUserScriptFile))
                {
                    UserRef clOldValue = m_clPasswordUserScriptFile;
                    m_clPasswordUserScriptFile = value;
                    PropertyChanged("PasswordUserScriptFile", clOldValue, m_clPasswordUserScriptFile);
                }
            }
        }

        ///<summary>
        /// Die Parameter-Shortcut-Passworteingabe für die Einlesung für die Datei BrowserLinks.htm aktiviert/deaktiviert, wäre nötig.
        ///</summary>
        [DisplayOrder(880)]
        [LocalizedText(">ElementGeneralSettings_PasswordProtectionEditBrowserLink", "8|PropCategory_CaptionPasswordProtection")]
        [System.ComponentModel.DefaultValue(false)]
        [AffectsPropertyVisibility]
        public bool PasswordProtectionEditBrowserLink
        {
            get { return m_boPasswordProtectionEditBrowserLink; }
            set
            {
                // Same boxed equality check as the other two password switches, so re-assigning
                // the current value neither starts an undo transaction nor refreshes visibility.
                if (!Object.Equals(value, m_boPasswordProtectionEditBrowserLink))
                {
                    // The undo transaction brackets the store, the notification and the visibility
                    // refresh, exactly as for the data-exchange and script-file switches.
                    ParentUndoUnit clUndoUnit = StartUndoTransaction();
                    try
                    {
                        bool boOldValue = m_boPasswordProtectionEditBrowserLink;
                        m_boPasswordProtectionEditBrowserLink = value;
                        PropertyChanged("PasswordProtectionEditBrowserLink", boOldValue, m_boPasswordProtectionEditBrowserLink);

                        // Runs after the new browser-link switch value is stored, so any dependent
                        // visibility is computed from it.
                        PropertyVisibilityChanged();

                        EndUndoTransaction(clUndoUnit);
                    }
                    catch (Exception)
                    {
                        // Failure path: the transaction is ended with false and the original
                        // exception continues to the caller.
                        EndUndoTransaction(clUndoUnit, false);
                        throw;
                    }
                }
            }
        }

        ///<summary>
        /// Die Benutzerebene, ab der die Parameter geändert werden: im BrowserLinks.htm.
        ///</summary>
        [DisplayOrder(881)]
        [LocalizedText(">>ElementGeneralSettings_PasswordUserEditBrowserLink", "8|PropCategory_CaptionPasswordProtection")]
        public UserRef PasswordUserEditBrowserLink
        {
            get
            {
                // Null or empty falls back to UserRef(0), as for the other two user-level
                // properties. Each of the three keeps its own field, so their defaults are created
                // independently of one another.
                if (m_clPasswordUserEditBrowserLink == null || m_clPasswordUserEditBrowserLink.IsEmpty)
                {
                    m_clPasswordUserEditBrowserLink = new UserRef((UInt16)0);
                }
                return m_clPasswordUserEditBrowserLink;
            }
            set
            {
                // Stores any differing value, including null, and reports it; there is no undo
                // transaction and no visibility refresh here.
                if (!Object.Equals(value, m_clPasswordUserEditBrowserLink))
                {
                    UserRef clOldValue = m_clPasswordUserEditBrowserLink;
                    m_clPasswordUserEditBrowserLink = value;
                    PropertyChanged("PasswordUserEditBrowserLink", clOldValue, m_clPasswordUserEditBrowserLink);
                }
            }
        }



        #endregion

        #region Netzwerkeinstellungen/DHCP

        ///<summary>
        /// Die Angabe, ob die Netzwerkeinstellungen über DHCP bezogen werden.
        ///</summary>
        [DisplayOrder(900)]
        [LocalizedText("ElementGeneralSettings_DhcpEnable", "9|PropCategory_Network")]
        [System.ComponentModel.DefaultValue(true)]
        [AffectsPropertyVisibility]
        public bool DhcpEnable
        {
            // Returns the field unchanged. The IP, mask and gateway getters below do not consult
            // this switch.
            get { return m_boDhcpEnable; }
            set
            {
                // Compares the bools with != directly. For bool this gives the same result as the
                // Object.Equals check of the password switches, without boxing.
                if (value != m_boDhcpEnable)
                {
                    // The change is made inside an undo transaction and followed by
                    // PropertyVisibilityChanged, as with the password switches, so the visibility
                    // refresh sees the new DHCP state.
                    ParentUndoUnit clUndoUnit = StartUndoTransaction();
                    try
                    {
                        bool boOldValue = m_boDhcpEnable;
                        m_boDhcpEnable = value;
                        PropertyChanged("DhcpEnable", boOldValue, m_boDhcpEnable);

                        PropertyVisibilityChanged();

                        EndUndoTransaction(clUndoUnit);
                    }
                    catch (Exception)
                    {
                        // Ends the transaction with false and rethrows, so an exception from a
                        // listener still closes the transaction.
                        EndUndoTransaction(clUndoUnit, false);
                        throw;
                    }
                }
            }
        }

        ///<summary>
        /// Die IP-Adresse. Wenn DHCP genutzt wird, wird diese vom Touchpanel zur Laufzeit ermittelt,
        /// Ansonsten muss der Anwender selber eine IP-Adresse vergeben, die noch nicht im Netzwerk genutzt wird.
        ///</summary>
        [DisplayOrder(901)]
        [LocalizedText(">ElementGeneralSettings_IpAddress", "9|PropCategory_Network")]
        public TextRef IpAddress
        {
            // Returns the stored text as it is. There is no lazy default, so a null field is
            // returned as null.
            get { return m_clIpAddress; }
            set
            {
                // Uses the != operator of TextRef rather than Object.Equals, so what counts as
                // unchanged depends on how TextRef defines that operator.
                if (value != m_clIpAddress)
                {
                    TextRef clOldValue = m_clIpAddress;
                    m_clIpAddress = value;
                    // No undo transaction and no visibility refresh. The setter does not check
                    // DhcpEnable, so an address can be stored while DHCP is on.
                    PropertyChanged("IpAddress", clOldValue, m_clIpAddress);
                }
            }
        }

        ///<summary>
        /// Die Subnetzmaske. Wenn DHCP genutzt wird, wird diese vom Touchpanel zur Laufzeit ermittelt,
        /// Ansonsten muss der Anwender diese Netzwerk-Subnetzmaske angeben.
        ///</summary>
        [DisplayOrder(902)]
        [LocalizedText(">ElementGeneralSettings_SubNetMask", "9|PropCategory_Network")]
        public TextRef SubNetMask
        {
            // Returns the field unchanged; no default mask text is produced here.
            get { return m_clSubNetMask; }
            set
            {
                // The mask is stored without any format check; any TextRef, including null, is
                // accepted if it differs from the current one.
                if (value != m_clSubNetMask)
                {
                    TextRef clOldValue = m_clSubNetMask;
                    m_clSubNetMask = value;
                    PropertyChanged("SubNetMask", clOldValue, m_clSubNetMask);
                }
            }
        }

        ///<summary>
        /// Das Standard-Gateway. Wenn DHCP genutzt wird, wird dieses vom Touchpanel zur Laufzeit ermittelt,
        /// Ansonsten muss der Anwender dieses Standard-Gateway angeben.
        ///</summary>
        [DisplayOrder(903)]
        [LocalizedText(">ElementGeneralSettings_DefaultGateway", "9|PropCategory_Network")]
        public TextRef DefaultGateway
        {
            // Plain accessor; the gateway has no lazy default, unlike the proxy port and browser
            // pages further down.
            get { return m_clDefaultGateway; }
            set
            {
                // Same != comparison and plain store-and-notify as IpAddress and SubNetMask.
                if (value != m_clDefaultGateway)
                {
                    TextRef clOldValue = m_clDefaultGateway;
                    m_clDefaultGateway = value;
                    PropertyChanged("DefaultGateway", clOldValue, m_clDefaultGateway);
                }
            }
        }

        /// <summary>
        /// Plain text setting without a lazy default: the getter returns the field as is, possibly
        /// null, and the setter stores any differing TextRef and raises PropertyChanged with the
        /// old and new value.
        /// </summary>
        [DisplayOrder(910)]
        [LocalizedText("ElementGeneralSettings_DNS1", "9|PropCategory_Network")]
        public TextRef DNS1
        {
            get { return m_clDNS1; }
            set
            {
                if (value != m_clDNS1)
                {
                    TextRef clOldValue = m_clDNS1;
                    m_clDNS1 = value;
                    PropertyChanged("DNS1", clOldValue, m_clDNS1);
                }
            }
        }

        /// <summary>
        /// Same plain pattern as DNS1 but with its own field. Nothing ties the two entries together
        /// or orders them.
        /// </summary>
        [DisplayOrder(911)]
        [LocalizedText("ElementGeneralSettings_DNS2", "9|PropCategory_Network")]
        public TextRef DNS2
        {
            get { return m_clDNS2; }
            set
            {
                if (value != m_clDNS2)
                {
                    TextRef clOldValue = m_clDNS2;
                    m_clDNS2 = value;
                    PropertyChanged("DNS2", clOldValue, m_clDNS2);
                }
            }
        }

        /// <summary>
        /// Plain text setting like DNS1: no default, no undo transaction, no visibility refresh.
        /// </summary>
        [DisplayOrder(920)]
        [LocalizedText("ElementGeneralSettings_Wins1", "9|PropCategory_Network")]
        public TextRef Wins1
        {
            get { return m_clWins1; }
            set
            {
                if (value != m_clWins1)
                {
                    TextRef clOldValue = m_clWins1;
                    m_clWins1 = value;
                    PropertyChanged("Wins1", clOldValue, m_clWins1);
                }
            }
        }

        /// <summary>
        /// Second entry of the same kind as Wins1, kept in a separate field and changed
        /// independently.
        /// </summary>
        [DisplayOrder(921)]
        [LocalizedText("ElementGeneralSettings_Wins2", "9|PropCategory_Network")]
        public TextRef Wins2
        {
            get { return m_clWins2; }
            set
            {
                if (value != m_clWins2)
                {
                    TextRef clOldValue = m_clWins2;
                    m_clWins2 = value;
                    PropertyChanged("Wins2", clOldValue, m_clWins2);
                }
            }
        }

        #endregion

        #region Netzwerkeinstellungen/Proxy

        ///<summary>
        /// Die Angabe, ob der Internetbrowser einen Proxy nutzt.
        ///</summary>
        [LocalizedText("ElementGeneralSettings_ProxyEnable", "10|PropCategory_Browser")]
        [System.ComponentModel.DefaultValue(false)]
        [DisplayOrder(1000)]
        [AffectsPropertyVisibility]
        public bool ProxyEnable
        {
            // Besides driving the visibility refresh, this switch is read by the ProxyPort getter,
            // so its current state decides whether an empty port is replaced by a default.
            get { return m_boProxyEnable; }
            set
            {
                // Direct bool comparison; an unchanged value leaves the undo history and the
                // visibility state untouched.
                if (value != m_boProxyEnable)
                {
                    // Opens the undo transaction before the store, so the proxy switch change, its
                    // notification and the visibility refresh all happen while it is open.
                    ParentUndoUnit clUndoUnit = StartUndoTransaction();
                    try
                    {
                        bool boOldValue = m_boProxyEnable;
                        m_boProxyEnable = value;
                        PropertyChanged("ProxyEnable", boOldValue, m_boProxyEnable);

                        PropertyVisibilityChanged();

                        EndUndoTransaction(clUndoUnit);
                    }
                    catch (Exception)
                    {
                        // Ends the open transaction with false before the exception is rethrown.
                        EndUndoTransaction(clUndoUnit, false);
                        throw;
                    }
                }
            }
        }

        ///<summary>
        /// Die IP-Adresse des Proxy.
        ///</summary>
        [LocalizedText(">ElementGeneralSettings_ProxyAddress", "10|PropCategory_Browser")]
        [DisplayOrder(1001)]
        public TextRef ProxyAddress
        {
            // Returns the address field as is. No default is produced, even when ProxyEnable is
            // true.
            get { return m_clProxyAddress; }
            set
            {
                if (value != m_clProxyAddress)
                {
                    TextRef clOldValue = m_clProxyAddress;
                    m_clProxyAddress = value;
                    PropertyChanged("ProxyAddress", clOldValue, m_clProxyAddress);
                }
            }
        }

        ///<summary>
        /// Der Port des Proxy.
        ///</summary>
        [LocalizedText(">ElementGeneralSettings_ProxyPort", "10|PropCategory_Browser")]
        [DisplayOrder(1002)]
        public TextRef ProxyPort
        {
            // Example: with the port field null and ProxyEnable false, null is returned unchanged.
            // After ProxyEnable becomes true, the next read stores the text from
            // GetDefaultText("8080") in the field and returns it.
            get 
            { 
                // Wenn nichts konfiguriert ist, wird der Default-Wert gesetzt, damit der Anwender einen Anhaltspunkt
                // bekommt, was sinnvoll reinzutragen ist!
                if ((m_clProxyPort == null || m_clProxyPort.IsEmpty) && (ProxyEnable == true))
                {
                    // Stored without PropertyChanged. If the returned text is not empty, it
                    // remains in the field after ProxyEnable is switched off again.
                    m_clProxyPort = GetDefaultText("8080");
                }

                // With the proxy off, the stored value is returned even when it is null or empty,
                // so callers must handle null here.
                return m_clProxyPort; 
            }
            set
            {
                // Setting the port to null or an empty text while the proxy is on is accepted and
                // reported, but the next read replaces it with the default again.
                if (value != m_clProxyPort)
                {
                    TextRef clOldValue = m_clProxyPort;
                    m_clProxyPort = value;
                    PropertyChanged("ProxyPort", clOldValue, m_clProxyPort);
                }
            }
        }

        ///<summary>
        /// Die Angabe, ob der Proxy für lokale Adressen umgangen wird.
        ///</summary>
        [System.ComponentModel.DefaultValue(true)]
        [LocalizedText(">ElementGeneralSettings_ProxyBypassLocal", "10|PropCategory_Browser")]
        [DisplayOrder(1003)]
        public bool ProxyBypassLocal
        {
            // A bool setting without an undo transaction and without a visibility refresh, unlike
            // ProxyEnable; it only reports the change.
            get { return m_boProxyBypassLocal; }
            set
            {
                if (value != m_boProxyBypassLocal)
                {
                    bool boOldValue = m_boProxyBypassLocal;
                    m_boProxyBypassLocal = value;
                    PropertyChanged("ProxyBypassLocal", boOldValue, m_boProxyBypassLocal);
                }
            }
        }

        [DisplayOrder(1010)]
        [LocalizedText("ElementGeneralSettings_StartPage", "10|PropCategory_Browser")]
        public TextRef StartPage
        {
            get
            {
                // Wenn nichts konfiguriert ist, wird der Default-Wert gesetzt, damit der Anwender einen Anhaltspunkt
                // bekommt, was sinnvoll reinzutragen ist!
                if (m_clStartPage == null)
                {
                    m_clStartPage = GetDefaultText("http://");
                }
                return m_clStartPage; 
            }
            set
            {
                // Assigning null is reported as a change, and the following read then restores the
                // default text.
                if (value != m_clStartPage)
                {
                    TextRef clOldValue = m_clStartPage;
                    m_clStartPage = value;
                    PropertyChanged("StartPage", clOldValue, m_clStartPage);
                }
            }
        }

        /// <summary>
        /// Same null-only check as StartPage but with its own field, so the two defaults are
        /// created independently and editing one leaves the other untouched.
        /// </summary>
        [DisplayOrder(1020)]
        [LocalizedText("ElementGeneralSettings_SearchPage", "10|PropCategory_Browser")]
        public TextRef SearchPage
        {
            get
            {
                // Wenn nichts konfiguriert ist, wird der Default-Wert gesetzt, damit der Anwender einen Anhaltspunkt
                // bekommt, was sinnvoll reinzutragen ist!
                if (m_clSearchPage == null)
                {
                    m_clSearchPage = GetDefaultText("http://");
                }
                return m_clSearchPage; 
            }
            set
            {
                // Plain store-and-notify. An empty value is kept, because the getter above reacts
                // only to null.
                if (value != m_clSearchPage)
                {
                    TextRef clOldValue = m_clSearchPage;
                    m_clSearchPage = value;
                    PropertyChanged("SearchPage", clOldValue, m_clSearchPage);
                }
            }
        }

        #endregion

        #region Service-Adresse

        /// <summary>
        /// Company text, whose getter also seeds the defaults of all service-contact fields below.
        /// </summary>
        [DisplayOrder(1100)]
        [LocalizedText("ElementGeneralSettings_Company", "11|PropCategory_Service")]
        public TextRef Company
        {
            get
            { 
                // Only a null field triggers the defaults. Unlike the caption getters, an empty
                // TextRef counts as a value here, so no default is loaded for it.
                if (m_clCompany == null)
                {
                    // The caption base is the prefix of every default resource key, e.g.
                    // "Default_Support_Briritor" + "_Phone" gives "Default_Support_Briritor_Phone";
                    // the prefix is chosen by ManufacturerID and stays on the generic base when
                    // Root or Device is null or the ID matches neither branch.
                    string strCaptionBase = "Default_Support_Ixlavik";
                    // Root is read once into a local, so the null check and the Device access
                    // below use the same reference.
                    Root clRoot = Root;
                    if (clRoot != null)
                    {
                        if (clRoot.Device != null)
                        {
                            // ID 100 is tested first, then 12. One ID cannot equal both, so
                            // swapping the branches would not change the result. For example, ID
                            // 100 yields the key made from the first alternative prefix plus
                            // "_Company".
                            if (clRoot.Device.ManufacturerID == 100)
                            {
                                strCaptionBase = "Default_Support_Scheider";
                            }
                            else if (clRoot.Device.ManufacturerID == 12)
                            {
                                strCaptionBase = "Default_Support_Briritor";
                            }
                        }
                    }

                    // Company is always set in this branch, but each of the other five fields only
                    // while it is still null, so text already entered for them is kept.
                    m_clCompany = GetLocalizedDefaultText(strCaptionBase + "_Company");
                    // Address1 and the fields below have no lazy default in their own getters.
                    // They receive defaults only here, so reading them before Company has ever
                    // been read can return null.
                    if (m_clAddress1 == null) 
                    { 
                        m_clAddress1 = GetLocalizedDefaultText(strCaptionBase  + "_Address1");
                    }
                    if (m_clAddress2 == null)
                    {
                        m_clAddress2 = GetLocalizedDefaultText(strCaptionBase + "_Address2");
                    }
                    if (m_clAddress3 == null)
                    {
                        m_clAddress3 = GetLocalizedDefaultText(strCaptionBase + "_Address3");
                    }
                    if (m_clPhone == null)
                    {
                        m_clPhone = GetLocalizedDefaultText(strCaptionBase + "_Phone");
                    }
                    if (m_clHomePage == null)
                    {
                        m_clHomePage = GetLocalizedDefaultText(strCaptionBase + "_HomePage");
                    }
                }
                // As with the other lazy getters, the defaults written above raise no
                // PropertyChanged.
                return m_clCompany; 
            }
            set
            {
                // Assigning null here makes the next read of Company reload its default. That read
                // refills only those other fields that are null at that time, and it may use a
                // different prefix if ManufacturerID has changed in the meantime.
                if (value != m_clCompany)
                {
                    TextRef clOldValue = m_clCompany;
                    m_clCompany = value;
                    PropertyChanged("Company", clOldValue, m_clCompany);
                }
            }
        }        

        [DisplayOrder(1110)]
        [LocalizedText("ElementGeneralSettings_Address1", "11|PropCategory_Service")]
        public TextRef Address1
        {
            // Returns the field as is; its default comes only from the Company getter.
            get { return m_clAddress1; }
            set
            {
                // Plain store-and-notify using the != operator, with no undo transaction.
                if (value != m_clAddress1)
                {
                    TextRef clOldValue = m_clAddress1;
                    m_clAddress1 = value;
                    PropertyChanged("Address1", clOldValue, m_clAddress1);
                }
            }
        }

        /// <summary>
        /// Same plain pattern as Address1; the Company getter seeds it with the "_Address2" key of
        /// the chosen prefix.
        /// </summary>
        [DisplayOrder(1111)]
        [LocalizedText("ElementGeneralSettings_Address2", "11|PropCategory_Service")]
        public TextRef Address2
        {
            get { return m_clAddress2; }
            set
            {
                if (value != m_clAddress2)
                {
                    TextRef clOldValue = m_clAddress2;
                    m_clAddress2 = value;
                    PropertyChanged("Address2", clOldValue, m_clAddress2);
                }
            }
        }

        /// <summary>
        /// Same plain pattern; seeded by the Company getter with the "_Address3" key.
        /// </summary>
        [DisplayOrder(1112)]
        [LocalizedText("ElementGeneralSettings_Address3", "11|PropCategory_Service")]
        public TextRef Address3
        {
            get { return m_clAddress3; }
            set
            {
                if (value != m_clAddress3)
                {
                    TextRef clOldValue = m_clAddress3;
                    m_clAddress3 = value;
                    PropertyChanged("Address3", clOldValue, m_clAddress3);
                }
            }
        }

        /// <summary>
        /// Phone text, seeded by the Company getter with the "_Phone" key and otherwise returned
        /// unchanged.
        /// </summary>
        [DisplayOrder(1120)]
        [LocalizedText("ElementGeneralSettings_Phone", "11|PropCategory_Service")]
        public TextRef Phone
        {
            get { return m_clPhone; }
            set
            {
                if (value != m_clPhone)
                {
                    TextRef clOldValue = m_clPhone;
                    m_clPhone = value;
                    PropertyChanged("Phone", clOldValue, m_clPhone);
                }
            }
        }

        [DisplayOrder(1130)]
        [LocalizedText("ElementGeneralSettings_HomePage", "11|PropCategory_Service")]
        public TextRef HomePage
        {
            get { return m_clHomePage; }
            set
            {
                if (value != m_clHomePage)
                {
                    TextRef clOldValue = m_clHomePage;
                    m_clHomePage = value;
                    PropertyChanged("HomePage", clOldValue, m_clHomePage);
                }
            }
        }        
        
        #endregion

        #region Inbetriebnahme

        ///<summary>
        /// Der Texte, der auf dem Inbetriebnahmebutton angezeigt wird.
        ///</summary>
        [DisplayOrder(1200)]
        [LocalizedText("ElementGeneralSettings_CaptionCommissioningButton", "12|PropCategory_Commissioning")]
        public TextRef CaptionCommissioningButton
        {
            get
            {
                // Null and empty are treated alike, so this caption cannot be blanked. An empty
                // TextRef is stored and reported, but the next read replaces it with the localized
                // default.
                if (m_clCaptionCommissioningButton == null || m_clCaptionCommissioningButton.IsEmpty)
                {
                    // The localized text for "Default_CaptionCommissioningButton" is written to
                    // the field without PropertyChanged, so the default stays until a setter
                    // replaces it.
                    m_clCaptionCommissioningButton = GetLocalizedDefaultText("Default_CaptionCommissioningButton");
                }
                return m_clCaptionCommissioningButton;
            }
            set
            {
                // Object.Equals is used here instead of the != operator used by the network and
                // service properties, so null values on either side are compared without calling
                // any TextRef operator.
                if (!Object.Equals(value, m_clCaptionCommissioningButton))
                {
                    TextRef clOldValue = m_clCaptionCommissioningButton;
                    m_clCaptionCommissioningButton = value;
                    PropertyChanged("CaptionCommissioningButton", clOldValue, m_clCaptionCommissioningButton);
                }
            }
        }
        
        ///<summary>
        /// Der Texte, der auf dem Programmierbutton angezeigt wird.
        ///</summary>
        [DisplayOrder(1201)]
        [LocalizedText("ElementGeneralSettings_CaptionProgramButton", "12|PropCategory_Commissioning")]
        public TextRef CaptionProgramButton
        {
            get
            {
                // Same null-or-empty fallback as CaptionCommissioningButton, loading the key
                // "Default_CaptionProgramButton".
                if (m_clCaptionProgramButton == null || m_clCaptionProgramButton.IsEmpty)
                {
                    m_clCaptionProgramButton = GetLocalizedDefaultText("Default_CaptionProgramButton");
                }
                return m_clCaptionProgramButton;
            }
            set
            {
                // Stores and reports any differing value; an empty one is reverted to the
                // localized default on the next read.
                if (!Object.Equals(value, m_clCaptionProgramButton))
                {
                    TextRef clOldValue = m_clCaptionProgramButton;
                    m_clCaptionProgramButton = value;
                    PropertyChanged("CaptionProgramButton", clOldValue, m_clCaptionProgramButton);
                }
            }
        }

        ///<summary>
        /// Der Texte, der auf dem Inbetriebnahme-Auslesenbutton angezeigt wird.
        ///</summary>
        [DisplayOrder(1202)]
        [LocalizedText("ElementGeneralSettings_CaptionReadCommissioningButton", "12|PropCategory_Commissioning")]
        public TextRef CaptionReadCommissioningButton
        {
            get
            {
                // Falls back to the localized text for "Default_CaptionReadCommissioningButton"
                // when the field is null or empty.
                if (m_clCaptionReadCommissioningButton == null || m_clCaptionReadCommissioningButton.IsEmpty)
                {
                    m_clCaptionReadCommissioningButton = GetLocalizedDefaultText("Default_CaptionReadCommissioningButton");
                }
                return m_clCaptionReadCommissioningButton;
            }
            set
            {
                // Plain store-and-notify with no undo transaction, like all caption setters in
                // this file.
                if (!Object.Equals(value, m_clCaptionReadCommissioningButton))
                {
                    TextRef clOldValue = m_clCaptionReadCommissioningButton;
                    m_clCaptionReadCommissioningButton = value;
                    PropertyChanged("CaptionReadCommissioningButton", clOldValue, m_clCaptionReadCommissioningButton);
                }
            }
        }

        ///<summary>
        /// Der Texte, der auf der Anzeige neben der Physikalischen Adresse angezeigt wird.
        ///</summary>
        [DisplayOrder(1210)]
        [LocalizedText("ElementGeneralSettings_CaptionPhysicalAddress", "12|PropCategory_Commissioning")]
        public TextRef CaptionPhysicalAddress
        {
            get
            {
                // Null or empty loads "Default_CaptionPhysicalAddress" and keeps it in the field
                // from then on.
                if (m_clCaptionPhysicalAddress == null || m_clCaptionPhysicalAddress.IsEmpty)
                {
                    m_clCaptionPhysicalAddress = GetLocalizedDefaultText("Default_CaptionPhysicalAddress");
                }
                return m_clCaptionPhysicalAddress;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionPhysicalAddress))
                {
                    TextRef clOldValue = m_clCaptionPhysicalAddress;
                    m_clCaptionPhysicalAddress = value;
                    PropertyChanged("CaptionPhysicalAddress", clOldValue, m_clCaptionPhysicalAddress);
                }
            }
        }

        ///<summary>
        /// Der Texte, der auf der Anzeige über am USB-Stick angezeigt wird.
        ///</summary>
        [DisplayOrder(1220)]
        [LocalizedText("ElementGeneralSettings_CaptionSourcePath", "12|PropCategory_Commissioning")]
        public TextRef CaptionSourcePath
        {
            get
            {
                // Falls back to the localized "Default_CaptionSourcePath" text when the caption is
                // unset or empty.
                if (m_clCaptionSourcePath == null || m_clCaptionSourcePath.IsEmpty)
                {
                    m_clCaptionSourcePath = GetLocalizedDefaultText("Default_CaptionSourcePath");
                }
                return m_clCaptionSourcePath;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionSourcePath))
                {
                    TextRef clOldValue = m_clCaptionSourcePath;
                    m_clCaptionSourcePath = value;
                    PropertyChanged("CaptionSourcePath", clOldValue, m_clCaptionSourcePath);
                }
            }
        }

        ///<summary>
        /// Der Texte, der auf der Anzeige über die Liste mit den USB-Sticks angezeigt wird.
        ///</summary>
        [DisplayOrder(1221)]
        [LocalizedText("ElementGeneralSettings_CaptionUSBStick", "12|PropCategory_Commissioning")]
        public TextRef CaptionUSBStick
        {
            get
            {
                // Null or empty loads the localized "Default_CaptionUSBStick" text, stored
                // silently.
                if (m_clCaptionUSBStick == null || m_clCaptionUSBStick.IsEmpty)
                {
                    m_clCaptionUSBStick = GetLocalizedDefaultText("Default_CaptionUSBStick");
                }
                return m_clCaptionUSBStick;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionUSBStick))
                {
                    TextRef clOldValue = m_clCaptionUSBStick;
                    m_clCaptionUSBStick = value;
                    PropertyChanged("CaptionUSBStick", clOldValue, m_clCaptionUSBStick);
                }
            }
        }

        ///<summary>
        /// Der Texte, der in der Liste mit den USB-Sticks angezeigt wird, wenn aktuell alle USB-Sticks
        /// rausgezogen und die Liste rot hervorgehoben ist.
        ///</summary>
        [DisplayOrder(1222)]
        [LocalizedText("ElementGeneralSettings_CaptionNoUSBStickAvailable", "12|PropCategory_Commissioning")]
        public TextRef CaptionNoUSBStickAvailable
        {
            get
            {
                // Null or empty loads the localized "Default_CaptionNoUSBStickAvailable" text, so
                // this message is never shown blank because it was cleared.
                if (m_clCaptionNoUSBStickAvailable == null || m_clCaptionNoUSBStickAvailable.IsEmpty)
                {
                    m_clCaptionNoUSBStickAvailable = GetLocalizedDefaultText("Default_CaptionNoUSBStickAvailable");
                }
                return m_clCaptionNoUSBStickAvailable;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionNoUSBStickAvailable))
                {
                    TextRef clOldValue = m_clCaptionNoUSBStickAvailable;
                    m_clCaptionNoUSBStickAvailable = value;
                    PropertyChanged("CaptionNoUSBStickAvailable", clOldValue, m_clCaptionNoUSBStickAvailable);
                }
            }
        }

        ///<summary>
        /// Der Texte, der auf der Anzeige in der Inbetriebnahme-Anzeige angezeigt, wenn die Konfigurationsdaten
        /// ausgelesen wurden und ein Neustart erfolgt.
        ///</summary>
        [DisplayOrder(1223)]
        [LocalizedText("ElementGeneralSettings_TextConfigurationReadReboot", "12|PropCategory_Commissioning")]
        public TextRef TextConfigurationReadReboot
        {
            get
            {
                // Falls back to the localized "Default_TextConfigurationReadReboot" text; clearing
                // it only restores that default on the next read.
                if (m_clTextConfigurationReadReboot == null || m_clTextConfigurationReadReboot.IsEmpty)
                {
                    m_clTextConfigurationReadReboot = GetLocalizedDefaultText("Default_TextConfigurationReadReboot");
                }
                return m_clTextConfigurationReadReboot;
            }
            set
            {
                if (!Object.Equals(value, m_clTextConfigurationReadReboot))
                {
                    TextRef clOldValue = m_clTextConfigurationReadReboot;
                    m_clTextConfigurationReadReboot = value;
                    PropertyChanged("TextConfigurationReadReboot", clOldValue, m_clTextConfigurationReadReboot);
                }
            }
        }

        ///<summary>
        /// Der Texte, der auf der Starseite angezeigt, wenn keine gültige Konfiguration geladen ist.
        ///</summary>
        [DisplayOrder(1224)]
        [LocalizedText("ElementGeneralSettings_TextNoValidConfiguration", "12|PropCategory_Commissioning")]
        public TextRef TextNoValidConfiguration
        {
            get
            {
                // Null or empty loads the localized "Default_TextNoValidConfiguration" text.
                if (m_clTextNoValidConfiguration == null || m_clTextNoValidConfiguration.IsEmpty)
                {
                    m_clTextNoValidConfiguration = GetLocalizedDefaultText("Default_TextNoValidConfiguration");
                }
                return m_clTextNoValidConfiguration;
            }
            set
            {
                if (!Object.Equals(value, m_clTextNoValidConfiguration))
                {
                    TextRef clOldValue = m_clTextNoValidConfiguration;
                    m_clTextNoValidConfiguration = value;
                    PropertyChanged("TextNoValidConfiguration", clOldValue, m_clTextNoValidConfiguration);
                }
            }
        }

        #endregion

        #region Datenaustausch

        ///<summary>
        /// Der Texte, der auf dem Datenaustauschbutton angezeigt wird.
        ///</summary>
        [DisplayOrder(1300)]
        [LocalizedText("ElementGeneralSettings_CaptionDataExchangeButton", "13|PropCategory_CaptionDataExchange")]
        public TextRef CaptionDataExchangeButton
        {
            get
            {
                // Same lazy caption fallback, here with the key
                // "Default_CaptionDataExchangeButton".
                if (m_clCaptionDataExchangeButton == null || m_clCaptionDataExchangeButton.IsEmpty)
                {
                    m_clCaptionDataExchangeButton = GetLocalizedDefaultText("Default_CaptionDataExchangeButton");
                }
                return m_clCaptionDataExchangeButton;
            }
            set
            {
                // Object.Equals guards against reporting an unchanged caption; a real change is
                // stored and announced without an undo transaction.
                if (!Object.Equals(value, m_clCaptionDataExchangeButton))
                {
                    TextRef clOldValue = m_clCaptionDataExchangeButton;
                    m_clCaptionDataExchangeButton = value;
                    PropertyChanged("CaptionDataExchangeButton", clOldValue, m_clCaptionDataExchangeButton);
                }
            }
        }

        ///<summary>
        /// Der Texte, der auf dem Konfigurationsdaten-Austauschbutton angezeigt wird.
        ///</summary>
        [DisplayOrder(1301)]
        [LocalizedText("ElementGeneralSettings_CaptionWriteConfigurationButton", "13|PropCategory_CaptionDataExchange")]
        public TextRef CaptionWriteConfigurationButton
        {
            get
            {
                // Null or empty loads the localized "Default_CaptionWriteConfigurationButton"
                // text.
                if (m_clCaptionWriteConfigurationButton == null || m_clCaptionWriteConfigurationButton.IsEmpty)
                {
                    m_clCaptionWriteConfigurationButton = GetLocalizedDefaultText("Default_CaptionWriteConfigurationButton");
                }
                return m_clCaptionWriteConfigurationButton;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionWriteConfigurationButton))
                {
                    TextRef clOldValue = m_clCaptionWriteConfigurationButton;
                    m_clCaptionWriteConfigurationButton = value;
                    PropertyChanged("CaptionWriteConfigurationButton", clOldValue, m_clCaptionWriteConfigurationButton);
                }
            }
        }

        ///<summary>
        /// Der Texte, der auf dem Auslesenbutton für die Slideshowdaten angezeigt wird.
        ///</summary>
        [DisplayOrder(1310)]
        [LocalizedText("ElementGeneralSettings_CaptionReadSlideshowButton", "13|PropCategory_CaptionDataExchange")]
        public TextRef CaptionReadSlideshowButton
        {
            get
            {
                // Falls back to the localized "Default_CaptionReadSlideshowButton" text when unset
                // or empty.
                if (m_clCaptionReadSlideshowButton == null || m_clCaptionReadSlideshowButton.IsEmpty)
                {
                    m_clCaptionReadSlideshowButton = GetLocalizedDefaultText("Default_CaptionReadSlideshowButton");
                }
                return m_clCaptionReadSlideshowButton;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionReadSlideshowButton))
                {
                    TextRef clOldValue = m_clCaptionReadSlideshowButton;
                    m_clCaptionReadSlideshowButton = value;
                    PropertyChanged("CaptionReadSlideshowButton", clOldValue, m_clCaptionReadSlideshowButton);
                }
            }
        }

        ///<summary>
        /// Der Texte, der auf dem Konfigurationsdaten-Austauschbutton für die Slideshowdaten angezeigt wird.
        ///</summary>
        [DisplayOrder(1311)]
        [LocalizedText("ElementGeneralSettings_CaptionWriteSlideshowButton", "13|PropCategory_CaptionDataExchange")]
        public TextRef CaptionWriteSlideshowButton
        {
            get
            {
                // Null or empty loads the localized "Default_CaptionWriteSlideshowButton" text and
                // keeps it in the field.
                if (m_clCaptionWriteSlideshowButton == null || m_clCaptionWriteSlideshowButton.IsEmpty)
                {
                    m_clCaptionWriteSlideshowButton = GetLocalizedDefaultText("Default_CaptionWriteSlideshowButton");
                }
                return m_clCaptionWriteSlideshowButton;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionWriteSlideshowButton))
                {
                    TextRef clOldValue = m_clCaptionWriteSlideshowButton;
                    m_clCaptionWriteSlideshowButton = value;
                    PropertyChanged("CaptionWriteSlideshowButton", clOldValue, m_clCaptionWriteSlideshowButton);
                }
            }
        }

        ///<summary>
        /// Der Texte, der auf der Anzeige im Datenaustauschkapitel im Auswahlbereich des Pfads angezeigt wird.
        ///</summary> 
        [DisplayOrder(1320)]
        [LocalizedText("ElementGeneralSettings_CaptionDestinationSourcePath", "13|PropCategory_CaptionDataExchange")]
        public TextRef CaptionDestinationSourcePath
        {
            get
            {
                // Falls back to the localized "Default_CaptionDestinationSourcePath" text; an
                // empty assignment is replaced on the next read.
                if (m_clCaptionDestinationSourcePath == null || m_clCaptionDestinationSourcePath.IsEmpty)
                {
                    m_clCaptionDestinationSourcePath = GetLocalizedDefaultText("Default_CaptionDestinationSourcePath");
                }
                return m_clCaptionDestinationSourcePath;
            }
            set
            {
                if (!Object.Equals(value, m_clCaptionDestinationSourcePath))
                {
                    TextRef clOldValue = m_clCaptionDestinationSourcePath;
                    m_clCaptionDestinationSourcePath = value;
                    PropertyChanged("CaptionDestinationSourcePath", clOldValue, m_clCaptionDestinationSourcePath);
                }
            }
        }

        ///<summary>
        /// Der Texte, der auf der Anzeige des Datenaustausches in der Liste angezeigt wird, wenn DiaShow.zip
        /// von Slideshow nach Datenaustausch kopiert wurde.
        ///</summary> 
        [DisplayOrder(1321)]
        [LocalizedText("ElementGeneralSettings_TextDiaShowPicturesStored", "13|PropCategory_CaptionDataExchange")]
        public TextRef TextDiaShowPicturesStored
        {
            get
            {
                // Null or empty loads the localized "Default_TextDiaShowPicturesStored" text,
                // written without a change event.
                if (m_clTextDiaShowPicturesStored == null || m_clTextDiaShowPicturesStored.IsEmpty)
                {
                    m_clTextDiaShowPicturesStored = GetLocalizedDefaultText("Default_TextDiaShowPicturesStored");
                }
                return m_clTextDiaShowPicturesStored;
            }
            set
            {
                if (!Object.Equals(value, m_clTextDiaShowPicturesStored))
                {
                    TextRef clOldValue = m_clTextDiaShowPicturesStored;
                    m_clTextDiaShowPicturesStored = value;
                    PropertyChanged("TextDiaShowPicturesStored", clOldValue, m_clTextDiaShowPicturesStored);
                }
            }
        }

        ///<summary>
        /// Der Texte, der auf der Anzeige des Datenaustausches angezeigt wird, wenn ein ungültigen Pfad gewählt wird.
        ///</summary> 
        [DisplayOrder(1322)]
        [LocalizedText("ElementGeneralSettings_TextInvalidDestinationPath", "13|PropCategory_CaptionDataExchange")]
        public TextRef TextInvalidDestinationPath
        {
            get
            {
                // Null or empty loads the localized "Default_TextInvalidDestinationPath" text.
                if (m_clTextInvalidDestinationPath == null || m_clTextInvalidDestinationPath.IsEmpty)
                {
                    m_clTextInvalidDestinationPath = GetLocalizedDefaultText("Default_TextInvalidDestinationPath");
                }
                return m_clTextInvalidDestinationPath;
            }
            set
            {
                // As with every caption in this region, only a differing value is stored and
                // reported; an empty one comes back as the localized default on the next read.
                if (!Object.Equals(value, m_clTextInvalidDestinationPath))
                {
                    TextRef clOldValue = m_clTextInvalidDestinationPath;
                    m_clTextInvalidDestinationPath = value;
                    PropertyChanged("TextInvalidDestinationPath", clOldValue, m_clTextInvalidDestinationPath);
                }
            }
        }

        #endregion
    }
}
