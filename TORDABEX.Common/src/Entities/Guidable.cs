/*
 * Base class that gives each new instance a fresh random Guid as its Id.
 */
using System;

namespace TORDABEX.Common.Entities
{
    public class Guidable
    {
        public Guid Id = Guid.NewGuid();
    }
}
