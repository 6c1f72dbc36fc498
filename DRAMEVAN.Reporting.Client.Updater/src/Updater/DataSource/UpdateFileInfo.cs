using System;
using System.IO;
using System.Security.Cryptography;
using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Reporting.Client.Updater.Misc;

namespace DRAMEVAN.Reporting.Client.Updater.DataSource
{
	/// <summary>
	/// Статус обновления, загружаемого с какого-либо источника.
	/// </summary>
	internal enum UpdateStatus
	{
		/// <summary>
		/// Нет обновления на сервере.
		/// </summary>
		None = 0x00,
		
		/// <summary>
		/// Есть обновление на сервере и оно ещё не закачано в локальную папку.
		/// </summary>
		Exists = 0x01,
		
		/// <summary>
		/// Есть обновление на сервере, при этом оно полностью загружено в локальную папку.
		/// </summary>
		Downloaded = 0x02
	}

	/// <summary>
	/// Информация об удалённом обновлении.
	/// </summary>
	internal class UpdateFileInfo
	{
		/// <summary>
		/// Возвращает описание полученного обновления.
		/// </summary>
		internal readonly UpdateInfo ServerUpdateInfo = null;

		/// <summary>
		/// Полный путь к файлу обновления.
		/// </summary>
		internal String UpdateFilePath 
		{
			get 
			{
				if (this.ServerUpdateInfo == null)
					return String.Empty;
				
				// Path.GetFileName drops any folder in the server-supplied name, so the file
				// always lands in UpdatePath.
				return this.UpdatePath + @"\" + Path.GetFileName(this.ServerUpdateInfo.FileName);
			} 
		}

		/// <summary>
		/// Папка обновления.
		/// </summary>
		internal readonly String UpdatePath;
		
		/// <summary>
		/// Количество частей файла обновления.
		/// </summary>
		internal Int32 PartsCount;
		
		/// <summary>
		/// Размер кулка файла обновления.
		/// </summary>
		internal Int32 PartSize;
		
		/// <summary>
		/// Количество успешно загруженных частей обновления.
		/// </summary>
		internal Int32 DownloadedPartsCount;

		/// <summary>
		/// Создание информации по обновлению.
		/// </summary>
		/// <param name="ui"></param>
		/// <param name="updatesRootPath">Определяет папку в которую загружается обновление.</param>
		internal UpdateFileInfo(UpdateInfo ui, String updatesRootPath)
		{
			this.ServerUpdateInfo = ui;
			// ToString(4) throws if the version lacks build or revision parts.
			this.UpdatePath = updatesRootPath + @"\" + ui.Version.ToString(4);
			
			// Part metrics depend on FileLength, so it must be set before construction.
			this._CalcPartMetrics();
		}

		/// <summary>
		/// Сгенерировать имя файла для сохранения указанной части.
		/// </summary>
		/// <param name="partNumber"></param>
		/// <returns></returns>
		internal String GetPartFileName(Int32 partNumber)
		{
			// Example: part 7 becomes "part007.bin". Numbers above 999 get four digits and still
			// match "part*.bin".
			return String.Format(@"{0}\part{1:000}.bin", this.UpdatePath, partNumber);
		}
		
		/// <summary>
		/// Прочитать данные по загруженным частям обновления.
		/// </summary>
		internal void ReadDownloadedData()
		{
			this.DownloadedPartsCount = 0;
			
			// проверка закачанного файла
			if (File.Exists(this.UpdateFilePath))
			{
				// A combined file counts as fully downloaded, whatever part files remain.
				this.DownloadedPartsCount = this.PartsCount;
				return;
			}

			// проверка закачанных частей обновления
			for (Int32 i = 0; i < this.PartsCount; ++i)
			{
				String partFile = this.GetPartFileName(i);
				if (File.Exists(partFile))
				{
					FileInfo fInfo = new FileInfo(partFile);
					// Only parts of exactly PartSize count, so a shorter last part is fetched
					// again.
					if ((Int32)fInfo.Length == this.PartSize)
					{
						// для элемента нашлась закачанная часть
						this.DownloadedPartsCount += 1;
						// Counting stops at the first gap, so the count is the length of the
						// contiguous prefix of parts.
						continue;
					}
				}
				
				// часть не нашлась
				break;
			}
		}

		/// <summary>
		/// Скомбинировать закаченные части обновления в одну.
		/// </summary>
		internal void CombineDownloadedParts()
		{
			if (this.PartsCount > 0)
			{
				// поток для временного сохранения результата объединения
				using (MemoryStream str = new MemoryStream(this.ServerUpdateInfo.FileLength))
				{
					// комбинирование
					for (Int32 i = 0; i < this.PartsCount; ++i)
					{
						String partFile = this.GetPartFileName(i);
						if (!File.Exists(partFile))
						{
							throw new Exception("Не найден файл загруженной части обновления '"+partFile+"'.");
						}

						Byte[] currentPart = null;
						
						// считывание данных
						try
						{
							using (FileStream currentPartStream = new FileStream(partFile, FileMode.Open, FileAccess.Read))
							{
								if (currentPartStream.Length == 0)
									throw new Exception("Файл нулевой длины.");
								
								currentPart = new Byte[(Int32)currentPartStream.Length];
								currentPartStream.Read(currentPart, 0, (Int32)currentPartStream.Length);
							}
						}
						catch (Exception ex)
						{
							throw new Exception("Ошибка чтения данных загруженной части обновления '"+partFile+"': "+ex.Message);
						}
						
						// запись данных в файл
						str.Write(currentPart, 0, currentPart.Length);
						
						// удаление отработанного файла
						try
						{
							// Each part is deleted right after it is copied into memory. Any later
							// failure means every part must be downloaded again.
							File.Delete(partFile);
						}
						catch (Exception ex)
						{
							throw new Exception("Ошибка удаления загруженной части обновления '"+partFile+"': "+ex.Message);
						}
					}
					
					// расчёт контрольной суммы файла обновления
					MD5 md5 = new MD5CryptoServiceProvider();
					// On a mismatch all parts are already deleted, so clearing only resets the
					// count.
					if (!DRAMEVAN.Tools.Common.FileManagement.Hashing.CompareHashes(this.ServerUpdateInfo.Hash, md5.ComputeHash(str.GetBuffer())))
					{
						this.ClearDownloadedData();
						throw new Exception("Обновление закачено с ошибкой. Необходимо повторить закачку.");
					}
					
					// создание файла обновления
					try
					{
						// The combined file is written only after the hash check. Its presence is
						// what ReadDownloadedData treats as a finished download.
						using (FileStream updateStream = new FileStream(this.UpdateFilePath,FileMode.Create,FileAccess.Write))
						{
							str.WriteTo(updateStream);
							updateStream.Flush();
						}

						Logger.Application.InfoFormat("Загружено обновление '{0}'.", this.UpdateFilePath);
					}
					catch (Exception ex)
					{
						throw new Exception("Ошибка записи данных в файл обновления '"+this.UpdateFilePath+"': "+ex.Message);
					}
				}
			}
			else
			{
				throw new Exception("Не найдены закаченные части файла обновления.");
			}
		}
		
		/// <summary>
		/// Очистить скаченные данные по обновлению.
		/// </summary>
		public void ClearDownloadedData()
		{
			try
			{
				// GetFiles throws on a missing folder. That is swallowed, and the count is still
				// reset.
				String[] partFiles = Directory.GetFiles(this.UpdatePath,@"part*.bin");
				for (Int32 i = 0; i < partFiles.Length; ++i)
				{
					try
					{
						File.Delete(partFiles[i]);
					}
					catch (Exception ex)
					{
						Logger.Application.Error(String.Format("Ошибка удаления файла обновления '{0}'.", partFiles[i]), ex);
					}
				}
			}
			catch {}
			
			this.DownloadedPartsCount = 0;
		}

		/// <summary>
		/// Рассчитать метрики загрузки файла обновления.
		/// </summary>
		private void _CalcPartMetrics()
		{
			// устанвка массштаба
			if (this.PartSize == 0)
			{
				// Example: FileLength 250000 with PartSize 100000 gives 2 + 1 = 3 parts.
				// FileLength 0 gives 0 parts, and CombineDownloadedParts then throws.
				this.PartSize = AppSettings.Global.FileDownloadPartSize;
				
				// A configured size of 0 falls back to 100000 bytes.
				if (this.PartSize == 0)
					this.PartSize = 100000;
			}
			
			// размер с остатком
			this.PartsCount = this.ServerUpdateInfo.FileLength / this.PartSize +  (this.ServerUpdateInfo.FileLength % this.PartSize > 0 ? 1 : 0);
		}
	}
}
