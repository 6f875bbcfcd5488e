/*
 * Records a device's part and serial numbers, and looks up the last serial recorded for a device
 * type.
 */
using Interfaces.Device;

namespace Interfaces.DB
{
    public interface IDBKioskDeviceManager
    {
        string GetLastSerial(DeviceType deviceType, bool notEmpty);

        bool AddToKioskDevices(DeviceType deviceType, string partNumber, string serialNumber, string description, bool force);
    }
}
