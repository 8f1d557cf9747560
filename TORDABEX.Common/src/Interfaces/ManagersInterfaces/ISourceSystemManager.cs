using System.Collections.Generic;
using System.Threading;
using TORDABEX.Common.Configuration;
using TORDABEX.Common.Configuration.RemoteConfiguration;
using TORDABEX.Common.Definitions;
using TORDABEX.Common.Definitions.Enums;
using TORDABEX.Common.Interfaces.Communication;

namespace TORDABEX.Common.Interfaces.ManagersInterfaces
{
    /// <summary>
    /// Source system adapter core class
    /// </summary>
    public interface ISourceSystemManager
    {
        /// <summary>
        /// Gets the source system server ID
        /// </summary>
        string ServerId { get; }
       
        /// <summary>
        /// Gets the current configuration of the source system
        /// </summary>
        SourceSystemConfiguration CurrentConfiguration { get; }
        
        /// <summary>
        /// Gets the source system type
        /// </summary>
        SourceSystemType SystemType { get; }
        
        /// <summary>
        /// Current source system status
        /// </summary>
        SourceSystemStatus SystemStatus { get; }

        /// <summary>
        /// Enables/disables the source system
        /// </summary>
        bool Enable { get; set; }

        /// <summary>
        /// Collects the license status 
        /// </summary>
        LicenseStatus LicenseStatus { get; set; }

        /// <summary>
        /// Sets gateway parameters
        /// </summary>
        /// <param name="generalconfig">General configuration parameters</param>
        /// <param name="currentConfiguration">Source system configuration parameters</param>
        /// <param name="interprocessCommunicator">Interprocess communication module (only valid in the event of distribute solution)</param>
        /// <param name="areForConnections">Waithandler to communicate the result of the connection</param>
        void SetParameters(GeneralConfiguration generalconfig,
         SourceSystemConfiguration currentConfiguration, IInterprocessCommunicator interprocessCommunicator,
          AutoResetEvent areForConnections);

        /// <summary>
        /// Connects to the server
        /// </summary>
        /// <param name="message">Error message, if any</param>
        /// <returns></returns>
        bool Connect(out bool connected, out string message);

        /// <summary>
        /// Starts listening to source system
        /// </summary>
        /// <param name="isListening">It will return true in case the start listening has returned true</param>
        /// <param name="message">Error message, if any</param>
        /// <returns></returns>
        bool StartListening(out bool isListening, out string message);

        /// <summary>
        /// Disconnects from source system server
        /// </summary>
        /// <param name="message">Error message, if any</param>
        /// <returns></returns>
        bool Stop(out string message);

        /// <summary>
        /// Reads license data into slc and returns false with a message when none can be obtained.
        /// </summary>
        bool TryGetLicenseData(out string slc, out string message);

        /// <summary>
        /// Gets the remote items of the source system root
        /// </summary>
        /// <returns></returns>
        RemoteItem GetRootTreeConfiguration();

        /// <summary>
        /// Simulates alarms 
        /// </summary>
        void SimulateAlarm(Dictionary<string, object> parameters);

        /// <summary>
        /// Sends an order to the source system that also will register as command entry in the repository
        /// </summary>
        /// <param name="remoteItem">Remote item to send command to</param>
        /// <param name="command">Command to send</param>
        /// <param name="parameters">Parameters to configure the command execution</param>
        void SendCommand(RemoteItem remoteItem, string command, Dictionary<string, object> parameters);
    }
}
