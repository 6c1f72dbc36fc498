// Stand-in for Office's shared COM interop assembly (Microsoft.Office.Core, office.dll): the automation
// security setting and a workbook's custom document properties, read from ClosedXML's copy of
// docProps/custom.xml. Only the members the desk calls.
using System;
using System.Linq;
using ClosedXML.Excel;

namespace Microsoft.Office.Core
{
    public enum MsoAutomationSecurity
    {
        msoAutomationSecurityForceDisable = 3
    }

    public class DocumentProperties
    {
        readonly IXLCustomProperties _properties;

        internal DocumentProperties(IXLCustomProperties properties)
        {
            _properties = properties;
        }

        /// <summary>A property by its name (any case) or 1-based position; an unknown one throws.</summary>
        public DocumentProperty this[object Index]
        {
            get
            {
                var property = Index is string name
                    ? _properties.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))
                    : _properties.ElementAtOrDefault(Convert.ToInt32(Index) - 1);
                if (property == null)
                    throw new ArgumentException("No such document property: " + Index, nameof(Index));
                return new DocumentProperty(property);
            }
        }
    }

    public class DocumentProperty
    {
        readonly IXLCustomProperty _property;

        internal DocumentProperty(IXLCustomProperty property)
        {
            _property = property;
        }

        public object Value => _property.Value;
    }
}
