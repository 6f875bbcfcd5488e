using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Garvifen.BusinessObjects.Enums;
using Interfaces;
using Interfaces.DB;
using Interfaces.DB.Enums;
using Interfaces.PaymentReceiver;
using KioskHost;
using Utilities;
using Xunit;

namespace CashValidatorPoller.Tests
{
    public class CashValidatorPollerTests
    {
        [Fact]
        public void InitializeStartsThePollerThreadAndUninitializeStopsIt()
        {
            var module = Program.Start(new string[0]);
            Assert.True(module.Initialize());
            var first = PollerThread(module);
            // A second Initialize must also succeed, replace the thread and leave the first thread
            // stopped.
            Assert.True(module.Initialize());
            var second = PollerThread(module);
            Assert.False(first.IsAlive);
            Assert.Equal("CashValidatorPoller", second.Name);
            Assert.True(second.IsAlive);
            module.Uninitialize();
            Assert.False(module.IsInitialized);
            Assert.False(second.IsAlive);
        }

        [Fact]
        public void SerialCheckRaisesTheErrorWhenTheSerialNumberChanges()
        {
            File.WriteAllText("validator.txt", "CCNET;SN1");
            // Start parses each "key=value" argument into the database's property table.
            var module = Program.Start(new[] { "DevicePoolingInterval=0" });
            var database = (KioskDatabase)DependencyManager.Resolve<IDBKioskData>();
            var receiver = (PaymentsReceiver)DependencyManager.Resolve<IPaymentsReceiver>();
            var validator = (CashValidator)receiver.Validator;
            validator.IsDisabled = false;
            module.Initialize();
            try
            {
                // While the validator is enabled, the test expects a minute to pass with no device
                // recorded and the validator never opened.
                Thread.Sleep(62000);
                Assert.Empty(database.Devices);
                Assert.False(validator.IsOpen);

                // Once the validator is disabled, the check should open it, record CCNET, set one
                // error and log an event, which EventsSender then marks as sent.
                validator.IsDisabled = true;
                WaitFor(() => receiver.Errors.Count == 1);
                Assert.True(validator.IsOpen);
                Assert.Equal("CCNET", database.Devices[0].Item2);
                Assert.Equal(EventCode.PaymentReceiverStateConreolCodeException, database.Events[0].Code);
                Assert.True(database.Events[0].Sent);

                // Later checks with the same serial should add more device records but no new
                // event.
                var devices = database.Devices.Count;
                WaitFor(() => database.Devices.Count > devices + 1);
                Assert.Single(database.Events);

                // Null is stored, so Resolve returns null for two seconds; the check must survive
                // this and still catch the change to SN2.
                DependencyManager.Register<IDBKioskDeviceManager>(null);
                Thread.Sleep(2000);
                DependencyManager.Register<IDBKioskDeviceManager>(database);
                File.WriteAllText("validator.txt", "CCNET;SN2");
                WaitFor(() => receiver.Errors.Count == 2);
                Assert.EndsWith("SerialNumber = SN2", database.Events[1].Description);

                // Without InsertZeroSerialNumber, an empty serial is recorded but raises no event,
                // and the first such record is expected no sooner than 15 seconds after the file
                // changes.
                var emptyWritten = DateTime.Now;
                File.WriteAllText("validator.txt", "CCNET;");
                WaitFor(() => database.Devices[database.Devices.Count - 1].Item3 == string.Empty);
                Assert.True(DateTime.Now - emptyWritten >= TimeSpan.FromSeconds(15));
                Assert.Equal(2, database.Events.Count);

                // With InsertZeroSerialNumber set, the empty serial counts as a change, giving a
                // third error and an event that ends with an empty serial.
                database.Properties[KioskPropertyKeys.InsertZeroSerialNumber] = "1";
                WaitFor(() => receiver.Errors.Count == 3);
                Assert.EndsWith("SerialNumber = ", database.Events[2].Description);
            }
            finally
            {
                // Stops the poller thread even when an assertion fails.
                module.Uninitialize();
            }
        }

        /// <summary>
        /// Reads the private _cashValidatorThread field by reflection; if that field is missing,
        /// GetField returns null and the call throws.
        /// </summary>
        private static Thread PollerThread(IInitializable module)
        {
            return (Thread)module.GetType().GetField("_cashValidatorThread", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(module);
        }

        /// <summary>
        /// Checks the condition every 100 ms and fails the test if it still does not hold 40
        /// seconds after the call.
        /// </summary>
        private static void WaitFor(Func<bool> condition)
        {
            var deadline = DateTime.Now.AddSeconds(40);
            while (!condition())
            {
                Assert.True(DateTime.Now < deadline);
                Thread.Sleep(100);
            }
        }
    }
}
