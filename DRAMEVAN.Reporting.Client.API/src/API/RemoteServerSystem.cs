/*
 * Represents the main server connection, built from the server manager's connection settings, and
 * keeps the local list of regions and their servers in step with it. The IServerInfo overrides
 * expose the captured settings, and each sync timestamp maps to a main-server field on the data
 * access object. GetServersListUpdatesAsync starts one background task at a time. The worker
 * fetches region server info, decompresses it and merges the XML into Region and ServerSettings
 * records in the settings unit of work. The done callback clears the task handle, reports the
 * outcome and resets the updating flag.
 */
using System;
using System.Linq;
using System.Drawing;
using log4net;
using System.Xml.Linq;
using System.ServiceModel;
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Contexts;

using DRAMEVAN.Tools.Common.Helpers;
using DRAMEVAN.Tools.Client.Helpers;
using DRAMEVAN.Reporting.Client.Proxy;
using DRAMEVAN.Reporting.Client.API.Misc;
using DRAMEVAN.Reporting.Client.DataSource;
using static DRAMEVAN.Reporting.Client.API.Misc.CryptoHelper;
using DRAMEVAN.Reporting.Client.API.DataSource;
using DRAMEVAN.Reporting.Client.API.DataSource.RemoteServer;
using Region = DRAMEVAN.Reporting.Client.DataSource.Region;
using TaskData = PELMEDOR.Tools.Client.CoreForms.Helpers.TaskData;

namespace DRAMEVAN.Reporting.Client.API
{
	public class RemoteServerSystem : RemoteServerBase
	{
		/// <summary>
		/// Handle of the running servers-list task; while it is non-null,
		/// GetServersListUpdatesAsync returns without starting another. Only
		/// _GetServersListUpdatesDone sets it back to null.
		/// </summary>
		private IAsyncResult _getRegionServerUpdatesAsyncTask = null;

		private readonly int _serverPort;
		private ILoginData _settingsUserLoginData;
		private readonly string _settingsUserLogin;
		private readonly byte[] _settingsUserPassword;
		private CertificateCredentials _clientCertCredentials;
		private CertificateCredentials _serverCertCredentials = new CertificateCredentials(string.Empty, string.Empty, false);

		/// <summary>
		/// Set true when the servers-list task starts and back to false in the done callback,
		/// whether the task succeeded or failed.
		/// </summary>
		private bool _isRegionsUpdatingNow = false;
		/// <summary>
		/// Holds DateTime.MinValue until the first successful servers-list fetch, then SysTime at
		/// that fetch's completion.
		/// </summary>
		private DateTime _lastGetServersUpdatesTime = DateTime.MinValue;

		/// <summary>
		/// The getter-only properties and the settings fields are assigned only here, from
		/// rsm.Settings.Connection. Only the client certificate credentials change later, through
		/// _UpdateUserCertCredentials.
		/// </summary>
		public RemoteServerSystem(RemoteServerManager rsm, Image serverImage, FileStoreRepository fileStoreRepository)
			: base(rsm.DataAccess, fileStoreRepository)
		{
			this.ServerManager = rsm;
			this.ServerImage = serverImage;
			this.ServerAddress = rsm.Settings.Connection.ServerAddress;
			this._serverPort = rsm.Settings.Connection.ServerPort;
			this._settingsUserLogin = rsm.Settings.Connection.UserLogin;
			this._settingsUserPassword = rsm.Settings.Connection.UserPassword;
			this._clientCertCredentials = rsm.Settings.Connection.ClientCertificateCredentials;
			this.UseProxy = rsm.Settings.Connection.UseProxy;
			this.UseSecuredChannel = rsm.Settings.Connection.UseSecuredChannel;
			this.UseTcpTransport = rsm.Settings.Connection.UseTcpTransport;
			this.IsActive = rsm.Settings.Connection.IsActive;
		}

		#region Implementation of IServerInfo

		public override string ServerId
		{
			get
			{
				// Built from Guid.Empty, so every call returns the same identifier. It is also the
				// key used for the servers-list timestamp lookup.
				Guid _serverGuid = Guid.Empty;
				return _serverGuid.ToString("D");
			}
		}

		public override string ServerAddress
		{
			get;
		}

		public override string ServerName
		{
			get
			{
				return "Главный";
			}
		}

		public override decimal ServerPort
		{
			get
			{
				return _serverPort;
			}
		}

		public override bool IsActive
		{
			get;
		}

		public override bool UseSecuredChannel
		{
			get;
		}

		public override bool UseTcpTransport
		{
			get;
		}

		public override bool UseProxy
		{
			get;
		}

		public override ILoginData SettingsUserLoginData
		{
			get
			{
				// Creates a new login data object on every read from the stored login and
				// password.
				return new DramevanLoginData(this._settingsUserLogin, this._settingsUserPassword);
			}
		}

		public override string SettingsUserLogin
		{
			get
			{
				return this._settingsUserLogin;
			}
		}

		public override byte[] SettingsUserPassword
		{
			get
			{
				return this._settingsUserPassword;
			}
		}

		public override CertificateCredentials ClientCertificateCredentials
		{
			get
			{
				return this._clientCertCredentials;
			}
		}

		public override Image ServerImage
		{
			get;
		}

		public override bool IsSystem
		{
			get
			{
				return true;
			}
		}
		#endregion

		public bool IsRegionsUpdatingNow
		{
			get
			{
				return _isRegionsUpdatingNow;
			}
		}

		#region RemoteServerBase Overrides

		/// <summary>
		/// Each timestamp property reads and writes a MainServer-specific field on _dataAccess, so
		/// this server's sync progress is stored apart from other servers.
		/// LastUpdateGenericTimeStamp is the exception and uses the shared generic field.
		/// </summary>
		public override long LastUpdateTimeStamp
		{
			get
			{
				return this._dataAccess.LastUpdateMainServerTimeStamp;
			}
			set
			{
				this._dataAccess.LastUpdateMainServerTimeStamp = value;
			}
		}

		public override long LastUpdateChildTimeStamp
		{
			get
			{
				return this._dataAccess.LastUpdateChildMainServerTimeStamp;
			}
			set
			{
				this._dataAccess.LastUpdateChildMainServerTimeStamp = value;
			}
		}

		public override long LastDecisionUpdateTimeStamp
		{
			get
			{
				return this._dataAccess.LastDecisionUpdateMainServerTimeStamp;
			}
			set
			{
				this._dataAccess.LastDecisionUpdateMainServerTimeStamp = value;
			}
		}

		public override long LastNormDocUpdateTimeStamp
		{
			get
			{
				return this._dataAccess.LastNormDocUpdateMainServerTimeStamp;
			}
			set
			{
				this._dataAccess.LastNormDocUpdateMainServerTimeStamp = value;
			}
		}

		public override long LastRequestCalendarUpdateTimeStamp
		{
			get
			{
				return this._dataAccess.LastRequestCalendarUpdateMainServerTimeStamp;
			}
			set
			{
				this._dataAccess.LastRequestCalendarUpdateMainServerTimeStamp = value;
			}
		}

		public override long LastTemplateBlankUpdateTimeStamp
		{
			get
			{
				return this._dataAccess.LastTemplateBlankUpdateMainServerTimeStamp;
			}
			set
			{
				this._dataAccess.LastTemplateBlankUpdateMainServerTimeStamp = value;
			}
		}

		public override long LastUserUpdateTimeStamp
		{
			get
			{
				return this._dataAccess.LastUserUpdateMainServerTimeStamp;
			}
			set
			{
				this._dataAccess.LastUserUpdateMainServerTimeStamp = value;
			}
		}

		public override long LastMessageUpdateTimeStamp
		{
			get
			{
				return this._dataAccess.LastMessageUpdateMainServerTimeStamp;
			}
			set
			{
				this._dataAccess.LastMessageUpdateMainServerTimeStamp = value;
			}
		}

		public override long LastServerSettingsUpdateTimeStamp
		{
			get
			{
				return this._dataAccess.LastServerSettingsUpdateMainServerTimeStamp;
			}
			set
			{
				this._dataAccess.LastServerSettingsUpdateMainServerTimeStamp = value;
			}
		}

		public override long LastLocalFilesUpdateTimeStamp
		{
			get
			{
				return this._dataAccess.LastLocalFilesUpdateMainServerTimeStamp;
			}
			set
			{
				this._dataAccess.LastLocalFilesUpdateMainServerTimeStamp = value;
			}
		}

		public override long LastStoreFilesUpdateTimeStamp
		{
			get
			{
				return this._dataAccess.LastStoreFilesUpdateMainServerTimeStamp;
			}
			set
			{
				this._dataAccess.LastStoreFilesUpdateMainServerTimeStamp = value;
			}
		}

		public override long LastTemplateParticipantStateUpdateTimeStamp
		{
			get
			{
				return this._dataAccess.LastTemplateParticipantStateUpdateMainServerTimeStamp;
			}
			set
			{
				this._dataAccess.LastTemplateParticipantStateUpdateMainServerTimeStamp = value;
			}
		}

		public override long LastCertificatesUpdateTimeStamp
		{
			get
			{
				return this._dataAccess.LastCertificatesUpdateMainServerTimeStamp;
			}
			set
			{
				this._dataAccess.LastCertificatesUpdateMainServerTimeStamp = value;
			}
		}

		public override long LastUpdateGenericTimeStamp
		{
			get
			{
				return this._dataAccess.LastUpdateGenericTimeStamp;
			}
			set
			{
				this._dataAccess.LastUpdateGenericTimeStamp = value;
			}
		}

		#endregion

		public void GetServersListUpdatesAsync()
		{
			// The request parameters are built before the in-flight check, so the timestamp is
			// read from data access even when the call returns early.
			Dictionary<string, string> additionalParams = new Dictionary<string, string>
			{
				{ "RequestType", "ServersList"},
				{ "Timestamp", _dataAccess.GetLastServersUpdateMainServerTimeStamp( ServerId ).ToString() }
			};

			if( _getRegionServerUpdatesAsyncTask != null )
			{
				return;
			}

			// Progress runs 5 here, 10 and 15 in the worker, then 20 to 100 while regions are
			// processed.
			_OnSetUpdatesStatus( "server_updates", 5 );
			_isRegionsUpdatingNow = true;
			// _BeginTask runs the worker with a TaskData and then passes that TaskData to
			// _GetServersListUpdatesDone.
			_getRegionServerUpdatesAsyncTask = _BeginTask( _GetServersListUpdatesAsync, _GetServersListUpdatesDone, new object[] {
				_sessionKey, additionalParams
			} );
		}

		private void _GetServersListUpdatesAsync(TaskData taskData)
		{
			try
			{
				taskData.SetStatus("Проверка обновлений резервных серверов...");

				var _parameters = (object[])taskData.Parameters;

				this._OnSetUpdatesStatus("server_updates", 10);
				var reply = ServiceManagerService.GetServerInfo( ServerInfoCodes.RegionServerInfo );
				// The service channel is closed right after the reply arrives, before the payload
				// is decompressed and parsed.
				this._CloseChannel(ServiceManagerService.InnerChannel);
				this._OnSetUpdatesStatus("server_updates", 15);
				string serversList = Utils.DecompressString(reply.Info);

				// Result is false for an empty or region-less list. The done callback checks only
				// ResultException, so that case is still reported as success.
				taskData.Result = _ProcessServersListUpdates(serversList);
				taskData.Done();
			}
			catch(Exception e)
			{
				// The error is logged and stored on the TaskData. Done is called on both paths so
				// the completion callback always runs.
				this.LogCommonError(e);
				taskData.ResultException = e;
				taskData.Done();
			}
		}

		private void _GetServersListUpdatesDone( object result )
		{
			// The handle is cleared first, so a new request can start even while the outcome is
			// being reported.
			this._getRegionServerUpdatesAsyncTask = null;
			TaskData taskData = result as TaskData;

			if( taskData.ResultException == null )
			{
				this._OnGotUpdates(true, string.Empty, UpdateType.System );

				// The fetch time is recorded only on success.
				_lastGetServersUpdatesTime = this.SysTime;
				this._SetStatus( string.Empty );
			}
			else
			{
				this._SetStatus("Ошибка при загрузке списка серверов!");
				this._OnGotUpdates(false, taskData.ResultException.Message, UpdateType.System );
			}

			_isRegionsUpdatingNow = false;
		}

		private bool _ProcessServersListUpdates( string xml )
		{
			if( Utils.IsEmpty( xml ) )
			{
				return false;
			}

			// A malformed payload throws here, outside the transaction block. The worker then
			// catches it and reports failure.
			XDocument xDoc = XDocument.Parse( xml );

			IEnumerable<XElement> xRegions = xDoc.Root.Elements( "region" );
			if( !xRegions.Any() )
			{
				return false;
			}

			using( var unitOfWork = this._dataAccess.GetSettingsUnitOfWork() )
			{
				try
				{
					XPCollection<Region> _regions = new XPCollection< Region >(unitOfWork);

					int i = 0;
					foreach( var region in xRegions )
					{
						++i;
						this._ProcessRegionUpdate( _regions, region );
						// Progress scales from 20 to 100 by region index. With 4 regions, i=1
						// gives 20 + 1/4*80 = 40 and i=4 gives 100. Count() re-enumerates the
						// elements on each iteration.
						this._OnSetUpdatesStatus( "server_updates", (int)( 20d + (double)i / xRegions.Count() * 80d ) );
					}
					
					// Regions and servers commit their own open transactions as they go, so this
					// commits only whatever is still pending.
					if( unitOfWork.InTransaction )
					{
						unitOfWork.CommitTransaction();
					}
				}
				catch
				{
					// On any error the pending work is rolled back and rollback errors are
					// swallowed. The exception does not reach the worker, so the task still
					// completes without a ResultException.
					try {
						unitOfWork.RollbackTransaction();
					}
					catch {
					}
					return false;
				}
			}

			return true;
		}

		private void _ProcessRegionUpdate( XPCollection< Region > regions, XElement node )
		{
			string regionId = XmlUtils.SafeGetAttribute( node, "id", string.Empty );
			string status = XmlUtils.SafeGetAttribute( node, "status", string.Empty );

			// Regions are matched by the id attribute. A missing id becomes an empty-string key,
			// and an unmatched id creates a new Region with that Guid.
			var _region = regions.Lookup( regionId );

			if( _region == null )
			{
				_region = new Region( regions.Session );
				_region.Guid = regionId;
				regions.Add( _region );
			}

			long timestamp = XmlUtils.SafeGetAttribute( node, "timestamp", (long) 0 );
			// Name and info are overwritten only when the incoming timestamp is newer. A missing
			// timestamp reads as 0, so it never replaces a stored value of 0 or more.
			if( _region.ServerTimeStamp < timestamp )
			{
				_region.RegionName = XmlUtils.SafeGetAttribute( node, "name", string.Empty );
				_region.RegionNfo = XmlUtils.SafeGetAttribute( node, "nfo", string.Empty );
				_region.ServerTimeStamp = timestamp;
			}

			// Commits the region before its servers are processed, so each region is saved even if
			// a later server fails.
			if( _region.Session.InTransaction )
			{
				_region.Session.CommitTransaction();
			}

			foreach( var sNode in node.Elements( "server" ) )
			{
				this._ProcessServerUpdate( _region, sNode );
			}
		}

		private void _ProcessServerUpdate( Region region, XElement node )
		{
			string serverId = XmlUtils.SafeGetAttribute( node, "id", string.Empty );
			string status = XmlUtils.SafeGetAttribute( node, "status", string.Empty );

			var _server = region.Servers.Lookup( serverId );

			if( _server == null )
			{
				// A deletion for a server not stored locally is ignored rather than created and
				// then deleted.
				if( status == "DELD" )
				{
					return;
				}
				_server = new ServerSettings( region.Session );
				_server.Guid = serverId;
				region.Servers.Add( _server );
			}

			if( status == "DELD" )
			{
				// A known server marked DELD is deleted and committed immediately, and its other
				// attributes are skipped.
				_server.Delete();
				if( _server.Session.InTransaction )
				{
					_server.Session.CommitTransaction();
				}
				return;
			}

			long timestamp = XmlUtils.SafeGetAttribute( node, "timestamp", (long) 0 );
			if( _server.ServerTimeStamp < timestamp )
			{
				_server.ServerAddress = XmlUtils.SafeGetAttribute( node, "address", string.Empty );
				_server.ServerName = XmlUtils.SafeGetAttribute( node, "name", string.Empty );
				_server.ServerDerscription = XmlUtils.SafeGetAttribute( node, "description", string.Empty );
				_server.ServerPriority = XmlUtils.SafeGetAttribute( node, "priority", 0 );
				// On every newer update the transport index is reset to 0 and the port is forced
				// to 80, whatever the XML holds.
				_server.CurrentTransportTypeIndex = 0;
				_server.ServerPort = 80;
				_server.ServerTimeStamp = timestamp;
			}

			if( _server.Session.InTransaction )
			{
				_server.Session.CommitTransaction();
			}
		}

		protected override void _UpdateUserCertCredentials(CertificateCredentials userCertCreds)
		{
			try
			{
				// The field is updated before the global settings are saved. If saving throws, the
				// in-memory credentials stay changed, and the error is only formatted, not
				// rethrown.
				this._clientCertCredentials = userCertCreds;
				
				AppSettings.Global.Connection.ClientCertificateCredentials = userCertCreds;
				AppSettings.Global.Connection.Save();
			}
			catch(Exception e)
			{
				Errors.FormatError(e, "Application");
			}
		}
	}
}
