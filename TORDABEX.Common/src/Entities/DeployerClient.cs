/*
 * Deployer client record holding credentials, the parameters and parsers it references by Guid,
 * and free-form extended data.
 */
using System;
using System.Collections.Generic;

namespace TORDABEX.Common.Entities
{
    public class DeployerClient : Guidable
    {
        public string Name;
        public string Description;
        public string Password;
        public List<Guid> Parameters = new List<Guid>();
        public List<Guid> Parsers = new List<Guid>();
        public Generic ExtendedData = new Generic();
    }
}
