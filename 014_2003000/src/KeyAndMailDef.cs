/*
 * Bundles a machine key with a password hint and a mail server setting into one KeyAndMailV1
 * value. All three classes copy themselves by passing their current values to a constructor.
 * KeyAndMailV1 clones whatever MachineKeyV1 and MailSettingV1 it is given, so it never shares
 * those objects with the caller. The default constructors fill every string with an empty string,
 * not null.
 */
using System;

namespace MigMgr
{
    public class MachineKeyV1 : ICloneable
    {
        private string _machineKey; 

        public MachineKeyV1()
        {
            _machineKey = string.Empty;
            PasswordHint = String.Empty;
        }

        public MachineKeyV1(string strKey)
        {
            _machineKey = strKey;
            PasswordHint = string.Empty; 
        }

        /// <summary>
        /// Stores both strings as given. A null passed here stays null.
        /// </summary>
        public MachineKeyV1(string strKey, string strHint)
        {
            _machineKey = strKey;
            PasswordHint = strHint;

        }

        public string machineKey
        {
            get { return _machineKey; }
            set { _machineKey = value; }
        }

        public string PasswordHint { get; set; }


        #region ICloneable 成員

        /// <summary>
        /// Builds a new object from the current key and hint through the two-argument constructor.
        /// The result matches MemberwiseClone for these string values.
        /// </summary>
        public object Clone()
        {
            MachineKeyV1 clone = new MachineKeyV1(this.machineKey,this.PasswordHint);
            return clone;
        }

        #endregion
    }

    public class MailSettingV1
    {
        public string Address { get; set; }
        public string Password { get; set; }
        public string SMTPServer { get; set; }

        public string Port { get; set; }
        public string SSL { get; set; }
        
        public MailSettingV1()
        {
            Address = string.Empty;
            Password = string.Empty;
            SMTPServer = string.Empty;
            Port = string.Empty;
            SSL = string.Empty ;
        }

        public MailSettingV1(string address, string password, string smtpserver, string port, string ssl)
        {
            Address = address;
            Password = password; 
            SMTPServer = smtpserver;
            Port = port;
            SSL = ssl; 
        }

        #region ICloneable 成員

        /// <summary>
        /// Builds a new MailSettingV1 from the five current values, so the copy can be edited
        /// without affecting this one.
        /// </summary>
        public object Clone()
        {
            MailSettingV1 clone = new MailSettingV1(Address,Password,SMTPServer,Port,SSL);
            return clone  ;
        }

        #endregion
    }
    
    public class KeyAndMailV1 : ICloneable
    {
        public MachineKeyV1 MachineKey;
        public MailSettingV1 MailSetting; 

        public KeyAndMailV1()
        {
            MachineKey = new MachineKeyV1();
            MailSetting = new MailSettingV1();
        }

        /// <summary>
        /// Clones the given key rather than keeping a reference to it. A null argument throws
        /// NullReferenceException here. The mail setting starts with all fields empty.
        /// </summary>
        public KeyAndMailV1(MachineKeyV1 machineKey)
        {
            MachineKey = (MachineKeyV1)machineKey.Clone();
            MailSetting = new MailSettingV1();
        }

        public KeyAndMailV1(MachineKeyV1 machineKey, MailSettingV1 mailSetting)
        {
            // Both arguments are cloned, so later changes the caller makes to them do not reach
            // this object. Both must be non-null.
            MachineKey = (MachineKeyV1)machineKey.Clone();
            MailSetting =(MailSettingV1)mailSetting.Clone(); 
        }


        #region ICloneable 成員

        /// <summary>
        /// Passes the current members to the two-argument constructor, which clones them again, so
        /// the result shares no MachineKeyV1 or MailSettingV1 with this object.
        /// </summary>
        public object Clone()
        {
            KeyAndMailV1 clone = new KeyAndMailV1(MachineKey, MailSetting);
            return clone; 
        }

        #endregion
    }
}
