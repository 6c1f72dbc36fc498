/*
 * Stores user skin data by pairing a collection of assemblies with a collection of skin creators,
 * which can be emptied together, and finds a skin creator by exact name. A static helper registers
 * user skins by running assembly registration first and then registration of the named skin.
 */
using System;
using System.Collections.ObjectModel;
using System.Reflection;
using DevExpress.Skins.Info;

namespace PELMEDOR.Tools.Client.CoreForms
{
    class UserSkinsStorage
    {
        readonly AssemblyStorage asmsCore;
        readonly SkinCreatorStorage skinsCore;

        public UserSkinsStorage()
        {
            asmsCore = new AssemblyStorage();
            skinsCore = new SkinCreatorStorage();
        }

        public AssemblyStorage Asms
        {
            get { return asmsCore; }
        }

        public SkinCreatorStorage Skins
        {
            get { return skinsCore; }
        }

        /// <summary>
        /// Empties both collections in one call.
        /// </summary>
        public void Clear()
        {
            asmsCore.Clear();
            skinsCore.Clear();
        }
    }

    class SkinCreatorStorage : Collection<SkinBlobXmlCreator>
    {
        /// <summary>
        /// Searches in order and returns the first creator whose SkinName matches ordinally, so
        /// names that differ only in case do not match, and returns null when nothing matches or
        /// the collection is empty.
        /// </summary>
        public SkinBlobXmlCreator this[string skinName]
        {
            get
            {
                foreach(SkinBlobXmlCreator skin in this)
                {
                    if(String.Equals(skin.SkinName, skinName, StringComparison.Ordinal))
                    {
                        return skin;
                    }
                }
                return null;
            }
        }
    }

    class AssemblyStorage : Collection<Assembly>
    {
    }

    class SkinHelper
    {
        protected static void RegisterAssemliesCore()
        {
        }

        protected static void RegisterSkinCore(string skinName)
        {
        }

        /// <summary>
        /// Assembly registration runs before the named skin is registered.
        /// </summary>
        public static void RegisterUserSkins(string skinName)
        {
            RegisterAssemliesCore();
            RegisterSkinCore(skinName);
        }
    }
}
