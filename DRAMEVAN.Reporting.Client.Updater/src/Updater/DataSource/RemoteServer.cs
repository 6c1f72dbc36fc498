/*
 * Wraps a WCF UpdaterClient that asks the server whether a newer client build exists and downloads
 * byte ranges of the update file. The UpdaterService property builds the client on demand under a
 * lock, choosing net.tcp or HTTP and the main or alternate host from the global settings and the
 * traits given to the constructor, and rebuilds it whenever the old one is missing, faulted or
 * closed. CheckUpdates and DownloadUpdatePart both go through that property. If a call fails while
 * the alternate host or the basic binding is selected, they drop the client, reset the traits to
 * defaults and retry once against the main server. CheckUpdates logs failures and returns false,
 * while DownloadUpdatePart throws them to its caller.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.ServiceModel;
using System.ServiceModel.Channels;

using DRAMEVAN.Reporting.Client.Proxy.CommonService;
using DRAMEVAN.Reporting.Client.Updater.Misc;

namespace DRAMEVAN.Reporting.Client.Updater.DataSource
{
	/// <summary>
	/// Настройки для подключения к резервному серверу
	/// </summary>
	internal class AlternateServerSettingsTraits
	{
		/// <summary>
		/// UseAlternate takes the host from Address instead of the configured server address;
		/// UseBasicHttpBinding picks BasicHttpBinding and the "/basic" path, but only on the HTTP
		/// route. With all defaults false, the main server is used with WSHttpBinding.
		/// </summary>
		public bool UseAlternate = false;
		public bool UseBasicHttpBinding = false;
		public string Address = null;
	}
	
	/// <summary>
	/// Удалённый сервер предоставляющий информацию об обновлении приложения.
	/// </summary>
	internal class RemoteServer : IDisposable
	{
		// параметры для подключения к резервному серверу
		private AlternateServerSettingsTraits _traits = null;

		/// <summary>
		/// A null, Faulted or Closed client makes the UpdaterService getter build a new one.
		/// </summary>
		private UpdaterClient _updaterService = null;
		
		/// <summary>
		/// Serialises rebuilding the client in the getter with closing it in _CloseConnection.
		/// </summary>
		private Object _lock = new Object();
		
		/// <summary>
		/// Ключ сессии приложения, используемый при обращении к 
		/// сервису обновления приложения.
		/// </summary>
		private Guid _sessionKey = Guid.Empty;

		/// <summary>
		/// Создать соединение с сервером проверки обновлений.
		/// </summary>
		internal RemoteServer(Guid sessionKey, AlternateServerSettingsTraits traits)
		{
			this._sessionKey = sessionKey;
			this._traits = traits;
		}
		
		/// <summary>
		/// Получить объект осуществляющий работу по обновлению приложения.
		/// </summary>
		protected UpdaterClient UpdaterService
		{
			get
			{
				lock (this._lock)
				{
					try
					{
						// проверка инициализора соединения
						if (this._updaterService == null 
							|| this._updaterService.State == CommunicationState.Faulted
							|| this._updaterService.State == CommunicationState.Closed
							)
						{
							// закрыть старый сервис
							this._CloseUpdaterService();
							
							if (DRAMEVAN.Reporting.Client.Updater.Misc.AppSettings.Global.UseTcpTransport)
							{
								String endPointAddress = String.Empty;
								
								if (!this._traits.UseAlternate)
								{
									endPointAddress = String.Format("net.tcp://{0}:{1}/smaservices/reporting",DRAMEVAN.Reporting.Client.Updater.Misc.AppSettings.Global.ServerAddress,
									                                DRAMEVAN.Reporting.Client.Updater.Misc.AppSettings.Global.ServerPort);
								}
								else
								{
									endPointAddress = String.Format("net.tcp://{0}:{1}/smaservices/reporting",this._traits.Address,
									                                DRAMEVAN.Reporting.Client.Updater.Misc.AppSettings.Global.ServerPort);
								}
								
								// The binding settings come from the endpoint configuration named
								// "NetTcpBinding_IUpdater"; only the address is set here.
								this._updaterService =  new UpdaterClient("NetTcpBinding_IUpdater",endPointAddress);
							}
							else
							{							
								String endPointAddress = String.Format(this._traits.UseBasicHttpBinding ? "http://{0}:{1}/smaservices/reporting/basic" : "http://{0}:{1}/smaservices/reporting",
																		(!this._traits.UseAlternate ? DRAMEVAN.Reporting.Client.Updater.Misc.AppSettings.Global.ServerAddress : this._traits.Address),
																		DRAMEVAN.Reporting.Client.Updater.Misc.AppSettings.Global.ServerPort);
								
								// новый сервис
								if (this._traits.UseBasicHttpBinding)
								{
									// Both HTTP bindings load their settings from the
									// configuration section "HttpBindingDramevan" and then get
									// their proxy use set from the global settings.
									BasicHttpBinding binding = this._GetBasicHttpBinding("HttpBindingDramevan");
									this._updaterService = new UpdaterClient(binding,new EndpointAddress(endPointAddress));
								}
								else
								{
									WSHttpBinding binding = this._GetHttpBinding("HttpBindingDramevan");
									this._updaterService = new UpdaterClient(binding,new EndpointAddress(endPointAddress));
								}
							}
						}
					}
					catch (Exception ex)
					{
						// выбросить исключение
						throw new Exception("Не удалось инициализировать удалённый сервис проверки обновления клиентского ПО.",ex);
					}
				}

				// Returned outside the lock, so the caller may receive a client that was already
				// built earlier.
				return this._updaterService;
			}
		}
		
		/// <summary>
		/// закрыть сервис работы с обновлениями
		/// </summary>
		private void _CloseUpdaterService()
		{
			if (this._updaterService == null)
				return;
			try
			{
				// Errors from Close are swallowed so that Dispose still runs; Close on a faulted
				// WCF channel can throw.
				if (this._updaterService.State != CommunicationState.Closed)
					this._updaterService.Close();
			}
			catch 
			{
			}
			
			((IDisposable)this._updaterService).Dispose();
		}
		
		/// <summary>
		/// Закрыть соединение с сервером.
		/// </summary>
		private void _CloseConnection()
		{
			lock (this._lock)
			{
				this._sessionKey = Guid.Empty;
				
				// закрыть служебные контроллёры
				this._CloseUpdaterService();
			}
		}
		
		/// <summary>
		/// Проверить наличие обновлений.
		/// </summary>
		/// <param name="curVersion">Текущая версия приложения.</param>
		/// <param name="ui">Информация об обновлении.</param>
		/// <returns></returns>
		public Boolean CheckUpdates(Version curVersion, out UpdateInfo ui)
		{
			// Cleared first so ui is null on every path that returns false.
			ui = null;
			try
			{
				Dictionary<String,String> systemInfo = new Dictionary<string, string>();
				systemInfo[@"Major"] = curVersion.Major.ToString("d");
				systemInfo[@"Minor"] = curVersion.Minor.ToString("d");
				systemInfo[@"Build"] = curVersion.Build.ToString("d");
				systemInfo[@"Revision"] = curVersion.Revision.ToString("d");
				
				try
				{
					ui = this.UpdaterService.CheckUpdates(this._sessionKey,systemInfo);
				}
				catch
				{
					// была попытка соединиться с резервным сервером, который не доступен
					// пробуем соединиться обычным способом
					if (_traits.UseAlternate || _traits.UseBasicHttpBinding)
					{
						// Setting the field to null makes the getter build a fresh client with
						// default traits. The reset traits stay on this instance, so later calls
						// skip the alternate settings.
						this._updaterService = null;
						this._traits = new AlternateServerSettingsTraits();

						ui = this.UpdaterService.CheckUpdates(this._sessionKey,systemInfo);
					}
					else 
						throw;
				}
				
				// True only means the server answered; ui may still be null.
				return true;
			}
			catch (FaultException<UpdateFault> ufEx)
			{
				// The typed faults are caught before CommunicationException, because
				// FaultException<T> derives from it and would otherwise be caught there.
				Logger.Application.ErrorFormat("Ошибка проверки наличия обновлений: {0}", ufEx.Detail.Message);
			}
			catch (FaultException<SecurityFault> sfEx)
			{
				Logger.Application.ErrorFormat("Ошибка проверки наличия обновлений: {0}", sfEx.Detail.Message);
			}
			catch (CommunicationException cEx)
			{
				Logger.Application.ErrorFormat("Ошибка проверки наличия обновлений: {0}", cEx.Message);
			}
			catch (Exception ex)
			{
				Logger.Application.ErrorFormat("Ошибка проверки наличия обновлений: {0}", ex.Message);
			}
			// Reached only after one of the handlers above has logged an error.
			return false;
		}
		
		/// <summary>
		/// Получить кусок обновления.
		/// </summary>
		/// <param name="fileGuid"></param>
		/// <param name="startPos"></param>
		/// <param name="endPos"></param>
		/// <returns></returns>
		public Byte[] DownloadUpdatePart(Guid fileGuid, Int32 startPos, Int32 endPos)
		{
			try
			{
				byte[] rez = null;
				try
				{				
					// startPos and endPos are passed to the service unchanged; the result is the
					// part the server returns for that range.
					rez = this.UpdaterService.GetUpdatePart(this._sessionKey,fileGuid,startPos,endPos);
				}
				catch
				{
					// была попытка соединиться с резервным сервером, который не доступен
					// пробуем соединиться обычным способом
					if (_traits.UseAlternate || _traits.UseBasicHttpBinding)
					{
						this._updaterService = null;
						this._traits = new AlternateServerSettingsTraits();

						rez = this.UpdaterService.GetUpdatePart(this._sessionKey,fileGuid,startPos,endPos);
					}
					else 
						throw;
				}
				
				return rez;
			}
			catch (FaultException<UpdateFault> ufEx)
			{
				// Service faults become plain exceptions that carry only the detail message.
				// Communication and other errors go to the caller unchanged.
				throw new Exception( ufEx.Detail.Message);
			}
			catch (FaultException<SecurityFault> sfEx)
			{
				throw new Exception( sfEx.Detail.Message);
			}
		}

		#region общие свойства настройки WSHttpBinding
		
		private WSHttpBinding _GetHttpBinding(String configName)
		{
			WSHttpBinding binding = new WSHttpBinding(configName);
			this._SetUsingOfDefaultProxy(binding);
			
			return binding;
		}

		private BasicHttpBinding _GetBasicHttpBinding(String configName)
		{
			BasicHttpBinding binding = new BasicHttpBinding(configName);
			this._SetUsingOfDefaultProxy(binding);
			return binding;
		}

		private void _SetUsingOfDefaultProxy(Binding binding)
		{
			WSHttpBinding wsBinding = binding as WSHttpBinding;
			if (wsBinding == null)
				return;
			
			this._SetUsingOfDefaultProxy(wsBinding);
		}
		
		private void _SetUsingOfDefaultProxy(WSHttpBinding httpBinding)
		{
			// Replaces the process-wide WebRequest.DefaultWebProxy with a Misc.Proxy, which
			// affects every binding that uses the default proxy, and tells this binding to use it.
			if (AppSettings.Global.UseProxy)
			{
                System.Net.WebRequest.DefaultWebProxy = new Misc.Proxy();
                httpBinding.UseDefaultWebProxy = true;
			}
			else
			{
				httpBinding.UseDefaultWebProxy = false;
			}
		}

		private void _SetUsingOfDefaultProxy(BasicHttpBinding httpBinding)
		{
			if (AppSettings.Global.UseProxy)
			{
                // Same proxy handling as the WSHttpBinding overload.
                System.Net.WebRequest.DefaultWebProxy = new Misc.Proxy();
                httpBinding.UseDefaultWebProxy = true;
			}
			else
			{
				httpBinding.UseDefaultWebProxy = false;
			}
		}
		
		#endregion
		
		#region реализация интерфейса IDisposable
		
		/// <summary>
		/// Освобождение использованных ресурсов.
		/// </summary>
		public void Dispose()
		{
			// Cleanup errors are swallowed, so leaving a using block never throws from Dispose.
			try
			{
				// закрыть соединение с сервером
				this._CloseConnection();
			}
			catch {}
		}
		#endregion
	}
}
