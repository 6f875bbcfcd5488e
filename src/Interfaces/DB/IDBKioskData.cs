/*
 * Reads one kiosk setting, as a string, by its key.
 */
using Interfaces.DB.Enums;

namespace Interfaces.DB
{
    public interface IDBKioskData
    {
        string GetKioskProperty(KioskPropertyKeys key);
    }
}
