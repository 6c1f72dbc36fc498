namespace PELMEDOR.Tools.Common.DataSource.Data
{
    /// <summary>
    /// Файл, хранимый в записи: имя, размер, MIME-тип и содержимое (содержимое может загружаться позже).
    /// </summary>
    public class FileData
    {
        public string Name = string.Empty;
        public long Length;
        public string Mime = string.Empty;
        public byte[] Content;
        /// <summary>
        /// Содержимое изменено и должно быть сохранено.
        /// </summary>
        public bool IsContentChanged;

        /// <summary>
        /// Описание файла: имя и размер в КБ, например "отчёт.pdf (12 КБ)"; без файла - emptyText.
        /// </summary>
        public string GetFileDesc(string emptyText)
        {
            if (Length <= 0)
                return emptyText;
            return string.Format("{0} ({1:N0} КБ)", Name, (Length + 1023) / 1024);
        }
    }
}
