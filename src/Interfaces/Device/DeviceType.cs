/*
 * Kinds of kiosk device that device records are kept under.
 */
namespace Interfaces.Device
{
    public enum DeviceType
    {
        CashAcceptor
    }
}
