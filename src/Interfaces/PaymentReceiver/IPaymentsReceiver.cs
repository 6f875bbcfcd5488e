/*
 * Payments receiver that exposes its cash validator and lets callers set error states, with a save
 * flag.
 */
using Garvifen.BusinessObjects.PR;
using Interfaces.CashValidator;

namespace Interfaces.PaymentReceiver
{
    public interface IPaymentsReceiver
    {
        ICashValidator Validator { get; }

        void SetErrorType(PR_ERROR_TYPE errorType, bool isSet, bool save);
    }
}
