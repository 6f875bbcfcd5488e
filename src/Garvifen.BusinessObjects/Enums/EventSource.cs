/*
 * Names the subsystem that a kiosk event log entry comes from.
 */
namespace Garvifen.BusinessObjects.Enums
{
    public enum EventSource
    {
        APM
    }
}
