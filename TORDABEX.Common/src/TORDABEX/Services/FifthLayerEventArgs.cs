/*
 * Event data for a named snippet with a precondition and an input that arrives as JSON.
 */
using System;
using TORDABEX.Common.Entities;

namespace TORDABEX.Services
{
    public class FifthLayerEventArgs : EventArgs
    {
        internal readonly Generic _input;
        internal readonly string _snippetname;
        internal readonly string _precondition;
        public FifthLayerEventArgs(string precondition, string snippetname, string jsoninput)
        {
            // The JSON is parsed here, so any failure from Generic.FromJson surfaces when the
            // arguments are built, not when Input is read.
            _input = Generic.FromJson(jsoninput);
            _snippetname = snippetname;
            _precondition = precondition;
        }
        public Generic Input
        {
            get { return _input; }
        }
        public string SnippetName
        {
            get { return _snippetname; }
        }
        public string Precondition
        {
            get { return _precondition; }
        }
    }
}
