using System;
using System.Diagnostics;
using System.IO;

using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Reporting.Client.Updater.Misc;

namespace DRAMEVAN.Reporting.Client.Updater.DataSource
{
	/// <summary>
	/// Информация для обновления приложения.
	/// </summary>
	internal class AppUpdateInfo
	{
		/// <summary>
		/// Версия используемого приложения.
		/// </summary>
		internal Version CurrentAppVersion = null;
		
		/// <summary>
		/// Путь к папке, в которую загружаются обновления.
		/// Папка представляет собой два подкаталога.
		/// На первом уровне помещается папка с изготовителем, на втором с типом продукта.
		/// </summary>
		internal String UpdatesRootPath = String.Empty;

		/// <summary>
		/// Информация об обновлениях клиентского приложения.
		/// </summary>
		internal UpdateFileInfo CurUpdate = null;

		/// <summary>
		/// Заполнить информацию о версии обновления.
		/// </summary>
		public Boolean Load()
		{
			// The version comes from the desktop client executable next to the updater, not from
			// the updater itself. If that file is missing, the catch below logs it and Load
			// returns false.
			String appFile = Path.GetDirectoryName(System.Windows.Forms.Application.ExecutablePath)
						+ @"\" + @"DRAMEVAN.Reporting.Client.Desk.exe";
			FileVersionInfo applicationFileVersion;
			try
			{
				applicationFileVersion = FileVersionInfo.GetVersionInfo(appFile);
				// The four FileVersionInfo parts are combined into a Version so the Version
				// comparison operators can compare it with server and downloaded updates.
				this.CurrentAppVersion = new Version(applicationFileVersion.FileMajorPart,
													applicationFileVersion.FileMinorPart,
													applicationFileVersion.FileBuildPart,
													applicationFileVersion.FilePrivatePart);

				API.Misc.AppSettings.Global = new DRAMEVAN.Reporting.Client.API.Misc.AppSettings();
                String dataPath = DRAMEVAN.Reporting.Client.API.Misc.AppSettings.AppDataPath;

                // Example: AppDataPath "C:\Data", company "A::B" and product "Desk" give
                // "C:\Data\A-B\Desk\Updates\". The trailing backslash matters because version
                // folder names are appended directly. A null company or product name throws here,
                // and Load returns false.
                this.UpdatesRootPath = String.Format(@"{0}\{1}\{2}\Updates\", dataPath
                                                                             ,_ReplaceInvalidPathChars(applicationFileVersion.CompanyName)
                                                                             ,_ReplaceInvalidPathChars(applicationFileVersion.ProductName)
                                                    );
				
				Logger.Application.Info("Установленная версия приложения: " + this.CurrentAppVersion.ToString());
			}
			catch (Exception ex)
			{
				Logger.Application.Error(String.Format("Ошибка при получении информации по файлу '{0}'.", appFile), ex);
				return false;
			}
			
			try
			{
				// The folder must exist before _ReadDownloadedInfo runs, because
				// Directory.GetDirectories throws on a missing path.
				if (!Directory.Exists(this.UpdatesRootPath))
				{
					Directory.CreateDirectory(this.UpdatesRootPath);
				}
			}
			catch (Exception ex)
			{
				Logger.Application.Error(String.Format("Ошибка при создании папки с данными приложения '{0}'.", this.UpdatesRootPath), ex);
				return false;
			}
			
			// Both results may be null. _ReadDownloadedInfo only returns updates newer than the
			// installed version.
			UpdateFileInfo downloadedUpdate = this._ReadDownloadedInfo();
			UpdateFileInfo serverUpdate = this._RequestUpdateInfo();
			// A server update newer than the installed version wins, unless the download has the
			// same version and hash. In that case the download is kept so its parts are reused. A
			// server update that is not newer leaves CurUpdate null, even when a newer download
			// exists.
			if (serverUpdate != null)
			{
				Logger.Application.Info("Есть обновление: " + serverUpdate.ServerUpdateInfo.Version.ToString());
				if (serverUpdate.ServerUpdateInfo.Version > this.CurrentAppVersion)
				{
					if (downloadedUpdate != null)
					{
						if (serverUpdate.ServerUpdateInfo.Version > downloadedUpdate.ServerUpdateInfo.Version)
						{
							this.CurUpdate = serverUpdate;
						}
						else if (serverUpdate.ServerUpdateInfo.Version == downloadedUpdate.ServerUpdateInfo.Version)
						{
							if (DRAMEVAN.Tools.Common.FileManagement.Hashing.CompareHashes(serverUpdate.ServerUpdateInfo.Hash, downloadedUpdate.ServerUpdateInfo.Hash))
							{
								// версия закаченного обновления совпадает с версией с сервера, при этом 
								// контрольные суммы совпадают - берём закаченное обновление
								
								this.CurUpdate = downloadedUpdate; 
							}
							else
							{
								// версия закаченного обновления совпадает с версией с сервера, при этом 
								// контрольные суммы не совпадают - в этом случае с сервера 
								// считывается новая версия обновления
								
								this.CurUpdate = serverUpdate;					
							}
						}
						else
						{
							// версия обновления с сервера ниже версии закаченного обновления - необходимо
							// считать актуальным обновление с сервера
							
							this.CurUpdate = serverUpdate;
						}
					}
					else
					{
						this.CurUpdate = serverUpdate;
					}
				}
			}
			else if (downloadedUpdate != null && downloadedUpdate.ServerUpdateInfo.Version > this.CurrentAppVersion)
			{
				// используем закаченную версию, при условии,
				// что сервер не удалось проверить либо обновление на сервере является ниже по версии
				// (обновления пока что не выкладывались)
				
				this.CurUpdate = downloadedUpdate;
			}
			
			// From here on, true means an update was chosen and its folder and descriptor are in
			// place.
			if (this.CurUpdate != null)
			{
				String appUpdateDataPath = this.UpdatesRootPath + this.CurUpdate.ServerUpdateInfo.Version.ToString(4);
                try
                {
                    if (!Directory.Exists(appUpdateDataPath))
                    {
                        Directory.CreateDirectory(appUpdateDataPath);
                    }
                }
                catch (Exception ex)
                {
                    Logger.Application.Error(String.Format("Ошибка при создании папки с данными по обновлению '{0}'.", appUpdateDataPath), ex);
                    return false;				
                }

                // файл с описанием закаченного обновления
                if (this.CurUpdate != downloadedUpdate)
                {
                    // сохранение новой информации по обновлению
                    String updateFile = appUpdateDataPath + @"\UpdateInfo.xml";
                    // CurUpdate differs from downloadedUpdate only when the server entry was
                    // chosen. Writing its UpdateInfo.xml lets _ReadDownloadedInfo find this folder
                    // on the next run. FileMode.Create replaces a descriptor with an older hash.
                    try
                    {
                        // создание файла
                        using (FileStream str = new FileStream(updateFile, FileMode.Create))
                        {
                            System.Xml.Serialization.XmlSerializer serializer
                                = new System.Xml.Serialization.XmlSerializer(typeof(UpdateInfo));
                            serializer.Serialize(str, this.CurUpdate.ServerUpdateInfo);
                        }
                    }
                    catch (Exception ex)
                    {
                        Logger.Application.Error(String.Format("Ошибка сохранения описания обновления '{0}'.", updateFile), ex);
                        return false;
                    }
                }
				
				// очистить закаченные данные в случае, если не скачана ни одна часть обновления
				if (this.CurUpdate.DownloadedPartsCount == 0)
				{
					// уверенность в том, что данные по загруженным частям файла обновления
					// были очищены
					this.CurUpdate.ClearDownloadedData();
				}
				
				// A server-chosen update never has its parts counted from disk, so its count is
				// zero and any old part files in the folder were cleared above.
				return true;
			}
			
			// No update is newer than the installed version, or the server reported none and
			// nothing newer was downloaded.
			return false;
		}
		
		/// <summary>
		/// Прочитать загруженные данные по обновлению (если таковое имеется).
		/// </summary>
		/// <returns>Если загржено обновление - возвращает описание загруженного обновления, иначе - null</returns>
		private UpdateFileInfo _ReadDownloadedInfo()
		{
			// This finds the highest-versioned folder that holds a readable UpdateInfo.xml.
			// Enumeration order does not matter.
			UpdateInfo lastUpdInfo = null;
			Version lastUpdInfoVersion = null;
			
			// ищем последнее загруженное обновление
			foreach (String versionPath in Directory.GetDirectories(this.UpdatesRootPath))
			{
				Version updVersion = null;
				try
				{
					// The Version constructor throws on folder names that are not versions, so
					// such folders stay null and are skipped.
					updVersion = new Version(Path.GetFileName(versionPath));
				}
				catch
				{
					// игнорим папки, имена которых не совпадают с форматом представления версии
				}

				// Only folders above the best version found so far are opened.
				if (updVersion != null 
					&& (lastUpdInfoVersion == null || lastUpdInfoVersion < updVersion))
				{
					String updInfoFilePath = versionPath + @"\UpdateInfo.xml";
					if (!File.Exists(updInfoFilePath))
						continue;

					try
					{
						using (FileStream str = new FileStream(updInfoFilePath, FileMode.Open))
						{
							System.Xml.Serialization.XmlSerializer serializer
								= new System.Xml.Serialization.XmlSerializer(typeof(UpdateInfo));
							lastUpdInfo = serializer.Deserialize(str) as UpdateInfo;
							if (lastUpdInfo != null)
							{
								lastUpdInfoVersion = updVersion;
								// The folder name overrides the version stored in the file, so the
								// two cannot disagree later.
								lastUpdInfo.Version = updVersion;
							}
						}
					}
					catch (Exception ex)
					{
						Logger.Application.Error(String.Format("Ошибка чтения загруженного описания обновления '{0}'.", updInfoFilePath), ex);
					}
				}
			}
			
			Logger.Application.Info(String.Format("Последняя закаченная версия обновления: {0}", lastUpdInfoVersion != null ? lastUpdInfoVersion.ToString(4) : "(не обнаружена)"));

			// если последнее закаченное обновление более версии приложения, то возвращаем его
			if (lastUpdInfo != null)
			{
				// A download that is not newer than the installed version has already been applied
				// and is ignored.
				if (lastUpdInfo.Version > this.CurrentAppVersion)
				{
					UpdateFileInfo lastUpdFileInfo = new UpdateFileInfo(lastUpdInfo, this.UpdatesRootPath);
					// This counts the contiguous parts already on disk so the download can resume.
					lastUpdFileInfo.ReadDownloadedData();
					return lastUpdFileInfo;
				}
			}
			
			return null;
		}
		
		/// <summary>
		/// Запросить с сервера информацию по обновлению текущего продукта.
		/// </summary>
		/// <returns>При обнаружении обновления возвращает его описание, иначе возварашет null.</returns>
		private UpdateFileInfo _RequestUpdateInfo()
		{
			UpdateInfo appUpdInfo = null;
			Logger.Application.Info(@"Проверка наличия обновления на сервере");
			// Disposing the server at the end of the block closes the channel. Only the returned
			// descriptor survives it.
			using (RemoteServer server = new RemoteServer(AppSettings.Global.SessionKey,AppSettings.Global.AlternateServerSettingsTraits))
			{
				// False means the check failed, and CheckUpdates has already logged why. Load then
				// falls back to the downloaded update.
				if (!server.CheckUpdates(this.CurrentAppVersion, out appUpdInfo))
				{
					return null;
				}

				// A descriptor with IsUpdateRequired false is treated the same as no update.
				if (appUpdInfo != null && !appUpdInfo.IsUpdateRequired)
				{
					appUpdInfo = null;
				}
			}

			if (appUpdInfo != null)
			{
				UpdateFileInfo updFileInfo = new UpdateFileInfo(appUpdInfo, this.UpdatesRootPath);
				Logger.Application.InfoFormat("Обнаружено обновление: {0}, версия {1} от {2}, размер {3:n0} байт", 
													appUpdInfo.FileName, appUpdInfo.Version.ToString(4),
													appUpdInfo.FileDate.ToString("d"), appUpdInfo.FileLength);
				return updFileInfo;
			}
			else
			{
				Logger.Application.Info(@"Обновлений не обнаружено");
				return null;
			}
		}
		
		/// <summary>
		/// Заменить в части пути невозможные символы.
		/// </summary>
		/// <returns></returns>
		/// <param name="pathPart"></param>
		private String _ReplaceInvalidPathChars(String pathPart)
		{
			// ':' is not among Path.GetInvalidPathChars, so "::" is replaced separately first.
			pathPart = pathPart.Replace("::","-");
			foreach (char c in Path.GetInvalidPathChars())
			{
				pathPart = pathPart.Replace(c,'-');
			}
			return pathPart;
		}
	}
}
