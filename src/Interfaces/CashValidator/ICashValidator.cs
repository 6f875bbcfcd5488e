/*
 * A cash validator's state flags and identity strings, with calls to open and identify it.
 */
namespace Interfaces.CashValidator
{
    public interface ICashValidator
    {
        bool IsDisabled { get; }

        bool IsOpen { get; }

        string PartNumber { get; }

        string SerialNumber { get; }

        void Open();

        void Identify();
    }
}
