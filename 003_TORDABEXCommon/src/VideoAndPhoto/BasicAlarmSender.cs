using DevExpress.Docs;
using DevExpress.Spreadsheet;
using TORDABEX.Common.Entities;
using TORDABEX.Common.Entities.Notifications;
using TORDABEX.Common.Entities.Requests;
using TORDABEX.Common.Entities.Inputs;
using TORDABEX.Common.Defaults;
using TORDABEX.Common.Definitions;
using TORDABEX.Common.Xmls;
using TORDABEX.Common.Cameras;
using System.Collections.Concurrent;
using System.IO.Compression;
using TORDABEX.Common.Extensions;
using TORDABEX.Common.Helpers;
using ClipExportTool;
using CodecPackLib;
using Easy.Cameras.Common.Contracts;
using ManagedCPLib;
using TORDABEX.Common;

namespace TORDABEX.Common.VideoAndPhoto
{
    public class BasicAlarmSender : PhotoVideoSenderBase
    {
    }
}
