namespace DRAMEVAN.Tools.Common.Helpers
{
    /// <summary>
    /// A store of file contents addressed by key.
    /// </summary>
    public interface IFileStore
    {
        /// <summary>
        /// The content stored under the key, or null when there is none.
        /// </summary>
        byte[] GetContent(string key);

        void SetContent(string key, byte[] content);

        /// <summary>
        /// False when nothing was stored under the key.
        /// </summary>
        bool Delete(string key);

        long GetLength(string key);
    }

    /// <summary>
    /// Maps the keys of a file store to the names it keeps them under, and back.
    /// </summary>
    public interface IFileStoreKeyNameWrapper
    {
        string GetNameByKey(string key);

        string GetKeyByName(string name);
    }
}
