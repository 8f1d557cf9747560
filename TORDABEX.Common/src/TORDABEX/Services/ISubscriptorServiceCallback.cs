using System.Collections.Generic;
using System.ServiceModel;
using TORDABEX.Common.Entities.DataLogic;

namespace TORDABEX.Services
{
    /// <summary>
    /// WCF callback contract that the gateway server calls on subscribed clients. Every operation
    /// is two-way, so the server waits for the client to reply. A client that is slow or has
    /// disconnected therefore blocks or faults the server's call instead of dropping the message.
    /// </summary>
    public interface ISubscriptorServiceCallback
    {
        /// <summary>
        /// Sends notifications back to client when events comes from point systems
        /// </summary>
        /// <param name="notifications">List of new notifications</param>
        [OperationContract(IsOneWay = false)]
        void HandleNotifications(List<RawData> notifications);


        /// <summary>
        /// Called from the gateway server to send the response of an asynchronous request
        /// </summary>
        /// <param name="result">Response of the asynchronous operation</param>
        [OperationContract(IsOneWay = false)]
        void HandleGetAsync(RawData result);
        /// <summary>
        /// Called from the gateway server when a rule preconditions are met
        /// </summary>
        /// <param name="precondition">Xml node with precondition data</param>
        /// <param name="snippetname">snippetname name</param>
        /// <param name="jsoninput">Parameters to calculate the snippet</param>
        [OperationContract(IsOneWay = false)]
        void FifthLayerEvent(string precondition, string snippetname, string jsoninput);

        /// <summary>
        /// Called from the gateway server when some exceptions must be sent to client due to server thread 
        /// will not be able to send them at the same time
        /// </summary>
        /// <param name="exceptions">List of exceptions to send to client</param>
        /// <param name="data">This includes exceptions data, such as rule that triggered it and relate DATETIME event</param>
        [OperationContract(IsOneWay = false)]
        void ExceptionEvent(List<string> exceptions, List<RawData> data);
    }
}
