/*
 * Polls a cash validator on a background thread and, once it is disabled, identifies it and
 * records its serial number as a kiosk device, raising an event and a payment-receiver error when
 * the serial number counts as changed. Initialize starts the thread and Uninitialize stops it
 * through a shared ManualResetEvent that the thread waits on once a second. The thread reads the
 * polling interval in minutes from kiosk properties once at start, makes its first check a minute
 * later, and after each completed check schedules the next one that many minutes ahead.
 * Identification is retried by a Polly policy before the serial-number rules from kiosk properties
 * are applied.
 */
using System;
using System.Threading;
using Interfaces.CashValidator;
using Interfaces.DB;
using Interfaces.DB.Enums;
using Interfaces.Device;
using Interfaces.Event;
using Interfaces.Modules;
using Interfaces.PaymentReceiver;
using log4net;
using Garvifen.BusinessObjects.Enums;
using Garvifen.BusinessObjects.PR;
using Polly;

using Utilities;

using IInitializable = Interfaces.IInitializable;

namespace CashValidatorPoller
{
    internal class CashValidatorPoller : ICashValidatorPoller, IInitializable
    {
        private static readonly ILog Logger = LogManager.GetLogger("CashValidatorPoller");
        private Thread _cashValidatorThread;
        /// <summary>
        /// Created in Initialize and closed in Uninitialize after the thread has ended; the
        /// thread's one-second WaitOne on it doubles as the loop delay and the stop signal.
        /// </summary>
        private ManualResetEvent _exitEvent;
        readonly IDBKioskData _dbKioskData = DependencyManager.Resolve<IDBKioskData>();
        private IDBEventManager _eventManager;
        /// <summary>
        /// Minutes between validator checks; stays 10 unless the kiosk property parses as an int.
        /// </summary>
        private int _devicePoolingInterval = 10;
        private IPaymentsReceiver _paymentsReceiver;
        public InitializePriority InitPriority
        {
            get { return InitializePriority.CashValidatorPoller; }
        }

        public bool IsInitialized
        {
            get; private set;
        }

        /// <summary>
        /// Calling this a second time first stops the running thread, so only one poller thread
        /// runs per instance; returns false only if creating or starting the thread throws.
        /// </summary>
        public bool Initialize()
        {
            Logger.Info("Инициализация модуля...");

            if (IsInitialized)
            {
                Logger.Info("Модуль уже был проинициализирован");
                Uninitialize();
            }

            try
            {
                _exitEvent = new ManualResetEvent(false);

                _cashValidatorThread = new Thread(CashValidatorPollerThread)
                {
                    Name = "CashValidatorPoller"
                };

                _cashValidatorThread.SetApartmentState(ApartmentState.STA);

                _cashValidatorThread.Start();
            }
            catch (Exception exception)
            {
                Logger.Error(exception.Message);

                return false;
            }

            IsInitialized = true;
            
            Logger.Info("Инициализация модуля выполнена");

            return true;
        }

        /// <summary>
        /// The event is set before Join so the loop's WaitOne returns true and the thread exits;
        /// closing the event before the join would leave the thread waiting on a closed handle.
        /// </summary>
        public void Uninitialize()
        {
            Logger.Info("Деинициализация модуля...");

            try
            {
                if (IsInitialized)
                {
                    _exitEvent.Set();

                    if (_cashValidatorThread != null && _cashValidatorThread.IsAlive)
                    {
                        _cashValidatorThread.Join();
                    }

                    _exitEvent.Close();

                    IsInitialized = false;

                    Logger.Info("Деинициализация модуля выполнена");
                }
                else
                {
                    Logger.Info("Модуль еще не был проинициализирован");
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception.Message);
            }
        }

        public IDBEventManager EventManager
        {
            // Resolved on first use and then cached.
            get { return _eventManager ?? (_eventManager = DependencyManager.Resolve<IDBEventManager>()); }
        }

        public CashValidatorPoller()
        {
        }

        /// <summary>
        /// The only place _paymentsReceiver is assigned; it is used when a serial-number change is
        /// recorded.
        /// </summary>
        public CashValidatorPoller(IPaymentsReceiver paymentsReceiver)
        {
            _paymentsReceiver = paymentsReceiver;
        }

        private void CashValidatorPollerThread()
        {
            int devicePollingInterval;
            try
            {
                // Read once per thread start, so a changed property takes effect only after
                // re-initialization.
                if (int.TryParse(_dbKioskData.GetKioskProperty(KioskPropertyKeys.DevicePoolingInterval), out devicePollingInterval))
                {
                    if (devicePollingInterval != _devicePoolingInterval)
                    {
                        _devicePoolingInterval = devicePollingInterval;
                    }
                }
            }
            catch (Exception exception)
            {
                Logger.Error(exception.Message);
            }
            Logger.Info(string.Format("Интервал опроса купюрника: {0} мин", _devicePoolingInterval));
            var nextCheckValidator = DateTime.Now.AddMinutes(1);
            // The validator is taken from the resolved IPaymentsReceiver, not from the constructor
            // argument, and is captured once for the thread's lifetime.
            var cashValidator = DependencyManager.Resolve<IPaymentsReceiver>().Validator;
            // Ticks once a second until Uninitialize sets the exit event.
            while (!_exitEvent.WaitOne(1000))
            {
                try
                {
                    if (cashValidator != null && cashValidator.IsDisabled && nextCheckValidator <= DateTime.Now)
                    {
                        if (!cashValidator.IsOpen)
                        {
                            cashValidator.Open();
                        }

                        var failRetryCount = 0;

                        // Retries while the delegate returns true, waiting 5 s and then 10 s, so
                        // it runs at most three times. Example: empty serial, empty serial, then a
                        // serial → stops after the third run with failRetryCount 0.
                        Policy.HandleResult<bool>(empty => empty)
                            .WaitAndRetry(new[]
                                          {
                                            TimeSpan.FromSeconds(5),
                                            TimeSpan.FromSeconds(10)
                                          }, (empty, timespan) =>
                                             {
                                                 // Every retry carries a true result, so this message
                                                 // is logged before each retry, including one caused
                                                 // by the validator no longer being disabled.
                                                 if (empty.Result)
                                                 {
                                                     Logger.InfoFormat("Купюрник вернул пустой серийный номер. Следующая попытка через {0} секунд.", timespan.TotalSeconds);
                                                 }
                                             })
                            .Execute(() =>
                                     {
                                         if (cashValidator.IsDisabled)
                                         {
                                             cashValidator.Identify();
                                             return string.IsNullOrEmpty(cashValidator.SerialNumber);
                                         }
                                         // Counts runs in which the validator was found not
                                         // disabled.
                                         failRetryCount++;
                                         return true;
                                     }
                            );

                        // Equals 3 only when all three runs found the validator not disabled; then
                        // nextCheckValidator is not advanced, so the check repeats on the next
                        // tick if it is disabled again.
                        if (failRetryCount == 3)
                        {
                            Logger.Info("Не удалось проверить серийный номер купюрника");
                        }
                        else
                        {
                            var checkSerialNumber = _dbKioskData.GetKioskProperty(KioskPropertyKeys.InsertSerialNumber);
                            var checkZeroSerialNumber = _dbKioskData.GetKioskProperty(KioskPropertyKeys.InsertZeroSerialNumber);
                            // A missing or empty property turns the change check on, so it is off
                            // only for a value other than "1".
                            var useCheckSerialNumberChanged = checkSerialNumber == "1" || string.IsNullOrEmpty(checkSerialNumber);
                            var useCheckZeroSerialNumberChanged = checkZeroSerialNumber == "1"; //Если отсутствует то равно "0"
                            var deviceManager = DependencyManager.Resolve<IDBKioskDeviceManager>();
                            // When the empty-serial check is on, the last serial is not read and
                            // stays empty, so any non-empty serial then compares unequal to it.
                            var lastSerial = !useCheckZeroSerialNumberChanged ? deviceManager.GetLastSerial(DeviceType.CashAcceptor, true) : string.Empty;

                            // The comparison and the event are reached only when AddToKioskDevices
                            // returns true.
                            if (deviceManager.AddToKioskDevices(DeviceType.CashAcceptor, cashValidator.PartNumber, cashValidator.SerialNumber, string.Empty, false))
                            {
                                // если серийник должен проверятся и он изменился
                                // или если должен учитываться пустой серийник и он пустой, то фиксируем смену серийника.
                                if (useCheckSerialNumberChanged && !string.IsNullOrEmpty(cashValidator.SerialNumber) && lastSerial != cashValidator.SerialNumber ||
                                    useCheckZeroSerialNumberChanged && string.IsNullOrEmpty(cashValidator.SerialNumber))
                                {
                                    string sDescription = String.Format("Произошла смена серийного номера купюроприменика. SerialNumber = {0}", cashValidator.SerialNumber);
                                    EventManager.AddToEventLog(EventSource.APM, EventCode.PaymentReceiverStateConreolCodeException, sDescription);
                                    DependencyManager.Resolve<IEventsSender>().ForceSendEventsToServer();
                                    Logger.InfoFormat(sDescription);
                                    // чтобы не отпускать купюру из черного стакера, если последний серийник не совпадает.
                                    _paymentsReceiver.SetErrorType(PR_ERROR_TYPE.PR_ERROR_TYPE_SERIAL_NUMBER_CHANGED, true, true);
                                }
                            }

                            // Reached also after three empty identifications, so an empty serial
                            // is not re-checked until the next interval.
                            nextCheckValidator = DateTime.Now.AddMinutes(_devicePoolingInterval);
                        }
                    }
                }
                catch (Exception exception)
                {
                    // An exception before the next check is scheduled leaves nextCheckValidator
                    // unchanged, so a disabled validator is checked again on the next tick.
                    Logger.Error(exception.Message);
                }
            }
        }
    }
}
