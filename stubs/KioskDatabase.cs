// Stand-in for the kiosk's database, in memory: kiosk properties, device records and the event log.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Garvifen.BusinessObjects.Enums;
using Interfaces.DB;
using Interfaces.DB.Enums;
using Interfaces.Device;
using log4net;

namespace KioskHost
{
    public class KioskDatabase : IDBKioskData, IDBKioskDeviceManager, IDBEventManager
    {
        private static readonly ILog Logger = LogManager.GetLogger("KioskDatabase");
        public readonly ConcurrentDictionary<KioskPropertyKeys, string> Properties = new ConcurrentDictionary<KioskPropertyKeys, string>();
        public readonly List<Tuple<DeviceType, string, string>> Devices = new List<Tuple<DeviceType, string, string>>();
        public readonly List<KioskEvent> Events = new List<KioskEvent>();

        public string GetKioskProperty(KioskPropertyKeys key)
        {
            string value;
            Properties.TryGetValue(key, out value);
            return value;
        }

        public string GetLastSerial(DeviceType deviceType, bool notEmpty)
        {
            return Devices.Where(d => d.Item1 == deviceType && !(notEmpty && string.IsNullOrEmpty(d.Item3))).Select(d => d.Item3).LastOrDefault();
        }

        public bool AddToKioskDevices(DeviceType deviceType, string partNumber, string serialNumber, string description, bool force)
        {
            Devices.Add(Tuple.Create(deviceType, partNumber, serialNumber));
            Logger.InfoFormat("Записано устройство {0}: PartNumber = {1}, SerialNumber = {2}", deviceType, partNumber, serialNumber);
            return true;
        }

        public void AddToEventLog(EventSource source, EventCode code, string description)
        {
            Events.Add(new KioskEvent { Source = source, Code = code, Description = description });
            Logger.InfoFormat("Записано событие {0} {1}: {2}", source, code, description);
        }
    }
}
