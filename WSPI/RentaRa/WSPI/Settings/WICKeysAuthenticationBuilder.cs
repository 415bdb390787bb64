/*
 * Turns the WICKeys settings into an IAuthentication for opening a card session. The settings
 * loader fills the properties, the provider parameters and the key slots before Build is called.
 * Method "HARDCODED" gives a HardCodedAuthentication. Method "SAM" first checks the SAM settings,
 * then creates the key provider by reflection, connects the named SAM reader and passes these with
 * the key slots to a SAMAuthentication.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using WICReaderCE;
using SCReaderCE;
using System.Runtime.InteropServices;
using SAMCE;

namespace RentaRa.WSPI.Settings
{
    internal class WICKeysAuthenticationBuilder
    {
        private List<string> _sMessageProviderParameters = new List<string>();
        /// <summary>
        /// Holds one slot per configured WIC authority, in the order they were added. The whole
        /// list is passed to each SAMAuthentication that is built.
        /// </summary>
        private List<WICReaderCE.SAMAuthentication.SAMKeySlot> _samSlots = new List<WICReaderCE.SAMAuthentication.SAMKeySlot>();

        public string Method { get; internal set; }
        public string ReaderName { get; internal set; }
        public string InterfaceType { get; internal set; }
        public string ICC { get; internal set; }
        public string SecureMessageKeysProvider { get; internal set; }
        public string SecureMessageKeysProviderAssembly { get; internal set; }
        public string WICTerminalHelperClass { get; internal set; }
        public TerminalHelper TerminalHelper { get; private set; }

        internal void AddSMProviderParameter(string value)
        {
            _sMessageProviderParameters.Add(value);
        }

        internal void AddSAMKeySlot(WICReaderCE.SAMAuthentication.SAMKeySlot slot)
        {
            _samSlots.Add(slot);
        }

        /// <summary>
        /// Method is compared exactly, so "sam" or an empty value throws. This overload gives the
        /// same result as calling Build with a null pin.
        /// </summary>
        internal IAuthentication Build()
        {
            if (string.IsNullOrEmpty(Method) || (!Method.Equals("HARDCODED") && !Method.Equals("SAM")))
                throw new WSPIConfigurationException("Invalid WICKeys.Method");

            if (Method.Equals("HARDCODED"))
                return new HardCodedAuthentication();
            else
                return BuildSAMAuthentication(null);
        }

        internal IAuthentication Build(string pin)
        {
            if (string.IsNullOrEmpty(Method) || (!Method.Equals("HARDCODED") && !Method.Equals("SAM")))
                throw new WSPIConfigurationException("Invalid WICKeys.Method");

            if (Method.Equals("HARDCODED"))
                return new HardCodedAuthentication();
            else
                return BuildSAMAuthentication(pin);
        }

        /// <summary>
        /// With a null or empty pin, a TerminalHelper is created from the WICTerminalHelperClass
        /// type name, stored and passed on. With a pin, the pin is passed instead and
        /// TerminalHelper keeps any earlier value. The SAM reader is connected only after
        /// ValidateSAMParameters has found the terminal and a card in it.
        /// </summary>
        private IAuthentication BuildSAMAuthentication(string pin)
        {
            ValidateSAMParameters();

            SAMAuthentication samAuthenticationMethod;
            if (string.IsNullOrEmpty(pin))
            {
                TerminalHelper = (TerminalHelper)Activator.CreateInstance(Type.GetType(WICTerminalHelperClass));

                samAuthenticationMethod = new SAMAuthentication(_samSlots,
                                                     GetSecureMessageProvider(),
                                                     CardTerminals.Instance.GetTerminal(ReaderName).Connect(),
                                                     TerminalHelper);
            }
            else
            {
                samAuthenticationMethod = new SAMAuthentication(_samSlots,
                                                      GetSecureMessageProvider(),
                                                      CardTerminals.Instance.GetTerminal(ReaderName).Connect(),
                                                      pin);
            }
            return samAuthenticationMethod;
        }

        

        /// <summary>
        /// Creates the provider from "type, assembly" with its parameterless constructor. Any
        /// failure, including a type name that does not resolve, is wrapped in a
        /// WSPIConfigurationException that carries the cause's message and its inner message.
        /// </summary>
        private ISecureMessageKeysProvider GetSecureMessageProvider()
        {
            try
            {
                if (_sMessageProviderParameters.Count > 0)
                    return (ISecureMessageKeysProvider)Activator.CreateInstance(Type.GetType(SecureMessageKeysProvider + ", " + SecureMessageKeysProviderAssembly));
                else
                    return (ISecureMessageKeysProvider)Activator.CreateInstance(Type.GetType(SecureMessageKeysProvider + ", " + SecureMessageKeysProviderAssembly));

            }
            catch (Exception e)
            {
                throw new WSPIConfigurationException(string.Format("WICKeys.SAMKeysProvider.Implementor instantiation exception.\n{0}\n{1}", e.Message,
                                                                                e.InnerException != null ? e.InnerException.Message : ""), e);
            }
        }

        /// <summary>
        /// The checks run in a fixed order and stop at the first failure: interface type, reader
        /// name and its terminal, provider assembly, provider type, the required interface, and
        /// last a SAM card in the reader.
        /// </summary>
        private void ValidateSAMParameters()
        {
            if (string.IsNullOrEmpty(InterfaceType))
                throw new WSPIConfigurationException("WICKeys.InterfaceType can not be null");
            // WELBEZO is the only interface type accepted, compared case-sensitively.
            if (!InterfaceType.Equals("WELBEZO"))
                throw new WSPIConfigurationException(string.Format("WICKeys.InterfaceType {0} not implemented", InterfaceType));


            if (string.IsNullOrEmpty(ReaderName))
                throw new WSPIConfigurationException("WICKeys.ReaderName can not be null");

            ICardTerminal _wicSamReader = null;
            _wicSamReader = CardTerminals.Instance.GetTerminal(ReaderName);
            if (_wicSamReader == null)
                throw new WSPIConfigurationException("WICKeys.ReaderName error. Terminal does not exists");

           
            if (string.IsNullOrEmpty(SecureMessageKeysProviderAssembly))
                throw new WSPIConfigurationException("WICKeys.SAMKeysProvider.Assembly can not be null");
          
            if (string.IsNullOrEmpty(SecureMessageKeysProvider) || Type.GetType(SecureMessageKeysProvider + ", " + SecureMessageKeysProviderAssembly) == null)
                throw new WSPIConfigurationException("WICKeys.SAMKeysProvider.Implementor null or invalid.");
            
            // The required interface is matched by comparing full-name text, not by Type identity.
            if (Type.GetType(SecureMessageKeysProvider + ", " + SecureMessageKeysProviderAssembly).GetInterfaces().Any<Type>(t =>  t.FullName.Equals("SAMCE.ISecureMessageKeysProvider")).Equals(false))
                throw new WSPIConfigurationException(string.Format("WICKeys.SAMKeysProvider.Implementor error. {0} must implement SAM.ISecureMessageKeysProvider.", SecureMessageKeysProvider));

            if(_wicSamReader.CardIsPresent() == false)
                throw new WSPIConfigurationException("WICKeys error. SAM is not present");
        }
    }
}
