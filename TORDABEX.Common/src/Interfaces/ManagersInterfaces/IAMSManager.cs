using TORDABEX.Common.Configuration;
using TORDABEX.Common.Definitions;
using TORDABEX.Common.Entities.AMS;
using TORDABEX.Common.Interfaces.Communication;
using System.Threading;


namespace TORDABEX.Common.Interfaces.ManagersInterfaces
{
    /// <summary>
    /// AMS Manager interface to allow the inversion of control when creating <see cref="IAMSManager"/> factory.
    /// </summary>
    public interface IAMSManager
    {
        /// <summary>
        /// Gets the type of the <see cref="IAMSManager"/>.
        /// </summary>
        string AMSType { get; }

        /// <summary>
        /// Gets the AMS's configuration to connect. 
        /// </summary>
        AMSConfiguration AMSConfiguration { get; }

        /// <summary>
        /// Gets the <see cref="IAMSDriver" />. 
        /// </summary>
        IAMSDriver AMSDriver { get; }

        /// <summary>
        /// Gets the AMSserver's status.
        /// </summary>
        SourceSystemStatus ServerStatus { get; }


        /// <summary>
        /// Start the configured plugin to connect with the AMS.
        /// </summary>
        /// <param name="interprocessCommunicator">The <see cref="IInterprocessCommunicator" /> object.</param>
        /// <param name="ct">The <see cref="CancellationToken"/> object.</param>
        /// <param name="message">Message to return if any has occured error in the process.</param>
        bool Start(IInterprocessCommunicator interprocessCommunicator, CancellationToken ct, out string message);
        /// <summary>
        /// Stop the connection with the AMS
        /// </summary>
        /// <param name="message"></param>
        bool Stop(out string message);
        /// <summary>
        /// Create the IAMSDriver
        /// </summary>
        /// <returns></returns>
        IAMSDriver CreateAMSDriver();
        /// <summary>
        /// Create and return an instance of <see cref="EventBase" />.
        /// </summary>
        /// <param name="id">The event's id.</param>
        /// <param name="protocol">The event's protocol.</param>
        /// <param name="account">The event's account.</param>
        /// <param name="code">The event's code.</param>
        /// <param name="zone">The event's zone.</param>
        /// <param name="area">The event's area.</param>
        /// <param name="message">The event's message.</param>
        /// <param name="otherCode">The event's otherCode.</param>
        EventBase CreateEvent(uint id, PROTOCOLS protocol, string account, ALARM_MESSAGES code, string zone, string area,
            string message, string otherCode);
        /// <summary>
        /// Create and return an instance of <see cref="ObjectBase" />.
        /// </summary>
        /// <param name="id">The event's id.</param>
        /// <param name="type">The event's typ.e</param>
        /// <param name="account">The event's account.</param>
        /// <param name="deviceId">The event's deviceId.</param>
        /// <param name="content">The event's content.</param>
        /// <param name="eventId">The object's eventId.</param>
        /// <returns></returns>
        ObjectBase CreateObject(uint id, FILE_TYPE type, string account, string deviceId, string content, string eventId = null);
        /// <summary>
        /// Create and return an instance of <see cref="ReferenceBase" />.
        /// </summary>
        /// <param name="id">The event's id.</param>
        /// <param name="type">The event's type.</param>
        /// <param name="account">The event's account.</param>
        /// <param name="deviceId">The event's deviceId.</param>
        /// <param name="content">The event's content.</param>
        /// <param name="eventId">The object's eventId.</param>
        /// <returns></returns>
        ReferenceBase CreateReference(uint id, FILE_TYPE type, string account, string deviceId, string content, string eventId = null);
    }
}
