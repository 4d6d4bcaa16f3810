/*
 * Declares reading and writing of a machine key, with a separate pair of calls for migration.
 */
namespace dBAccess
{
    public interface IMachineKey
    {
        int Insert(MachineKey machineKey);
        void GetMachineKey(ref MachineKey refMachineKey);
        int InsertMachineKeyForMigrate(MachineKey machineKey);
        void GetMachineKeyForMigrate(ref MachineKey refMachineKey);
    }
}
