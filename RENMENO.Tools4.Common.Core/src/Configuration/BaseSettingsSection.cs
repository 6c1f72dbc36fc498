/*
 * A named part of the settings XML that loads from and saves to its own child element. The public
 * Load and Save take the parent node, find or append the child named NodeName, and call the DoLoad
 * or DoSave hook only when there is a node to work on.
 */
using System;

using RENMENO.Tools4.Common.Core.Helpers;


namespace RENMENO.Tools4.Common.Core.Configuration
{
    public abstract class BaseSettingsSection
    {
        public readonly string NodeName;

        /// <summary>
        /// An empty name is rejected with ArgumentOutOfRangeException, so every section has a
        /// usable element name.
        /// </summary>
        public BaseSettingsSection(string nodeName)
        {
            if (nodeName.IsEmpty())
            {
                throw new ArgumentOutOfRangeException("Не указано название узла для настроек.");
            }
            NodeName = nodeName;
        }

        public void Load(SafeXmlNode parentNode, string settingsVersion, bool mergeSettings)
        {
            Load(parentNode, settingsVersion, mergeSettings, true);
        }

        /// <summary>
        /// With fromChild, the node is replaced by its child named NodeName. A null node or a
        /// missing child means DoLoad is not called, and the section keeps its current values.
        /// </summary>
        public virtual void Load(SafeXmlNode node, string settingsVersion, bool mergeSettings, bool fromChild)
        {
            if (node != null)
            {
                if (fromChild)
                {
                    node = node.SelectSingleNode(string.Format("./{0}", NodeName));
                }
            }

            if (node != null)
            {
                DoLoad(node, settingsVersion, mergeSettings);
            }
        }

        public void Save(SafeXmlNode parentNode)
        {
            Save(parentNode, true);
        }

        /// <summary>
        /// With toChild, a new child element named NodeName is appended, so saving twice to the
        /// same parent adds two elements.
        /// </summary>
        public virtual void Save(SafeXmlNode node, bool toChild)
        {
            if (node != null)
            {
                if (toChild)
                {
                    node = node.AppendChildNode(NodeName);
                }
            }

            if (node != null)
            {
                DoSave(node);
            }
        }

        protected abstract void DoLoad(SafeXmlNode node, string settingsVersion, bool mergeSettings);
        protected abstract void DoSave(SafeXmlNode node);
    }
}
