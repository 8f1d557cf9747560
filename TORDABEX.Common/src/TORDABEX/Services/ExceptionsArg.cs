/*
 * Pairs exception messages with the RawData items they belong to.
 */
using System;
using System.Collections.Generic;
using TORDABEX.Common.Entities.DataLogic;

namespace TORDABEX.Services
{
    public class ExceptionsArg
    {
        public List<RawData> RawDatas = new List<RawData>();
        public List<String> Exceptions = new List<String>();

        /// <summary>
        /// Replaces the empty default lists with the ones passed in, so null arguments leave the
        /// fields null.
        /// </summary>
        public ExceptionsArg(List<String> exceptions, List<RawData> data)
        {
            this.RawDatas = data;
            this.Exceptions = exceptions;
        }
    }
}
