using System.Text;
using System.Runtime.InteropServices;
using System;

namespace PELMEDOR.Tools.Client.Core.Helpers
{
    public static class MsiHelper
    {
        #region API-calls

        /// <param name="szUpgradeCode">Upgrade Code</param>
        /// <param name="dwReserved">Зарезервировать - 0</param>
        /// <param name="iProductIndex">Индекс - 0 для первого найденного.</param>
        /// <param name="lpProductBuf">Код продукта</param>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern UInt32 MsiEnumRelatedProducts(string szUpgradeCode, UInt32 dwReserved, UInt32 iProductIndex, StringBuilder lpProductBuf);

        /// <param name="szProduct">Код продукта</param>
        /// <param name="szComponent">Код компонента</param>
        /// <param name="lpPathBuf">Путь, куда устанавливается компонент</param>
        /// <param name="pcchBuf">Длина строки</param>
        [DllImport("msi.dll", CharSet = CharSet.Unicode)]
        private static extern int MsiGetComponentPath(string szProduct, string szComponent, StringBuilder lpPathBuf, ref uint pcchBuf);

        #endregion

        #region internal types

        /// <summary>
        /// Состояние компонента
        /// </summary>
        private enum InstallState
        {
            NotUsed = -7,
            BadConfig = -6,
            Incomplete = -5,
            SourceAbsent = -4,
            MoreData = -3,
            InvalidArgument = -2,
            Unknown = -1,
            Broken = 0,
            Advertised = 1,
            /// <summary>
            /// Advertised and Removed share the value 1, so a result of 1 cannot be told apart.
            /// </summary>
            Removed = 1,
            Absent = 2,
            Local = 3,
            Source = 4,
            Default = 5,
        };
        #endregion

        /// <summary>
        /// Поиск пути, куда установлен компонент продукта. 
        /// </summary>
        /// <param name="upgradeCode">Upgrade Code установщика</param>
        /// <param name="componentCode">Код компонента</param>
        /// <returns>Путь, куда установлен компонент. Если компонент не установлен или произошла ошибка, то будет возвращён пустой путь.</returns>
        public static string FindProductComponentInstallPath(string upgradeCode, string componentCode)
        {
            // Any exception from the native calls is swallowed, so callers only ever see a path or
            // an empty string.
            try
            {
                // -1) поиск кода продукта
                var sbBuf = new StringBuilder(39); // Длина кода - 38 + 1 - код продукта гуид в квадратных скобках
                // Only the first related product (index 0) is used, and any nonzero result,
                // including the end of the list, gives an empty path.
                if (MsiEnumRelatedProducts(upgradeCode, 0, 0, sbBuf) != 0) return string.Empty;
                var szProduct = sbBuf.ToString();

                // 0) Поиск пути до установленного продукта
                if (!string.IsNullOrWhiteSpace(szProduct))
                {
                    sbBuf = new StringBuilder(256);
                    // On input this is the buffer size in characters; on return it holds the path
                    // length.
                    var iBuf = (uint)sbBuf.Capacity;

                    var ret = (InstallState) MsiGetComponentPath(szProduct, componentCode, sbBuf, ref iBuf);
                    if (ret == InstallState.MoreData)
                    {
                        // On MoreData the reported length excludes the terminating null, hence the
                        // +1. For example, a 300-character path needs a capacity of 301.
                        sbBuf.Capacity = (int) ++iBuf;
                        ret = (InstallState) MsiGetComponentPath(szProduct, componentCode, sbBuf, ref iBuf);
                    }

                    // Only these states give a usable path. SourceAbsent still returns the path
                    // string even though the source is missing.
                    if (ret == InstallState.Local ||
                        ret == InstallState.Source ||
                        ret == InstallState.SourceAbsent)
                    {
                        return sbBuf.ToString();
                    }
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }
    }
}
