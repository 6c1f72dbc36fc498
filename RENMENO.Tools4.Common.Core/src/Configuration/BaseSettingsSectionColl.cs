/*
 * A settings section whose child elements are themselves sections, keyed by element name. Derived
 * classes decide through CreateSettingsSection which section each name gets. Loading builds one
 * section per element, and saving writes each held section under this collection's element.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using RENMENO.Tools4.Common.Core.Helpers;


namespace RENMENO.Tools4.Common.Core.Configuration
{
    public abstract class BaseSettingsSectionColl<T> : BaseSettingsSection where T : BaseSettingsSection
    {
        private readonly Dictionary<string, T> _sections = new Dictionary<string, T>();

        public BaseSettingsSectionColl(string nodeName) : base(nodeName)
        {

        }

        /// <summary>
        /// Creates and stores a section the first time a name is accessed, so reading an unknown
        /// name never fails, and the new section is written on the next save.
        /// </summary>
        public T this[string nodeName]
        {
            get
            {
                T section;
                if (_sections.TryGetValue(nodeName, out section))
                {
                    return section;
                }

                section = CreateSettingsSection(nodeName);
                _sections.Add(section.NodeName, section);
                return section;
            }
        }

        /// <summary>
        /// Each section gets the parent node and picks its own child by name. Sections already held
        /// are not cleared first, and a section read from the file replaces one held under the same
        /// name.
        /// </summary>
        protected override void DoLoad(SafeXmlNode node, string settingsVersion, bool mergeSettings)
        {
            foreach (var child in node.Node.ChildNodes.Cast<XmlNode>().Where(x => x.NodeType == XmlNodeType.Element).Select(x => new SafeXmlNode(x)))
            {
                var section = CreateSettingsSection(child.Node.Name);
                section.Load(node, settingsVersion, mergeSettings);
                _sections[section.NodeName] = section;
            }
        }

        /// <summary>
        /// Each section appends its own element, in the order the dictionary yields them.
        /// </summary>
        protected override void DoSave(SafeXmlNode node)
        {
            foreach (var section in _sections.Values)
            {
                section.Save(node);
            }
        }

        protected abstract T CreateSettingsSection(string nodeName);
    }
}
