// Stand-in for the bill validator, a device: its identity is validator.txt in the working folder, "PartNumber;SerialNumber".
using System.IO;
using Interfaces.CashValidator;

namespace KioskHost
{
    public class CashValidator : ICashValidator
    {
        public CashValidator()
        {
            IsDisabled = true;
        }

        public bool IsDisabled { get; set; }

        public bool IsOpen { get; private set; }

        public string PartNumber { get; private set; }

        public string SerialNumber { get; private set; }

        public void Open()
        {
            IsOpen = true;
        }

        public void Identify()
        {
            var identity = (File.Exists("validator.txt") ? File.ReadAllText("validator.txt").Trim() : string.Empty).Split(';');
            PartNumber = identity[0];
            SerialNumber = identity.Length > 1 ? identity[1] : string.Empty;
        }
    }
}
