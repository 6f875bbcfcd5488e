// An entry of the stand-in event log.
using Garvifen.BusinessObjects.Enums;

namespace KioskHost
{
    public class KioskEvent
    {
        public EventSource Source { get; set; }

        public EventCode Code { get; set; }

        public string Description { get; set; }

        public bool Sent { get; set; }
    }
}
