/*
 * Aggregates one machine's hardware inventory as twelve typed lists, one per device kind, from
 * CPUs to INTELAMT entries. Each list is created empty when the object is built and exposed
 * through a getter only. Callers can add, remove or clear items in place but can never swap a list
 * out or set it to null. A device kind with no entries added stays an empty list rather than null.
 */
using System.Collections.Generic;
using System.Data.SQLite;
using LogMgr;

namespace dBAccess {
    //get all hardware in one AgentUUID
    public class Hardware {
        /// <summary>
        /// The getter hands out the list itself, so every piece of code holding that reference sees
        /// changes made through any other reference to the same list.
        /// </summary>
        private List<CPU> _cpus = new List<CPU>();
        public List<CPU> cpus {
            get { return _cpus; }
        }

        private List<RAM> _rams = new List<RAM>();
        public List<RAM> rams {
            get { return _rams; }
        }

        private List<VGA> _vgas = new List<VGA>();
        public List<VGA> vgas {
            get { return _vgas; }
        }

        private List<HDD> _hdds = new List<HDD>();
        public List<HDD> hdds {
            get { return _hdds; }
        }

        private List<ODD> _odds = new List<ODD>();
        public List<ODD> odds {
            get { return _odds; }
        }

        private List<NETWORK> _networks = new List<NETWORK>();
        public List<NETWORK> networks {
            get { return _networks; }
        }

        private List<MODEM> _modems = new List<MODEM>();
        public List<MODEM> modems {
            get { return _modems; }
        }

        private List<BATTERY> _batterys = new List<BATTERY>();
        public List<BATTERY> batterys {
            get { return _batterys; }
        }

        private List<BLUETOOTH> _bluetoothes = new List<BLUETOOTH>();
        public List<BLUETOOTH> bluetoothes {
            get { return _bluetoothes; }
        }

        private List<CHIPSET> _chipsets = new List<CHIPSET>();
        public List<CHIPSET> chipsets {
            get { return _chipsets; }
        }

        private List<SOUNDDEVICE> _sounddeices = new List<SOUNDDEVICE>();
        public List<SOUNDDEVICE> sounddeices {
            get { return _sounddeices; }
        }

        private List<INTELAMT> _intelamt =  new List<INTELAMT>(); 
        public List<INTELAMT> intelamts {
            get { return _intelamt; }
        }

    }
}
