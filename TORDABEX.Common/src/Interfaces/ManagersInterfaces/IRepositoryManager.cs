using System;
using System.Collections.Generic;
using TORDABEX.Common.Configuration;
using TORDABEX.Common.Configuration.RemoteConfiguration;
using TORDABEX.Common.Entities.Notifications;
using TORDABEX.Common.Entities.PhotoVideo;
using TORDABEX.Common.Entities.Users;

namespace TORDABEX.Common.Interfaces.ManagersInterfaces
{
    /// <summary>
    /// Persistence contract for configuration, source systems, notifications, captured files,
    /// facilities and users. Call Initialize before any other member. Its return value says whether
    /// the installer must run, not whether initialization succeeded.
    /// </summary>
    public interface IRepositoryManager
    {
        /// <summary>
        /// Initializes the repository
        /// </summary>
        /// <param name="message">Message from operation, if any</param>
        /// <returns>True if it must run installer file, false otherwise</returns>
        bool Initialize(out string message);

        /// <summary>
        /// Gets general configuration table
        /// </summary>
        /// <param name="configuration">Configuration table may be updated in case of errors</param>
        /// <param name="message">Message from operation</param>
        /// <returns>True in case of success, otherwise false</returns>
        bool GetGeneralConfiguration(out GeneralConfiguration configuration, out string message);

        /// <summary>
        /// Updates configuration table
        /// </summary>
        /// <param name="generalConfiguration">New configuration parameters</param>
        /// <param name="errorMessage">Error message, if any</param>
        /// <returns></returns>
        bool UpdateGeneralConfiguration(GeneralConfiguration generalConfiguration, out string errorMessage);

        /// <summary>
        /// Gets source systems
        /// </summary>
        /// <param name="includeRemoteItems">If true, it will get all the info about remote items</param>
        /// <param name="sourceSystemConfigurationId"></param>
        /// <param name="filterByEnableDisable"></param>
        List<SourceSystemConfiguration> GetSourceSystemConfigurations(bool includeRemoteItems, int? sourceSystemConfigurationId, bool? filterByEnableDisable);

        /// <summary>
        /// Updates or adds new source system 
        /// </summary>
        /// <param name="facilityId">Facility Id</param>
        /// <param name="sourceSystemConfiguration">Source system configuration</param>
        /// <param name="errorMessage">Error message, if any</param>
        bool UpdateSourceSystem(int facilityId, SourceSystemConfiguration sourceSystemConfiguration, out string errorMessage);

        /// <summary>
        /// Enables/disables a source system
        /// </summary>
        /// <param name="id">Source system configurationId</param>
        /// <param name="server">Source system server ID</param>
        /// <param name="enable">True to enable, otherwise false.</param>
        /// <param name="message">Error message if any</param>
        bool EnableDisableSourceSystem(int id, string server, bool enable, out string message, out SourceSystemConfiguration sourceSystemConfig);

        /// <summary>
        /// Deletes a source system from a specific server
        /// </summary>
        /// <param name="id">Source system configurationId</param>
        /// <param name="server">Source system server ID</param>
        /// <param name="message">Error message if any</param>
        bool DeleteSourceSystem(int id, string server, out string message);

        /// <summary>
        /// Save a notification in the repository
        /// </summary>
        /// <param name="notification"></param>
        void SaveNotification(AlarmNotification notification);

        /// <summary>
        /// Save file related to a notification
        /// </summary>
        /// <param name="notification"></param>
        /// <param name="fileData"></param>
        void SaveFile(AlarmNotification notification, PhotoData fileData);

        /// <summary>
        /// Save file related to a notification
        /// </summary>
        /// <param name="notification"></param>
        /// <param name="fileData"></param>
        void SaveFile(AlarmNotification notification, VideoData fileData);

        /// <summary>
        /// Gets alarm notifications
        /// </summary>
        /// <param name="alarmStateFilter">True to get only UNPROCESSED alarms, false to get all of them</param>
        /// <returns>List of Alarm Notifications</returns>
        List<AlarmNotification> GetNotifications(AlarmState[] alarmStateFilter);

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
        /// Reads all facilities from the repository.
        /// </summary>
        List<Facility> GetFacilities();

        /// <summary>
        /// Stores the given facility.
        /// </summary>
        void UpdateFacility(Facility facility);

        /// <summary>
        /// Updates a set of configuration items
        /// </summary>
        /// <param name="id">Source system configuration table id</param>
        /// <param name="remoteItems">Remote items to update</param>
        void UpdateRemoteItem(int id, RemoteItem[] remoteItems, bool saveInCascade);

        /// <summary>
        /// Deletes the facility with the given id.
        /// </summary>
        void DeleteFacility(int facilityId);

        /// <summary>
        /// Validates email and password from users table
        /// </summary>
        /// <param name="username">Used email in the web page</param>
        /// <param name="password">User password in the web page</param>
        /// <returns>User object if username y passwords valid, otherwise returns null</returns>
        User GetUser(string username, string password);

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
