/*
 * Marker interface with no members, naming the cash validator poller module.
 */
namespace Interfaces.Modules
{
    public interface ICashValidatorPoller
    {
    }
}
