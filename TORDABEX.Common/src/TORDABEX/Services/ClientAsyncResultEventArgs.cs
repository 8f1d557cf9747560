/*
 * Event data that carries a single RawData result from an asynchronous client call.
 */
using System;
using TORDABEX.Common.Entities.DataLogic;

namespace TORDABEX.Services
{
    public class ClientAsyncResultEventArgs : EventArgs
    {
        public readonly RawData Result;
        public ClientAsyncResultEventArgs(RawData result)
        {
            Result = result;
        }
    }
}
