/*
 * This class stores, loads and deletes a machine's whole hardware inventory by handing each of
 * twelve device categories to its own manager from ADBHWInnerFactory. Every manager is created
 * fresh per call with the same path and UUID held here. Insert copies each Hardware collection
 * into a typed list, and Gets does the reverse. Insert and Clear add up the managers' integer
 * results. Categories are handled in one fixed order, CPU first and Intel AMT last, and nothing
 * here wraps them in a shared transaction.
 */
using CommLib;
using System.Collections.Generic;
using System.Data.SQLite;

namespace dBAccess
{
    public class SqliteHardwareMgr : IHardwareMgr
    {
        /// <summary>
        /// Kept unchanged for the object's life and handed to every manager the factory creates, so
        /// all twelve categories use the same path and UUID.
        /// </summary>
        private string _strPath;
        private string _strUUID;
        /// <summary>
        /// Only stores the two values. No database work happens until a method is called, and
        /// neither value is checked for null.
        /// </summary>
        public SqliteHardwareMgr(string strPath, string strUUID)
        {
            _strUUID = strUUID;
            _strPath = strPath;
        }

        /// <summary>
        /// Returns the plain sum of the twelve managers' Insert results, so the total cannot be
        /// split back into per-category counts.
        /// </summary>
        public int Insert(Hardware hardware)
        {
            int iResult = 0;

            // The lists are built first because the managers take a List by ref. All twelve
            // collections are copied before any manager runs, so a null collection on hardware
            // throws before anything is written.
            List<CPU> listCPU = new List<CPU>();
            List<RAM> listRAM = new List<RAM>();
            List<VGA> listVGA = new List<VGA>();
            List<HDD> listHDD = new List<HDD>();
            List<ODD> listODD = new List<ODD>();
            List<NETWORK> listNETWORK = new List<NETWORK>();
            List<MODEM> listMODEM = new List<MODEM>();
            List<BATTERY> listBATTERY = new List<BATTERY>();
            List<BLUETOOTH> listBLUETOOTH = new List<BLUETOOTH>();
            List<CHIPSET> listCHIPSET = new List<CHIPSET>();
            List<SOUNDDEVICE> listSOUNDDEVICE = new List<SOUNDDEVICE>();
            List<INTELAMT> listINTELAMT = new List<INTELAMT>();

            // An empty collection gives an empty list, which is still passed to its manager.
            foreach (CPU cpu in hardware.cpus)
            {
                listCPU.Add(cpu);
            }
            foreach (RAM ram in hardware.rams)
            {
                listRAM.Add(ram);
            }
            foreach (VGA vga in hardware.vgas)
            {
                listVGA.Add(vga);
            }
            foreach (HDD hdd in hardware.hdds)
            {
                listHDD.Add(hdd);
            }
            foreach (ODD odd in hardware.odds)
            {
                listODD.Add(odd);
            }
            foreach (NETWORK network in hardware.networks)
            {
                listNETWORK.Add(network);
            }
            foreach (MODEM modem in hardware.modems)
            {
                listMODEM.Add(modem);
            }
            foreach (BATTERY batterys in hardware.batterys)
            {
                listBATTERY.Add(batterys);
            }
            foreach (BLUETOOTH bluetoothes in hardware.bluetoothes)
            {
                listBLUETOOTH.Add(bluetoothes);
            }
            foreach (CHIPSET chipsets in hardware.chipsets)
            {
                listCHIPSET.Add(chipsets);
            }
            foreach (SOUNDDEVICE sounddeivces in hardware.sounddeices)
            {
                listSOUNDDEVICE.Add(sounddeivces);
            }
            foreach (INTELAMT intelamt in hardware.intelamts)
            {
                listINTELAMT.Add(intelamt);
            }


            // Managers run one after another. If one throws, categories already inserted stay
            // written and later ones are skipped, since nothing here catches or rolls back.
            IHWCPUMgr objCPU = ADBHWInnerFactory.CreateHWCPUMgr(_strPath, _strUUID);
            // The manager may change the ref list, but the list is discarded after this call, so
            // such changes never reach hardware.
            iResult += objCPU.Insert(ref listCPU);

            IHWRAMMgr objRAM = ADBHWInnerFactory.CreateHWRAMMgr(_strPath, _strUUID);
            iResult += objRAM.Insert(ref listRAM);

            IHWVGAMgr objVGA = ADBHWInnerFactory.CreateHWVGAMgr(_strPath, _strUUID);
            iResult += objVGA.Insert(ref listVGA);

            IHWHDDMgr objHDD = ADBHWInnerFactory.CreateHWHDDMgr(_strPath, _strUUID);
            iResult += objHDD.Insert(ref listHDD);

            IHWODDMgr objODD = ADBHWInnerFactory.CreateHWODDMgr(_strPath, _strUUID);
            iResult += objODD.Insert(ref listODD);

            IHWNetworkMgr objNetwork = ADBHWInnerFactory.CreateHWNetworkMgr(_strPath, _strUUID);
            iResult += objNetwork.Insert(ref listNETWORK);

            IHWModemMgr objModem = ADBHWInnerFactory.CreateHWModemMgr(_strPath, _strUUID);
            iResult += objModem.Insert(ref listMODEM);

            IHWBatteryMgr objBattery = ADBHWInnerFactory.CreateHWBatteryMgr(_strPath, _strUUID);
            iResult += objBattery.Insert(ref listBATTERY);

            IHWBluetoothMgr objBluetoothes = ADBHWInnerFactory.CreateBluetoothMgr(_strPath, _strUUID);
            iResult += objBluetoothes.Insert(ref listBLUETOOTH);

            IHWChipsetMgr objChipsets = ADBHWInnerFactory.CreateChipsetMgr(_strPath, _strUUID);
            iResult += objChipsets.Insert(ref listCHIPSET);

            IHWSoundDeviceMgr objSoundDevices = ADBHWInnerFactory.CreateSoundDeviceMgr(_strPath, _strUUID);
            iResult += objSoundDevices.Insert(ref listSOUNDDEVICE);

            IHWIntelAMTMgr objIntelAMT = ADBHWInnerFactory.CreateIntelAMTMgr(_strPath, _strUUID);
            // After this last category, iResult holds the sum of all twelve results. For example,
            // if each manager returns a row count, two CPU rows plus four RAM rows and nothing
            // else gives 6.
            iResult += objIntelAMT.Insert(ref listINTELAMT);

            return iResult;
        }

        /// <summary>
        /// Fills the caller's Hardware by appending what each manager loads; existing items are not
        /// cleared, so calling Gets twice on the same object duplicates every entry. The ref
        /// parameter is never reassigned; only its collections change.
        /// </summary>
        public void Gets(ref Hardware hardware)
        {
            // Fresh empty lists go to the managers, so each list holds only what its own manager
            // adds.
            List<CPU> listCPU = new List<CPU>();
            List<RAM> listRAM = new List<RAM>();
            List<VGA> listVGA = new List<VGA>();
            List<HDD> listHDD = new List<HDD>();
            List<ODD> listODD = new List<ODD>();
            List<NETWORK> listNETWORK = new List<NETWORK>();
            List<MODEM> listMODEM = new List<MODEM>();
            List<BATTERY> listBATTERY = new List<BATTERY>();
            List<BLUETOOTH> listBLUETOOTH = new List<BLUETOOTH>();
            List<CHIPSET> listCHIPSET = new List<CHIPSET>();
            List<SOUNDDEVICE> listSOUNDDEVICE = new List<SOUNDDEVICE>();
            List<INTELAMT> listINTELAMT = new List<INTELAMT>();

            // All twelve loads finish before anything is copied. If a manager throws, hardware
            // gets none of the newly loaded items.
            IHWCPUMgr objCPU = ADBHWInnerFactory.CreateHWCPUMgr(_strPath, _strUUID);
            objCPU.Gets(ref listCPU);

            IHWRAMMgr objRAM = ADBHWInnerFactory.CreateHWRAMMgr(_strPath, _strUUID);
            objRAM.Gets(ref listRAM);

            IHWVGAMgr objVGA = ADBHWInnerFactory.CreateHWVGAMgr(_strPath, _strUUID);
            objVGA.Gets(ref listVGA);

            IHWHDDMgr objHDD = ADBHWInnerFactory.CreateHWHDDMgr(_strPath, _strUUID);
            objHDD.Gets(ref listHDD);

            IHWODDMgr objODD = ADBHWInnerFactory.CreateHWODDMgr(_strPath, _strUUID);
            objODD.Gets(ref listODD);

            IHWNetworkMgr objNetwork = ADBHWInnerFactory.CreateHWNetworkMgr(_strPath, _strUUID);
            objNetwork.Gets(ref listNETWORK);

            IHWModemMgr objModem = ADBHWInnerFactory.CreateHWModemMgr(_strPath, _strUUID);
            objModem.Gets(ref listMODEM);

            IHWBatteryMgr objBattery = ADBHWInnerFactory.CreateHWBatteryMgr(_strPath, _strUUID);
            objBattery.Gets(ref listBATTERY);

            IHWBluetoothMgr objBluetoothes = ADBHWInnerFactory.CreateBluetoothMgr(_strPath, _strUUID);
            objBluetoothes.Gets(ref listBLUETOOTH);

            IHWChipsetMgr objChipsets = ADBHWInnerFactory.CreateChipsetMgr(_strPath, _strUUID);
            objChipsets.Gets(ref listCHIPSET);

            IHWSoundDeviceMgr objSoundDevices = ADBHWInnerFactory.CreateSoundDeviceMgr(_strPath, _strUUID);
            objSoundDevices.Gets(ref listSOUNDDEVICE);

            IHWIntelAMTMgr objIntelAMT = ADBHWInnerFactory.CreateIntelAMTMgr(_strPath, _strUUID);
            objIntelAMT.Gets(ref listINTELAMT);

            // Copying back needs every collection on hardware to be non-null. A null one throws,
            // leaving the earlier categories already appended.
            foreach (CPU cpu in listCPU)
            {
                hardware.cpus.Add(cpu);
            }
            foreach (RAM ram in listRAM)
            {
                hardware.rams.Add(ram);
            }
            foreach (VGA vga in listVGA)
            {
                hardware.vgas.Add(vga);
            }
            foreach (HDD hdd in listHDD)
            {
                hardware.hdds.Add(hdd);
            }
            foreach (ODD odd in listODD)
            {
                hardware.odds.Add(odd);
            }
            foreach (NETWORK network in listNETWORK)
            {
                hardware.networks.Add(network);
            }
            foreach (MODEM modem in listMODEM)
            {
                hardware.modems.Add(modem);
            }
            foreach (BATTERY batterys in listBATTERY)
            {
                hardware.batterys.Add(batterys);
            }
            foreach (BLUETOOTH bluetoothes in listBLUETOOTH)
            {
                hardware.bluetoothes.Add(bluetoothes);
            }
            foreach (CHIPSET chipsets in listCHIPSET)
            {
                hardware.chipsets.Add(chipsets);
            }
            foreach (SOUNDDEVICE sounddeivces in listSOUNDDEVICE)
            {
                hardware.sounddeices.Add(sounddeivces);
            }
            foreach (INTELAMT intelamt in listINTELAMT)
            {
                hardware.intelamts.Add(intelamt);
            }
        }

        /// <summary>
        /// Deletes through each manager in the same fixed order and returns the sum of their
        /// results. An exception from one manager skips the rest and leaves earlier categories
        /// already cleared.
        /// </summary>
        public int Clear()
        {
            int iResult = 0;

            // Each manager here is new and independent of any created by Insert or Gets, so no
            // state carries over between calls.
            IHWCPUMgr objCPU = ADBHWInnerFactory.CreateHWCPUMgr(_strPath, _strUUID);
            iResult += objCPU.Clear();

            IHWRAMMgr objRAM = ADBHWInnerFactory.CreateHWRAMMgr(_strPath, _strUUID);
            iResult += objRAM.Clear();

            IHWVGAMgr objVGA = ADBHWInnerFactory.CreateHWVGAMgr(_strPath, _strUUID);
            iResult += objVGA.Clear();

            IHWHDDMgr objHDD = ADBHWInnerFactory.CreateHWHDDMgr(_strPath, _strUUID);
            iResult += objHDD.Clear();

            IHWODDMgr objODD = ADBHWInnerFactory.CreateHWODDMgr(_strPath, _strUUID);
            iResult += objODD.Clear();

            IHWNetworkMgr objNetwork = ADBHWInnerFactory.CreateHWNetworkMgr(_strPath, _strUUID);
            iResult += objNetwork.Clear();

            IHWModemMgr objModem = ADBHWInnerFactory.CreateHWModemMgr(_strPath, _strUUID);
            iResult += objModem.Clear();

            IHWBatteryMgr objBattery = ADBHWInnerFactory.CreateHWBatteryMgr(_strPath, _strUUID);
            iResult += objBattery.Clear();

            IHWBluetoothMgr objBluetoothes = ADBHWInnerFactory.CreateBluetoothMgr(_strPath, _strUUID);
            iResult += objBluetoothes.Clear();

            IHWChipsetMgr objChipsets = ADBHWInnerFactory.CreateChipsetMgr(_strPath, _strUUID);
            iResult += objChipsets.Clear();

            IHWSoundDeviceMgr objSoundDevices = ADBHWInnerFactory.CreateSoundDeviceMgr(_strPath, _strUUID);
            iResult += objSoundDevices.Clear();


            // Intel AMT is cleared last, as in Insert and Gets, so all three methods walk the
            // categories in the same order.
            IHWIntelAMTMgr objIntelAMT = ADBHWInnerFactory.CreateIntelAMTMgr(_strPath, _strUUID);
            iResult += objIntelAMT.Clear();

            return iResult;
        }
    }
}
