using System;
using System.Collections.Generic;
using System.Threading;
using TORDABEX.Common.Configuration;
using TORDABEX.Common.Configuration.RemoteConfiguration;
using TORDABEX.Common.Entities;
using TORDABEX.Common.Entities.Notifications;
using TORDABEX.Common.Entities.Users;



namespace TORDABEX.Common.Interfaces.ManagersInterfaces
{
    /// <summary>
    /// Gateway-wide contract that owns the source system connections, the AMS link and the
    /// repository passed to Start. Start receives that repository, so Start has to run before the
    /// other calls can reach it. Most operations return false and set message on failure rather
    /// than throwing.
    /// </summary>
    public interface IGatewayManager
    {
        /// <summary>
        /// Starts the connections with source systems
        /// </summary>
        /// <param name="webServiceBaseAddress">Web service base address, required for distributed solutions</param>
        /// <param name="generalConfig">Configuration file</param>
        /// <param name="repositoryManager">Repository manager</param>
        void Start(string webServiceBaseAddress, GeneralConfiguration generalConfig, IRepositoryManager repositoryManager);

        /// <summary>
        /// Starts the connection with the AMS.
        /// </summary>
        /// <param name="ct">The <see cref="CancellationToken"/> object.</param>
        /// <param name="message">Message to return if any has occured error in the process.</param>
        bool StartAMS(CancellationToken ct, out string message);

        /// <summary>
        /// Stops connection with source systems
        /// </summary>
        /// <param name="message">Error message, if any</param>
        bool Stop(out string message);

        /// <summary>
        /// Starts the connection to a source system
        /// </summary>
        /// <param name="config">Source system configuration</param>
        void ConnectSourceSystemAsync(SourceSystemConfiguration config);

        /// <summary>
        /// Stops connection to the source system passed as a param
        /// </summary>
        /// <param name="server">Source system server ID</param>
        /// <param name="message">Error message, if any</param>
        bool DisconnectSourceSystem(string server, out string message);

        /// <summary>
        /// Gets the updated status of the source system
        /// </summary>
        /// <param name="includeRemoteItems">if set to true must return all the configuration items for the source systems, otherwise returns an empty list of configuration items</param>
        /// <param name="sourceSystemConfigurationId">if provided, requested items filtering by source system configuration id</param>
        /// <param name="filterByEnableDisable"></param>
        List<SourceSystem> GetUpdatedSourceSystemStatus(bool includeRemoteItems, int? sourceSystemConfigurationId, bool? filterByEnableDisable);

        /// <summary>
        /// Add a source system and saves the config in configuration database
        /// </summary>
        /// <param name="facilityId">Facility id</param>
        /// <param name="configuration">Source system configuration paramenters</param>
        /// <param name="message">Error message if any</param>
        bool AddSourceSystem(int facilityId, SourceSystemConfiguration configuration, out string message);

        /// <summary>
        /// Gets the gateway status
        /// </summary>
        /// <returns>Object with status info</returns>
        GatewayStatus GetGatewayStatus();

        /// <summary>
        /// Enables/disables a source system
        /// </summary>
        /// <param name="id">Source system configurationId</param>
        /// <param name="server">Source system server ID</param>
        /// <param name="enable">True to enable, otherwise false.</param>
        /// <param name="message">Error message if any</param>
        bool EnableSourceSystem(int id, string server, bool enable, out string message);

        /// <summary>
        /// Deletes a source system and it's config in saved in configuration database
        /// </summary>
        /// <param name="id">Source system configuration id</param>
        /// <param name="server">Source system server ID</param>
        /// <param name="message">Error message if any</param>
        bool DeleteSourceSystem(int id, string server, out string message);

        /// <summary>
        /// Updates a source system configuration
        /// </summary>
        /// <param name="sourcesystemId">Source system configuration ID</param>
        /// <param name="serverId"></param>
        /// <param name="configuration">New source system configuration parameters</param>
        /// <param name="message">Error message, if any</param>
        bool UpdateSourceSystemConfiguration(int sourcesystemId, string serverId, SourceSystemConfiguration configuration, out string message);

        /// <summary>
        /// Updates general configuration file
        /// </summary>
        /// <param name="configuration">General configuration parameters</param>
        /// <param name="message">Error message, if any</param>
        bool UpdateGeneralConfiguration(GeneralConfiguration configuration, out string message);

        /// <summary>
        /// Gets all configuration items for a source system 
        /// </summary>
        /// <param name="sourceSystemConfigurationId"></param>
        /// <param name="server">Source system server ID</param>
        List<RemoteItem> GetRemoteItems(int sourceSystemConfigurationId, string server);

        /// <summary>
        /// Updates configuration items
        /// </summary>
        /// <param name="remoteItems">Remote items to update</param>
        void UpdateRemoteItem(int id, RemoteItem[] remoteItems);

        /// <summary>
        /// Gets alarm notifications
        /// </summary>
        /// <param name="alarmStateFilter">True to get only UNPROCESSED alarms, false to get all of them</param>
        /// <returns>List of alarm notifications</returns>
        List<AlarmNotification> GetNotifications(AlarmState[] alarmStateFilter);

        /// <summary>
        /// Sends an order to the systems to simulate an alarm
        /// </summary>
        /// <param name="sourceSystemId">Source system ID to trigger alarm</param>
        /// <param name="serverId">ID of the server where the source system is running on</param>
        /// <param name="parameters">Parameters to configure the alarm to simulate</param>
        /// <param name="message"></param>
        bool SimulateAlarm(int sourceSystemId, string serverId, Dictionary<string, object> parameters, out string message);
        /// <summary>
        /// Sends a command to the source system
        /// </summary>
        /// <param name="sourceSystemId">ID of the source system</param>
        /// <param name="serverId">ID of the server where the source system is running</param>
        /// <param name="remoteItem">Configuration related to remote item</param>
        /// <param name="command">Command to send</param>
        /// <param name="parameters">Parameters to configure the command execution</param>
        /// <param name="message">Error message, if any</param>
        bool SendCommand(int sourceSystemId, string serverId, RemoteItem remoteItem, string command, Dictionary<string, object> parameters, out string message);

        /// <summary>
        /// Gets general configuration file
        /// </summary>
        /// <param name="generalConfig"></param>
        /// <param name="message">Error message, if any</param>
        bool GetGeneralConfiguration(out GeneralConfiguration generalConfig, out string message);

        /// <summary>
        /// Updates the State and StateData of an Alarm Notification
        /// </summary>
        /// <param name="alarmId">Id of the Alarm</param>
        /// <param name="alarmState">Alarm State</param>
        /// <param name="alarmStateData">Data of the state of the alarm</param>
        /// <param name="message">Error message, if any</param>
        /// <returns>True if the alarm state has been modified, otherwise false</returns>
        bool UpdateAlarmNotifications(Guid alarmId, AlarmState alarmState, AlarmStateData alarmStateData, out string message);

        /// <summary>
        /// Returns every facility known to the repository.
        /// </summary>
        List<Facility> GetFacilities();

        /// <summary>
        /// Passes the facility to the repository to be saved.
        /// </summary>
        void UpdateFacility(Facility facility);

        /// <summary>
        /// Removes the facility with the given id.
        /// </summary>
        void DeleteFacility(int facilityId);

        /// <summary>
        /// Validates user's email and password to grant access to web portal
        /// </summary>
        /// <param name="username">User's email</param>
        /// <param name="password">User's password</param>
        /// <param name="user">User object in the database, in case user/pass recognized, otherwise null</param>
        /// <param name="message">Error message, if any</param>
        bool ValidateUser(string username, string password, out User user, out string message);

        /// <summary>
        /// Updates a user
        /// </summary>
        /// <param name="user">User to update</param>
        /// <param name="updatePassword">True, in case the password must be changed, otherwise false</param>
        /// <param name="id">Current id in the database, or the new id in case the user has been added</param>
        /// <param name="message">Error message, if any</param>
        bool UpdateUser(User user, bool updatePassword, out int id, out string message);

        /// <summary>
        /// Deletes a user
        /// </summary>
        /// <param name="userId">Id of the user to delete</param>
        void DeleteUser(int userId);
    }
}
