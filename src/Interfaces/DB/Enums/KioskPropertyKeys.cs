/*
 * Keys for kiosk settings, read as strings through IDBKioskData.GetKioskProperty.
 */
namespace Interfaces.DB.Enums
{
    public enum KioskPropertyKeys
    {
        DevicePoolingInterval,
        InsertSerialNumber,
        InsertZeroSerialNumber
    }
}
