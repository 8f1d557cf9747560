/*
 * Polls each enabled DetNov device item over Modbus on a background thread, turns changed register
 * values into events, and sends key commands to a panel when a trigger command message arrives.
 * Init checks the license, registers the trigger receiver and starts a thread running Run, which
 * calls CheckDevices each time the configured interval has passed. CheckDevices reads each panel's
 * registers and names each record through SavedItemAlias. It compares each record with the copy
 * kept in the static RecordsOf map and turns changes into notifications via GetNotifications,
 * GetEventState and EncapsuleEvent, which it then forwards through EventManager. Close stops the
 * thread and unregisters the receiver.
 */
using TORDABEX.Utils.Log;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using VideoOS.Platform;
using VideoOS.Platform.Background;
using VideoOS.Platform.Messaging;
using TORDABEX.DetNov;
using TORDABEX.DetNovMonitor.Definitions;
using TORDABEX.DetNov.Resources;
using TORDABEX.DetNovMonitor.EventsDef;
using TORDABEX.DetNovMonitor.MonitorDetNov;
using TORDABEX.DetNovMonitor.License;

namespace TORDABEX.DetNovMonitor.Background
{
    public class MonitorDetNovBackgroundPlugin : BackgroundPlugin
    {
        /// <summary>
        /// Run checks this flag on every pass, so setting it true ends the polling loop.
        /// </summary>
        bool _stop = false; //stop background thread
        Thread _thread = null; //thread for background
        private const string LOCATION = "MonitorDetNov BackgroundPlugin";
        /// <summary>
        /// Token returned by RegisterReceiver in Init; Close passes it to UnRegisterReceiver. It
        /// stays null when the license check fails, so Close then skips unregistering.
        /// </summary>
        object _triggerCommandHandlerObject = null;

        /// <summary>
        /// Last stored record per panel, keyed by the device item's ObjectId as a string, shared by
        /// every instance because it is static. Each list holds at most one record per
        /// RecordNumber, because CheckDevices removes the old match before adding the new one. A
        /// record is stored only when it produced a notification.
        /// </summary>
        static Dictionary<string, List<ModBusRecord>> RecordsOf = new Dictionary<string, List<ModBusRecord>>();
        /// <summary>
        /// Time of the next poll. It starts at type load, so the first pass of Run finds it already
        /// passed and polls at once.
        /// </summary>
        static DateTime NextTime = DateTime.Now;

        /// <summary>
        /// Id of background plugins, must be unique
        /// </summary>
        public override Guid Id
        {
            get
            {
                return MonitorDetNovDefinition.MonitorDetNovBackgroundPlugin;
            }
        }

        /// <summary>
        /// Name of background plugins
        /// </summary>
        public override string Name
        {
            get
            {
                return LOCATION;
            }
        }

        /// <summary>
        /// Called when stopped (more or less Management client closed)
        /// </summary>
        public void Stop()
        {
            // The flag is set before Abort so the loop condition is already false. Abort raises a
            // ThreadAbortException in the polling thread, which Run's catch logs as an error
            // before the runtime rethrows it.
            _stop = true;
            _thread.Abort();
            EnvironmentManager.Instance.Log(false, LOCATION, $"Thread DetNov stopped !");
        }

        /// <summary>
        /// Registers the trigger receiver and starts the polling thread, but only when the license
        /// is valid.
        /// </summary>
        public override void Init()
        {
            try
            {
                EnvironmentManager.Instance.Log(false, LOCATION, $"Checking license ...");
                //License Validation
                string ErrorMsg = "";
                // On an invalid license the method returns before registering the receiver or
                // starting the thread, so no polling or command handling happens in this session.
                if (DetNovLicenseManager.Instance.IsValid(out ErrorMsg) == false)
                {
                    MessageBox.Show("License is not active");
                    EnvironmentManager.Instance.Log(false, LOCATION, $"License is not active: ({ErrorMsg}).");
                    return;
                }

                //Background Trigger Command registration
                _triggerCommandHandlerObject = EnvironmentManager.Instance.RegisterReceiver(
                    TriggerReceive,
                    new MessageIdFilter(MessageId.Control.TriggerCommand)
                );

                EnvironmentManager.Instance.Log(false, LOCATION, $"Starting thread ...");
                //Monitor Detectors (polling)
                _stop = false;
                _thread = new Thread(Run);
                _thread.Name = "MonitorDetNov Background Thread";
                _thread.Start();
            }
            catch (Exception e)
            {
                EnvironmentManager.Instance.Log(true, LOCATION, e.ToString());
            }
        }

        /// <summary>
        /// Receive envent from Background definitions trigger
        /// </summary>
        /// <param name="message">message received</param>
        /// <param name="destination">destination</param>
        /// <param name="sender">sender</param>
        /// <returns>response</returns>
        public object TriggerReceive(VideoOS.Platform.Messaging.Message message, FQID destination, FQID sender)
        {
            // Any exception is logged and swallowed, including a null Data or RelatedFQID, and the
            // method returns null on every path.
            try
            {
                string value = message.Data.ToString();
                FQID fqidTarget = message.RelatedFQID;

                // Messages are handled only when they target the panel item kind or one of the
                // record kinds listed in CommonDefinitions.RecordKind. Any other kind is ignored
                // without logging.
                if ((!CommonDefinitions.RecordKind.ContainsValue(fqidTarget.Kind)) && (fqidTarget.Kind != CommonDefinitions.DeviceItemKind)) return null;

                EnvironmentManager.Instance.Log(false, "TriggerReceiver: ", message.Data.ToString());

                // The data string is compared with each command's enum name. A match calls SendKey
                // with the key code paired with that command and the event reported after a
                // successful send. A string that matches no command sends nothing.
                if (value == Commands.MuteSounder.ToString()) SendKey(fqidTarget, 4, DetNovEvents.SounderOnMuted);
                if (value == Commands.ActivateSounder.ToString()) SendKey(fqidTarget, 3, DetNovEvents.SounderOnActivated);
                if (value == Commands.PSUMute.ToString()) SendKey(fqidTarget, 2, DetNovEvents.DeviceMutted);
                if (value == Commands.ResetDetNov.ToString()) SendKey(fqidTarget, 1, DetNovEvents.DeviceReset);
            }
            catch (Exception e)
            {
                EnvironmentManager.Instance.Log(true, "ExecuteAction", e.ToString());
                Logger.LogError(typeof(DetNovActionManager), e.ToString());
            }
            return null;
        }

        /// <summary>
        /// Generate a list of notifications from a record.
        /// </summary>
        /// <param name="that">Payload</param>
        /// <param name="prev">Previous value to compare to</param>
        /// <param name="parent">Parent item</param>
        /// <returns></returns>
        private static List<NotificationEvent> GetNotifications(ModBusRecord that, ModBusRecord prev, VideoOS.Platform.Item parent)
        {
            // Returns no notification when the record is unchanged since the last stored one,
            // otherwise at most one notification built from the mapped event.
            EnvironmentManager.Instance.Log(false, LOCATION, $"Data from record {that.RecordNumber}#{that.Alias}@{that.RecordType}: v1:{that.LeftValue}, v2:{that.RightValue}");
            //Compare with previous
            if (prev != null && that.LeftValue == prev.LeftValue &&
               that.RightValue == prev.RightValue)
            {
                EnvironmentManager.Instance.Log(false, "DetNov.GetNotifications", $"No changes for {that.Alias}");
                return new List<NotificationEvent>();
            }

            DetNovEvents evid = GetEventState(that);
            EnvironmentManager.Instance.Log(false, "DetNov.GetNotifications", $"{evid}");

            return EncapsuleEvent(that, parent, evid);
        }
        /// <summary>
        /// Maps a record's type and its left and right values to an event. Any combination not
        /// listed gives 0, and EncapsuleEvent treats 0 as no event.
        /// </summary>
        public static DetNovEvents GetEventState(ModBusRecord that)
        {
            try
            {
                DetNovEvents evid = 0;

                // The value checks within each type are mutually exclusive, so at most one
                // assignment takes effect. Types are compared one after another with the same
                // rule.
                if (that.RecordType == UIMessagesAndLabels.LIT_expansores) //Wired expansions
                {
                    if (that.LeftValue == 0) evid = DetNovEvents.ExpansionDisconnected;
                    if (that.LeftValue == 1) evid = DetNovEvents.ExpansionConnectedRelay;
                    if (that.LeftValue == 2) evid = DetNovEvents.ExpansionConnectedSounder;
                    if (that.LeftValue == 3) evid = DetNovEvents.ExpansionConnectedInput;
                }

                // For zones, LeftValue selects normal (0), disabled (1) or test mode (2), and
                // RightValue gives the state within normal or test mode. For example, left 2 and
                // right 4 gives ZoneOpenCircuitTestMode. Left 1 gives ZoneDisabled whatever
                // RightValue is.
                if (that.RecordType == UIMessagesAndLabels.LIT_zonas) //Wired or wireless detectors
                {
                    if (that.LeftValue == 0)
                    {
                        if (that.RightValue == 0) evid = DetNovEvents.ZoneShortCircuit;
                        if (that.RightValue == 1) evid = DetNovEvents.ZoneMCPAlarm;
                        if (that.RightValue == 2) evid = DetNovEvents.ZoneDetectorAlarm;
                        if (that.RightValue == 3) evid = DetNovEvents.ZoneIdle;
                        if (that.RightValue == 4) evid = DetNovEvents.ZoneOpenCircuit;
                        if (that.RightValue == 5) evid = DetNovEvents.ZoneRearm;
                    }

                    if (that.LeftValue == 1) evid = DetNovEvents.ZoneDisabled;

                    if (that.LeftValue == 2)
                    {
                        if (that.RightValue == 0) evid = DetNovEvents.ZoneShortCircuitTestMode;
                        if (that.RightValue == 1) evid = DetNovEvents.ZoneMCPAlarmTestMode;
                        if (that.RightValue == 2) evid = DetNovEvents.ZoneDetectorAlarmTestMode;
                        // Idle in test mode gives the same event as normal idle, so a switch
                        // between the two raises ZoneIdle again.
                        if (that.RightValue == 3) evid = DetNovEvents.ZoneIdle;
                        if (that.RightValue == 4) evid = DetNovEvents.ZoneOpenCircuitTestMode;
                        if (that.RightValue == 5) evid = DetNovEvents.ZoneRearmTestMode;
                    }
                }

                if (that.RecordType == UIMessagesAndLabels.LIT_Sirenas)
                {
                    // Left values 0 and 2 give the same events. Values 3, 4 and 5 pick the
                    // Delayed, Activated and Muted forms. RightValue 1 gives SounderIdle under
                    // every left value.
                    if (that.LeftValue == 0)
                    {
                        if (that.RightValue == 0) evid = DetNovEvents.SounderOpenCircuit;
                        if (that.RightValue == 1) evid = DetNovEvents.SounderIdle;
                        if (that.RightValue == 2) evid = DetNovEvents.SounderShortCircuit;
                        if (that.RightValue == 3) evid = DetNovEvents.SounderOn;
                    }
                    if (that.LeftValue == 1) evid = DetNovEvents.SounderDisconnected;
                    if (that.LeftValue == 2)
                    {
                        if (that.RightValue == 0) evid = DetNovEvents.SounderOpenCircuit;
                        if (that.RightValue == 1) evid = DetNovEvents.SounderIdle;
                        if (that.RightValue == 2) evid = DetNovEvents.SounderShortCircuit;
                        if (that.RightValue == 3) evid = DetNovEvents.SounderOn;
                    }
                    if (that.LeftValue == 3)
                    {
                        if (that.RightValue == 0) evid = DetNovEvents.SounderOpenCircuitDelayed;
                        if (that.RightValue == 1) evid = DetNovEvents.SounderIdle;
                        if (that.RightValue == 2) evid = DetNovEvents.SounderShortCircuitDelayed;
                        if (that.RightValue == 3) evid = DetNovEvents.SounderOnDelayed;
                    }
                    if (that.LeftValue == 4)
                    {
                        if (that.RightValue == 0) evid = DetNovEvents.SounderOpenCircuitActivated;
                        if (that.RightValue == 1) evid = DetNovEvents.SounderIdle;
                        if (that.RightValue == 2) evid = DetNovEvents.SounderShortCircuitActivated;
                        if (that.RightValue == 3) evid = DetNovEvents.SounderOnActivated;
                    }
                    if (that.LeftValue == 5)
                    {
                        if (that.RightValue == 0) evid = DetNovEvents.SounderOpenCircuitMuted;
                        if (that.RightValue == 1) evid = DetNovEvents.SounderIdle;
                        if (that.RightValue == 2) evid = DetNovEvents.SounderShortCircuitMuted;
                        if (that.RightValue == 3) evid = DetNovEvents.SounderOnMuted;
                    }
                }

                if (that.RecordType == UIMessagesAndLabels.LIT_entradas) //Block auxiliary inputs
                {
                    if (that.LeftValue == 0) evid = DetNovEvents.AuxiliarInputDeactivated;
                    if (that.LeftValue == 1) evid = DetNovEvents.AuxiliarInputActivated;
                }

                // Fault and alarm relay records are decided by RightValue alone. LeftValue is
                // ignored here.
                if (that.RecordType == UIMessagesAndLabels.LIT_Fault)
                {
                    if (that.RightValue == 0) evid = DetNovEvents.FaultRelayIdle;
                    if (that.RightValue == 1) evid = DetNovEvents.FaultRelayFault;
                }

                if (that.RecordType == UIMessagesAndLabels.LIT_Relay)
                {
                    if (that.RightValue == 0) evid = DetNovEvents.AlarmRelayIdle;
                    if (that.RightValue == 1) evid = DetNovEvents.AlarmRelayFault;
                }

                // Power supply records map RightValue 0 to 7 to one status each. Any other value
                // leaves the event at 0.
                if (that.RecordType == UIMessagesAndLabels.LIT_PCUs)
                {
                    if (that.RightValue == 1) evid = DetNovEvents.MainSupplyFault;
                    if (that.RightValue == 2) evid = DetNovEvents.Fuse24VBroken;
                    if (that.RightValue == 3) evid = DetNovEvents.SystemVoltageFailure;
                    if (that.RightValue == 4) evid = DetNovEvents.BatteryFailure;
                    if (that.RightValue == 5) evid = DetNovEvents.BatteryCableFail;
                    if (that.RightValue == 6) evid = DetNovEvents.LowBattery;
                    if (that.RightValue == 7) evid = DetNovEvents.DeviceDisconnected;
                    if (that.RightValue == 0) evid = DetNovEvents.EverythingOK;
                }

                EnvironmentManager.Instance.Log(false, "DetNov.GetEventState", $"{evid}");
                return evid;
            }
            catch (Exception ex)
            {
                EnvironmentManager.Instance.Log(true, "DetNov.GetEventState", $"{ex}");
            }

            // Reached only after an exception has been caught, because the normal path returns
            // inside the try.
            EnvironmentManager.Instance.Log(false, "DetNov.GetEventState", $"No event found for {that.Alias}");
            return 0;
        }

        /// <summary>
        /// Wraps a non-zero event in a list of exactly one notification, and returns an empty list
        /// for event 0 or on any exception.
        /// </summary>
        private static List<NotificationEvent> EncapsuleEvent(ModBusRecord that, Item parent, DetNovEvents eventid)
        {
            List<NotificationEvent> nl = new List<NotificationEvent>();

            try
            {
                // RecordKind is indexed directly, so a record type missing from it throws
                // KeyNotFoundException. The catch logs it and the list stays empty.
                if (eventid != 0)
                {
                    //Search children item for this event, use the parent item when not
                    Item deviceChildren = Configuration.Instance.GetItemConfigurations(
                        MonitorDetNovDefinition.MonitorDetNovPluginId,
                        parent,
                        CommonDefinitions.RecordKind[that.RecordType]).Where(x => x.GetProperty(DetNovSettingsKey.RecordNumber) == that.RecordNumber.ToString()).FirstOrDefault();
                    // The child item is matched by its stored RecordNumber text, for example "17"
                    // for record 17. When no child is configured, the event is attached to the
                    // panel item itself.
                    if (deviceChildren == null)
                    {
                        EnvironmentManager.Instance.Log(false, "DetNov EncapsuleEvent", "Item has no childrends, parent will be used as device in this notification.");
                        deviceChildren = parent;
                    }

                    // The description joins the panel name, the record alias and the local time in
                    // the sortable "s" format.
                    nl.Add(new NotificationEvent()
                    {
                        Event = eventid,
                        AlarmDefinition = EventTranslator.GetEventName(eventid),
                        Description = parent.Name + " " + that.Alias + " @ " + DateTime.Now.ToString("s"),
                        Device = deviceChildren
                    });
                }
            }
            catch (Exception ex)
            {
                EnvironmentManager.Instance.Log(true, "DetNov EncapsuleEvent", ex.ToString());
            }

            return nl;
        }

        /// <summary>
        /// Poll period in seconds, read from the "interval" setting each time a poll finishes. For
        /// example, "30" gives 30 seconds, and a missing or empty setting gives 5.
        /// </summary>
        private static int Interval
        {
            get
            {
                var sValue = Globals.MySetting("interval");
                if (string.IsNullOrEmpty(sValue))
                    return 5;
                else
                    return Int32.Parse(sValue);
            }
        }

        /// <summary>
        /// Thread for polling the devices
        /// </summary>
        private void Run()
        {
            // Between polls the loop keeps cycling and calls Application.DoEvents on each pass.
            // Exceptions are logged inside the loop so one failed pass does not end the thread.
            EnvironmentManager.Instance.Log(false, LOCATION, "Running " + _thread.Name);

            while (_stop == false)
            {
                try
                {
                    if (NextTime < DateTime.Now)
                    {
                        // NextTime is moved forward only after CheckDevices returns. If
                        // CheckDevices or Interval throws, the next pass polls again at once.
                        CheckDevices();
                        NextTime = DateTime.Now.AddSeconds(Interval);
                    }

                    Application.DoEvents();
                }
                catch (Exception e)
                {
                    EnvironmentManager.Instance.Log(true, LOCATION, e.ToString());
                }
            }

            EnvironmentManager.Instance.Log(false, _thread.Name, "Now stopping...");
            // Cleared so the thread object is not kept after the loop ends.
            _thread = null;
        }

        /// <summary>
        /// Connect al Detnov items
        /// </summary>
        public static void CheckDevices()
        {
            // Each pass opens a new Modbus connection per enabled panel item. A failed connection
            // or register read is logged and skips only that panel.
            foreach (Item IT in Configuration.Instance.GetItemsByKind(CommonDefinitions.DeviceItemKind))
            {
                if (IT.Enabled == false) continue;

                EnvironmentManager.Instance.Log(false, LOCATION, "Checking " + IT.Name);

                string ipaddr = IT.GetProperty(DetNovSettingsKey.IPAddress, "192.168.1.100");
                string portscan = IT.GetProperty(DetNovSettingsKey.Port, "80");
                ModBusInstance mbc = new ModBusInstance();

                if (mbc.Connect(ipaddr, int.Parse(portscan)) == false)
                {
                    EnvironmentManager.Instance.Log(false, LOCATION, $"Communications with {IT.Name}@{ipaddr}:{portscan} failed !");
                    continue;
                }

                List<ModBusRecord> current;
                int ZoneNumber;
                try
                {
                    current = mbc.GetRegisters();
                    // The first register's LeftValue indexes this table to get the highest zone
                    // number; a LeftValue outside 0..6, an empty register list or a failed read
                    // skips only this panel.
                    ZoneNumber = new int[] { 2, 4, 8, 12, 0, 11, 3 }[current[0].LeftValue];
                }
                catch (Exception e)
                {
                    EnvironmentManager.Instance.Log(true, LOCATION, $"Registers of {IT.Name}@{ipaddr}:{portscan} not read: {e.Message}");
                    continue;
                }

                // The first poll of a panel creates an empty list, so every record it returns
                // counts as changed and is reported.
                if (RecordsOf.ContainsKey(IT.FQID.ObjectId.ToString()) == false)
                {
                    EnvironmentManager.Instance.Log(false, LOCATION, $"New records for DetNOV <{IT.Name}> added");
                    RecordsOf.Add(IT.FQID.ObjectId.ToString(), new List<ModBusRecord>());
                }
                List<ModBusRecord> previous = RecordsOf[IT.FQID.ObjectId.ToString()];

                foreach (ModBusRecord itm in current)
                {
                    // Record number 0 and the key register are not status records and are skipped.
                    if (itm.RecordNumber == 0 || itm.RecordNumber == ModBusInstance.KeyRegister) continue;
                    // Zone records are kept only up to ZoneNumber plus 15. For example, with
                    // ZoneNumber 8, record 23 is kept (23 − 15 = 8 is not greater than 8) and
                    // record 24 is skipped.
                    if (itm.RecordType == UIMessagesAndLabels.LIT_zonas && itm.RecordNumber - 15 > ZoneNumber) continue;

                    // The alias is set before comparing because GetNotifications logs it and
                    // EncapsuleEvent puts it in the description.
                    itm.Alias = SavedItemAlias(itm, IT);
                    ModBusRecord lastOne = previous.Where(p => p.RecordNumber == itm.RecordNumber).FirstOrDefault();
                    if (lastOne == null) EnvironmentManager.Instance.Log(false, LOCATION, $"No previous data for {itm.RecordNumber} @ {IT.Name}");
                    List<NotificationEvent> notifications = GetNotifications(itm, lastOne, IT);

                    if (notifications.Count() > 0)
                    {
                        // The stored record is replaced before sending. A failed send is therefore
                        // not retried on the next poll unless the values change again. Remove does
                        // nothing when lastOne is null.
                        previous.Remove(lastOne);
                        previous.Add(itm);

                        foreach (var ne in notifications)
                        {
                            try
                            {
                                EnvironmentManager.Instance.Log(false, LOCATION, $"Raising EVENT:{ne.AlarmDefinition} at {ne.Device.Name}");

                                //Replace the stored event id of the device
                                if (ne.Device.Properties.ContainsKey(DetNovSettingsKey.EventId.ToString()))
                                {
                                    ne.Device.Properties.Remove(DetNovSettingsKey.EventId.ToString());
                                }
                                ne.Device.Properties.Add(DetNovSettingsKey.EventId.ToString(), ((int)ne.Event).ToString());

                                // Each notification updates the device icon, then is sent as an
                                // event, then as an alarm. Its own try/catch keeps one failure
                                // from stopping the rest.
                                EventManager.UpdateIconFromEvent(ne);
                                EventManager.SendToMilestone(IT, ne);
                                EventManager.SendAlarmToMilestone(IT, ne);
                            }
                            catch (Exception e)
                            {
                                EnvironmentManager.Instance.Log(true, LOCATION, e.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns the name of the configured child item whose RecordNumber matches the record.
        /// When that name is empty or no child matches, it returns the record's Description. It
        /// returns an empty string for record types not listed in RecordKind.
        /// </summary>
        public static string SavedItemAlias(ModBusRecord r, Item DetNovDevice)
        {
            if (CommonDefinitions.RecordKind.ContainsKey(r.RecordType) == false) return string.Empty;

            List<Item> list = Configuration.Instance.GetItemConfigurations(
                MonitorDetNovDefinition.MonitorDetNovPluginId,
                DetNovDevice,
                CommonDefinitions.RecordKind[r.RecordType]).Where(x => x.GetProperty(DetNovSettingsKey.RecordNumber) == r.RecordNumber.ToString()).ToList();

            // Only the first match is used when several children share a record number.
            if (list.Count() > 0 && list.FirstOrDefault().Name != "")
                return list.FirstOrDefault().Name;
            else
                return r.Description;
        }

        /// <summary>
        /// Called when environment is closing down. Ensure all connection is closed down
        /// </summary>
        public override void Close()
        {
            try
            {
                EnvironmentManager.Instance.Log(false, LOCATION, $"Closing DetNov Background worker");

                // An exception from Stop is logged, and the receiver below is still unregistered.
                Stop();
            }
            catch (Exception e)
            {
                Logger.LogError(e.GetType(), e.Message + Environment.NewLine + e.StackTrace);
            }

            if (_triggerCommandHandlerObject != null)
            {
                EnvironmentManager.Instance.UnRegisterReceiver(_triggerCommandHandlerObject);
                _triggerCommandHandlerObject = null;
            }
            _stop = true;
        }

        /// <summary>
        /// Sends one key code to the panel named by the FQID. It returns false when the item is not
        /// found, the connection fails or the send throws, and true otherwise. The item is looked
        /// up among items of the FQID's own kind.
        /// </summary>
        public bool SendKey(FQID fqid, int value, DetNovEvents evid)
        {
            Item DetNovDevice = Configuration.Instance.GetItemsByKind(fqid.Kind).Where(i => i.FQID == fqid).FirstOrDefault();
            if (DetNovDevice == null)
            {
                EnvironmentManager.Instance.Log(false, LOCATION, $"Item not found FQID: {fqid.ToString()}");
                return false;
            }

            // Connection settings come from the item's own properties, with a default port of 80
            // when none is stored.
            string ipaddr = DetNovDevice.GetProperty(DetNovSettingsKey.IPAddress, "192.168.1.100");
            string portscan = DetNovDevice.GetProperty(DetNovSettingsKey.Port, "80");
            ModBusInstance mbc = new ModBusInstance();

            if (mbc.Connect(ipaddr, int.Parse(portscan)) == false)
            {
                EnvironmentManager.Instance.Log(false, LOCATION, $"Communications with {DetNovDevice.Name}@{ipaddr}:{portscan} failed !");
                return false;
            }

            try
            {
                mbc.SendKey(value);
                EnvironmentManager.Instance.Log(false, LOCATION, $"Command #{value} sent to {DetNovDevice.Name}@{ipaddr}:{portscan}");
            }
            catch (Exception ex)
            {
                EnvironmentManager.Instance.Log(true, LOCATION, ex.ToString());
                return false;
            }

            // After a successful send, one event is reported against the item itself. Unlike
            // CheckDevices, this path does not update the icon or raise an alarm.
            NotificationEvent ne = new NotificationEvent()
            {
                Event = evid,
                AlarmDefinition = EventTranslator.GetEventName(evid),
                Description = DetNovDevice.Name + " @ " + DateTime.Now.ToString("s"),
                Device = DetNovDevice
            };

            EventManager.SendToMilestone(DetNovDevice, ne);

            return true;
        }

        /// <summary>
        /// Defines which environments the background plugin should load for.
        /// </summary>
        public override List<EnvironmentType> TargetEnvironments
        {
            // A new list is built on each read, so changing it has no effect on the plugin.
            get { return new List<EnvironmentType>() { EnvironmentType.Standalone }; }
        }
    }
}
