/*
 * Exception type that takes only a message and passes it to Exception.
 */
using System;

namespace TORDABEX.Common.Configuration.Exceptions
{
    public class InvalidConfigurationException : Exception
    {
        public InvalidConfigurationException(string message) : base(message)
        {

        }
    }
}
