#pragma warning disable 1591

using System;
using System.Linq;

namespace DRAMEVAN.Reporting.Client.DataSource {
    
    
    /// <summary>
    /// Файл ответа. Основные свойства:<br />1. Response – ответ, к которому прикреплен данный файл;<br />2. Guid – уникальный ID файла;<br />3. FileType – тип файла (EXCL - основной файл шаблона);<br />4. FileVersions – версии файла.
    /// </summary>
    public class ResponseFile : DevExpress.Xpo.XPCustomObject {
        
        [DevExpress.Xpo.AssociationAttribute("Response-Files")]
        public Response Response;

        [DevExpress.Xpo.AssociationAttribute("Template-ResponseFiles")]
        public Template Template;
        
        public ResponseFile(DevExpress.Xpo.Session session) : 
                base(session) {
        }
        
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        
        [DevExpress.Xpo.KeyAttribute(AutoGenerate=false)]
        [DevExpress.Xpo.DisplayNameAttribute("Внутренний ИД")]
        [DevExpress.Xpo.SizeAttribute(36)]
        public string Guid {
            get {
                return GetPropertyValue<string>("Guid");
            }
            set {
                SetPropertyValue<string>("Guid", value);
            }
        }
        
        [DevExpress.Xpo.NullValueAttribute(((long)(0)))]
        public long ServerTimeStamp {
            get {
                return GetPropertyValue<long>("ServerTimeStamp");
            }
            set {
                SetPropertyValue<long>("ServerTimeStamp", value);
            }
        }
        
        [DevExpress.Xpo.DisplayNameAttribute("Тип файла")]
        public string FileType {
            get {
                return GetPropertyValue<string>("FileType");
            }
            set {
                SetPropertyValue<string>("FileType", value);
            }
        }

        [DevExpress.Xpo.DisplayNameAttribute("Комментарии")]
        [DevExpress.Xpo.SizeAttribute(-1)]
        public string Comments {
            get {
                return GetPropertyValue<string>("Comments");
            }
            set {
                SetPropertyValue<string>("Comments", value);
            }
        }
        
        [DevExpress.Xpo.AssociationAttribute("ResponseFile-FileVersions", typeof(FileVersion))]
        [DevExpress.Xpo.AggregatedAttribute()]
        [DevExpress.Xpo.DelayedAttribute()]
        public DevExpress.Xpo.XPCollection<FileVersion> FileVersions {
            get {
                return GetCollection<FileVersion>("FileVersions");
            }
        }

		[DevExpress.Xpo.DisplayNameAttribute("Шаблон")]
		[DevExpress.Xpo.NonPersistentAttribute()]
		public virtual string TemplateName {
			get {
				if (Template == null) {
					return string.Empty;
				}

				return Template.Name;
			}
		}

		[DevExpress.Xpo.DisplayNameAttribute("Основной файл шаблона")]
		[DevExpress.Xpo.NonPersistentAttribute()]
		public bool IsMainFile {
			get {
				return FileType == "EXCL";
			}
		}

		[DevExpress.Xpo.DisplayNameAttribute("Последняя версия")]
		[DevExpress.Xpo.NonPersistentAttribute()]
		public FileVersion RecentFileVersion {
			get {
				DevExpress.Xpo.XPCollection<FileVersion> fv = this.FileVersions;

				if (!fv.Sorting.Any()) {
					_SetFileVersionSorting(fv);
				}

				if (!fv.Any()) {
					return null;
				}

				return fv[fv.Count - 1];
			}
		}

		private void _SetFileVersionSorting(DevExpress.Xpo.XPCollection<FileVersion> fv) {
			fv.Sorting.Add(new DevExpress.Xpo.SortProperty("Version", DevExpress.Xpo.DB.SortingDirection.Ascending));
		}

		private void _SetFileVersionSorting() {
			_SetFileVersionSorting(this.FileVersions);
		}

		public string GetRecentFileVersionStateHtmlName(string orgHeadName = "") {
            switch (RecentFileVersionState) {
                case "ADDD":
                    return "Новый";
                case "SIGN":
                    return $"{GetStateColorString}Подписан</color>";
                case "SENT":
                    return $"{GetStateColorString}Отправлен</color>";
                case "WSGN":
                    return $"{GetStateColorString}Ошибка проверки ЭП</color>";
                case "RECV":
                    return $"{GetStateColorString}Доставлен</color>";
                case "PROC":
                    return $"{GetStateColorString}В обработке</color>";
                case "PRDN":
                    return $"{GetStateColorString}Обработан</color>";
                case "ERRS":
                    return $"{GetStateColorString}Отклонён системой</color>";
                case "APPR":
                    return $"{GetStateColorString}Принят</color>";
                case "RJCT":
                    return $"{GetStateColorString}Отклонён</color>";
                case "":
                    return "(не указано)";
                case "CRDN":
                    return $"{GetStateColorString}Ожидает согласования</color>";
                case "RWRK":
                    return $"{GetStateColorString}На доработку</color>";
                case "ARCH":
                    return $"{GetStateColorString}Помещен в архив</color>";
                default:
					return $"(неизвестное: {RecentFileVersionState})";
			}
		}

	    private string GetStateColorString =>
		    $"<color={StateColor.R},{StateColor.G},{StateColor.B}>";

		public string RecentFileVersionStateName
	    {
		    get {
				var s = this.GetRecentFileVersionStateHtmlName();
				int p1 = s.IndexOf(">", StringComparison.Ordinal);
				if (p1 >= 0) {
					s = s.Remove(0, p1 + 1);
				}
				int p2 = s.LastIndexOf("</", StringComparison.Ordinal);
				if (p2 >= 0) {
					s = s.Remove(p2);
				}

				return s;
			}
	    }
        
        [DevExpress.Xpo.DisplayNameAttribute("Цвет ответа")]
        [DevExpress.Xpo.NonPersistentAttribute()]
        public System.Drawing.Color StateColor {
            get
            {
                switch (RecentFileVersionState)
                {
                    case "ADDD":
                        return System.Drawing.Color.White;
                    case "SIGN":
                        return System.Drawing.Color.Purple;
                    case "SENT":
                        return System.Drawing.Color.FromArgb(0, 0, 192);
                    case "WSGN":
                        return System.Drawing.Color.OrangeRed;
                    case "RECV":
                        return System.Drawing.Color.FromArgb(0, 0, 192);
                    case "PROC":
                        return System.Drawing.Color.FromArgb(0, 0, 192);
                    case "PRDN":
                        return System.Drawing.Color.FromArgb(0, 0, 192);
                    case "ERRS":
                        return System.Drawing.Color.FromArgb(192, 0, 0);
                    case "APPR":
                        return System.Drawing.Color.FromArgb(0, 192, 0);
                    case "RJCT":
                        return System.Drawing.Color.FromArgb(192, 0, 192);
                    case "":
                        return System.Drawing.Color.White;
                    case "CRDN":
                        return System.Drawing.Color.FromArgb(128, 128, 128);
                    case "RWRK":
                        return System.Drawing.Color.FromArgb(128, 128, 0);
                    case "ARCH":
                        return System.Drawing.Color.FromArgb(192, 0, 0);
                    default:
                        return System.Drawing.Color.White;
                }
            }
        }
        
        [DevExpress.Xpo.DisplayNameAttribute("Состояние")]
        [DevExpress.Xpo.NonPersistentAttribute()]
        public string RecentFileVersionState {
            get {
				FileVersion fv = this.RecentFileVersion;
				if (fv == null) {
					return "";
				}
                return fv.RecentState;
            }
        }
        
        [DevExpress.Xpo.DisplayNameAttribute("Комментарий")]
        [DevExpress.Xpo.NonPersistentAttribute()]
        public string RecentFileVersionComments {
            get {
				FileVersion fv = this.RecentFileVersion;
				if (fv == null) {
					return string.Empty;
				}
				return fv.RecentStateComment;
            }
        }

		[DevExpress.Xpo.DisplayNameAttribute("Дата")]
		[DevExpress.Xpo.NonPersistentAttribute()]
		public DateTime RecentFileVersionStateDate {
			get {
				FileVersion fv = this.RecentFileVersion;
				if (fv == null) {
					return DateTime.MinValue;
				}
				return fv.RecentStateDate;
			}
		}

		public FileVersion RecentReceivedFileVersion {
			get {
				FileVersion r = null;
				foreach (var f in FileVersions) {
					FileStateHistory h = f.RecentReceivedFileState;
					if (h != null) {
						if (r == null || h.StateDate > r.RecentReceivedFileState.StateDate) {
							r = f;
						}
					}
				}
				return r;
			}
		}
    }
    
    /// <summary>
    /// Шаблон.
    /// </summary>
    public class Template : DevExpress.Xpo.XPCustomObject {
        
        public Template(DevExpress.Xpo.Session session) : 
                base(session) {
        }
        
        public override void AfterConstruction() {
            base.AfterConstruction();
        }
        
        [DevExpress.Xpo.KeyAttribute(AutoGenerate=false)]
        [DevExpress.Xpo.DisplayNameAttribute("Внутренний ИД")]
        [DevExpress.Xpo.SizeAttribute(36)]
        public string Guid {
            get {
                return GetPropertyValue<string>("Guid");
            }
            set {
                SetPropertyValue<string>("Guid", value);
            }
        }

        [DevExpress.Xpo.NullValueAttribute(((long)(0)))]
        public long ServerTimeStamp {
            get {
                return GetPropertyValue<long>("ServerTimeStamp");
            }
            set {
                SetPropertyValue<long>("ServerTimeStamp", value);
            }
        }
        
        [DevExpress.Xpo.AssociationAttribute("Requests-Templates", typeof(Request))]
        public DevExpress.Xpo.XPCollection<Request> Requests {
            get {
                return GetCollection<Request>("Requests");
            }
        }
        
        [DevExpress.Xpo.DisplayNameAttribute("Код")]
        [DevExpress.Xpo.SizeAttribute(64)]
        public string Code {
            get {
                return GetPropertyValue<string>("Code");
            }
            set {
                SetPropertyValue<string>("Code", value);
            }
        }
        
        [DevExpress.Xpo.DisplayNameAttribute("Название")]
        [DevExpress.Xpo.SizeAttribute(512)]
        public string Name {
            get {
                return GetPropertyValue<string>("Name");
            }
            set {
                SetPropertyValue<string>("Name", value);
            }
        }
        
        [DevExpress.Xpo.DisplayNameAttribute("Описание шаблона")]
        [DevExpress.Xpo.SizeAttribute(2048)]
        public string Description {
            get {
                return GetPropertyValue<string>("Description");
            }
            set {
                SetPropertyValue<string>("Description", value);
            }
        }

		[DevExpress.Xpo.DisplayNameAttribute("Дата начала периода")]
		[DevExpress.Xpo.SizeAttribute(2048)]
		public DateTime StartDate {
			get {
				return GetPropertyValue<DateTime>("StartDate");
			}
			set {
				SetPropertyValue<DateTime>("StartDate", value);
			}
		}

		[DevExpress.Xpo.DisplayNameAttribute("Дата конца периода")]
		[DevExpress.Xpo.SizeAttribute(2048)]
		public DateTime EndDate {
			get {
				return GetPropertyValue<DateTime>("EndDate");
			}
			set {
				SetPropertyValue<DateTime>("EndDate", value);
			}
		}


		[DevExpress.Xpo.AssociationAttribute("Template-Files", typeof(TemplateFile))]
        [DevExpress.Xpo.AggregatedAttribute()]
        [DevExpress.Xpo.DelayedAttribute()]
        public DevExpress.Xpo.XPCollection<TemplateFile> Files {
            get {
                return GetCollection<TemplateFile>("Files");
            }
        }
        
        [DevExpress.Xpo.AssociationAttribute("Template-ResponseFiles", typeof(ResponseFile))]
        [DevExpress.Xpo.AggregatedAttribute()]
        [DevExpress.Xpo.DelayedAttribute()]
        public DevExpress.Xpo.XPCollection<ResponseFile> ResponseFiles {
            get {
                return GetCollection<ResponseFile>("ResponseFiles");
            }
        }
        
        [DevExpress.Xpo.AssociationAttribute("Template-LocalFiles", typeof(LocalFileXLS))]
        [DevExpress.Xpo.AggregatedAttribute()]
        [DevExpress.Xpo.DelayedAttribute()]
        public DevExpress.Xpo.XPCollection<LocalFileXLS> LocalFiles {
            get {
                return GetCollection<LocalFileXLS>("LocalFiles");
            }
        }

		[DevExpress.Xpo.DisplayNameAttribute("Версия шаблона")]
		public string CurrentVersion {
			get {
				return GetPropertyValue<string>("CurrentVersion");
			}
			set {
				SetPropertyValue<string>("CurrentVersion", value);
			}
		}

		[DevExpress.Xpo.DisplayNameAttribute("Основной файл")]
		[DevExpress.Xpo.NonPersistentAttribute()]
		public TemplateFile MainFile {
			get {
				TemplateFile r = null;

				foreach (TemplateFile f in this.Files) {
					if (f.IsMainFile && !f.IsGeneric) {
						if (r != null && r.RecentFileVersionStatus == "DELD" && f.RecentFileVersionStatus != "DELD") {
							r = f;
						} else if (r == null) {
							r = f;
						}
					} else if (f.IsMainFile) {
						r = f;
					}
				}

				return r;
			}
		}

		[DevExpress.Xpo.DisplayNameAttribute("Последняя версия основного файла")]
		[DevExpress.Xpo.NonPersistentAttribute()]
		public FileVersion RecentMainFileVersion {
			get {
				foreach (TemplateFile f in this.Files) {
					if (f.IsMainFile) {
						return f.RecentFileVersion;
					}
				}

				return null;
			}
		}

		public bool IsDRAMEVAN {
			get {
				return RecentMainFileVersion?.IsDRAMEVAN ?? Code.EndsWith("DRAMEVAN");
			}
		}

		public bool IsVersionLower(string version)
		{
			return  TemplateVersion.IsFirstVersionLower(version, CurrentVersion);
		}

		public static class TemplateVersion
		{
			static int Version = 0, Version2 = 0, Version3 = 0;
			static void LoadVerssion(string value)
			{
				Version = 0;
				Version2 = 0;
				Version3 = 0;
				string[] versions = value.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
				if (versions.Length>3)
				{ throw new Exception("В указанной вами версии больше 3 разрядов."); }
				if (versions.Length == 0)
				{ }
				else
				{
					try
					{ Version = int.Parse(versions[0]); }
					catch
					{ new Exception("Первый разряд указанной версии не является числом."); }
					if (versions.Length>1)
					{
						try
						{ Version2 = int.Parse(versions[1]); }
						catch
						{ new Exception("Второй разряд указанной версии не является числом."); }
						if (versions.Length > 2)
						{ 
							try
							{ Version3 = int.Parse(versions[2]); }
							catch
							{ new Exception("Третий разряд указанной версии не является числом."); }
						}
					}
				}
			}

			public static bool IsFirstVersionLower(string firstVersion,string  SecondVersion)
            {
				try
				{
					LoadVerssion(SecondVersion);
					int firstV = 0, firstV2 = 0, firstV3 = 0;
					string[] versions = firstVersion.Split(".".ToCharArray(), StringSplitOptions.RemoveEmptyEntries);
					if (versions.Length > 3)
					{ throw new Exception("В указанной вами версии больше 3 разрядов."); }
					if (versions.Length == 0)
					{ }
					else
					{
						try
						{ firstV = int.Parse(versions[0]); }
						catch
						{ new Exception("Первый разряд указанной версии не является числом."); }
						if (versions.Length > 1)
						{
							try
							{ firstV2 = int.Parse(versions[1]); }
							catch
							{ new Exception("Второй разряд указанной версии не является числом."); }
							if (versions.Length > 2)
							{
								try
								{ firstV3 = int.Parse(versions[2]); }
								catch
								{ new Exception("Третий разряд указанной версии не является числом."); }
							}
						}
					}
					if (firstV < Version)
						return true;
					else if( firstV > Version)
						return false;
					if (firstV2 < Version2)
						return true;
					else if (firstV2 > Version2)
						return false;
					if (firstV3 < Version3)
						return true;

					return false;
				}
				catch(Exception ex)
                {
					throw ex;
                }
			}
			
		}

	}
}
