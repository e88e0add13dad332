using System;
using System.Text;
using System.Collections;
using System.Runtime.CompilerServices;
using Microsoft.Win32;

namespace Agilent.TMFramework.InstrumentIO
{
    /// <summary>
    /// Defines an object to parse and hold a VISA resource name, as described in the 
    /// VISA Library specification. 
    /// </summary>
    public sealed class VisaResourceName
    {

        #region Instance Members

        private string m_resourceName;

        /// <summary>
        /// The alias and expanded name stay empty unless a registry alias was found, and Parse uses
        /// the empty expanded name to fall back to the raw string.
        /// </summary>
        private string m_alias = String.Empty;
        private string m_unaliasedExpandedResourceName = string.Empty;

        private string[] m_segments;
        private VisaResourceType m_resourceType;

        private VisaInterfaceType m_intfType;
        private int m_intfNum;
        private bool m_intfNumPresent;

        //GPIB INSTR specific fields
        private int m_gpibPrimaryAddress;
        private int m_gpibSecondaryAddress;
        private bool m_gpibSecondaryAddressPresent;

        //VXI INSTR specific fields
        private int m_vxiLogicalAddress;
        private bool m_vxiLogicalAddressPresent;

        //TCPIP specific fields
        private bool m_tcpipHostAddressPresent;
        private string m_tcpipHostAddress = String.Empty;
        private bool m_tcpipLanDeviceNamePresent;
        private string m_tcpipLanDeviceName = String.Empty;
        private int m_tcpipPort;
        private bool m_tcpipPortPresent;

        //USB specific fields
        private int m_usbManufacturerID;
        private int m_usbModelCode;
        private string m_usbSerialNumber = String.Empty;
        private int m_usbInterfaceNumber;
        private bool m_usbInterfaceNumberPresent;

        /// <summary>
        /// Not recommended for use.
        /// </summary>
        internal VisaResourceName()
        {
        }

        /// <summary>
        /// Parses a VISA resource name string as defined in the VISA Library specification
        /// </summary>
        /// <param name="resourceName">The string containing the VISA resource name</param>
        /// <remarks>If the name is an alias the string will be expanded to its full resource string</remarks>
        /// <exception cref="VisaResourceNameFormatException">The resourceName cannot be parsed as a VISA resource, the string 
        /// does not conform to the VISA Library specification</exception>
        public VisaResourceName(string resourceName)
        {
            // Set before parsing so ResourceName holds the input string exactly as given, even if
            // it was an alias.
            m_resourceName = resourceName;
            VisaResourceNameParser parser = new VisaResourceNameParser(this, resourceName);
            if (!parser.Parse())
            {
                string str = SR.GetString(SR.VisaResName_InvalidResourceName, resourceName);
                // Parse returning false is the only failure this raises; exceptions from parsing
                // itself, such as a null string, pass through without being wrapped.
                throw new VisaResourceNameFormatException(str);
            }
        }

        /// <summary>
        /// Gets the VISA resource name string.
        /// </summary>
        public string ResourceName
        {
            get { return m_resourceName; }
        }

        /// <summary>
        /// Gets a list of the segments of the VISA resource name
        /// </summary>
        public string[] Segments
        {
            get { return m_segments; }
        }

        /// <summary>
        /// Gets the VISA resource type from a parsed VISA resource name
        /// </summary>
        public VisaResourceType ResourceType
        {
            get { return m_resourceType; }
        }

        /// <summary>
        /// Gets the VISA interface type from a parsed VISA resource name
        /// </summary>
        public VisaInterfaceType InterfaceType
        {
            get { return m_intfType; }
        }

        /// <summary>
        /// Indicates if the VISA resource name specified an interface number
        /// </summary>
        public bool InterfaceNumberPresent
        {
            get { return m_intfNumPresent; }
        }

        /// <summary>
        /// Gets the VISA resource interface number
        /// </summary>
        public int InterfaceNumber
        {
            get { return m_intfNum; }
        }

        /// <summary>
        /// Gets the VISA resource name, with any alias expanded to its full string.
        /// </summary>
        public string UnaliasedExpandedResourceName
        {
            get { return m_unaliasedExpandedResourceName; }
        }

        /// <summary>
        /// Gets the alias as was parsed in the VISA resource name
        /// </summary>
        public string Alias
        {
            get { return m_alias; }
        }

        /// <summary>
        /// Gets the primary GPIB address portion of the VISA resource name
        /// </summary>
        public int GpibPrimaryAddress
        {
            get { return m_gpibPrimaryAddress; }
        }

        /// <summary>
        /// Indicates if the VISA resource name has a secondary GPIB address
        /// </summary>
        public bool GpibSecondaryAddressPresent
        {
            get { return m_gpibSecondaryAddressPresent; }
        }

        /// <summary>
        /// Gets the secondary GPIB address portion of the VISA resource name
        /// </summary>
        public int GpibSecondaryAddress
        {
            get { return m_gpibSecondaryAddress; }
        }

        /// <summary>
        /// Indicates if the VISA resource name has a VXI logical address
        /// </summary>
        public bool VxiLogicalAddressPresent
        {
            get { return m_vxiLogicalAddressPresent; }
        }

        /// <summary>
        /// Gets the VXI logical address portion of the VISA resource name
        /// </summary>
        public int VxiLogicalAddress
        {
            get { return m_vxiLogicalAddress; }
        }

        /// <summary>
        /// Indicates if the VISA resource name has a TCPIP host address
        /// </summary>
        public bool TcpipHostAddressPresent
        {
            get { return m_tcpipHostAddressPresent; }
        }

        /// <summary>
        /// Gets the TCPIP host address portion of the VISA resource name
        /// </summary>
        public string TcpipHostAddress
        {
            get { return m_tcpipHostAddress; }
        }

        /// <summary>
        /// Indicates if the VISA resource name has a LAN device name
        /// </summary>
        public bool TcpipDeviceNamePresent
        {
            get { return m_tcpipLanDeviceNamePresent; }
        }

        /// <summary>
        /// Gets the LAN device name portion of the VISA resource name
        /// </summary>
        public string TcpipDeviceName
        {
            get { return m_tcpipLanDeviceName; }
        }

        /// <summary>
        /// Indicates if the VISA resource name has a TCPIP port
        /// </summary>
        public bool TcpipPortPresent
        {
            get { return m_tcpipPortPresent; }
        }

        /// <summary>
        /// Gets the TCPIP port portion of the VISA resource name
        /// </summary>
        public int TcpipPort
        {
            get { return m_tcpipPort; }
        }

        /// <summary>
        /// Gets the manufacturer ID portion of the VISA resource name
        /// </summary>
        public int UsbManufacturerID
        {
            get { return m_usbManufacturerID; }
        }

        /// <summary>
        /// Gets the model code portion of the VISA resource name
        /// </summary>
        public int UsbModelCode
        {
            get { return m_usbModelCode; }
        }

        /// <summary>
        /// Gets the serial number portion of the VISA resource name
        /// </summary>
        public string UsbSerialNumber
        {
            get { return m_usbSerialNumber; }
        }

        /// <summary>
        /// Indicates if the VISA resource name has a USB interface number
        /// </summary>
        public bool UsbInterfaceNumberPresent
        {
            get { return m_usbInterfaceNumberPresent; }
        }

        /// <summary>
        /// Gets the USB interface number portion of the VISA resource name
        /// </summary>
        public int UsbInterfaceNumber
        {
            get { return m_usbInterfaceNumber; }
        }


        /// <summary>
        /// Determine equality of VisaResourceName objects
        /// </summary>
        /// <param name="obj">The object to check</param>
        /// <returns>true if equal, false otherwise</returns>
        /// <remarks>This overloaded method is for determining the equality of VisaResourceName objects</remarks>
        public override bool Equals(object obj)
        {
            // Exact type match is required, although the sealed class already rules out
            // subclasses.
            if ((obj == null) || (GetType() != obj.GetType()))
                return false;

            // Safe to convert object
            VisaResourceName other = (VisaResourceName)obj;
            if (m_resourceType != other.ResourceType)
            {
                return false;
            }
            if (m_intfType != other.InterfaceType)
            {
                return false;
            }

            // Whether the interface number was present is not compared, so "GPIB::5" and
            // "GPIB0::5" compare equal because both have interface number 0.
            if (m_intfNum != other.InterfaceNumber)
            {
                return false;
            }

            switch (m_intfType)
            {
                case VisaInterfaceType.Gpib:
                    if (m_gpibPrimaryAddress != other.GpibPrimaryAddress)
                    {
                        return false;
                    }
                    // The secondary address is compared along with its present flag, so
                    // "GPIB0::5::0" and "GPIB0::5" differ.
                    if (m_gpibSecondaryAddress != other.GpibSecondaryAddress)
                    {
                        return false;
                    }
                    if (m_gpibSecondaryAddressPresent != other.GpibSecondaryAddressPresent)
                    {
                        return false;
                    }
                    break;

                case VisaInterfaceType.Vxi:
                case VisaInterfaceType.GpibVxi:

                    // Only the logical address is compared; its present flag is not, so a
                    // BACKPLANE without an address equals one at address 0.
                    if (m_vxiLogicalAddress != other.VxiLogicalAddress)
                    {
                        return false;
                    }
                    break;

                case VisaInterfaceType.TcpIp:
                    // Plain string comparison, so host and device names that differ only in case
                    // are not equal even though the interface prefix is case-insensitive.
                    if (m_tcpipHostAddress != other.TcpipHostAddress)
                    {
                        return false;
                    }
                    if (m_tcpipLanDeviceName != other.TcpipDeviceName)
                    {
                        return false;
                    }
                    if (m_tcpipPort != other.TcpipPort)
                    {
                        return false;
                    }
                    break;

                case VisaInterfaceType.Usb:

                    if (m_usbManufacturerID != other.UsbManufacturerID)
                    {
                        return false;
                    }
                    if (m_usbModelCode != other.UsbModelCode)
                    {
                        return false;
                    }
                    // The serial number is compared as typed, so its case matters.
                    if (m_usbSerialNumber != other.UsbSerialNumber)
                    {
                        return false;
                    }
                    if (m_usbInterfaceNumber != other.UsbInterfaceNumber)
                    {
                        return false;
                    }
                    if (m_usbInterfaceNumberPresent != other.UsbInterfaceNumberPresent)
                    {
                        return false;
                    }
                    break;

                // Serial resources are told apart only by type and interface number.
                case VisaInterfaceType.Asrl:
                    //nothing to check here
                    break;

                default:
                    // An interface type with no case here makes Equals throw instead of returning
                    // false, so a new VisaInterfaceType value needs a case of its own.
                    throw new System.InvalidOperationException(SR.GetString(SR.VisaResName_UnknownResType));
            }

            // We did not find a mismatch, so return true
            return true;

        }

        /// <summary>
        /// Determines if a specified VisaResourceName object exactly equals another.
        /// </summary>
        /// <param name="x">The VisaResourceName to check</param>
        /// <param name="y">The VisaResourceName to check against</param>
        /// <returns>true if the objects are equal, false otherwise</returns>
        /// <remarks>This overloaded method is for determining the equality of VisaResourceName objects</remarks>
        public static bool operator ==(VisaResourceName x, VisaResourceName y)
        {
            //
            // Allow check for null
            //
            if (Object.ReferenceEquals(x, null) && Object.ReferenceEquals(y, null))
                return true;

            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return false;

            //
            // Call the Equals() function
            //
            return x.Equals(y);
        }

        /// <summary>
        /// Determines if a specified VisaResourceName object differs from another object.
        /// </summary>
        /// <param name="x">The VisaResourceName to check</param>
        /// <param name="y">The VisaResourceName to check against</param>
        /// <returns>true if not equal, false otherwise</returns>
        /// <remarks>This overloaded method is for determining the equality of VisaResourceName objects</remarks>
        public static bool operator !=(VisaResourceName x, VisaResourceName y)
        {
            //
            // Allow check for null
            //
            if (Object.ReferenceEquals(x, null) && Object.ReferenceEquals(y, null))
                return false;

            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
                return true;

            //
            // Just call the negation of Equals()
            //
            return !x.Equals(y);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>The hash code</returns>
        /// <remarks>This overloaded method is for getting the hashcode of the VisaResourceName objects</remarks>
        public override int GetHashCode()
        {
            // Only fields that Equals compares for every interface, so equal names hash alike.
            return ((int)m_resourceType * 31 + (int)m_intfType) * 31 + m_intfNum;
        }

        /// <summary>
        /// Checks to see if a VISA resource name is valid
        /// </summary>
        /// <param name="resourceName">The VISA resource name</param>
        /// <returns>True if the resource name is a valid VISA resource, false otherwise.</returns>
        public static Boolean IsValid(string resourceName)
        {
            // Null and empty are rejected here, before the constructor, which would otherwise
            // throw on them or pass them to the registry lookup.
            if (resourceName == null || resourceName == string.Empty) 
            {
                return false;
            }
            bool valid = false;
            // Any exception means invalid, including registry access errors during alias
            // expansion, not only bad syntax.
            try
            {
                VisaResourceName vresource = new VisaResourceName(resourceName);
                valid = true;
            }
            catch
            {
                valid = false;
            }
            return valid;
        }

        /// <summary>
        /// This method tries to parse the specified VISA resource name provided by the user. Instead 
        /// of throwing an exception like the constructor does if the syntax is bad, it instead returns null.
        /// </summary>
        /// <param name="resourceName">The resource name to parse</param>
        /// <returns>A VisaResourceName instance if parse is successful, otherwise null</returns>
        public static VisaResourceName TryParse(string resourceName)
        {
            // The parser writes straight into this instance, so on failure it is left half-filled
            // and thrown away.
            VisaResourceName visaResourceName = new VisaResourceName();
            VisaResourceNameParser parser = new VisaResourceNameParser(visaResourceName, resourceName);
            if (parser.Parse())
            {
                return visaResourceName;
            }
            return null;
        }


        /// <summary>
        /// Obtains the string representation of the VISA resource name
        /// </summary>
        /// <returns>The VISA resource name</returns>
        public override string ToString()
        {
            return m_resourceName;
        }


        #endregion

        #region Static API (Do not use these in new code!)

        /// <summary>
        /// Not recommended - Create an instance of VisaResourceName and use its Segments property instead.
        /// </summary>
        /// <param name="resource">The VISA resource name to segment</param>
        /// <returns>An array containing the segments of the VISA resource name</returns>
        /// <remarks>A simple method of segmenting the VISA resource name at the "::" and "," delimiters.  This method
        /// does not determine the type of address specified by the VISA resource name or parse the VISA resource name.  It
        /// merely segments the resource name at the delimitors "::" and ","</remarks>
        [Obsolete("Create an instance of VisaResourceName and use its Segments property")]
        public static string[] SegmentAddress(string resource)
        {
           // Despite its name, this segments the string as given; an alias is not expanded here.
           return SegmentNonAliasAddress(resource);
        }

        /// <summary>
        /// Segments an expanded VISA resource name (no alias) into its individual parts.
        /// </summary>
        /// <param name="resource">The VISA resource name to segment</param>
        /// <returns>An array containing the segments</returns>
        internal static string[] SegmentNonAliasAddress(string resource)
        {
            ArrayList list = new ArrayList(10);

            // Segment the resource string according to either double-colon delimiters or commas
            // Note that if you have a delimiter at the beginning or end of the resource string
            // the value returned for the invalid segment from NI will be an empty string
            StringBuilder sb = new StringBuilder();
            // Tracks a single pending ':'; it is reset after a "::" pair, so ":::" splits once and
            // keeps the third colon in the next segment.
            char prevCh = '\0';
            foreach (char ch in resource)
            {
                // For example, "GPIB0::5::INSTR" gives "GPIB0", "5", "INSTR", and "a,b" gives "a",
                // "b".
                if (ch == ':')
                {
                    // A single ':' was appended earlier, so the first colon of the pair is taken
                    // back off the buffer before the segment is closed.
                    if (prevCh == ':')
                    {
                        // Remove previous delimiter
                        sb.Remove(sb.Length - 1, 1);

                        list.Add(sb.ToString());
                        sb.Remove(0, sb.Length);
                        prevCh = '\0';
                    }
                    else
                    {
                        sb.Append(ch);
                        prevCh = ch;
                    }
                }
                else if (ch == ',')
                {
                    // A leading comma or two commas in a row add an empty segment.
                    list.Add(sb.ToString());
                    sb.Remove(0, sb.Length);
                    prevCh = ch;
                }
                else
                {
                    sb.Append(ch);
                    prevCh = ch;
                }
            }
            // A trailing delimiter adds no empty final segment, because only a non-empty remainder
            // is kept.
            if (sb.Length > 0)
                list.Add(sb.ToString());

            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// Not recommended - Create an instance of VisaResourceName and use its InterfaceType and InterfaceNumber properties instead.
        /// </summary>
        /// <param name="resourceName">The VISA resource name to parse</param>
        /// <param name="interfaceType">The interface type of the resource name (GPIB-VXI, GPIB, ASRL, VXI, TCPIP, USB)</param>
        /// <param name="interfaceNumber">The interface number</param>
        /// <remarks>This method does not expand an alias, so aliases that represent resources will return an invalid resource exception
        /// since the resource does not start with a valid VISA interface name.</remarks>
        [Obsolete("Create an instance of VisaResourceName and use its InterfaceType and InterfaceNumber properties")]
        public static void GetInterfaceInfo(string resourceName, out VisaInterfaceType interfaceType, out int interfaceNumber)
        {
            // Note: Order of checking is important, string that don't test for
            // GPIB-VXI must be tested for GPIB
            const string GPIB_VXI_PREFIX = "GPIB-VXI";
            const string GPIB_PREFIX = "GPIB";
            const string ASRL_PREFIX = "ASRL";
            const string VXI_PREFIX = "VXI";
            const string TCPIP_PREFIX = "TCPIP";
            const string USB_PREFIX = "USB";

            string strResourceToken;  // Interface and Num string to parse
            string strNum = string.Empty;

            // Only the text before the first "::" is checked, and it is upper-cased so "gpib0"
            // matches.
            int iSepIndex = resourceName.IndexOf("::");
            if (iSepIndex >= 0)
            {
                strResourceToken = resourceName.Substring(0, iSepIndex);
                strResourceToken = strResourceToken.ToUpper();
            }
            else
            {
                strResourceToken = resourceName.ToUpper();
            }

            // Determine interface type
            if (strResourceToken.StartsWith(GPIB_VXI_PREFIX))
            {
                interfaceType = VisaInterfaceType.GpibVxi;
                strNum = strResourceToken.Substring(GPIB_VXI_PREFIX.Length);
            }
            else if (strResourceToken.StartsWith(GPIB_PREFIX))
            {
                interfaceType = VisaInterfaceType.Gpib;
                strNum = strResourceToken.Substring(GPIB_PREFIX.Length);
            }
            else if (strResourceToken.StartsWith(ASRL_PREFIX))
            {
                interfaceType = VisaInterfaceType.Asrl;
                strNum = strResourceToken.Substring(ASRL_PREFIX.Length);
            }
            else if (strResourceToken.StartsWith(VXI_PREFIX))
            {
                interfaceType = VisaInterfaceType.Vxi;
                strNum = strResourceToken.Substring(VXI_PREFIX.Length);
            }
            else if (strResourceToken.StartsWith(TCPIP_PREFIX))
            {
                interfaceType = VisaInterfaceType.TcpIp;
                strNum = strResourceToken.Substring(TCPIP_PREFIX.Length);
            }
            else if (strResourceToken.StartsWith(USB_PREFIX))
            {
                interfaceType = VisaInterfaceType.Usb;
                strNum = strResourceToken.Substring(USB_PREFIX.Length);
            }
            else
            {
                string str = SR.GetString(SR.VisaResName_InvalidResourceName, resourceName);
                throw new ArgumentException(str);
            }

            // Parse the interface number
            try
            {
                // Any text after the prefix that is not a number, including an empty one, quietly
                // gives interface number 0 instead of an error.
                interfaceNumber = Int32.Parse(strNum);
            }
            catch
            {
                interfaceNumber = 0; //default 
            }
        }       

        /// <summary>
        /// Not recommended - Create an instance of VisaResourceName and use its ResourceType property instead.
        /// </summary>
        /// <param name="resourceName">The VISA resource name</param>
        /// <returns>The type of VISA resource (Instr, Intfc, Memacc, Backplane, Socket, Servant)</returns>
        /// <remarks>This method does not expand an alias, so aliases that represent resources will return an invalid resource.
        /// This method defaults to Instr in several cases.  For a more thorough resource parser, use the VisaResourceName instance
        /// API or the TryParse method</remarks>
        [Obsolete("Create an instance of VisaResourceName and use its ResourceType property")]
        public static VisaResourceType GetResourceType(string resourceName)
        {
            return GetResourceTypeOfNonAlias(resourceName);
        }

        /// <summary>
        /// Determine the VISA resource name type from an unaliased resource name.
        /// </summary>
        /// <param name="resourceName">The VISA resource name</param>
        /// <returns>The type of VISA resource (Instr, Intfc, Memacc, Backplane, Socket, Servant)</returns>
        /// <remarks>This method handles only non-aliased VISA resources only.  For a more thorough resource parser, 
        /// use the VisaResourceName instance API here or the TryParse method</remarks>
        internal static VisaResourceType GetResourceTypeOfNonAlias(string resourceName)
        {
            // Determine resource type
            resourceName = resourceName.ToUpper();
            if (resourceName.EndsWith("::INSTR")) return VisaResourceType.Instr;
            else if (resourceName.EndsWith("::INTFC")) return VisaResourceType.Intfc;
            else if (resourceName.EndsWith("::MEMACC")) return VisaResourceType.Memacc;
            else if (resourceName.EndsWith("::BACKPLANE")) return VisaResourceType.Backplane;
            else if (resourceName.EndsWith("::SOCKET")) return VisaResourceType.Socket;
            else if (resourceName.EndsWith("::SERVANT")) return VisaResourceType.Servant;
            // Any other ending defaults to Instr
            return VisaResourceType.Instr;
        }

        #endregion


        #region Static Members and Parsing Helpers

        /// <summary>
        /// This class is necessary for us to be able to reuse parser code across all public parsing APIs and 
        /// still be able to throw an exception for the constructor but not the static methods (or more 
        /// specifically the TryParse method)
        /// </summary>
        internal class VisaResourceNameParser
        {

            /// <summary>
            /// Aliases are values under this key in HKEY_LOCAL_MACHINE; each value name is the
            /// alias and its data is the full resource string.
            /// </summary>
            private const string AliasRegistryKey = @"Software\Agilent\IO Libraries\CurrentVersion\VISADevices";

            private VisaResourceName m_parent;
            private string m_resourceName;

            internal VisaResourceNameParser(VisaResourceName parent, string resourceName)
            {
                m_parent = parent;
                m_resourceName = resourceName;
            }

            /// <summary>
            /// This method performs the parsing of the aliases (checking windows registry), and invokes the generic
            /// parsing code
            /// </summary>
            /// <returns></returns>
            internal bool Parse()
            {
                bool statusOK = true;

                // Parsing fills the parent's fields as it goes, so a failed parse can leave some
                // of them set.
                statusOK = ParseVisaResourceString(m_resourceName);

                // Segment the VISA resource name into its parts
                if (m_parent != null)
                {
                    string[] segs = null;
                    // When an alias was expanded the segments come from the expansion, so Segments
                    // always describes the real resource and not the alias text.
                    string expandedResourceName = m_parent.UnaliasedExpandedResourceName;
                    if (expandedResourceName.Length > 0)
                    {
                        segs = SegmentNonAliasAddress(expandedResourceName);
                    }
                    else
                    {
                        segs = SegmentNonAliasAddress(m_resourceName);
                    }
                    // Keeps the name as given even after expanding an alias; TryParse relies on
                    // this to fill ResourceName.
                    m_parent.m_resourceName = m_resourceName;
                    m_parent.m_segments = segs;
                }

                return statusOK;
            }

            /// <summary>
            /// This method checks windows registry for aliases and expands them if found
            /// </summary>
            /// <param name="visaAddr">The resource to check for an alias definition</param>
            private void ExpandAlias(ref string visaAddr)
            {
                RegistryKey rk = null;
                try
                {
                    // The key is reopened on every parse, so alias changes take effect without a
                    // restart.
                    rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(AliasRegistryKey);
                    if (rk != null)
                    {
                        // The whole input string is used as the value name, so an alias must match
                        // a registry value name exactly.
                        object objResource = rk.GetValue(visaAddr);
                        if (objResource != null)
                        {
                            string resource = objResource.ToString();
                            // An empty alias value is ignored and the input is parsed as it
                            // stands.
                            if (resource != null && resource != string.Empty)
                            {
                                if (m_parent != null)
                                {
                                    m_parent.m_unaliasedExpandedResourceName = resource;
                                    m_parent.m_alias = visaAddr; // Remember the alias that was used
                                }

                                visaAddr = resource;
                            }
                        }
                    }
                }
                finally
                {
                    // Closed in finally so the registry handle is released even when the lookup
                    // throws.
                    if (rk != null)
                    {
                        rk.Close();
                    }
                }
            }

            /// <summary>
            /// Parses the VISA resource name
            /// </summary>
            /// <param name="visaAddr">The VISA resource name string</param>
            /// <returns>false if invalid name, true if valid</returns>
            private bool ParseVisaResourceString(string visaAddr)
            {
                // intialize options
                bool fOK = false;
                string sAddrMid = String.Empty;
                string sAddrSuffix = String.Empty;
                string sPrefix = String.Empty;

                // check for alias
                ExpandAlias(ref visaAddr);

                // break up the address based on 2 :: as delimiters
                if (ThreeParts(visaAddr, ref sPrefix, ref sAddrMid, ref sAddrSuffix))
                {
                    // Only the prefix and most suffixes are upper-cased; the middle keeps its
                    // case, so host and device names stay as typed.
                    sPrefix = sPrefix.ToUpper();

                    string intfname = String.Empty;

                    // check for valid interface and interface number
                    if (GetInterfaceAndNum(sPrefix, ref intfname))
                    {
                        switch (intfname)
                        {
                            case "GPIB":
                                sAddrSuffix = sAddrSuffix.ToUpper();
                                fOK = ParseGpib(sAddrMid, sAddrSuffix);
                                break;
                            case "VXI":
                                sAddrSuffix = sAddrSuffix.ToUpper();
                                fOK = ParseVxiOrGpibVxi(sAddrMid, sAddrSuffix, true);
                                break;
                            case "GPIB-VXI":
                                sAddrSuffix = sAddrSuffix.ToUpper();
                                fOK = ParseVxiOrGpibVxi(sAddrMid, sAddrSuffix, false);
                                break;
                            case "ASRL":
                                sAddrSuffix = sAddrSuffix.ToUpper();
                                fOK = ParseAsrl(sAddrMid, sAddrSuffix);
                                break;
                            case "TCPIP":
                                sAddrSuffix = sAddrSuffix.ToUpper();
                                fOK = ParseTcpip(sAddrMid, sAddrSuffix);
                                break;
                            // The USB suffix is not upper-cased, because it can be the serial
                            // number, whose case is kept.
                            case "USB":
                                fOK = ParseUsb(sAddrMid, sAddrSuffix);
                                break;
                            default:
                                break;

                        } // End of switch(interface)

                    } // End of GetIterface...
                }

                return fOK; //if it gets here parse did not find a problem with the address but it is not a valid format for this function
            }

            // See if the address has two delimiters [::] If any string has
            // Less than two[::], visaAddr is not a correct visa address.
            // The three parts extracted are Prefix and the rest of the Address
            // Upon successful operation, prefix is the device chars
            // suffix is the logical address or resource specification
            private bool ThreeParts(
                string visaAddr,
                ref string prefix,
                ref string middle,
                ref string suffix)
            {
                // A leading "::" gives an index of 0 and is treated as having no delimiter, so the
                // whole string becomes the prefix.
                int idelim = visaAddr.IndexOf("::");

                suffix = String.Empty;
                middle = String.Empty;
                prefix = String.Empty;
                string temp = String.Empty;

                if (idelim > 0)
                {
                    prefix = visaAddr.Substring(0, idelim);

                    temp = visaAddr.Substring(idelim + 2);
                    if (temp.Length == 0)
                    {
                        return false;
                    }
                }
                else
                {
                    // With no "::" the middle and suffix stay empty, so "ASRL1" is read as ASRL
                    // with an empty suffix.
                    prefix = visaAddr;
                }
                // The last "::" is used, so middle may itself hold "::", for example "5::0" in
                // "GPIB0::5::0::INSTR".
                int idelim2 = temp.LastIndexOf("::");

                // With only one "::" the whole remainder becomes the suffix and middle is empty,
                // for example "GPIB0::5" gives suffix "5".
                if (idelim2 > 0)
                {
                    suffix = temp.Substring(idelim2 + 2);
                    if (suffix.Length == 0)
                    {
                        return false;
                    }

                    middle = temp.Substring(0, idelim2);
                }
                else
                {
                    suffix = temp;
                }

                return true;
            }

            // GetInterfaceAndNum
            // Upon successful operation, intfname is the interface name
            // if it has a number, the number is stripped off interface
            // name and put in variable intfnum
            private bool GetInterfaceAndNum(
                string prefix,
                ref string intfname)
            {
                bool fok = true;

                char[] dig = { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9' };
                // The name is split at the first digit, so "GPIB-VXI1" gives "GPIB-VXI" and 1;
                // digits inside a name would split it too.
                int idig = prefix.IndexOfAny(dig);

                string stmp;
                int iintfnum = -1;
                intfname = prefix;
                m_parent.m_intfNumPresent = false;

                // A digit at index 0 is not treated as a number, so the whole prefix stays as the
                // name and fails to match any interface.
                if (idig > 0)
                {
                    stmp = prefix.Substring(idig);
                    intfname = prefix.Substring(0, idig);

                    try
                    {
                        // Fails for text such as "GPIB0X" or a number that overflows Int32, and
                        // that makes the whole parse fail.
                        iintfnum = Int32.Parse(stmp);
                        m_parent.m_intfNumPresent = true;
                        m_parent.m_intfNum = iintfnum;
                    }
                    catch
                    {
                        // A nice error message will be provided.
                        fok = false;
                    }
                }

                return fok;
            }
            private bool ParseGpib(string middle, string suffix)
            {
                int iprimaddr = -1;
                int isecaddr = -1;
                bool fOk = false;
                m_parent.m_intfType = VisaInterfaceType.Gpib;

                switch (suffix)
                {
                    case "INTFC":
                        {
                            m_parent.m_resourceType = VisaResourceType.Intfc;
                            if (middle.Length == 0)
                            {
                                fOk = true;
                            }
                            break;
                        }
                    case "SERVANT":
                        {
                            m_parent.m_resourceType = VisaResourceType.Servant;
                            if (middle.Length == 0)
                            {
                                fOk = true;
                            }
                            break;

                        }
                    case "INSTR":
                        {
                            m_parent.m_resourceType = VisaResourceType.Instr;
                            // With INSTR the middle may be "primary" or "primary::secondary", and
                            // it goes to the single-string parser.
                            if (!GetGpibAddr(middle, ref iprimaddr, ref isecaddr))
                            {
                                break;
                            }
                            m_parent.m_gpibPrimaryAddress = iprimaddr;
                            // The secondary address is stored before the range check, so a failed
                            // parse can still leave it set.
                            if (isecaddr >= 0)
                            {
                                m_parent.m_gpibSecondaryAddress = isecaddr;
                                m_parent.m_gpibSecondaryAddressPresent = true;
                            }
                            // Primary GPIB addresses must be between 0 and 31; the secondary
                            // address is not range-checked.
                            if (iprimaddr < 0 || iprimaddr > 31)
                            {
                                break;
                            }
                            fOk = true;
                            break;
                        }
                    default:
                        {
                            m_parent.m_resourceType = VisaResourceType.Instr;

                            // GPIB INSTR is the defsult
                            if (middle.Length == 0)
                            {
                                // With no middle the suffix is the address itself, for example
                                // "GPIB0::7" gives primary address 7.
                                if (GetGpibAddr(suffix, ref iprimaddr, ref isecaddr))
                                {
                                    m_parent.m_gpibPrimaryAddress = iprimaddr;
                                    if (isecaddr >= 0)
                                    {
                                        m_parent.m_gpibSecondaryAddress = isecaddr;
                                        m_parent.m_gpibSecondaryAddressPresent = true;
                                    }

                                    if (iprimaddr >= 0 && iprimaddr <= 31)
                                    {
                                        fOk = true;
                                    }
                                }
                            }
                            else
                            {
                                // 5.30: separate code to handle szMiddle for
                                // second Gpib address
                                if (GetGpibAddr(middle, suffix, ref iprimaddr, ref isecaddr))
                                {
                                    m_parent.m_gpibPrimaryAddress = iprimaddr;
                                    if (isecaddr >= 0)
                                    {
                                        m_parent.m_gpibSecondaryAddress = isecaddr;
                                        m_parent.m_gpibSecondaryAddressPresent = true;
                                    }

                                    if (iprimaddr >= 0 && iprimaddr <= 31)
                                    {
                                        fOk = true;
                                    }
                                }
                            }
                            break;
                        }
                } // switch(suffix)

                return fOk; //if it gets here parse did not find a problem with the VISA address but it is not a valid format for this agent
            }

            // ParseVxiOrGpibVxi
            private bool ParseVxiOrGpibVxi(
                string middle,
                string suffix,
                bool isVxi)
            {
                bool fOk = false;
                int idevnum = -1;
                if (isVxi)
                {
                    m_parent.m_intfType = VisaInterfaceType.Vxi;
                }
                else
                {
                    m_parent.m_intfType = VisaInterfaceType.GpibVxi;
                }
                switch (suffix)
                {
                    case "MEMACC":
                        {
                            m_parent.m_resourceType = VisaResourceType.Memacc;
                            if (middle.Length == 0)
                            {
                                fOk = true;
                            }
                            break;
                        }
                    case "BACKPLANE":
                        {
                            m_parent.m_resourceType = VisaResourceType.Backplane;
                            // BACKPLANE accepts an optional logical address, so a bad number fails
                            // but an empty one is fine.
                            if (middle.Length != 0)
                            {
                                if (!GetVxiLogicalAddress(middle, ref idevnum))
                                {
                                    break;
                                }

                                m_parent.m_vxiLogicalAddress = idevnum;
                                m_parent.m_vxiLogicalAddressPresent = true;
                            }
                            fOk = true;
                            break;
                        }
                    case "INSTR":
                        {
                            m_parent.m_resourceType = VisaResourceType.Instr;
                            if (!GetVxiLogicalAddress(middle, ref idevnum))
                            {
                                break;
                            }
                            m_parent.m_vxiLogicalAddress = idevnum;
                            m_parent.m_vxiLogicalAddressPresent = true;
                            fOk = true;
                            break;
                        }
                    case "SERVANT":
                        {
                            // SERVANT is accepted only for VXI; for GPIB-VXI it fails without
                            // setting the resource type.
                            if (!isVxi)
                            {
                                break;
                            }
                            m_parent.m_resourceType = VisaResourceType.Servant;
                            if (middle.Length == 0)
                            {
                                fOk = true;
                            }
                            break;
                        }
                    default:
                        {
                            m_parent.m_resourceType = VisaResourceType.Instr;
                            // A bare number suffix is read as the logical address, for example
                            // "VXI0::24"; this value is not range-checked.
                            if (middle.Length == 0
                                && GetVxiLogicalAddress(suffix, ref idevnum))
                            {
                                m_parent.m_vxiLogicalAddress = idevnum;
                                m_parent.m_vxiLogicalAddressPresent = true;
                                fOk = true;
                            }
                            break;
                        }
                }

                return fOk; //if it gets here parse did not find a problem with the address but it is not a valid format for this agent
            }

            // ParseAsrl
            private bool ParseAsrl(
                string middle,
                string suffix)
            {
                bool fOk = false;
                m_parent.m_intfType = VisaInterfaceType.Asrl;

                if (middle.Length == 0)
                {
                    m_parent.m_resourceType = VisaResourceType.Instr;
                    switch (suffix)
                    {
                        case "INSTR":
                        // An empty suffix covers "ASRL1" written without any "::".
                        case "":
                            {
                                fOk = true;
                                break;
                            }
                    }
                }

                return fOk; //if it gets here parse did not find a problem with the address but it is not a valid format for this agent
            }

            // ParseTcpip
            private bool ParseTcpip(
                string middle,
                string suffix)
            {
                bool fOk = false;
                string thost = String.Empty;
                int tprt = -1;
                string tlandev = String.Empty;

                m_parent.m_intfType = VisaInterfaceType.TcpIp;

                switch (suffix)
                {
                    case "SOCKET":
                        {
                            // The resource type is set even when the socket parse fails.
                            fOk = GetSocket(middle, ref thost, ref tprt);
                            m_parent.m_resourceType = VisaResourceType.Socket;
                            break;
                        }
                    case "SERVANT":
                        {
                            fOk = ParseLanDevName(middle, ref tlandev);
                            m_parent.m_resourceType = VisaResourceType.Servant;
                            break;
                        }
                    case "INSTR":
                        {
                            fOk = GetTcpipInstr(middle, ref thost, ref tlandev);
                            m_parent.m_resourceType = VisaResourceType.Instr;
                            break;
                        }

                    default:
                        {
                            fOk = false;
                            break;
                        }
                }

                return fOk; //if it gets here parse did not find a problem with the address but it is not a valid format for this agent
            }

            // ParseUsb
            private bool ParseUsb(
                string middle,
                string suffix)
            {
                bool fOk = false;
                int manufacturerId = 0;
                int modelCode = 0;
                string serial = string.Empty;
                bool hasUsbIntfNum = false;
                int usbIntfNum = 0;

                m_parent.m_intfType = VisaInterfaceType.Usb;
                // Splitting on the last "::" may have cut the USB fields apart, so middle and
                // suffix are joined again and parsed left to right.
                string rhs = middle + "::" + suffix;
                fOk = GetUsbManufacturerId(rhs, ref manufacturerId, ref modelCode, ref serial,
                    ref hasUsbIntfNum, ref usbIntfNum);
                // The fields are copied even when parsing failed, so a failed parse leaves partial
                // values in the parent.
                m_parent.m_resourceType = VisaResourceType.Instr;
                m_parent.m_usbManufacturerID = manufacturerId;
                m_parent.m_usbModelCode = modelCode;
                m_parent.m_usbSerialNumber = serial;
                m_parent.m_usbInterfaceNumber = usbIntfNum;
                m_parent.m_usbInterfaceNumberPresent = hasUsbIntfNum;

                return fOk; //if it gets here parse did not find a problem with the address but it is not a valid format for this agent
            }

            // A USB ID that begins with 0x or 0X is hexadecimal, any other decimal.
            private static int ParseUsbId(string s)
            {
                if (s.StartsWith("0x") || s.StartsWith("0X"))
                    return Int32.Parse(s.Substring(2), System.Globalization.NumberStyles.AllowHexSpecifier);
                return Int32.Parse(s);
            }

            // GetUsbManufacturerId
            private bool GetUsbManufacturerId(
                string s,
                ref int manufacturerId,
                ref int modelCode,
                ref string serial,
                ref bool hasUsbIntfNum,
                ref int usbIntfNum)
            {
                bool fOk = false;
                if (s.Length > 0)
                {
                    int iDelim = s.IndexOf("::");
                    string rhs = String.Empty;

                    if (iDelim > 0)
                    {
                        string lhs = s.Substring(0, iDelim);

                        try 
                        {
                            manufacturerId = ParseUsbId(lhs);
                            rhs = s.Substring(iDelim + 2);
                            iDelim = rhs.IndexOf("::");

                            if (iDelim > 0)
                            {
                                lhs = rhs.Substring(0, iDelim);

                                try
                                {
                                    modelCode = ParseUsbId(lhs);
                                    rhs = rhs.Substring(iDelim + 2);

                                    if (rhs.Length > 0)
                                    {
                                        iDelim = rhs.IndexOf("::");
                                        // With no more "::" the rest is all serial number, and the
                                        // form then needs no INSTR ending.
                                        serial = rhs;
                                        fOk = true;

                                        //If another :: is specified look for the number
                                        //following it
                                        if (iDelim > 0)
                                        {
                                            serial = rhs.Substring(0, iDelim);
                                            rhs = rhs.Substring(iDelim + 2);

                                            // The INSTR keyword is matched ignoring case, because
                                            // the USB suffix was not upper-cased.
                                            if (String.Compare(rhs, "INSTR", true) == 0)
                                            {
                                                hasUsbIntfNum = false;
                                            }
                                            else
                                            {
                                                //Parse for the interface number
                                                iDelim = rhs.IndexOf("::");
                                                string intfNum = rhs;
                                                if (iDelim > 0)
                                                {
                                                    intfNum = rhs.Substring(0, iDelim);
                                                    String str = rhs.Substring(iDelim + 2);
                                                    // Anything other than INSTR after the interface
                                                    // number makes the parse fail.
                                                    if (String.Compare(str, "INSTR", true) != 0)
                                                    {
                                                        fOk = false;
                                                    }
                                                }

                                                if (fOk)
                                                {
                                                    try
                                                    {
                                                        usbIntfNum = Int32.Parse(intfNum);
                                                        hasUsbIntfNum = true;
                                                    }
                                                    catch
                                                    {
                                                        fOk = false;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                catch { fOk = false; }
                            }
                        }
                        catch{}
                    }
                }

                return fOk;
            }

            // GetGpibAddr
            private bool GetGpibAddr(
               string s,
               ref int primaddr,
               ref int secaddr)
            {
                bool fOk = false;
                primaddr = -1;
                secaddr = -1;
                if (s.Length > 0)
                {
                    int idelim = s.IndexOf("::");
                    string primstr = s;
                    string secstr = String.Empty;

                    // The index must be above 0, so "::3" keeps the whole string and fails as a
                    // number.
                    if (idelim > 0)
                    {
                        primstr = s.Substring(0, idelim);
                        secstr = s.Substring(idelim + 2);
                    }
                    try
                    {
                        // Int32.Parse accepts a sign, so "-1" parses here; the callers' 0 to 31
                        // check is what rejects it.
                        primaddr = Int32.Parse(primstr);
                        fOk = true;
                    }
                    catch
                    {
                        fOk = false;
                    }
                    if (fOk && secstr.Length > 0)
                    {
                        try
                        {
                            secaddr = Int32.Parse(secstr);
                        }
                        catch
                        {
                            fOk = false;
                        }
                    }
                }
                return fOk;
            }

            // GetGpibAddr
            private bool GetGpibAddr(
                string middle,
                string suffix,
                ref int primaddr,
                ref int secaddr)
            {
                bool fOk = false;
                primaddr = -1;
                secaddr = -1;

                try
                {
                    primaddr = Int32.Parse(middle);
                    fOk = true;
                }
                catch
                {
                    fOk = false;
                }

                if (fOk)
                {
                    try
                    {
                        secaddr = Int32.Parse(suffix);
                    }
                    catch
                    {
                        fOk = false;
                    }
                }

                return fOk;

            }

            // GetSocket
            private bool GetSocket(
                string middle,
                ref string hostAddr,
                ref int port)
            {
                bool fOk = false;

                if (middle.Length > 0)
                {
                    int idelim = middle.IndexOf("::");

                    if (idelim > 0)
                    {
                        string sHostAddr = middle.Substring(0, idelim);
                        string sPort = middle.Substring(idelim + 2);

                        try
                        {
                            // The port is not range-checked, so any Int32 value, even a negative
                            // one, is accepted.
                            port = Int32.Parse(sPort);

                            // Host fields are set only when the port parses, but hostAddr below is
                            // set either way.
                            m_parent.m_tcpipHostAddress = sHostAddr;
                            m_parent.m_tcpipHostAddressPresent = true;
                            m_parent.m_tcpipPort = port;
                            m_parent.m_tcpipPortPresent = true;

                            fOk = true;
                        }
                        catch
                        {
                            fOk = false;
                        }

                        hostAddr = sHostAddr;
                    }
                }

                return fOk;
            }

            // GetTcpipInstr
            private bool GetTcpipInstr(
                 string middle,
                 ref string hostAddr,
                 ref string lanDevName)
            {
                bool fOk = false;
                hostAddr = String.Empty;
                lanDevName = String.Empty;

                if (middle.Length > 0)
                {
                    string sHostAddr = middle;
                    int idelim = middle.IndexOf("::");
                    // Reset first, so a device name from an earlier call on the same parent does
                    // not stay marked present.
                    m_parent.m_tcpipLanDeviceNamePresent = false;
                    if (idelim > 0)
                    {
                        string lanDev = middle.Substring(idelim + 2);
                        sHostAddr = middle.Substring(0, idelim);
                        fOk = ParseLanDevName(lanDev, ref lanDevName);
                    }
                    else
                    {
                        fOk = true;
                    }

                    hostAddr = sHostAddr;
                    m_parent.m_tcpipHostAddress = sHostAddr;
                    m_parent.m_tcpipHostAddressPresent = true;
                }

                return fOk;
            }

            // ParseLanDevName
            private bool ParseLanDevName(
                string middle,
                ref string lanDevName)
            {
                bool fOk = false;
                m_parent.m_tcpipLanDeviceNamePresent = false;

                if (middle.Length > 0)
                {
                    lanDevName = middle;
                    fOk = true;
                    m_parent.m_tcpipLanDeviceNamePresent = true;
                    m_parent.m_tcpipLanDeviceName = lanDevName;
                }
                else
                {
                    // An empty device name still counts as success; it is only marked as not
                    // present.
                    fOk = true;
                }

                return fOk;
            }

            // GetVxiLogicalAddress
            private bool GetVxiLogicalAddress(
                string s,
                ref int la)
            {
                la = -1;
                bool fOk = false;
                if (s.Length > 0)
                {
                    try
                    {
                        // Any Int32 is accepted, so a logical address is not range-checked here.
                        la = Int32.Parse(s);
                        fOk = true;
                    }
                    catch
                    {
                    }
                }
                return fOk;
            }
        }

        #endregion
    }
}
