/*
 * Maps a settings object onto one named XML element. Load finds the child named NodeName under a
 * parent and passes it to DoLoad; Save appends such a child and passes it to DoSave. The generic
 * collection keeps sections by element name and creates them on demand through
 * CreateSettingsSection. On load it builds one section per child element it finds, and on save it
 * writes each stored section as its own child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELMEDOR.Tools.Common.Core.Helpers;


namespace PELMEDOR.Tools.Common.Core.Configuration
{
    /// <summary>
    /// Класс для хранения данных в узле секции
    /// </summary>
    public abstract class BaseSettingsSection
    {
        public readonly string NodeName;

        protected abstract void DoLoad(SafeXmlNode node, string settingsVersion, bool mergeSettings);

        protected abstract void DoSave(SafeXmlNode node);

        public BaseSettingsSection(string nodeName)
        {
            // An empty name is rejected because the name serves both as the XPath step on load and
            // as the element name on save.
            if (Utils.IsEmpty(nodeName))
            {
                throw new ArgumentOutOfRangeException("Не указано название узла для настроек.");
            }
            NodeName = nodeName;
        }

        /// <summary>
        /// Загрузить данные
        /// </summary>
        /// <param name="parentNode">Родительский узел</param>
        public void Load(SafeXmlNode parentNode, string settingsVersion, bool mergeSettings)
        {
            Load(parentNode, settingsVersion, mergeSettings, true);
        }

        /// <summary>
        /// Загрузить данные
        /// </summary>
        /// <param name="parentNode">Узел</param>
        /// <param name="fromChild">Загрузить из дочернего узла</param>
        public virtual void Load(SafeXmlNode node, string settingsVersion, bool mergeSettings, bool fromChild)
        {
            // With fromChild true, the section reads the first child element named NodeName; with
            // false, the given node itself is treated as the section's element. When the node is
            // null, DoLoad is skipped and the current values stay.
            if ((node != null) && fromChild)
            {
                node = node.SelectSingleNode(string.Format("./{0}", NodeName));
            }
            if (node != null)
            {
                DoLoad(node, settingsVersion, mergeSettings);
            }
        }

        /// <summary>
        /// Сохранить данные в узле
        /// </summary>
        /// <param name="parentNode">Родительский узел</param>
        public void Save(SafeXmlNode parentNode)
        {
            Save(parentNode, true);
        }

        /// <summary>
        /// Сохранить данные в узле
        /// </summary>
        /// <param name="parentNode">Родительский узел</param>
        /// <param name="toChild">Сохранить данные в дочерний узел</param>
        public virtual void Save(SafeXmlNode node, bool toChild)
        {
            // Each call with toChild true appends a new element, so saving twice under one parent
            // produces two elements with the same name.
            if ((node != null) && toChild)
            {
                node = node.AppendChildNode(NodeName);
            }
            if (node != null)
            {
                DoSave(node);
            }
        }
    }


    /// <summary>
    /// Класс для хранения именованных секций настроек
    /// </summary>
    /// <typeparam name="T">Тип для хранения настроек</typeparam>
    public abstract class BaseSettingsSectionColl<T> : BaseSettingsSection where T : BaseSettingsSection
    {
        protected abstract T CreateSettingsSection(string nodeName);

        public BaseSettingsSectionColl(string nodeName)
            : base(nodeName)
        {
        }

        /// <summary>
        /// Коллекция секций настроек
        /// </summary>
        private readonly Dictionary<string, T> _sections = new Dictionary<string, T>();
        public T this[string nodeName]
        {
            get
            {
                T section;
                // A missing name creates a section and stores it under the created section's
                // NodeName, so later lookups hit only when that equals the requested name.
                if (_sections.TryGetValue(nodeName, out section)) 
                    return section;

                section = CreateSettingsSection(nodeName);
                _sections.Add(section.NodeName, section);
                return section;
            }
        }

        protected override void DoLoad(SafeXmlNode node, string settingsVersion, bool mergeSettings)
        {
            // Only element children count; text, comment and other node types are skipped.
            var childNodes = node.Node.ChildNodes.Cast<XmlNode>().Where(x => x.NodeType == XmlNodeType.Element).Select(x => new SafeXmlNode(x));
 
            foreach (var childNode in childNodes)
            {
                var item = CreateSettingsSection(childNode.Node.Name);
                // The parent node is passed rather than childNode, so the section looks up its
                // element by name again; with duplicate names, each item reads the first match,
                // and the last one stored wins.
                item.Load(node, settingsVersion, mergeSettings);
                // Entries already in the dictionary whose names are absent from the file are kept;
                // names found in the file get a fresh instance that replaces the old one.
                _sections[item.NodeName] = item;
            }
        }

        protected override void DoSave(SafeXmlNode node)
        {
            // Each stored section appends its own child element under the given node, in
            // dictionary enumeration order.
            foreach (var item in _sections.Values)
            {
                item.Save(node);
            }
        }
    }
}
