/*
 * Codes that classify entries added to the kiosk event log.
 */
namespace Garvifen.BusinessObjects.Enums
{
    public enum EventCode
    {
        PaymentReceiverStateConreolCodeException
    }
}
