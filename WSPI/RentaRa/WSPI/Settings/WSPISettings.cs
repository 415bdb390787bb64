/*
 * Holds one shared set of reader-terminal settings: the reader name and interface type, PIN retry
 * limit, timeouts, class names and paths, and a list of authorities looked up by BIN. The single
 * instance is created on first access to Instance. Clear empties the authority list and replaces
 * the key authentication builder, so WICTerminalHelperClass must be set again afterwards for the
 * new builder to receive it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RentaRa.WSPI.Settings
{
    class WSPISettings
    {
        private static WSPISettings instance;
        private string wicTerminalHelperClass;
        private List<WicAuthority> wicAuthorities;



        public String WICReaderName { get; internal set; }
        public String WICReaderInterfaceType { get; internal set; }
        public int MaxPinTries { get; internal set; }
        public UInt16 TerminalTimeOut { get; internal set; }
        public UInt16 MessageDisplayTime { get; internal set; }
        public WICKeysAuthenticationBuilder WICKeysAuthenticationBuilder { get; private set; }

        public String HCLManagerClass { get; set; }
        public String HCLRootPath { get; internal set; }
        public String X993SchemaPath { get; internal set; }


        private WSPISettings()
        {
            // The list and builder are created here so that every getter and Clear can use them
            // without null checks.
            this.wicAuthorities = new List<WicAuthority>();
            this.WICKeysAuthenticationBuilder = new WICKeysAuthenticationBuilder();
        }

        public static WSPISettings Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new WSPISettings();
                }
                return instance;
            }
        }

        public void Clear()
        {
            this.wicAuthorities.Clear();
            // The new builder does not get the stored helper class value; only the
            // WICTerminalHelperClass setter passes it on.
            this.WICKeysAuthenticationBuilder = new WICKeysAuthenticationBuilder();
        }

        public IList<WicAuthority> WicAuthorities
        {
            get
            {
                // Returns the live list, so changes made through it also change what
                // GetWicAuthority finds.
                return this.wicAuthorities;
            }
        }

        public String WICTerminalHelperClass
        {
            get
            {
                return this.wicTerminalHelperClass;
            }
            set
            {
                this.wicTerminalHelperClass = value;
                // Passes the value on to the current builder so that it and this setting agree.
                this.WICKeysAuthenticationBuilder.WICTerminalHelperClass = value;
            }
        }

        public WicAuthority GetWicAuthority(string bin)
        {
            // If several authorities share a BIN, the one added first is returned; if none
            // matches, the result is null.
            return this.wicAuthorities.FirstOrDefault(wa => wa.BIN.Equals(bin));
        }

        public void AddWicAuthority(WicAuthority wa)
        {
            this.wicAuthorities.Add(wa);
        }
    }
}
