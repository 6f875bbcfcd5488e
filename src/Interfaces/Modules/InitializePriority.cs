/*
 * Priority values that modules report through IInitializable.InitPriority.
 */
namespace Interfaces.Modules
{
    public enum InitializePriority
    {
        CashValidatorPoller
    }
}
