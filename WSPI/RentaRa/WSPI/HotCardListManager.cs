using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace RentaRa.WSPI
{
    /// <summary>
    /// The hot-card list as the back office sends it: one file per BIN, &lt;BIN&gt;.xml in the
    /// root folder, checked against hcl.xsd in the schemas folder:
    /// &lt;HotCardList&gt;&lt;Card PAN="…" EffectiveDate="yyyyMMdd" MRC="3000"/&gt;…&lt;/HotCardList&gt;.
    /// A BIN without a file has no hot cards.
    /// </summary>
    class HotCardListManager : global::WSPI.IHotCardListManager
    {
        private readonly string schemaPath;
        private readonly string rootPath;

        public HotCardListManager(string x993SchemaPath, string hclRootPath)
        {
            this.schemaPath = x993SchemaPath;
            this.rootPath = hclRootPath;
        }

        public List<HotCardRecord> Find(string pan)
        {
            return Find(pan, pan.Substring(0, 6));
        }

        public List<HotCardRecord> Find(string pan, string bin)
        {
            string file = Path.Combine(rootPath, bin + ".xml");
            if (!File.Exists(file))
                return new List<HotCardRecord>();

            XmlReaderSettings settings = new XmlReaderSettings { ValidationType = ValidationType.Schema };
            settings.Schemas.Add(null, Path.Combine(schemaPath, "hcl.xsd"));
            using (XmlReader reader = XmlReader.Create(file, settings))
            {
                return XDocument.Load(reader).Root.Elements("Card")
                    .Where(c => (string)c.Attribute("PAN") == pan)
                    .Select(c => new HotCardRecord(pan,
                        DateTime.ParseExact((string)c.Attribute("EffectiveDate"), "yyyyMMdd", CultureInfo.InvariantCulture),
                        (string)c.Attribute("MRC")))
                    .ToList();
            }
        }
    }
}
