/*
 * Connects to an AMT device with digest authentication and reads its version and every hardware
 * asset collection into local wrapper objects. All of this happens in one pass inside the
 * constructor. Afterwards the object holds only these copies, exposes them through properties and
 * never reads them again. IsInitialized shows whether the whole read finished.
 */
using System;
using System.Collections.Generic;

using Intel.Manageability; // Provides ConnectionInfo
using Intel.Manageability.Exceptions;
using Intel.Manageability.HardwareAssets;

namespace iAMTHLAPI
{
    public class iAMT
    {
        private ConnectionInfo AmtConnection = null;
        private IAMTInstance AmtInstance = null;
        private bool biAMTInited = false;

        //
        // Constructor
        //
        public iAMT(string _hostIP, string _name, string _pass)
        {
            // A ManageabilityException raised while connecting or reading is caught here and not
            // passed on, so callers must check IsInitialized. Any other exception, such as one
            // from Clone on a null string inside a wrapper constructor, reaches the caller.
            try
            {
                if (AmtConnection != null)
                {
                    return;
                }

                //
                // Create an AMT Instance based on connection info
                AmtConnection = new ConnectionInfo(_hostIP, _name, _pass, false, String.Empty, ConnectionInfo.AuthMethod.Digest, null, null);

                if (AmtConnection != null)
                {
                    // If the factory returns null, nothing is read, the lists stay empty and
                    // IsInitialized stays false.
                    AmtInstance = AMTInstanceFactory.Create(AmtConnection);

                    if (AmtInstance != null)
                    {
                        _MajorVersion = AmtInstance.MajorVersion;
                        _MinorVersion = AmtInstance.MinorVersion;
                        // ComputerSystem is filled before the lists. If a later read throws, the
                        // values copied so far stay in place while IsInitialized remains false.
                        _ComputerSystem.Import(AmtInstance.HardwareAsset.ComputerSystem);

                        foreach (Processor cpu in AmtInstance.HardwareAsset.CPUs)
                        {
                            _CPUs.Add(new CPU(cpu));
                        }

                        foreach (Intel.Manageability.HardwareAssets.BIOSInfo binfo in AmtInstance.HardwareAsset.BIOSesInfo)
                        {
                            _BiosesInfo.Add(new iAMTHLAPI.BIOSInfo(binfo));
                        }

                        foreach (Intel.Manageability.HardwareAssets.MemoryModule mem in AmtInstance.HardwareAsset.MemoryModules)
                        {
                            _MemoryModules.Add(new iAMTHLAPI.MemoryModule(mem));
                        }

                        foreach (Intel.Manageability.HardwareAssets.BaseBoard bb in AmtInstance.HardwareAsset.BaseBoards)
                        {
                            _BaseBoards.Add(new iAMTHLAPI.BaseBoard(bb));
                        }

                        foreach (Intel.Manageability.HardwareAssets.Fan fan in AmtInstance.HardwareAsset.Fans)
                        {
                            _Fans.Add(new iAMTHLAPI.Fan(fan));
                        }

                        foreach (Intel.Manageability.HardwareAssets.Sensor sen in AmtInstance.HardwareAsset.Sensors)
                        {
                            _Sensors.Add(new iAMTHLAPI.Sensor(sen));
                        }

                        // Set last, so it is true only when every loop above has finished.
                        biAMTInited = true;
                    }
                }
            }
            catch (ManageabilityException)
            {
            }
        }

        ~iAMT()
        {
            AmtConnection = null;
            AmtInstance = null;

        }

        public bool IsInitialized { get { return biAMTInited; } }

        public int MajorVersion { get { return _MajorVersion; } }
        public int MinorVersion { get { return _MinorVersion; } }
        public ComputerSystem ComputerSystem { get { return _ComputerSystem; } }
        /// <summary>
        /// These properties return the live lists, so callers that add or remove items change what
        /// this object holds.
        /// </summary>
        public List<MemoryModule> MemoryModules { get { return _MemoryModules; } }
        public List<BaseBoard> BaseBoards { get { return _BaseBoards; } }
        public List<BIOSInfo> BIOSesInfo { get { return _BiosesInfo; } }
        public List<CPU> CPUs { get { return _CPUs; } }
        public List<Fan> Fans { get { return _Fans; } }
        public List<Sensor> Sensors { get { return _Sensors; } }

        private int _MajorVersion;
        private int _MinorVersion;
        private List<MemoryModule> _MemoryModules = new List<MemoryModule>();
        private List<BaseBoard> _BaseBoards = new List<BaseBoard>();
        private List<BIOSInfo> _BiosesInfo = new List<BIOSInfo>();
        private List<CPU> _CPUs = new List<CPU>();
        /// <summary>
        /// Created empty when the field is initialized, so that Import in the constructor has an
        /// instance to fill.
        /// </summary>
        private ComputerSystem _ComputerSystem = new ComputerSystem();
        private List<Fan> _Fans = new List<Fan>();
        private List<Sensor> _Sensors = new List<Sensor>();
    }
}
