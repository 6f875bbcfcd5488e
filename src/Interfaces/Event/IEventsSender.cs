/*
 * Asks for the kiosk's logged events to be sent to the server at once.
 */
namespace Interfaces.Event
{
    public interface IEventsSender
    {
        void ForceSendEventsToServer();
    }
}
