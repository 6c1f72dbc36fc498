// Stand-in for DevExpress XPO (data layers and the connection entry point), written from the callers
// in this repository (DRAMEVAN.Reporting.Client.API/src/API/Datasystem.cs); the real library is not served
// by any registry here.
using System;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.DB.Helpers;
using DevExpress.Xpo.Metadata;

namespace DevExpress.Xpo
{
    /// <summary>What sessions read and write through: the class dictionary and the store.</summary>
    public interface IDataLayer : IDisposable
    {
        XPDictionary Dictionary { get; }
    }

    /// <summary>A data layer shared by sessions on any thread; the store serialises their commits.</summary>
    public class ThreadSafeDataLayer : IDataLayer
    {
        public ThreadSafeDataLayer(XPDictionary dictionary, IDataStore provider)
        {
            Dictionary = dictionary ?? new ReflectionDictionary();
            Store = provider as FileDataStore;
            if (Store == null)
                throw new ArgumentException("The data store must come from XpoDefault.GetConnectionProvider.", nameof(provider));
        }

        public XPDictionary Dictionary { get; }

        internal FileDataStore Store { get; }

        /// <summary>Lets the store go; its file closes when no other layer uses it.</summary>
        public void Dispose()
        {
            if (_disposed) return;
            _disposed = true;
            Store.Dispose();
        }

        private bool _disposed;
    }

    public static class XpoDefault
    {
        internal const string ProviderKey = "XpoProvider";

        /// <summary>Opens the store file named by the connection string's Database (creating a missing file).</summary>
        public static IDataStore GetConnectionProvider(string connectionString, AutoCreateOption autoCreateOption)
        {
            return FileDataStore.Open(connectionString, autoCreateOption);
        }
    }
}
