/*
 * Module lifecycle: Initialize reports success, Uninitialize stops the module, and InitPriority
 * gives its priority.
 */
using Interfaces.Modules;

namespace Interfaces
{
    public interface IInitializable
    {
        InitializePriority InitPriority { get; }

        bool IsInitialized { get; }

        bool Initialize();

        void Uninitialize();
    }
}
