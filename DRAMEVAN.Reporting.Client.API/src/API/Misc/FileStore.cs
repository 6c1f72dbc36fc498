using System;
using System.IO;
using DRAMEVAN.Tools.Common.Helpers;

namespace DRAMEVAN.Reporting.Client.API.Misc
{
    /// <summary>
    /// Базовый класс для работы с файловыми хранилищами
    /// </summary>
    public class FileStoreBase
    {
        private string _path;

        public FileStoreBase(string path)
        {
            // Rejects null or empty paths, and paths whose last segment has characters that are
            // invalid in a file name.
            if (_ContainsInvalidPathChars(path))
            {
                throw new ArgumentException("path is not correct");
            }

            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            _path = path;
        }

        protected bool _ContainsInvalidPathChars(string value)
        {
            if (Utils.IsEmpty(value))
            {
                return true;
            }

            // Checks the last path segment against the stricter file-name character set; GetPath
            // checks the whole key the same way, so a key cannot contain separators.
            if (Path.GetFileName(value).IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                return true;
            }

            return value.IndexOfAny(Path.GetInvalidPathChars()) >= 0;
        }

        protected virtual string GetPath(string key)
        {
            if (_ContainsInvalidPathChars(key) || key.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
            {
                throw new ArgumentException("key");
            }

            // Joined with a backslash without normalising, so a base path that already ends in a
            // backslash gives a doubled separator.
            return _path + "\\" + key;
        }
    }

    /// <summary>
    /// Класс для хранения файлов в файловой системе в виде файлов
    /// В указаной директории создаются файлы, названия которых были задны и содержат содержимое 
    /// переданное в методе SetContent.
    /// </summary>
    public class FileStore : FileStoreBase, IFileStore
    {
        private IFileStoreKeyNameWrapper _keyNameWrapper;

        private object _lock = new object();

        public FileStore(string path, IFileStoreKeyNameWrapper keyNameWrapper) : base(path)
        {
            if (keyNameWrapper == null) { throw new Exception("keyNameWrapper"); }

            _keyNameWrapper = keyNameWrapper;
        }

        public FileStore(string path) : base(path)
        {
            _keyNameWrapper = new SimpleFileStoreKeyNameWrapper();
        }

        #region IFileStore members

        public byte[] GetContent(string key)
        {
            string filename = GetPath(key);

            // The lock covers read and write within this instance only. Delete and GetLength run
            // outside it, and other instances on the same folder are not coordinated.
            lock (_lock)
            {
                if (!File.Exists(filename))
                {
                    return null;
                }

                return File.ReadAllBytes(filename);
            }
        }

        public void SetContent(string key, byte[] content)
        {
            string filename = GetPath(key);

            lock (_lock)
            {
                // FileMode.Create truncates an existing file. A null content throws after the file
                // has already been created or emptied.
                using (var stream = new FileStream(filename, FileMode.Create))
                {
                    stream.Write(content, 0, content.Length);
                }
            }
        }

        public bool Delete(string key)
        {
            string filename = GetPath(key);

            if (!File.Exists(filename))
            {
                return false;
            }

            File.Delete(filename);

            return true;
        }

        public long GetLength(string key)
        {
            string filename = GetPath(key);

            if (!File.Exists(filename))
            {
                // A missing file and a failed length read both return 0, the same as an empty
                // file.
                return 0;
            }

            try
            {
                var fi = new FileInfo(filename);

                return fi.Length;
            }
            catch (Exception e)
            {
                Logger.LocalFiles.Error(Errors.FormatErrorWithComment(e, 
                    string.Format("Ошибка при получении длины по ключу \"{0}\" файла \"{1}\"", key, filename)));
            }

            return 0;
        }
        #endregion IFileStore members

        /// <summary>
        /// Maps the key through the wrapper before validating it, so the checks apply to the
        /// wrapped name, not to the raw key.
        /// </summary>
        protected override string GetPath(string key)
        {
            string keyName = _keyNameWrapper.GetNameByKey(key);

            return base.GetPath(keyName);
        }
    }

    public class SimpleFileStoreKeyNameWrapper : IFileStoreKeyNameWrapper
    {
        #region IFileStoreNameWrapper members

        public string GetNameByKey(string key)
        {
            return key;
        }

        public string GetKeyByName(string name)
        {
            return name;
        }
        #endregion IFileStoreNameWrapper members
    }

    /// <summary>
    /// Репозитарий файлов. 
    /// Предназначен для работы с хранилищами файлов. 
    /// В этом классе хранится ссылка на хранилище постоянных файлов (нужных для задач)
    /// и хранилище временных файлов (нужных для передачи по сети)
    /// </summary>
    public class FileStoreRepository
    {
        private IFileStore _persistentFileStore;

        private IFileStore _tranferFileStore;

        public FileStoreRepository(IFileStore persistentStore, IFileStore tranferStore)
        {
            if (persistentStore == null) { throw new NullReferenceException("persistentStore"); }
            if (tranferStore == null) { throw new NullReferenceException("tranferStore"); }

            _persistentFileStore = persistentStore;
            _tranferFileStore = tranferStore;
        }

        /// <summary>
        /// Хранилище постоянных файлов
        /// </summary>
        public IFileStore PersistentFileStore
        {
            get { return _persistentFileStore; }
        }

        /// <summary>
        /// Хранилище временных файлов (для передачи по сети)
        /// </summary>
        public IFileStore TranferFileStore
        {
            get { return _tranferFileStore; }
        }
    }
}
