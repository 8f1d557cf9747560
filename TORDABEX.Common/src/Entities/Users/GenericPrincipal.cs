/*
 * An IPrincipal whose identity is the User itself and whose "roles" are functionality codes. The
 * constructor flattens user → UserRoles → Role → FunctionalityAccessRoles → FunctionalityAccess
 * into a lookup by Code. After that, IsInRole is a single dictionary check.
 */
using System;
using System.Collections.Generic;
using System.Security.Principal;

namespace TORDABEX.Common.Entities.Users
{
    /// <summary>
    /// Has the same functionality as the class <see cref="System.Security.Principal.GenericPrincipal"/>
    /// <para>The object User is stored in the Identity converted as <see cref="Common.Entities.Users.User"/></para>
    /// </summary>
    [Serializable]
    public class GenericPrincipal : IPrincipal
    {
        
        /// <summary>
        /// Filled only in the constructor. On a duplicate Code the first FunctionalityAccess found
        /// is kept.
        /// </summary>
        private readonly Dictionary<string, FunctionalityAccess> functionalities = new Dictionary<string, FunctionalityAccess>();
        public User User { get; }
		
        public IIdentity Identity
        {
            get { return User; }
        }
        
        /// <summary>
        /// This mutates the user passed in: its IsAuthenticated flag is overwritten. Every
        /// navigation in the chain must be loaded. A null collection or Role throws
        /// NullReferenceException, and a null Code makes Dictionary throw ArgumentNullException.
        /// </summary>
        public GenericPrincipal(User user, bool isAuthenticated)
        {
            if (user == null)
            {
                throw new ArgumentException("User can't be null");
            }

            User = user;
            user.IsAuthenticated = isAuthenticated;

            foreach (var userRole in user.UserRoles)
            {
                foreach (var functionalityAccessRole in userRole.Role.FunctionalityAccessRoles)
                {
                    if (!functionalities.ContainsKey(functionalityAccessRole.FunctionalityAccess.Code))
                    {
                        functionalities.Add(functionalityAccessRole.FunctionalityAccess.Code, functionalityAccessRole.FunctionalityAccess);
                    }
                }
            }
        }

        /// <summary>
        /// The role is matched exactly against functionality codes, case-sensitive by the default
        /// comparer; role names themselves are never consulted.
        /// </summary>
        public bool IsInRole(string role)
        {
            return functionalities.ContainsKey(role);
        }
    }
}
