/*
 * Error kinds passed, with an isSet flag, to IPaymentsReceiver.SetErrorType.
 */
namespace Garvifen.BusinessObjects.PR
{
    public enum PR_ERROR_TYPE
    {
        PR_ERROR_TYPE_SERIAL_NUMBER_CHANGED
    }
}
