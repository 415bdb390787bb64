/*
 * Loads wspi.xml into WSPISettings and terminalphrases.xml into TerminalPhrases from a given
 * folder. Each load clears its target and checks that the file exists. It then validates the file
 * against an XSD embedded in the assembly, and the validation handler collects every schema error
 * in the shared errors list. If any errors were collected, one WSPIConfigurationException lists
 * them all. Only a document that validates is walked: each root child is dispatched by its Name
 * attribute, and its entries are read as Name/Value pairs into the matching settings.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using RentaRa.WSPI.Settings;
using System.IO;
using System.Xml.Schema;
using System.Reflection;


namespace RentaRa.WSPI.Settings
{
    internal class SettingsLoader
    {
        /// <summary>
        /// Holds the messages for the load in progress. Each Load method creates a new list before
        /// validation starts, and xrs_ValidationEventHandler appends to whichever list is current.
        /// </summary>
        private List<string> errors;
        private XmlReader reader;

        public void LoadWspiSettings(string settingsPath, WSPISettings settings)
        {
            // The target is cleared before any check, so a load that throws leaves the settings
            // empty or only partly filled rather than keeping the earlier values.
            settings.Clear();
            errors = new List<string>();
            
            XmlReaderSettings xrs = new XmlReaderSettings();
            // Errors are collected through the handler instead of being thrown one at a time, so a
            // bad file reports all its problems in one exception.
            xrs.ValidationEventHandler += new ValidationEventHandler(xrs_ValidationEventHandler);
            xrs.ValidationType = ValidationType.Schema;
            xrs.IgnoreComments = true;
            xrs.IgnoreWhitespace = true;
            
            string settingsFile = Path.Combine(settingsPath,"wspi.xml");

            // ThrowConfigurationException always throws, so a missing file stops the load here.
            if (!File.Exists(settingsFile))
            {
                errors.Add(string.Format("{0} file does not exists.", settingsFile));
                ThrowConfigurationException();
            }

            // The schema comes from the embedded resource WSPI.Settings.wspi.xsd. Errors found
            // while reading the schema itself also go into the errors list.
            using (XmlReader schemaReader = XmlReader.Create(Assembly.GetExecutingAssembly().GetManifestResourceStream("WSPI.Settings.wspi.xsd")))
            {
                xrs.Schemas.Add(XmlSchema.Read(schemaReader, new ValidationEventHandler(xrs_ValidationEventHandler)));

                XmlDocument doc;
                using (reader = XmlReader.Create(settingsFile, xrs))
                {
                    doc = new XmlDocument();
                    // If loading throws after validation errors were recorded, those errors are
                    // reported instead of the load exception. With no recorded errors, the
                    // original exception is rethrown.
                    try
                    {
                        doc.Load(reader);
                    }
                    catch (Exception ex)
                    {
                        if (errors.Count > 0)
                            ThrowConfigurationException();
                        else
                            throw ex;
                    }

                    // Validation errors that did not stop loading still abort the load here,
                    // before any setting is parsed.
                    if (errors.Count > 0)
                        ThrowConfigurationException();

                    // A section whose Name matches none of the four known names is skipped without
                    // error.
                    foreach(XmlNode node in doc.DocumentElement.ChildNodes)
                    {
                        ParseSection(settings,node);
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same steps as LoadWspiSettings, but uses terminalphrases.xml and its own
        /// embedded schema, and reads each root child with ParsePhrase.
        /// </summary>
        public void  LoadTerminalPhrases(string settingsPath, TerminalPhrases settings)
        {
            settings.Clear();

            errors = new List<string>();

            XmlReaderSettings xrs = new XmlReaderSettings();
            xrs.ValidationEventHandler += new ValidationEventHandler(xrs_ValidationEventHandler);
            xrs.ValidationType = ValidationType.Schema;
            xrs.IgnoreComments = true;
            xrs.IgnoreWhitespace = true;

            string contextFile = Path.Combine(settingsPath, "terminalphrases.xml");

            if (!File.Exists(contextFile))
            {
                errors.Add(string.Format("{0} file does not exists.", contextFile));
                ThrowConfigurationException();
            }

            using (XmlReader schemaReader = XmlReader.Create(Assembly.GetExecutingAssembly().GetManifestResourceStream("WSPI.Settings.terminalphrases.xsd")))
            {
                xrs.Schemas.Add(XmlSchema.Read(schemaReader, new ValidationEventHandler(xrs_ValidationEventHandler)));

                XmlDocument doc;
                using (reader = XmlReader.Create(contextFile, xrs))
                {
                    doc = new XmlDocument();
                    try
                    {
                        doc.Load(reader);
                    }
                    catch (Exception ex)
                    {
                        if (errors.Count > 0)
                            ThrowConfigurationException();
                        else
                            throw ex;
                    }

                    if (errors.Count > 0)
                        ThrowConfigurationException();

                    foreach (XmlNode node in doc.DocumentElement.ChildNodes)
                    {
                        ParsePhrase(settings,node);
                    }
                }
            }


        }

        /// <summary>
        /// Only entries whose type attribute is exactly "T" are added; all others are skipped. The
        /// number is cast to TerminalPhrases.Phrase with no range check, so 7 becomes Phrase value
        /// 7. Any failure, such as a missing or non-numeric number, becomes a
        /// WSPIConfigurationException that carries the cause.
        /// </summary>
        private void ParsePhrase(TerminalPhrases settings, XmlNode node)
        {
            try
            {
                if (node.Attributes["type"] != null && node.Attributes["type"].Value.Equals("T"))
                    settings.AddPhrase((TerminalPhrases.Phrase)int.Parse(node.Attributes["number"].Value), node.Attributes["text"].Value);
            }
            catch (Exception e)
            {
                throw new WSPIConfigurationException("Phrases file error", e);
            }
        }
       
        /// <summary>
        /// Picks the parser by an exact, case-sensitive match on the Name attribute. Every section
        /// node must carry that attribute.
        /// </summary>
        private void ParseSection(WSPISettings settings, XmlNode node)
        {
            if(node.Attributes["Name"].Value.Equals("WICReader"))
                ParseWICReaderSection(settings,node);
            else if(node.Attributes["Name"].Value.Equals("POS"))
                ParsePOSSection(settings,node);
            else if (node.Attributes["Name"].Value.Equals("WICAuthorities"))
                ParseWICAuthoritiesSection(settings, node);
            else if(node.Attributes["Name"].Value.Equals("WICKeys"))
                ParseWICKeys(settings,node);
            
        }

        /// <summary>
        /// Copies trimmed Name/Value entries into the WICKeys builder, and a repeated name keeps
        /// its last value. The nested SAMKeysProvider entry gives the implementor type and its
        /// assembly. Every entry whose Name starts with "Parameter" is appended untrimmed, in
        /// document order.
        /// </summary>
        private void ParseWICKeys(WSPISettings settings, XmlNode n)
        {
            foreach (XmlNode node in n.ChildNodes)
            {
                if (node.Attributes["Name"].Value.Equals("Method"))
                {
                    settings.WICKeysAuthenticationBuilder.Method = node.Attributes["Value"].Value.Trim();
                }
                else if (node.Attributes["Name"].Value.Equals("ReaderName"))
                {
                    settings.WICKeysAuthenticationBuilder.ReaderName = node.Attributes["Value"].Value.Trim();
                }
                else if (node.Attributes["Name"].Value.Equals("InterfaceType"))
                {
                    settings.WICKeysAuthenticationBuilder.InterfaceType = node.Attributes["Value"].Value.Trim();
                }
                else if (node.Attributes["Name"].Value.Equals("ICC"))
                {
                    settings.WICKeysAuthenticationBuilder.ICC = node.Attributes["Value"].Value.Trim();
                }
                else if (node.Attributes["Name"].Value.Equals("SAMKeysProvider"))
                {
                    foreach (XmlNode keyProviderNode in node.ChildNodes)
                    {
                        if (keyProviderNode.Attributes["Name"].Value.Equals("Implementor"))
                        {
                            settings.WICKeysAuthenticationBuilder.SecureMessageKeysProvider = keyProviderNode.Attributes["Value"].Value.Trim();
                        }
                        else if (keyProviderNode.Attributes["Name"].Value.StartsWith("Parameter"))
                        {
                            settings.WICKeysAuthenticationBuilder.AddSMProviderParameter( keyProviderNode.Attributes["Value"].Value);
                        }
                        else if (keyProviderNode.Attributes["Name"].Value.Equals("Assembly"))
                        {
                             settings.WICKeysAuthenticationBuilder.SecureMessageKeysProviderAssembly = keyProviderNode.Attributes["Value"].Value.Trim();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validate runs before the authority's SAM key slot is registered and before the authority
        /// is added. An invalid authority therefore throws without leaving either entry, while
        /// authorities earlier in the section stay registered.
        /// </summary>
        private void ParseWICAuthoritiesSection(WSPISettings settings, XmlNode node)
        {
            WicAuthority wicAuthority;
            // BINs
            foreach (XmlNode subNode in node.ChildNodes)
            {
                 wicAuthority  = ParseWICAuthority(subNode);
                
                wicAuthority.Validate();

                settings.WICKeysAuthenticationBuilder.AddSAMKeySlot(new WICReaderCE.SAMAuthentication.SAMKeySlot(wicAuthority.BIN,
                                                                                                                wicAuthority.SAMSlot,
                                                                                                                wicAuthority.SAMVersion));
                
                    settings.AddWicAuthority(wicAuthority);
            }
        }

        /// <summary>
        /// Builds one authority from Name/Value entries. Unknown names are ignored, and a repeated
        /// name keeps its last value.
        /// </summary>
        private WicAuthority ParseWICAuthority(XmlNode node)
        {
            WicAuthority wa = new WicAuthority();
            foreach (XmlNode subNode in node.ChildNodes)
            {
                if (subNode.Attributes["Name"].Value.Equals("Name"))
                {
                    wa.Name = subNode.Attributes["Value"].Value;
                }
                else if (subNode.Attributes["Name"].Value.Equals("TrainingCardPosition"))
                {
                    try
                    {
                        wa.TrainingCardPosition = byte.Parse(subNode.Attributes["Value"].Value);
                    }
                    catch
                    {
                        throw new WSPIConfigurationException("Invalid TrainingCardPosition Value");
                    }
                }
                else if (subNode.Attributes["Name"].Value.Equals("TrainingCardValue"))
                {
                    try
                    {
                        wa.SetTrainingCardValue(byte.Parse(subNode.Attributes["Value"].Value));
                    }
                    catch
                    {
                        throw new WSPIConfigurationException("Invalid TrainingCardValue Value");
                    }
                }
                else if (subNode.Attributes["Name"].Value.Equals("BIN"))
                {
                    // The int.Parse result is discarded and only proves the text is an integer.
                    // The original text is stored, so "0123" keeps its leading zero, and a value
                    // too large for an int is rejected.
                    try
                    {
                        int.Parse(subNode.Attributes["Value"].Value);
                        wa.BIN = subNode.Attributes["Value"].Value;
                    }
                    catch
                    {
                        throw new WSPIConfigurationException("Invalid BIN Value");
                    }
                }
                else if (subNode.Attributes["Name"].Value.Equals("SAMSlot"))
                {
                    try
                    {
                        // Slot and version must fit a byte, from 0 to 255, so "256" raises the
                        // error below.
                        wa.SAMSlot = byte.Parse( subNode.Attributes["Value"].Value.Trim());
                    }
                    catch
                    {
                        throw new WSPIConfigurationException("Invalid WICKeys.Slot Value");
                    }
                }
                else if (subNode.Attributes["Name"].Value.Equals("SAMVersion"))
                {
                    try
                    {
                        wa.SAMVersion = byte.Parse(subNode.Attributes["Value"].Value.Trim());
                    }
                    catch
                    {
                        throw new WSPIConfigurationException("Invalid WICKeys.Version Value");
                    }
                }
                else if (subNode.Attributes["Name"].Value.Equals("IRN"))
                {
                    try
                    {
                        // Handled like BIN: checked as an int, then stored as the original text.
                        int.Parse(subNode.Attributes["Value"].Value);
                        wa.IRN =  subNode.Attributes["Value"].Value;
                    }
                    catch
                    {
                        throw new WSPIConfigurationException("Invalid IRN Value");
                    }
                }
                else if (subNode.Attributes["Name"].Value.Equals("MinorVersion"))
                {
                    try
                    {
                        wa.MinorVersion = byte.Parse(subNode.Attributes["Value"].Value);
                    }
                    catch
                    {
                        throw new WSPIConfigurationException("Invalid MinorVerion Value");
                    }
                }
                else if (subNode.Attributes["Name"].Value.Equals("MajorVersion"))
                {
                    try
                    {
                        wa.MajorVersion = byte.Parse(subNode.Attributes["Value"].Value);
                    }
                    catch
                    {
                        throw new WSPIConfigurationException("Invalid MajorVersion Value");
                    }
                }
            }
            return wa;
        }

        /// <summary>
        /// MaxPinTries may be any int. TerminalTimeOut and MessageDisplayTime must fit a ushort (0
        /// to 65535), so "70000" is rejected. The nested HotCardList entry supplies the manager
        /// class name, the root path and the schema path, and the schema path is stored as
        /// X993SchemaPath.
        /// </summary>
        private void ParsePOSSection(WSPISettings settings, XmlNode node)
        {
            foreach (XmlNode subNode in node.ChildNodes)
            {
                if (subNode.Attributes["Name"].Value.Equals("MaxPinTries"))
                {
                    try
                    {
                        settings.MaxPinTries = int.Parse(subNode.Attributes["Value"].Value);
                    }
                    catch
                    {
                        throw new WSPIConfigurationException("Invalid MaxPinTries Value");
                    }
                }
                else if (subNode.Attributes["Name"].Value.Equals("TerminalTimeOut"))
                {
                    try
                    {
                        settings.TerminalTimeOut = ushort.Parse(subNode.Attributes["Value"].Value);
                    }
                    catch
                    {
                        throw new WSPIConfigurationException("Invalid TerminalTimeOut Value");
                    }
                }
                else if (subNode.Attributes["Name"].Value.Equals("MessageDisplayTime"))
                {
                    try
                    {
                        settings.MessageDisplayTime = ushort.Parse(subNode.Attributes["Value"].Value);
                    }
                    catch
                    {
                        throw new WSPIConfigurationException("Invalid MessageDisplayTime Value");
                    }
                }
                else if (subNode.Attributes["Name"].Value.Equals("HotCardList"))
                {
                    foreach (XmlNode hclManagerNode in subNode.ChildNodes)
                    {
                        if (hclManagerNode.Attributes["Name"].Value.Equals("HCLManagerClass"))
                            settings.HCLManagerClass = hclManagerNode.Attributes["Value"].Value;
                        else if (hclManagerNode.Attributes["Name"].Value.Equals("RootPath"))
                            settings.HCLRootPath = hclManagerNode.Attributes["Value"].Value;
                        else if (hclManagerNode.Attributes["Name"].Value.Equals("FileSchemasPath"))
                            settings.X993SchemaPath = hclManagerNode.Attributes["Value"].Value;
                    }
                }
            }
        }

        /// <summary>
        /// Name, helper class and interface type are stored untrimmed, and any other name is
        /// ignored.
        /// </summary>
        private void ParseWICReaderSection(WSPISettings settings, XmlNode node)
        {
            foreach (XmlNode subNode in node.ChildNodes)
            {
                if (subNode.Attributes["Name"].Value.Equals("Name"))
                {
                    settings.WICReaderName = subNode.Attributes["Value"].Value;
                }
                else if (subNode.Attributes["Name"].Value.Equals("Helper")) 
                {
                    settings.WICTerminalHelperClass = subNode.Attributes["Value"].Value;
                }
                else if (subNode.Attributes["Name"].Value.Equals("InterfaceType"))
                {
                    settings.WICReaderInterfaceType = subNode.Attributes["Value"].Value;
                }

            }
        }
        
        /// <summary>
        /// Warnings are dropped and only Error severity messages are kept. They take effect when
        /// the loader next checks errors.Count.
        /// </summary>
        void xrs_ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            if(e.Severity==XmlSeverityType.Error)
                errors.Add(e.Message);
        }

        /// <summary>
        /// Joins every collected message, one per line, into a single exception. It always throws,
        /// so callers never continue past it.
        /// </summary>
        private void ThrowConfigurationException()
        {
            StringBuilder strBd = new StringBuilder();
            foreach (string error in errors)
            {
                strBd.AppendLine(error);
            }
            throw new WSPIConfigurationException(strBd.ToString());
        }

    }
}
