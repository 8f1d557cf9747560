using System;
using System.Collections.Generic;
using System.ServiceModel;

using TORDABEX.Common.Configuration;
using TORDABEX.Common.Entities;
using TORDABEX.Common.Entities.Communications;
using TORDABEX.Common.Configuration.RemoteConfiguration;
using TORDABEX.Common.Entities.Notifications;
using TORDABEX.Common.Entities.Users;

namespace TORDABEX.Common.Interfaces.Communication
{
	/// <summary>
	/// WCF contract between operator screens and the gateway; results come back as a success flag
	/// with a message instead of faults.
	/// </summary>
	[ServiceContract]
	public interface IGatewayWCFService
	{
		// Gets the gateway status
		[OperationContract]
		GatewayStatus GetGatewayStatus();

		/// <summary>
		/// Null filters return every source system; remote items are loaded only when
		/// includeRemoteItems is true.
		/// </summary>
		[OperationContract]
		List<SourceSystem> GetSourceSystemsStatus(bool includeRemoteItems, int? sourceSystemConfigurationId, bool? filterByEnableDisable);

		/// <summary>
		/// Gets the remote items of an specific SourceSystem
		/// </summary>
		/// <param name="sourceSystemConfigurationId">Unique id of the source system</param>
		/// <param name="server">Server which want to get remoteItems. Can be null.</param>
		[OperationContract]
		List<RemoteItem> GetRemoteItems(int sourceSystemConfigurationId, string server);

		/// <summary>
		/// Updates the remote item with the specified id
		/// </summary>
		/// <param name="id">Id of the remote item to update</param>
		/// <param name="remoteItems">New remote item list to add/append. Parent properties and ids will be updated</param>
		[OperationContract]
		VoidOperationResult UpdateRemoteItem(int id, RemoteItem[] remoteItems);

		// Adds the new sourceSystem to the specified facility
		[OperationContract]
		Tuple<bool, string> AddSourceSystem(int facilityId, SourceSystemConfiguration configuration);

		// Enables/disables the source system
		[OperationContract]
		Tuple<bool, string> EnableSourceSystem(int id, string serverId, bool enable);

		// Deletes the source system
		[OperationContract]
		Tuple<bool, string> DeleteSourceSystem(int id, string serverId);

		// Updates the source system configuration with the new one received
		[OperationContract]
		Tuple<bool, string> UpdateSourceSystemConfiguration(int id, string serverId, SourceSystemConfiguration configuration);

		// Gets the General configuration
		[OperationContract]
		Tuple<bool, string, GeneralConfiguration> GetGeneralConfiguration();

		// Updates the gateway configuration
		[OperationContract]
		Tuple<bool, string> UpdateGeneralConfiguration(GeneralConfiguration configuration);

		// Gets the notifications
		[OperationContract]
		List<AlarmNotification> GetNotifications(AlarmState[] alarmStateFilter);

		/// <summary>
		/// Parameters travel as object values; each one must be a type WCF knows, or the call
		/// cannot be serialized.
		/// </summary>
		[OperationContract]
		Tuple<bool, string> SimulateAlarm(int sourceSystemId, string serverId, Dictionary<string, object> parameters);

		/// <summary>
		/// Command is passed as free text, not as a RemoteItemCommand.
		/// </summary>
		[OperationContract]
		Tuple<bool, string> SendCommand(int sourceSystemId, string serverId, RemoteItem remoteItem, string command, Dictionary<string, object> parameters);

		/// <summary>
		/// Moves the alarm with the given id to a new state.
		/// </summary>
		[OperationContract]
		Tuple<bool, string> UpdateAlarmNotifications(Guid alarmId, AlarmState alarmState, AlarmStateData alarmStateData);

		// Website specific operations
		[OperationContract]
		List<TORDABEX.Common.Configuration.Facility> GetFacilities();

		[OperationContract]
		VoidOperationResult UpdateFacility(TORDABEX.Common.Configuration.Facility facility);

		[OperationContract]
		VoidOperationResult DeleteFacility(int facilityId);

		/// <summary>
		/// The password is sent to the gateway as plain text inside the call.
		/// </summary>
		[OperationContract]
		OperationResult<User> ValidateUser(string username, string password);

		/// <summary>
		/// The password is stored only when updatePassword is true.
		/// </summary>
		[OperationContract]
		OperationResult<int> UpdateUser(User user, bool updatePassword);

		[OperationContract]
		VoidOperationResult DeleteUser(int userId);
	}
}
