using System;
using System.Collections.Generic;
using TORDABEX.DetNov.Resources;

namespace TORDABEX.DetNovMonitor.Definitions
{
    /// <summary>
    /// Item kinds of the plug-in: the panel, and one kind for each record type's child items.
    /// </summary>
    public static class CommonDefinitions
    {
        public static readonly Guid DeviceItemKind = new Guid("6c0f4d22-4b7e-4f53-9d1a-2a6f0e5b7c01");

        /// <summary>
        /// Record type (a UIMessagesAndLabels literal) to the kind of its child items.
        /// </summary>
        public static readonly Dictionary<string, Guid> RecordKind = new Dictionary<string, Guid>
        {
            { UIMessagesAndLabels.LIT_expansores, new Guid("6c0f4d22-4b7e-4f53-9d1a-2a6f0e5b7c02") },
            { UIMessagesAndLabels.LIT_Sirenas, new Guid("6c0f4d22-4b7e-4f53-9d1a-2a6f0e5b7c03") },
            { UIMessagesAndLabels.LIT_entradas, new Guid("6c0f4d22-4b7e-4f53-9d1a-2a6f0e5b7c04") },
            { UIMessagesAndLabels.LIT_Fault, new Guid("6c0f4d22-4b7e-4f53-9d1a-2a6f0e5b7c05") },
            { UIMessagesAndLabels.LIT_Relay, new Guid("6c0f4d22-4b7e-4f53-9d1a-2a6f0e5b7c06") },
            { UIMessagesAndLabels.LIT_PCUs, new Guid("6c0f4d22-4b7e-4f53-9d1a-2a6f0e5b7c07") },
            { UIMessagesAndLabels.LIT_zonas, new Guid("6c0f4d22-4b7e-4f53-9d1a-2a6f0e5b7c08") },
        };
    }
}
