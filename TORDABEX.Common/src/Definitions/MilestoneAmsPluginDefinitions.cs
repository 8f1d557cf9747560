/*
 * Builds fixed plugin identifiers from string pieces. Every GUID starts with GUID_AB. The fourth
 * group tells the kind of identifier: 0000 for plugin-level ids, GUID_C_ITEMS_KINDS for item kinds
 * and GUID_C_UI for UI parts. The last twelve digits number the entries within that kind.
 */
using System;

namespace TORDABEX.Common.Definitions 
{
    public class MilestoneAMSPluginDefinitions
    {
        /// <summary>
        /// Covers the first three GUID groups (8-4-4 digits), so each id appends a 4-digit and a
        /// 12-digit group. Example: GUID_AB + "-0001-000000000002" gives
        /// 00000014-0000-0000-0001-000000000002, which is SourceSystemKind.
        /// </summary>
        public const string GUID_AB = "00000014-0000-0000";
        const string GUID_C_ITEMS_KINDS = "0001";
        const string GUID_C_UI = "0002";
        const string GUID_C_ACTIONS = "0003";
        public const string GUID_C_ICONS = "0004";
        public const string GUID_C_STATES = "0005";

        /// <summary>
        /// These are static readonly instead of const because Guid cannot be a constant. Each
        /// string is parsed once, when the type is initialized.
        /// </summary>
        public static readonly Guid PluginId = new Guid(GUID_AB + "-0000-000000000001");
        public static readonly Guid BackgroundPlugin = new Guid(GUID_AB + "-0000-000000000002");
        public static readonly Guid EventGroupId = new Guid(GUID_AB + "-0000-000000000003");
        public static readonly Guid GatewayKind = new Guid(GUID_AB + "-" + GUID_C_ITEMS_KINDS + "-000000000001");
        public static readonly Guid SourceSystemKind = new Guid(GUID_AB + "-" + GUID_C_ITEMS_KINDS + "-000000000002");
        public static readonly Guid UI_SidePanel = new Guid(GUID_AB + "-" + GUID_C_UI + "-000000000001");
        public static readonly Guid UI_ViewItemPlugin = new Guid(GUID_AB + "-" + GUID_C_UI + "-000000000002");
        public static readonly Guid UI_SettingsPanel = new Guid(GUID_AB + "-" + GUID_C_UI + "-000000000003");
        public static readonly Guid UI_WorkSpacePluginId = new Guid(GUID_AB + "-" + GUID_C_UI + "-000000000004");
        public static readonly Guid UI_WorkSpaceViewItemPluginId = new Guid(GUID_AB + "-" + GUID_C_UI + "-000000000005");
        public static readonly Guid UI_ViewLayoutId = new Guid(GUID_AB + "-" + GUID_C_UI + "-000000000006");
        public static readonly Guid UI_WorkSpaceToolbarPluginId = new Guid(GUID_AB + "-" + GUID_C_UI + "-000000000007");
        public static readonly Guid UI_ViewItemToolbarPluginId = new Guid(GUID_AB + "-" + GUID_C_UI + "-000000000008");
    }
}
