using System;
using System.Collections.Generic;
using TORDABEX.DetNovMonitor.Background;
using TORDABEX.Utils.Log;
using VideoOS.Platform;
using VideoOS.Platform.Background;

namespace TORDABEX.DetNovMonitor.MonitorDetNov
{
    /// <summary>
    /// The plug-in definition that the VMS loads: it lists the background plug-in that polls the
    /// panels and hands the VMS log method to the Logger.
    /// </summary>
    public class MonitorDetNovDefinition : PluginDefinition
    {
        public static readonly Guid MonitorDetNovPluginId = new Guid("6c0f4d22-4b7e-4f53-9d1a-2a6f0e5b7c10");
        public static readonly Guid MonitorDetNovBackgroundPlugin = new Guid("6c0f4d22-4b7e-4f53-9d1a-2a6f0e5b7c11");

        private readonly List<BackgroundPlugin> _backgroundPlugins = new List<BackgroundPlugin> { new MonitorDetNovBackgroundPlugin() };

        public override Guid Id => MonitorDetNovPluginId;

        public override string Name => "MonitorDetNov";

        public override List<BackgroundPlugin> BackgroundPlugins => _backgroundPlugins;

        public override void Init()
        {
            Logger.LogInMilestone(true, EnvironmentManager.Instance.Log);
        }

        public override void Close()
        {
        }
    }
}
