using System;
using System.Linq;
using System.ServiceModel;
using System.Data;
using System.Collections.Generic;
using PELMEDOR.Tools.Common.Core.Helpers;
using PELMEDOR.Tools.Common.DataSource.Providers;
using PELMEDOR.Tools.Common;
using PELMEDOR.Tools.Common.DataSource;

namespace PELMEDOR.Tools.Client.DataSource.Providers
{
	/// <summary>
	/// Общие данные пользователя (доступные регионы для работы и т.п.)
	/// </summary>
	public class GeneralUserData : BaseUserData
	{        
        /// <summary>
        /// Какой собственный регион
        /// </summary>
        public int OwnRegionID;
        
        /// <summary>
        /// Может ли пользователь менять данные (если user.can_change_data = 'Y' - то да)
        /// </summary>
        public bool CanChangeData;

        /// <summary>
        /// Признак того, что запись о доступе получена с расширенными правами (через модули и типы действий)
        /// </summary>
        public bool UseExtendedPermissions { get; private set; }

        /// <summary>
        /// Нужно ли отображать все регионы
        /// </summary>
        public bool ShowAllRegions { get { return OwnRegionID == 0; } }

        /// <summary>
        /// То что в таблице USER_DATA_REALM лежит в одноименном поле
        /// </summary>
        protected virtual string RegionIdFieldName { get { return "region_id"; } }

        public GeneralUserData()
        {
            UseExtendedPermissions = false;
        }

        #region класс с правами для конкретного региона
        /// <summary>
        /// Rights for one region, stored as dot-joined keys. Modules, realms and actions live in
        /// separate sets so that each kind of check looks only at its own set.
        /// </summary>
        private class _RegionPermissions
        {
            public void Clear()
            {
                // Empties the sets but keeps this instance, so any references held elsewhere still
                // point at it.
                ModuleParts.Clear();
                DataRealms.Clear();
                Actions.Clear();
            }

            public bool IsActionAllowed(string modulePart, string dataRealm, string action)
            {
                // Checks run from the broadest grant to the exact one. "ALLA" in a stored key acts
                // as a wildcard only in the positions listed here. Module "M", realm "R", action
                // "V" is allowed by any of "ALLA.ALLA.ALLA", "M.ALLA.ALLA", "M.R.ALLA", "M.ALLA.V"
                // or "M.R.V".
                return
                    Actions.Contains("ALLA.ALLA.ALLA") ||
                    Actions.Contains(string.Format("{0}.ALLA.ALLA", modulePart)) ||
                    Actions.Contains(string.Format("{0}.{1}.ALLA", modulePart, dataRealm)) ||
                    Actions.Contains(string.Format("{0}.ALLA.{1}", modulePart, action)) ||
                    Actions.Contains(string.Format("{0}.{1}.{2}", modulePart, dataRealm, action));
            }

            public bool IsActionAllowed(string actionPath)
            {
                // A path must have exactly three dot-separated parts. Fewer or more parts, or a
                // blank path, is treated as not allowed rather than as an error.
                if (!string.IsNullOrWhiteSpace(actionPath))
                {
                    var parts = actionPath.Split('.');
                    if (parts.Length == 3)
                        return IsActionAllowed(parts[0], parts[1], parts[2]);
                }
                return false;
            }

            public bool IsAnyActionAllowed(string[] actionModuleAndRealms, string action)
            {
                // The first pair that passes wins. Entries that are not exactly "module.realm" are
                // ignored, but a null array throws.
                foreach (string mr in actionModuleAndRealms)
                {
                    if (!string.IsNullOrEmpty(mr))
                    {
                        string[] parts = mr.Split('.');
                        if (parts.Length == 2 && IsActionAllowed(parts[0], parts[1], action))
                            return true;
                    }
                }
                return false;
            }
            /// <summary>
            /// Same as above, except that each entry must be a full three-part path.
            /// </summary>
            public bool IsAnyActionAllowed(string[] actionPaths)
            {
                foreach (string path in actionPaths)
                {
                    if (!string.IsNullOrEmpty(path))
                    {
                        string[] parts = path.Split('.');
                        if (parts.Length == 3 && IsActionAllowed(parts[0], parts[1], parts[2]))
                            return true;
                    }
                }
                return false;
            }

            public bool IsDataRealmAllowed(string modulePart, string dataRealm)
            {
                // "ALLA" stands for any module or any realm. Module "M", realm "R" is allowed by
                // "ALLA.ALLA", "M.ALLA" or "M.R".
                return
                    DataRealms.Contains("ALLA.ALLA") ||
                    DataRealms.Contains(string.Format("{0}.ALLA", modulePart)) ||
                    DataRealms.Contains(string.Format("{0}.{1}", modulePart, dataRealm));
            }

            public bool IsModulePartAllowed(string modulePart)
            {
                // "ALLA" in the module set grants every module.
                return ModuleParts.Contains("ALLA") || ModuleParts.Contains(modulePart);
            }

            public readonly HashSet<string> ModuleParts = new HashSet<string>();
            public readonly HashSet<string> DataRealms = new HashSet<string>();
            public readonly HashSet<string> Actions = new HashSet<string>();
        }

        private readonly Dictionary<int, _RegionPermissions> _permissions = new Dictionary<int, _RegionPermissions>();

        #endregion
        /// <summary>
        /// Какие регионы доступны пользователю
        /// </summary>
		public IEnumerable<int> GetAllowedRegions()
		{
            // Only regions that received at least one realm row are listed. The own region is
            // included only if some row mapped to it.
            return _permissions.Keys.AsEnumerable();
		}

        /// <summary>
        /// Загружает права на доступ к данным
        /// </summary>
        /// <param name="row">Строка из таблицы USER</param>
        /// <param name="dtRealms">Строки из таблицы USER_DATA_REALM</param>
        public virtual bool LoadSettings(SafeDataRow row, DataTable dtRealms)
        {
            // A missing region gives 0, which makes ShowAllRegions true.
            OwnRegionID = row.ToInt32(RegionIdFieldName, 0);
            // Only the exact value "Y" grants editing. Any other value, or an empty one, means
            // read-only.
            CanChangeData = row.ToString("can_change_data", "") == "Y";

            // Rights from an earlier load are dropped first, so a reload never mixes in regions
            // from another user row.
            _permissions.Clear();

            // With no realm table the user keeps no regional rights, yet the load still counts as
            // successful.
            if (dtRealms == null)
                return true;

            // Extended rights are used only when both columns exist. Otherwise each row grants a
            // realm for every module.
            UseExtendedPermissions = dtRealms.Columns.Contains("module_part") && dtRealms.Columns.Contains("action");

            for(int i = 0; i < dtRealms.Rows.Count; i++)
            {
                // The parameter is reused for each realm row. The user row was already read above.
                row = new SafeDataRow(dtRealms.Rows[i]);

                string dataRealm = row.ToString("data_realm", "");
                if (!Utils.IsEmpty(dataRealm))
                {
                    // A row without its own region value falls back to OwnRegionID, so OwnRegionID
                    // must be assigned above before this loop runs. For example, with own region 5
                    // and an empty region cell, the right is stored under region 5.
                    int regionId = row.ToInt32(RegionIdFieldName, OwnRegionID);
                    
                    if (!_permissions.ContainsKey(regionId))
                        _permissions.Add(regionId, new _RegionPermissions());
                    _RegionPermissions regRights = _permissions[regionId];

                    // In the plain layout only data realms are recorded, always with module
                    // "ALLA". IsDataRealmAvailable looks them up through that same module, so a
                    // realm "X" stored as "ALLA.X" is found. ModuleParts and Actions stay empty
                    // here, so action and module checks return false in this layout.
                    if (!UseExtendedPermissions)
                        regRights.DataRealms.Add(string.Format("ALLA.{0}", dataRealm));
                    else
                    {
                        string modulePart = row.ToString("module_part", "");
                        string action = row.ToString("action", "");

                        regRights.ModuleParts.Add(modulePart);
                        // Keys are stored fully qualified, for example module "M", realm "R",
                        // action "V" gives "M.R" here and "M.R.V" below, matching the formats
                        // built in the lookups.
                        regRights.DataRealms.Add(string.Format("{0}.{1}", modulePart, dataRealm));
                        regRights.Actions.Add(string.Format("{0}.{1}.{2}", modulePart, dataRealm, action));
                        regRights.Actions.Add(string.Format("{0}.*.{1}", modulePart, action));
                    }
                }
            }
            // Success means at least one row had a non-empty data realm. Rows with an empty realm
            // are skipped entirely.
            return _permissions.Count > 0;
        }

        /// <summary>
        /// Проверяет права на доступ к данным
        /// </summary>
        /// <param name="row">Строка из таблицы USER</param>
        /// <param name="dtRealms">Строки из таблицы USER_DATA_REALM</param>
        public virtual bool CheckSettings(SafeDataRow row, DataTable dtRealms)
        {
            if (dtRealms == null)
                return true;

            // The dictionary acts as a set. Duplicate realm keys collapse, and only the count
            // matters.
            Dictionary<string, string> realms = new Dictionary<string, string>();
            bool useExtendedPermissions = dtRealms.Columns.Contains("module_part") && dtRealms.Columns.Contains("action");
            for (int i = 0; i < dtRealms.Rows.Count; i++)
            {
                row = new SafeDataRow(dtRealms.Rows[i]);

                string dataRealm = row.ToString("data_realm", "");

                if (!Utils.IsEmpty(dataRealm))
                {
                    if (!useExtendedPermissions)
                    {
                        dataRealm = string.Format("ALLA.{0}", dataRealm);
                        realms[dataRealm] = dataRealm;
                    }
                    else
                    {
                        dataRealm = string.Format("{0}.{1}", row.ToString("module_part", ""), dataRealm);
                        realms[dataRealm] = dataRealm;
                    }
                }
            }
            return realms.Count > 0;
        }

        /// <summary>
        /// Проверяет, доступен ли тип данных для работы.
        /// </summary>
        public bool IsDataRealmAvailable(int regionID, string dataRealm)
        {
            // Looks the realm up under module "ALLA". This matches the plain-layout keys, and the
            // extended layout only when a row used module "ALLA".
            return IsDataRealmAllowed(regionID, "ALLA", dataRealm);
        }

        /// <summary>
        /// Проверяет, доступен ли тип данных для работы.
        /// </summary>
        public bool IsDataRealmAvailable(string dataRealm)
        {
            return IsDataRealmAllowed("ALLA", dataRealm);
        }

        #region Новые функции для проверки доступа к данным и функционалу
        /// <summary>
        /// Проверяет, разрешены ли действия над типом данных в задаваемом регионе.
        /// Типы фильтров не определены: доступ к данным идёт через ALLA.ALLA.ALLA 
        /// или ALLA.'dataRealm'.'action' (в случае с типом действия ALLA) или 'modulePart'.'dataRealm'."action",
        /// где modulePart - модуль, dataRealm - тип данных, action - тип действия.
        /// </summary>
        /// <returns> true, если действие доступно для задаваемого типа данных в задаваемом регионе. </returns>
        public bool IsActionAllowed(int regionID, string modulePart, string dataRealm, string action)
        {
            // An unknown region, including the own region when it has no rows, denies everything.
            if (!_permissions.ContainsKey(regionID))
                return false;

            return _permissions[regionID].IsActionAllowed(modulePart, dataRealm, action);
        }

        /// <summary>
        /// Проверяет, разрешены ли действия над типом данных в собственном регионе.
        /// Типы фильтров не определены: доступ к данным идёт через ALLA.ALLA.ALLA 
        /// или ALLA.'dataRealm'.'action' (в случае с типом действия ALLA) или 'modulePart'.'dataRealm'."action",
        /// где modulePart - модуль, dataRealm - тип данных, action - тип действия.
        /// </summary>
        /// <returns> true, если действие доступно для задаваемого типа данных в собственном регионе. </returns>
        public bool IsActionAllowed(string modulePart, string dataRealm, string action)
        {
            // Resolves against OwnRegionID, so the check depends on LoadSettings having run first.
            return IsActionAllowed(OwnRegionID, modulePart, dataRealm, action);
        }

        /// <summary>
        /// Проверяет, разрешены ли действия над типом данных в задаваемом регионе.
        /// Типы фильтров не определены: доступ к данным идёт через ALLA.ALLA.ALLA
        /// или <modulePart>.<dataRealm>.<action> (в случае с типом действия ALLA) или <modulePart>.<dataRealm>."action", 
        /// где modulePart - модуль, dataRealm - тип данных, action - тип действия.
        /// </summary>
        /// <param name="regionID"> задаваемый регион. </param>
        /// <param name="actionPath"> строка, состоящая из модуля, типа данных и типа действия. </param>
        /// <returns> true, если действие доступно для задаваемого типа данных в задаваемом регионе. </returns>
        public bool IsActionAllowed(int regionID, string actionPath)
        {
            // Malformed paths deny rather than throw, the same way as in the per-region class.
            if (!string.IsNullOrWhiteSpace(actionPath))
            {
                var parts = actionPath.Split('.');
                if (parts.Length == 3)
                    return IsActionAllowed(regionID, parts[0], parts[1], parts[2]);
            }
            return false;
        }

        /// <summary>
        /// Проверяет, разрешены ли действия над типом данных в собственном регионе.
        /// Типы фильтров не определены: доступ к данным идёт через ALLA.ALLA.ALLA
        /// или <modulePart>.<dataRealm>.<action> (в случае с типом действия ALLA) или <modulePart>.<dataRealm>."action", 
        /// где modulePart - модуль, dataRealm - тип данных, action - тип действия.
        /// </summary>
        /// <param name="actionPath"> строка, состоящая из модуля, типа данных и типа действия. </param>
        /// <returns> true, если действие доступно для задаваемого типа данных в собственном регионе. </returns>
        public bool IsActionAllowed(string actionPath)
        {
            return IsActionAllowed(OwnRegionID, actionPath);
        }

        /// <summary>
        /// Проверяет, доступны действия над типом данных (в задаваемом регионе) хотя бы для одного из задаваемых модулей и типов данных.
        /// Типы фильтров не определены: доступ к данным идёт через ALLA.ALLA.ALLA 
        /// или ALLA.'dataRealm'.'action' (в случае с типом действия ALLA) или 'modulePart'.'dataRealm'."action",
        /// где modulePart - модуль, dataRealm - тип данных, action - тип действия.
        /// </summary>
        /// <param name="regionID"> задаваемый регион. </param>
        /// <param name="actionModuleAndRealms"> массив строк, состоящих из доступных модулей и типов данных. </param>
        /// <param name="action"> тип действия. </param>
        /// <returns> true, если для хотя бы одной из задаваемых строк из 'actionModuleAndRealms', действие доступно. </returns>
        public bool IsAnyActionAllowed(int regionID, string[] actionModuleAndRealms, string action)
        {
            // A null array throws here. Empty or malformed entries are skipped.
            foreach (string mr in actionModuleAndRealms)
            {
                if (!string.IsNullOrEmpty(mr))
                {
                    string[] parts = mr.Split('.');
                    if (parts.Length == 2 && IsActionAllowed(regionID, parts[0], parts[1], action))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Проверяет, доступны действия над типом данных (в собственном регионе) хотя бы для одного из задаваемых модулей и типов данных.
        /// Типы фильтров не определены: доступ к данным идёт через ALLA.ALLA.ALLA 
        /// или ALLA.'dataRealm'.'action' (в случае с типом действия ALLA) или 'modulePart'.'dataRealm'."action",
        /// где modulePart - модуль, dataRealm - тип данных, action - тип действия.
        /// </summary>
        /// <param name="actionModuleAndRealms"> массив строк, состоящих из доступных модулей и типов данных. </param>
        /// <param name="action"> тип действия. </param>
        /// <returns> true, если для хотя бы одной из задаваемых строк из 'actionModuleAndRealms', действие доступно. </returns>
        public bool IsAnyActionAllowed(string[] actionModuleAndRealms, string action)
        {
            return IsAnyActionAllowed(OwnRegionID, actionModuleAndRealms, action);
        }

        /// <summary>
        /// Проверяет, доступны действия над типом данных (в задаваемом регионе) хотя бы для одного из задаваемых модулей и типов данных.
        /// Типы фильтров не определены: доступ к данным идёт через ALLA.ALLA.ALLA 
        /// или ALLA.'dataRealm'.'action' (в случае с типом действия ALLA) или 'modulePart'.'dataRealm'."action",
        /// где modulePart - модуль, dataRealm - тип данных, action - тип действия.
        /// </summary>
        /// <param name="regionID"> задаваемый регион. </param>
        /// <param name="actionPaths"> массив строк, состоящих из модулей, типов данных и типов действия. </param>
        /// <returns> true, если для хотя бы одной из задаваемых строк из 'actionPaths', действие доступно. </returns>
        public bool IsAnyActionAllowed(int regionID, string[] actionPaths)
        {
            // Each entry must split into exactly three parts to be checked at all.
            foreach (string path in actionPaths)
            {
                if (!string.IsNullOrEmpty(path))
                {
                    string[] parts = path.Split('.');
                    if (parts.Length == 3 && IsActionAllowed(regionID, parts[0], parts[1], parts[2]))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Проверяет, доступны действия над типом данных (в собственном регионе) хотя бы для одного из задаваемых модулей и типов данных.
        /// Типы фильтров не определены: доступ к данным идёт через ALLA.ALLA.ALLA 
        /// или ALLA.'dataRealm'.'action' (в случае с типом действия ALLA) или 'modulePart'.'dataRealm'."action",
        /// где modulePart - модуль, dataRealm - тип данных, action - тип действия.
        /// </summary>
        /// <param name="actionPaths"> массив строк, состоящих из модулей, типов данных и типов действия. </param>
        /// <returns> true, если для хотя бы одной из задаваемых строк из 'actionPaths', действие доступно. </returns>
        public bool IsAnyActionAllowed(string[] actionPaths)
        {
            return IsAnyActionAllowed(OwnRegionID, actionPaths);
        }

        /// <summary>
        /// Проверяет, доступен ли тип данных для работы.
        /// Типы фильтров не определены: доступ к данным идёт через ALLA.ALLA.ALLA 
        /// или ALLA.'dataRealm'.'action' (в случае с типом действия ALLA) или 'modulePart'.'dataRealm'."action",
        /// где modulePart - модуль, dataRealm - тип данных, action - тип действия.
        /// </summary>
        public bool IsDataRealmAllowed(int regionID, string modulePart, string dataRealm)
		{
            // Same rule as for actions: a region with no loaded rows denies every realm.
            if (!_permissions.ContainsKey(regionID))
                return false;

            return _permissions[regionID].IsDataRealmAllowed(modulePart, dataRealm);
		}

        /// <summary>
        /// Проверяет, доступен ли тип данных для работы.
        /// Типы фильтров не определены: доступ к данным идёт через ALLA.ALLA.ALLA 
        /// или ALLA.'dataRealm'.'action' (в случае с типом действия ALLA) или 'modulePart'.'dataRealm'."action",
        /// где modulePart - модуль, dataRealm - тип данных, action - тип действия.
        /// </summary>
        public bool IsDataRealmAllowed(string modulePart, string dataRealm)
        {
            return IsDataRealmAllowed(OwnRegionID, modulePart, dataRealm);
        }

        /// <summary>
        /// Проверяет, доступен ли модуль в задаваемом регионе для работы.
        /// </summary>
        public bool IsModulePartAllowed(int regionID, string modulePart)
        {
            // A region with no loaded rows denies every module.
            if (!_permissions.ContainsKey(regionID))
                return false;

            return _permissions[regionID].IsModulePartAllowed(modulePart);
        }

        /// <summary>
        /// Проверяет, доступен ли модуль в собственном регионе для работы.
        /// </summary>
        public bool IsModulePartAllowed(string modulePart)
        {
            return IsModulePartAllowed(OwnRegionID, modulePart);
        }

        #endregion
    }
}
