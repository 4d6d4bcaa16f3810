using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using System;
using System.Windows.Controls;
using System.Globalization;
using ConRemotObj;
using LogMgr;
using CommLib;
using dBAccess;
using AssColEng;
using XMLParser;
using SysSwMgr;
using SWLicMgr;
using SysPfMgr;
using AssMgr;
using MigMgr;
using NtfyEng;
using Cert;

namespace ConUI
{
    public class ListViewItem_Asset
    {
        public string SoftwareName { set; get; }
        public string LicenseKey { set; get; }
        public string Publisher { set; get; }
        public string Version { set; get; }
        public string Date { set; get; }
        public DateTime DueDate { set; get; }

        public string LicDate
        {
            get
            {
                string lic_date = string.Empty;
                lic_date = DueDate.ToString("yyyy/MM/dd", DateTimeFormatInfo.InvariantInfo);
                return lic_date;
            }
        }
        public string ComputerName { set; get; }
        public string Manufacturer { set; get; }
        public string OSName { set; get; }
        public string Model { set; get; }
        public string UUID { set; get; }
        public string BIOS { set; get; }
        public string Name { set; get; }
        public string Speed { set; get; }
        public string Size { set; get; }
        public string Slot { set; get; }
        public string Type { set; get; }
        public string Number { set; get; }
        public string AssetTag { set; get; }
        public string GroupName { set; get; }
        public string MACAddress { set; get; }
        public SolidColorBrush CellColor { set; get; }
    }


    public class ListViewItem_CheckBoxItem
    {
        private string _name = string.Empty;
        private string _UUID = string.Empty;

        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                }
            }
        }

        public string UUID
        {
            get { return _UUID; }
            set
            {
                if (value != _UUID)
                {
                    _UUID = value;
                }
            }
        }

        private bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            set { _isChecked = value; }
        }
    }

#if EXCHANGE_UI_COPY // stands again, built once in Window_Client_AgentDetail.xaml.cs
    public class ListViewItem_SysInfo
    {
        private string _item = string.Empty;
        private string _info = string.Empty;
        private string _toolTip = null;
        private SolidColorBrush _ForeColor = new SolidColorBrush(Colors.Black);
        public string Item
        {
            get { return _item; }
            set
            {
                if (value != _item)
                {
                    _item = value;
                }
            }
        }
        public string Info
        {
            set
            {
                if (value != _info)
                {
                    _info = value;
                }
            }
            get
            {
                return _info;
            }
        }
        public string ToolTip
        {
            get
            {
                return _toolTip;
            }
            set
            {
                if (value != _toolTip)
                {
                    _toolTip = value;
                }
            }
        }
        public SolidColorBrush ForeColor
        {
            get
            {
                return _ForeColor;
            }
            set
            {
                if (value != _ForeColor)
                {
                    _ForeColor = value;
                }
            }
        }
    }

#endif
    public class ListViewItem_IntelAMT
    {
        private string _item = string.Empty;
        private string _info = string.Empty;
        private string _edit = string.Empty;
        public string Item
        {
            get { return _item; }
            set
            {
                if (value != _item)
                {
                    _item = value;
                }
            }
        }
        public string Info
        {
            set
            {
                if (value != _info)
                {
                    _info = value;
                }
            }
            get
            {
                return _info;
            }
        }
        public string Edit
        {
            set
            {
                if (value != _edit)
                {
                    _edit = value;
                }
            }
            get
            {
                return _edit;
            }
        }
    }

#if EXCHANGE_UI_COPY // stands again, built once in Window_Client_AgentDetail.xaml.cs
    public class ListViewItem_Hardware
    {

        private string _type = string.Empty;
        private string _manufacture = string.Empty;
        private string _deviceName = string.Empty;
        private string _toolTip = null;
        private SolidColorBrush _ForeColor = new SolidColorBrush(Colors.Black);
        public string ToolTip
        {
            get
            {
                return _toolTip;
            }
            set
            {
                if (value != _toolTip)
                {
                    _toolTip = value;
                }
            }
        }
        public SolidColorBrush ForeColor
        {
            get
            {
                return _ForeColor;
            }
            set
            {
                if (value != _ForeColor)
                {
                    _ForeColor = value;
                }
            }
        }
        public string Type
        {
            set
            {
                if (value != _type)
                {
                    _type = value;
                }
            }
            get
            {
                return _type;
            }
        }

        public string Manufacture
        {
            set
            {
                if (value != _manufacture)
                {
                    _manufacture = value;
                }
            }
            get
            {
                return _manufacture;
            }
        }
        public string DeviceName
        {
            get { return _deviceName; }
            set
            {
                if (value != _deviceName)
                {
                    _deviceName = value;
                }
            }
        }
    }
    public class ListViewItem_Software
    {
        private string _version = string.Empty;
        private string _publisher = string.Empty;
        private string _name = string.Empty;
        private string _date = string.Empty;
        private string _toolTip = null;
        private SolidColorBrush _ForeColor = new SolidColorBrush(Colors.Black);
        public string ToolTip
        {
            get
            {
                return _toolTip;
            }
            set
            {
                if (value != _toolTip)
                {
                    _toolTip = value;
                }
            }
        }
        public SolidColorBrush ForeColor
        {
            get
            {
                return _ForeColor;
            }
            set
            {
                if (value != _ForeColor)
                {
                    _ForeColor = value;
                }
            }
        }
        public string Version
        {
            set
            {
                if (value != _version)
                {
                    _version = value;
                }
            }
            get
            {
                return _version;
            }
        }
        public string Date
        {
            set
            {
                if (value != _date)
                {
                    _date = value;
                }
            }
            get
            {
                return _date;
            }
        }
        public string Publisher
        {
            get { return _publisher; }
            set
            {
                if (value != _publisher)
                {
                    _publisher = value;
                }
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                }
            }
        }
    }

#endif
    public class ListViewItem_AgentEvent
    {
        public enum AgentEventType
        {
            EventType_NewComputer,
            EventType_AssetChange,
            EventType_OfflineTimeout,
            EventType_OverdueSoftware,
            EventType_FirstBootSoftware
        }

        private string _name = string.Empty;
        private string _type = string.Empty;
        private string _assetDetail = string.Empty;
        private string _PreviousAssetDetail = string.Empty;
        private string _UUID = string.Empty;
        private bool _isChecked;
        private string _MAC = string.Empty;
        private AgentEventType _EventType;
        private Visibility _CheckBoxVisible = Visibility.Hidden;

        private DateTime _time = new DateTime();
        public string szTime
        {
            get
            {
                return _time.ToString("yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
            }
        }

        public DateTime Time
        {
            set
            {
                if (value != _time)
                {
                    _time = value;
                }
            }
            get
            {
                return _time;
            }
        }

        public string UUID
        {
            get { return _UUID; }
            set
            {
                if (value != _UUID)
                {
                    _UUID = value;
                }
            }
        }
        public string MAC
        {
            get { return _MAC; }
            set
            {
                if (value != _MAC)
                {
                    _MAC = value;
                }
            }
        }
        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                }
            }
        }

        public string Type
        {
            set
            {
                if (value != _type)
                {
                    _type = value;
                }
            }
            get
            {
                return _type;
            }
        }

        public string AssetDetail
        {
            set
            {
                if (value != _assetDetail)
                {
                    _assetDetail = value;
                }
            }
            get
            {
                return _assetDetail;
            }
        }
        public string PreviousAssetDetail
        {
            set
            {
                if (value != _PreviousAssetDetail)
                {
                    _PreviousAssetDetail = value;
                }
            }
            get
            {
                return _PreviousAssetDetail;
            }
        }

        public AgentEventType EventType
        {
            set
            {
                if (value != _EventType)
                {
                    _EventType = value;
                }
            }
            get
            {
                return _EventType;
            }
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (value != _isChecked)
                {
                    _isChecked = value;
                }
            }
        }

        public Visibility IsCheckBoxVisible
        {
            get { return _CheckBoxVisible; }
            set
            {
                if (value != _CheckBoxVisible)
                {
                    _CheckBoxVisible = value;
                }
            }
        }

        public SolidColorBrush CellColor
        {
            set;
            get;
        }
    }

    public class ListViewItem_Task
    {
        private string _name = string.Empty;
        private string _action = string.Empty;
        private bool _isChecked;
        private TaskData _taskdata = new TaskData();

        private string _result = string.Empty;
        public string TaskResult
        {
            get { return _result; }
            set
            {
                if (value != _result)
                {
                    _result = value;
                }
            }
        }

        public string NextRunSz
        {
            set;
            get;
        }

        public TaskData TaskData
        {
            get { return _taskdata; }
            set
            {
                if (value != _taskdata)
                {
                    _taskdata = value;

                    NextRunSz = _taskdata.NextRunTime.ToString("yyyy/MM/dd HH:mm:ss", DateTimeFormatInfo.InvariantInfo);
                }
            }
        }

        public string TaskName
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                }
            }
        }

        public string Action
        {
            get { return _action; }
            set
            {
                if (value != _action)
                {
                    _action = value;
                }
            }
        }

        public string ShowComputers
        {
            set;
            get;
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                if (value != _isChecked)
                {
                    _isChecked = value;
                }
            }
        }

        public SolidColorBrush CellColor
        {
            set;
            get;
        }

    }

    public class ListViewItem_SelectedClients
    {
        public bool _IsGroup
        {
            get;
            set;
        }

        public string _Name
        {
            get;
            set;
        }

        public string _UUID
        {
            get;
            set;
        }

        public SolidColorBrush _CellColor
        {
            set;
            get;
        }
    }

    public class ListViewItem_Log
    {
        private string _name = string.Empty;
        private string _event = string.Empty;
        private string _time = string.Empty;

        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                }
            }
        }

        public string Event
        {
            get { return _event; }
            set
            {
                if (value != _event)
                {
                    _event = value;
                }
            }
        }

        public string Time
        {
            get { return _time; }
            set
            {
                if (value != _time)
                {
                    _time = value;
                }
            }
        }

        public SolidColorBrush CellColor
        {
            set;
            get;
        }
    }

    public class ListViewItem_ClientDetail
    {
        private string _name = string.Empty;
        private string _UUID = string.Empty;
        private string _group = string.Empty;
        private string _os = string.Empty;
        private string _policy = string.Empty;


        private AgentStatus _status;

        private bool _bWarning;

        private BitmapImage _image;
        public BitmapImage ImageSource
        {
            get
            {
                return _image;
            }
            set
            {
                if (value != _image)
                {
                    _image = value;
                }
            }
        }

        public SolidColorBrush CellColor
        {
            set;
            get;
        }

        public string OS
        {
            get { return _os; }
            set
            {
                if (value != _os)
                {
                    _os = value;
                }
            }
        }

        public string Policy
        {
            get { return _policy; }
            set
            {
                if (value != _policy)
                {
                    _policy = value;
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (value != _name)
                {
                    _name = value;
                }
            }
        }

        public string UUID
        {
            get { return _UUID; }
            set
            {
                if (value != _UUID)
                {
                    _UUID = value;
                }
            }
        }

        public AgentStatus agStatus
        {
            get { return _status; }
            set
            {
                if (value != _status)
                {
                    _status = value;
                }
            }
        }

        public string Group
        {
            get { return _group; }
            set
            {
                if (value != _group)
                {
                    _group = value;
                }
            }
        }

        public bool IsWarning
        {
            get { return _bWarning; }
            set
            {
                if (value != _bWarning)
                {
                    _bWarning = value;
                }
            }
        }

        public Visibility ShowWarning
        {
            get
            {
                if (_bWarning)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        public string Status
        {
            get
            {
                if (AgentStatus.Online == _status)
                {
                    return Window1.MUI_Client_Online;
                }
                else
                {
                    return Window1.MUI_Client_Offline;
                }
            }
        }

        public Visibility ShowOnline
        {
            get
            {
                if (AgentStatus.Online == _status)
                {
                    return Visibility.Visible;
                }
                else
                {
                    return Visibility.Hidden;
                }
            }
        }

        public Visibility ShowOffline
        {
            get
            {
                if (AgentStatus.Online == _status)
                {
                    return Visibility.Hidden;
                }
                else
                {
                    return Visibility.Visible;
                }
            }
        }

    }
}
