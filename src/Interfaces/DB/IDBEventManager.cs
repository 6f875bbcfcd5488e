/*
 * Appends an entry, tagged by source and code, to the kiosk event log.
 */
using Garvifen.BusinessObjects.Enums;

namespace Interfaces.DB
{
    public interface IDBEventManager
    {
        void AddToEventLog(EventSource source, EventCode code, string description);
    }
}
