/*
 * Holds a user's region and the permission sets loaded from a realm table, and answers access
 * checks against them. LoadSettings first reads the user's own region and the change flag from one
 * row, then turns each realm row into strings kept per region in _permissions. All public checks
 * take an explicit region or fall back to OwnRegionID, look up that region's _RegionPermissions,
 * and match the requested module part, realm and action against stored strings, where "ALLA"
 * entries act as wildcards. CheckSettings runs the same row parsing without storing anything, so
 * it can tell whether any usable realm exists.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using RENMENO.Tools4.Common.Core.Helpers;
using RENMENO.Tools4.Common.DataSource.Providers;

namespace RENMENO.Tools4.Client.DataSource.Providers
{
    /// <summary>
    /// Защищенные битапами данные пользователя
    /// </summary>
    public class GeneralUserData: BaseUserData
    {
        public GeneralUserData()
        {
            UseExtendedPermissions = false;
        }

        /// <summary>
        /// Region used by every overload that takes no region argument; a value of zero makes
        /// ShowAllRegions true.
        /// </summary>
        public int OwnRegionID;
        /// <summary>
        /// Set by LoadSettings only when can_change_data is exactly "Y"; any other value or a
        /// missing field gives false.
        /// </summary>
        public bool CanChangeData;

		/// <summary>
		/// Этот флаг устанавливается, только если в разрешениях присутвуют module_part и action 
		/// </summary>
		public bool UseExtendedPermissions {get;private set;}

		/// <summary>
        /// Есть ли доступ к данным всех регионов
        /// </summary>
        public bool ShowAllRegions
        {
            get { return OwnRegionID==0; }
        }
        
        /// <summary>
        /// Доступные регионы
        /// </summary>
        public IEnumerable<int> GetAllowedRegions()
        {
            // Returns the regions that received at least one realm row in the last LoadSettings
            // call, so it is empty before loading or when no row had a data_realm.
            return _permissions.Keys.AsEnumerable();
        }

        /// <summary>
        /// Загрузить битопы пользователя
        /// Формат данных : [ID], [region_id], [data_realm],
        /// также идет параметр can_change_data (Y или N) - можно ли модифицировать данные
        /// </summary>
		public virtual bool LoadSettings(SafeDataRow row, DataTable dtRealms)
		{
			// The user's own region defaults to 0 when the field is absent, which makes
			// ShowAllRegions true.
			OwnRegionID = row.ToInt32(RegionIdFieldName, 0);
			CanChangeData = row.ToString("can_change_data", "") == "Y";
			// Cleared before the null check, so a reload with no realm table drops permissions
			// from an earlier load.
			_permissions.Clear();

			if (dtRealms == null)
				return true;

			// Extended mode needs both columns to exist; if either is missing, rows are stored as
			// plain realms under the "ALLA" module part.
			UseExtendedPermissions = dtRealms.Columns.Contains("module_part") && dtRealms.Columns.Contains("action");

			for (int i = 0; i < dtRealms.Rows.Count; ++i)
			{
				row = new SafeDataRow(dtRealms.Rows[i]);
				string dataRealm = row.ToString("data_realm", "");
				// Rows with an empty data_realm add nothing and do not create a region entry.
				if (Utils.IsEmpty(dataRealm))
					continue;

				// A row without its own region falls back to the user's region, so its permissions
				// are filed under OwnRegionID.
				int regionId = row.ToInt32(RegionIdFieldName, OwnRegionID);

				if (!_permissions.ContainsKey(regionId))
					_permissions.Add(regionId, new _RegionPermissions());

				_RegionPermissions realmPermissions = _permissions[regionId];

				if (!UseExtendedPermissions)
				{
					// For example, realm "ORDERS" is stored as "ALLA.ORDERS", which
					// IsDataRealmAvailable("ORDERS") later matches exactly.
					realmPermissions.DataRealms.Add(String.Format("ALLA.{0}", dataRealm));
				}
				else
				{
					string part = row.ToString("module_part", "");
					string action = row.ToString("action", "");
					// For module_part "SALES", realm "ORDERS" and action "EDIT" this adds "SALES"
					// to ModuleParts, "SALES.ORDERS" to DataRealms, and "SALES.ORDERS.EDIT" and
					// "SALES.*.EDIT" to Actions; the hash sets collapse repeated rows.
					realmPermissions.ModuleParts.Add(part);
					realmPermissions.DataRealms.Add(String.Format("{0}.{1}", part, dataRealm));
					realmPermissions.Actions.Add(String.Format("{0}.{1}.{2}", part, dataRealm, action));
					realmPermissions.Actions.Add(String.Format("{0}.*.{1}", part, action));
				}
			}

			// False means no row carried a data_realm, although a null table returns true above.
			return _permissions.Count > 0;
		}

        /// <summary>
        /// Проверить основные права пользователя (чтобы вход не выполнился, если прав - 0).
        /// Формат данных : [ID], [region_id], [data_realm],
        /// также идет параметр can_change_data (Y или N) - можно ли модифицировать данные
        /// </summary>
        public virtual bool CheckSettings(SafeDataRow row, DataTable dtRealms)
        {
            // A missing realm table counts as passing, matching LoadSettings.
            if (dtRealms == null)
                return true;

	        // Used only as a set of realm keys, so duplicate rows count once.
	        var availableRealms = new Dictionary<string, string>();

			bool hasExtendedPermissions = dtRealms.Columns.Contains("module_part") && dtRealms.Columns.Contains("action");

			for (int i = 0; i < dtRealms.Rows.Count; ++i)
            {
                row = new SafeDataRow(dtRealms.Rows[i]);
	            string dataRealm = row.ToString("data_realm", "");
                if (Utils.IsEmpty(dataRealm))
                    continue;

				if (!hasExtendedPermissions)
				{
					dataRealm = String.Format("ALLA.{0}", dataRealm);
					availableRealms[dataRealm] = dataRealm;
				}
				else
				{
					// Same key format as LoadSettings builds for DataRealms, but no region
					// grouping or action strings are made here.
					dataRealm = String.Format("{0}.{1}", row.ToString("module_part", ""), dataRealm);
					availableRealms[dataRealm] = dataRealm;
				}
			}
            // True when at least one row had a non-empty data_realm.
            return availableRealms.Count > 0;
        }

        #region Проверка прав на операции
        
        /// <summary>
        /// Keyed by region ID; each entry is created by LoadSettings the first time a row for that
        /// region appears.
        /// </summary>
        private readonly Dictionary<int, _RegionPermissions> _permissions = new Dictionary<int, _RegionPermissions>();

        /// <summary>
        /// Per-region permission strings; module part, realm and action are joined with dots, and
        /// "ALLA" in a stored string matches any value in that position.
        /// </summary>
        private class _RegionPermissions
        {
            public readonly HashSet<string> ModuleParts = new HashSet<string>();
            public readonly HashSet<string> DataRealms = new HashSet<string>();
            public readonly HashSet<string> Actions = new HashSet<string>();

            public void Clear()
            {
                ModuleParts.Clear();
                DataRealms.Clear();
                Actions.Clear();
            }

            public bool IsActionAllowed(string modulePart, string dataRealm, string action)
            {
                // Checks from broadest to exact: for ("SALES","ORDERS","EDIT") it tries
                // "ALLA.ALLA.ALLA", "SALES.ALLA.ALLA", "SALES.ORDERS.ALLA", "SALES.ALLA.EDIT" and
                // "SALES.ORDERS.EDIT", and any hit allows the action.
                return Actions.Contains("ALLA.ALLA.ALLA") ||
                       Actions.Contains(String.Format("{0}.ALLA.ALLA", modulePart)) ||
                       Actions.Contains(String.Format("{0}.{1}.ALLA", modulePart, dataRealm)) ||
                       Actions.Contains(String.Format("{0}.ALLA.{1}", modulePart, action)) || 
                       Actions.Contains(String.Format("{0}.{1}.{2}", modulePart, dataRealm, action));
            }

            /// <summary>
            /// Проверка прав для действия с указанием пути и полной цепочкой permissions [module].[realm].[action]
            /// </summary>
            public bool IsActionAllowed(string actionPath)
            {
                // A path with more or fewer than three dot-separated parts, or a blank one, is
                // denied.
                if (!String.IsNullOrWhiteSpace(actionPath))
                {
                    var actionLayers = actionPath.Split('.');
                    if (actionLayers.Length == 3)
                        return IsActionAllowed(actionLayers[0], actionLayers[1], actionLayers[2]);
                }
                return false;
            }

            /// <summary>
            /// Проверка прав для действия по списку пар [module].[realm]
            /// </summary>
            public bool IsAnyActionAllowed(string[] actionModuleAndRealms, string action)
            {
                // Succeeds on the first "module.realm" pair whose split gives exactly two parts
                // and whose action is allowed; null or empty items are skipped.
                foreach (string modReal in actionModuleAndRealms)
                    if (!String.IsNullOrEmpty(modReal))
                    {
                        string[] parts = modReal.Split('.');
                        if (parts.Length == 2 && IsActionAllowed(parts[0], parts[1], action))
                            return true;
                    }
                return false;               
            }

            /// <summary>
            /// Проверка прав для действия с указанием полной цепочкой permissions [module].[realm].[action]
            /// </summary>
            public bool IsAnyActionAllowed(string[] actionPaths)
            {
                // Each item must split into exactly three parts; malformed items are skipped
                // rather than failing the whole check.
                foreach (string path in actionPaths)
                    if (!String.IsNullOrEmpty(path))
                    {
                        string[] parts = path.Split('.');
                        if (parts.Length == 3 && IsActionAllowed(parts[0], parts[1], parts[2]))
                            return true;
                    }
                return false;
            }

            public bool IsDataRealmAllowed(string modulePart, string dataRealm)
            {
                // Allowed by a full wildcard, a module-wide wildcard, or the exact "module.realm"
                // key.
                return DataRealms.Contains("ALLA.ALLA") || DataRealms.Contains(String.Format("{0}.ALLA", modulePart)) || DataRealms.Contains(String.Format("{0}.{1}", modulePart, dataRealm));
            }

            public bool IsModulePartAllowed(string modulePart)
            {
                // Allowed when the module part itself or "ALLA" was loaded; only extended-mode
                // rows fill ModuleParts.
                return ModuleParts.Contains("ALLA") || ModuleParts.Contains(modulePart);
            }
        }


        /// <summary>
        /// Поле региона пользователя, по которому разделяются права (для разных регионов - свои значения полей битопов)
        /// </summary>
        protected virtual string RegionIdFieldName
        {
            get
            {
                // Column read both from the user row and from each realm row; subclasses can
                // return a different column name.
                return "region_id";
            }
        }

        public bool IsDataRealmAvailable(int regionID, string dataRealm)
        {
            // Uses "ALLA" as the module part so that plain-mode keys like "ALLA.ORDERS" match by
            // the exact-key rule.
            return IsDataRealmAllowed(regionID, "ALLA", dataRealm);
        }

        public bool IsDataRealmAvailable(string dataRealm)
        {
            return IsDataRealmAllowed("ALLA", dataRealm);
        }

		public bool IsActionAllowed(int regionID, string modulePart, string dataRealm, string action)
        {
            // A region with no loaded entry denies everything instead of throwing.
            return _permissions.ContainsKey(regionID) && _permissions[regionID].IsActionAllowed(modulePart, dataRealm, action);
        }

		public bool IsActionAllowed(string modulePart, string dataRealm, string action)
        {
            // Overloads without a region always check the user's own region.
            return IsActionAllowed(OwnRegionID, modulePart, dataRealm, action);
        }

        public bool IsActionAllowed(int regionID, string actionPath)
        {
            // Same three-part parsing as the nested class, applied after the region lookup.
            if (!string.IsNullOrWhiteSpace(actionPath))
            {
                var actionLayers = actionPath.Split('.');
                if (actionLayers.Length == 3)
                    return IsActionAllowed(regionID, actionLayers[0], actionLayers[1], actionLayers[2]);
            }
            return false;
        }

        public bool IsActionAllowed(string actionPath)
        {
            return IsActionAllowed(OwnRegionID, actionPath);
        }

        public bool IsAnyActionAllowed(int regionID, string[] actionModuleAndRealms, string action)
        {
            // Each pair is checked against the given region through the public overload, so a
            // missing region denies every pair.
            foreach (string modReal in actionModuleAndRealms)
                if (!string.IsNullOrEmpty(modReal))
                {
                    var parts = modReal.Split('.');
                    if (parts.Length == 2 && IsActionAllowed(regionID, parts[0], parts[1], action))
                        return true; 
                }
            return false;
        }

        public bool IsAnyActionAllowed(string[] actionModuleAndRealms, string action)
        {
            return IsAnyActionAllowed(OwnRegionID, actionModuleAndRealms, action);
        }

        public bool IsAnyActionAllowed(int regionID, string[] actionPaths)
        {
            // Blank or malformed paths are skipped; the result is true on the first allowed path
            // and false for an empty array.
            foreach (string path in actionPaths)
                if (!string.IsNullOrEmpty(path))
                {
                    var parts = path.Split('.');
                    if (parts.Length == 3 && IsActionAllowed(regionID, parts[0], parts[1], parts[2]))
                        return true;
                }
            return false;
        }

        public bool IsAnyActionAllowed(string[] actionPaths)
        {
            return IsAnyActionAllowed(OwnRegionID, actionPaths);
        }

        public bool IsDataRealmAllowed(int regionID, string modulePart, string dataRealm)
        {
            // Region lookup guards the nested check, so unknown regions return false.
            return _permissions.ContainsKey(regionID) && _permissions[regionID].IsDataRealmAllowed(modulePart, dataRealm);
		}

		public bool IsDataRealmAllowed(string modulePart, string dataRealm)
		{
			return IsDataRealmAllowed(OwnRegionID, modulePart, dataRealm);
		}

		public bool IsModulePartAllowed(int regionID, string modulePart)
		{
			// Module checks go through the same region lookup as action and realm checks.
			return _permissions.ContainsKey(regionID) && _permissions[regionID].IsModulePartAllowed(modulePart);
		}

		public bool IsModulePartAllowed(string modulePart)
		{
			return IsModulePartAllowed(OwnRegionID, modulePart);
		}

        #endregion
    }
}
