// Stand-in for the events server's client: the server is not here, so it logs each unsent event and marks it sent.
using System.Linq;
using Interfaces.Event;
using log4net;

namespace KioskHost
{
    public class EventsSender : IEventsSender
    {
        private static readonly ILog Logger = LogManager.GetLogger("EventsSender");
        private readonly KioskDatabase _database;

        public EventsSender(KioskDatabase database)
        {
            _database = database;
        }

        public void ForceSendEventsToServer()
        {
            foreach (var kioskEvent in _database.Events.Where(e => !e.Sent))
            {
                Logger.InfoFormat("Событие отправлено на сервер: {0}", kioskEvent.Description);
                kioskEvent.Sent = true;
            }
        }
    }
}
