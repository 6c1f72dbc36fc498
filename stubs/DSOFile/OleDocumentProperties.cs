// Stand-in for DSOFile (Microsoft's "Dsofile.dll" OLE document-properties reader, a COM component): the
// custom properties of a document, read when it is opened. Office Open XML files (.xlsx, .xlsm, .docx, ...)
// keep them in docProps/custom.xml, read with DocumentFormat.OpenXml; OLE compound files (.xls, .doc, ...)
// keep them in the user-defined section of the "\x05DocumentSummaryInformation" property set, read from the
// compound file with OpenMcdf. Any other file has none. Nothing is written back. Only the members the desk calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.CustomProperties;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.VariantTypes;
using OpenMcdf;

namespace DSOFile
{
    public enum dsoFileOpenOptions
    {
        dsoOptionUseMBCStringsForNewSets = 2,
        dsoOptionOpenReadOnlyIfNoWriteAccess = 4
    }

    public class OleDocumentPropertiesClass
    {
        public CustomProperties CustomProperties { get; private set; }

        /// <summary>Reads the file's custom properties; a missing or unreadable file throws.</summary>
        public void Open(string sfilename, bool ReadOnly, dsoFileOpenOptions Options)
        {
            // ReadOnly and Options are ignored here, and the file is only ever read. DSOFile
            // itself opens the file for writing unless ReadOnly is set, or falls back to read-only
            // access when dsoOptionOpenReadOnlyIfNoWriteAccess is given and the file cannot be
            // written.
            var head = new byte[8];
            using (var file = File.OpenRead(sfilename))
                file.Read(head, 0, head.Length);
            if (head[0] == 'P' && head[1] == 'K')
                CustomProperties = new CustomProperties(ReadOpenXml(sfilename));
            else if (head.SequenceEqual(new byte[] { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 }))
                CustomProperties = new CustomProperties(ReadOle(sfilename));
            else
                CustomProperties = new CustomProperties(new List<CustomProperty>());
        }

        /// <summary>
        /// SaveBeforeClose is ignored, and Close only drops the properties that were read. DSOFile
        /// itself writes changed properties back to the file when SaveBeforeClose is true.
        /// </summary>
        public void Close(bool SaveBeforeClose)
        {
            CustomProperties = null;
        }

        static List<CustomProperty> ReadOpenXml(string path)
        {
            using (var package = OpenPackage(path))
            {
                var part = package.GetPartsOfType<CustomFilePropertiesPart>().FirstOrDefault();
                if (part?.Properties == null)
                    return new List<CustomProperty>();
                return part.Properties.Elements<CustomDocumentProperty>()
                    .Select(p => new CustomProperty(p.Name?.Value, OpenXmlValue(p.FirstChild))).ToList();
            }
        }

        static OpenXmlPackage OpenPackage(string path)
        {
            try { return SpreadsheetDocument.Open(path, false); } catch (OpenXmlPackageException) { }
            try { return WordprocessingDocument.Open(path, false); } catch (OpenXmlPackageException) { }
            return PresentationDocument.Open(path, false);
        }

        static object OpenXmlValue(OpenXmlElement value)
        {
            switch (value)
            {
                case VTBool b: return b.Text == "true" || b.Text == "1";
                case VTInt32 i: return int.Parse(i.Text, CultureInfo.InvariantCulture);
                case VTDouble d: return double.Parse(d.Text, CultureInfo.InvariantCulture);
                case VTFileTime t: return DateTime.Parse(t.Text, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
                default: return value?.InnerText;
            }
        }

        static readonly Guid UserDefinedProperties = new Guid("D5CDD505-2E9C-101B-9397-08002B2CF9AE");

        /// <summary>
        /// The property set stream (MS-OLEPS): a header, then per section its FMTID and offset; a section holds
        /// (id, offset) pairs; id 0 is the name dictionary, id 1 the code page of its strings.
        /// </summary>
        static List<CustomProperty> ReadOle(string path)
        {
            byte[] d;
            using (var root = RootStorage.OpenRead(path))
            {
                if (!root.TryOpenStream("\u0005DocumentSummaryInformation", out var stream))
                    return new List<CustomProperty>();
                using (stream)
                using (var copy = new MemoryStream())
                {
                    stream.CopyTo(copy);
                    d = copy.ToArray();
                }
            }
            for (int i = 0, sections = BitConverter.ToInt32(d, 24); i < sections; i++)
            {
                if (new Guid(d.Skip(28 + i * 20).Take(16).ToArray()) == UserDefinedProperties)
                    return ReadSection(d, BitConverter.ToInt32(d, 44 + i * 20));
            }
            return new List<CustomProperty>();
        }

        static List<CustomProperty> ReadSection(byte[] d, int start)
        {
            var offsets = new Dictionary<int, int>();
            for (int i = 0, count = BitConverter.ToInt32(d, start + 4); i < count; i++)
                offsets[BitConverter.ToInt32(d, start + 8 + i * 8)] = start + BitConverter.ToInt32(d, start + 12 + i * 8);
            int codePage = offsets.TryGetValue(1, out var cp) ? BitConverter.ToUInt16(d, cp + 4) : 1252;
            var encoding = codePage == 1200 ? Encoding.Unicode : Encoding.GetEncoding(codePage);
            var names = new List<KeyValuePair<int, string>>();
            if (offsets.TryGetValue(0, out var at))
            {
                for (int i = 0, count = BitConverter.ToInt32(d, at); i < count; i++)
                {
                    int id = BitConverter.ToInt32(d, at + 4), bytes = BitConverter.ToInt32(d, at + 8) * (codePage == 1200 ? 2 : 1);
                    names.Add(new KeyValuePair<int, string>(id, encoding.GetString(d, at + 12, bytes).TrimEnd('\0')));
                    at += 8 + (codePage == 1200 ? (bytes + 3) & ~3 : bytes);
                }
            }
            return names.Where(n => offsets.ContainsKey(n.Key))
                .Select(n => new CustomProperty(n.Value, OleValue(d, offsets[n.Key], encoding))).ToList();
        }

        static object OleValue(byte[] d, int at, Encoding encoding)
        {
            switch (BitConverter.ToUInt16(d, at))
            {
                case 0x02: return (int)BitConverter.ToInt16(d, at + 4);                                           // VT_I2
                case 0x03: return BitConverter.ToInt32(d, at + 4);                                                // VT_I4
                case 0x05: return BitConverter.ToDouble(d, at + 4);                                               // VT_R8
                case 0x0B: return BitConverter.ToInt16(d, at + 4) != 0;                                           // VT_BOOL
                case 0x1E: return encoding.GetString(d, at + 8, BitConverter.ToInt32(d, at + 4)).TrimEnd('\0');  // VT_LPSTR
                case 0x1F: return Encoding.Unicode.GetString(d, at + 8, BitConverter.ToInt32(d, at + 4) * 2).TrimEnd('\0'); // VT_LPWSTR
                case 0x40: return DateTime.FromFileTime(BitConverter.ToInt64(d, at + 4));                         // VT_FILETIME
                default: return null;
            }
        }
    }

    public class CustomProperties : IEnumerable
    {
        readonly List<CustomProperty> _properties;

        internal CustomProperties(List<CustomProperty> properties)
        {
            _properties = properties;
        }

        public IEnumerator GetEnumerator() => _properties.GetEnumerator();
    }

    public class CustomProperty
    {
        internal CustomProperty(string name, object value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        /// <summary>A string, int, double, bool or DateTime, as the file stores it.</summary>
        public object Value { get; }
    }
}
