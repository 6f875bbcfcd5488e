// The kiosk's host, only its part that starts the module, with the stand-ins of this folder for what it hands the module.
using System;
using Interfaces;
using Interfaces.DB;
using Interfaces.DB.Enums;
using Interfaces.Event;
using Interfaces.PaymentReceiver;
using log4net.Config;
using Utilities;

namespace KioskHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            BasicConfigurator.Configure();
            var module = Start(args);
            module.Initialize();
            Console.ReadLine();
            module.Uninitialize();
        }

        public static IInitializable Start(string[] args)
        {
            var database = new KioskDatabase();
            foreach (var arg in args)
            {
                var property = arg.Split('=');
                database.Properties[(KioskPropertyKeys)Enum.Parse(typeof(KioskPropertyKeys), property[0])] = property[1];
            }

            var paymentsReceiver = new PaymentsReceiver(new CashValidator());
            DependencyManager.Register<IDBKioskData>(database);
            DependencyManager.Register<IDBKioskDeviceManager>(database);
            DependencyManager.Register<IDBEventManager>(database);
            DependencyManager.Register<IEventsSender>(new EventsSender(database));
            DependencyManager.Register<IPaymentsReceiver>(paymentsReceiver);
            var moduleType = Type.GetType("CashValidatorPoller.CashValidatorPoller, CashValidatorPoller", true);
            return (IInitializable)Activator.CreateInstance(moduleType, paymentsReceiver);
        }
    }
}
