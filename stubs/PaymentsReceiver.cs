// Stand-in for the payments receiver: it holds the bill validator and records the errors set.
using System.Collections.Generic;
using Garvifen.BusinessObjects.PR;
using Interfaces.CashValidator;
using Interfaces.PaymentReceiver;
using log4net;

namespace KioskHost
{
    public class PaymentsReceiver : IPaymentsReceiver
    {
        private static readonly ILog Logger = LogManager.GetLogger("PaymentsReceiver");
        public readonly List<PR_ERROR_TYPE> Errors = new List<PR_ERROR_TYPE>();

        public PaymentsReceiver(ICashValidator validator)
        {
            Validator = validator;
        }

        public ICashValidator Validator { get; private set; }

        public void SetErrorType(PR_ERROR_TYPE errorType, bool isSet, bool save)
        {
            if (isSet)
            {
                Errors.Add(errorType);
                Logger.InfoFormat("Установлена ошибка {0}", errorType);
            }
        }
    }
}
