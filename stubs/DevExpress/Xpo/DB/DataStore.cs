// Stand-in for DevExpress XPO (the data store side: DevExpress.Xpo.DB), written from the callers in
// this repository (DRAMEVAN.Reporting.Client.API/src/API/Datasystem.cs); the real library is not served
// by any registry here.
// The connection provider is a file store of its own (FileDataStore): every object of a data
// layer lives in one file at the connection string's database path.
using System;
using System.Data.Common;
using DevExpress.Xpo.DB.Helpers;

namespace DevExpress.Xpo.DB
{
    public enum AutoCreateOption
    {
        /// <summary>A missing database file is created; the schema follows the classes.</summary>
        DatabaseAndSchema,
    }

    public enum SortingDirection
    {
        Ascending,
        Descending,
    }

    /// <summary>The store an <see cref="ThreadSafeDataLayer"/> reads and writes.</summary>
    public interface IDataStore
    {
        AutoCreateOption AutoCreateOption { get; }
    }

    /// <summary>A table of the store schema: one per persistent class.</summary>
    public sealed class DBTable
    {
        public DBTable(string name) { Name = name; }
        public string Name { get; }
    }

    /// <summary>Builds connection strings in the Firebird form; the file store opens the Database path.</summary>
    public static class FirebirdConnectionProvider
    {
        public static string GetConnectionString(string userid, string password, string database)
        {
            var builder = new DbConnectionStringBuilder();
            builder[XpoDefault.ProviderKey] = "Firebird";
            builder["User"] = userid;
            builder["Password"] = password;
            builder["Database"] = database;
            builder["ServerType"] = "1";
            return builder.ConnectionString;
        }
    }
}

namespace DevExpress.Xpo.DB.Exceptions
{
    /// <summary>The database file named by the connection string exists but is not a store file (or cannot be read).</summary>
    public class UnableToOpenDatabaseException : Exception
    {
        public UnableToOpenDatabaseException(string connectionString, Exception innerException)
            : base("Unable to open database: " + connectionString + (innerException == null ? "" : " (" + innerException.Message + ")"), innerException)
        {
        }
    }
}
