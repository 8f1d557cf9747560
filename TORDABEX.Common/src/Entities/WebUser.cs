/*
 * Web login record with role names and the Guids of linked clients; Name starts as null.
 */
using System;
using System.Collections.Generic;

namespace TORDABEX.Common.Entities
{
    public class WebUser : Guidable
    {
        public string Name = null;
        public string Password;
        public List<string> Roles = new List<string>();
        public List<Guid> ClientIds = new List<Guid>();
    }
}
