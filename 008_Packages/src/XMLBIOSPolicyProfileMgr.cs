/*
 * Reads and writes BIOS policy settings kept in an XML file, where each profile is a child of the
 * root with a Name attribute, holding a child named "BIOS" whose own children (SupervisorPassword,
 * UserPassword, BootSequence, AssetTag) carry Enable, Value and PreviousValue attributes. Every
 * call reloads the whole file from _strFilePath, walks root → profile → BIOS → setting, and
 * setters save the whole file back. No document is cached between calls, so each read sees the
 * file as it is on disk at that moment. Flags are stored as the strings "Yes" and "No".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace SysPfMgr
{
    public class XMLBIOSPolicyProfileMgr : IBIOSPolicyProfileMgr
    {
        //文件路径
        private string _strFilePath;
        /// <summary>
        /// Matched against each profile's Name attribute without regard to case; the "BIOS" and
        /// setting names below are matched case-sensitively.
        /// </summary>
        private string _profilename;

        public XMLBIOSPolicyProfileMgr(string strFilePath, string ProfileName)
        {
            _strFilePath = strFilePath;
            _profilename = ProfileName;
        }

        public void SetBIOSEnable(bool Enable)
        {
			XElement objXmlDoc = XElement.Load(_strFilePath);
			// The query is lazy and runs at ElementAt(0) inside the try; if any child of the root
			// lacks a Name attribute, Attribute returns null and the comparison throws.
			var objItem = from e1 in objXmlDoc.Elements()
						  where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
							select e1;
			//查找需要的节点，根据需求可以多个
			string strEnable = string.Empty;
			if(Enable == true)
			{
				strEnable = "Yes";
			}
			else
			{
				strEnable = "No";
			}

			try
			{
				var objBIOSHardWareNode = from s1 in objItem.ElementAt(0).Elements() where s1.Attribute("Name").Value == "BIOS" select s1;
				// The Enable flag lives on the BIOS element itself, one level above the settings
				// that SetAttribute reaches.
				objBIOSHardWareNode.ElementAt(0).Attribute("Enable").Value = strEnable;
				objXmlDoc.Save(_strFilePath);
			}
			catch (Exception)
			{
				throw;
			}
		}

		public bool GetBIOSEnable()
		{
			bool blEnable = false;

			XElement objXmlDoc = XElement.Load(_strFilePath);
			var objItem = from e1 in objXmlDoc.Elements()
						  where e1.Attribute("Name").Value.ToLower() == _profilename.ToLower()
						  select e1;
			try
			{
				// ElementAt(0) throws when the profile or BIOS element is missing, and the empty
				// catch turns that into a false result; a failure in XElement.Load sits outside
				// the try and still propagates.
				var objBIOSHardWareNode = from s1 in objItem.ElementAt(0).Elements() where s1.Attribute("Name").Value == "BIOS" select s1;
				if(objBIOSHardWareNode.ElementAt(0).Attribute("Enable").Value == "Yes")
				{
					blEnable = true;
				}
			}
			catch (Exception)
			{
				
			}
			return blEnable;
		}

		/// <summary>
		/// Shared write path for the per-setting methods: it loads the file, takes the first
		/// matching profile, BIOS and setting elements, sets one attribute and saves. Any missing
		/// level throws and is rethrown to the caller, so nothing is saved.
		/// </summary>
		private void SetAttribute(string strElementNameAttr, string strAttrTarget, string strAttrValue)
		{
			XElement objXmlDoc = XElement.Load(_strFilePath);
			try
			{
				var objItem = from p1 in objXmlDoc.Elements() where p1.Attribute("Name").Value.ToLower() == _profilename.ToLower() select p1;
				var obj = from p2 in objItem.ElementAt(0).Elements() where p2.Attribute("Name").Value == "BIOS" select p2;
				var objSUP = from e1 in obj.ElementAt(0).Elements() where e1.Attribute("Name").Value == strElementNameAttr select e1;
				// A null value is written as an empty string; an absent target attribute makes
				// Attribute return null, so the assignment throws rather than creating the
				// attribute.
				objSUP.ElementAt(0).Attribute(strAttrTarget).Value = strAttrValue ?? string.Empty;
				objXmlDoc.Save(_strFilePath);
			}
			catch (Exception)
			{
				throw;
				
			}
		}

		/// <summary>
		/// Read counterpart of SetAttribute, except that lookup failures are swallowed and yield an
		/// empty string, so callers cannot tell a missing setting from an empty value.
		/// </summary>
		private string GetAttribute(string strElementNameAttr, string strAttrTarget)
		{
			string strValue = string.Empty;

			XElement objXmlDoc = XElement.Load(_strFilePath);

			try
			{
				var objItem = from p1 in objXmlDoc.Elements() where p1.Attribute("Name").Value.ToLower() == _profilename.ToLower() select p1;
				var obj = from p2 in objItem.ElementAt(0).Elements() where p2.Attribute("Name").Value == "BIOS" select p2;
				var objSUP = from e1 in obj.ElementAt(0).Elements() where e1.Attribute("Name").Value == strElementNameAttr select e1;
				strValue = objSUP.ElementAt(0).Attribute(strAttrTarget).Value;
			}
			catch (Exception)
			{
				
			}
			
			return strValue;
		}

		public void SetSupervisorPasswordEnable(bool Enable)
		{
			string strEnable = string.Empty;
			if(Enable == true)
			{
				strEnable = "Yes";
			}
			else
			{
				strEnable = "No";
			}
			SetAttribute("SupervisorPassword", "Enable", strEnable);
		}
		public bool GetSupervisorPasswordEnable()
		{
			bool blEnable = false;
			// Only the exact string "Yes" counts as enabled; "yes", an empty result from a failed
			// lookup, or any other text gives false.
			string strTempValue = GetAttribute("SupervisorPassword", "Enable");
			if(strTempValue == "Yes")
			{
				blEnable = true;
			}
			else
			{
				blEnable = false;
			}
			return blEnable;
		}

		public void SetSupervisorPassword(string strPassword)
		{
			SetAttribute("SupervisorPassword", "Value", strPassword);
		}
		public string GetSupervisorPassword()
		{
			return GetAttribute("SupervisorPassword", "Value");
		}

		public void SetPreviousSupervisorPassword(string strPassword)
		{
			SetAttribute("SupervisorPassword", "PreviousValue", strPassword);
		}

		public string GetPreviousSupervisorPassword()
		{
			return GetAttribute("SupervisorPassword", "PreviousValue");
		}

		public void SetUserPasswordEnable(bool Enable)
		{
			string strEnable = string.Empty;
			if(Enable == true)
			{
				strEnable = "Yes";
			}
			else
			{
				strEnable = "No";
			}
			SetAttribute("UserPassword", "Enable", strEnable);
		}

		public bool GetUserPasswordEnable()
		{
			bool blEnable = false;
			string strTempValue = GetAttribute("UserPassword", "Enable");

			if(strTempValue == "Yes")
			{
				blEnable = true;
			}
			else
			{
				blEnable = false;
			}
			return blEnable;
		}

		public void SetUserPassword(string strPassword)
		{
			SetAttribute("UserPassword", "Value", strPassword);
		}
		public string GetUserPassword()
		{
			return GetAttribute("UserPassword", "Value");
		}
		public void SetPreviousUserPassword(string strPassword)
		{
			SetAttribute("UserPassword", "PreviousValue", strPassword);
		}
		public string GetPreviousUserPassword()
		{
			return GetAttribute("UserPassword", "PreviousValue");
		}


		public void SetBootSeqenceEnable(bool Enable)
		{
			string strEnable = string.Empty;
			if(Enable == true)
			{
				strEnable = "Yes";
			}
			else
			{
				strEnable = "No";
			}
			SetAttribute("BootSequence", "Enable", strEnable);
		}

		public bool GetBootSeqenceEnable()
		{
			bool blEnable = false;
			string strTempValue = GetAttribute("BootSequence", "Enable");

			if(strTempValue == "Yes")
			{
				blEnable = true;
			}
			else
			{
				blEnable = false;
			}
			return blEnable;
		}

		/// <summary>
		/// Replaces the BootSequence element's children with one Item per device, in list order.
		/// Enum values are written by name, so [HDD, NETWORK] becomes Item BootDevice="HDD"
		/// followed by Item BootDevice="NETWORK".
		/// </summary>
		public void SetBootSeqence(List<CommLib.BootSeqDev> listDevice)
		{
			XElement objXmlDoc = XElement.Load(_strFilePath);
			try
			{
				var objItem = from p1 in objXmlDoc.Elements() where p1.Attribute("Name").Value.ToLower() == _profilename.ToLower() select p1;
				var objBIOSNode = from p2 in objItem.ElementAt(0).Elements() where p2.Attribute("Name").Value == "BIOS" select p2;
				var objBootSeqenceNode = from e1 in objBIOSNode.ElementAt(0).Elements() where e1.Attribute("Name").Value == "BootSequence" select e1;

				// Clearing first keeps the stored order equal to the list rather than appending to
				// the old sequence.
				objBootSeqenceNode.ElementAt(0).RemoveNodes();

				foreach(CommLib.BootSeqDev objDev in listDevice)
				{
					objBootSeqenceNode.ElementAt(0).Add(new XElement("Item", new XAttribute("BootDevice", objDev.ToString())));
				}

				// Saving happens only when every step succeeded; the empty catch means a missing
				// profile or node leaves the file unchanged and reports no error.
				objXmlDoc.Save(_strFilePath);
			}
			catch (Exception)
			{
				
			}
		}
		public List<CommLib.BootSeqDev> GetBootSeqence()
		{
			List<CommLib.BootSeqDev> objList = new List<CommLib.BootSeqDev>();

			XElement objXmlDoc = XElement.Load(_strFilePath);

			try
			{
				var objItem = from p1 in objXmlDoc.Elements() where p1.Attribute("Name").Value.ToLower() == _profilename.ToLower() select p1;
				var objBIOSNode = from p2 in objItem.ElementAt(0).Elements() where p2.Attribute("Name").Value == "BIOS" select p2;
				var objBootSeqenceNode = from e1 in objBIOSNode.ElementAt(0).Elements() where e1.Attribute("Name").Value == "BootSequence" select e1;
				// Elements() on the query returns the children of every matching BootSequence
				// node, not only the first, and an Item without a BootDevice attribute throws,
				// ending the loop with whatever was collected so far.
				var queryItem = from e2 in objBootSeqenceNode.Elements() select e2.Attribute("BootDevice").Value;
				foreach(string strDev in queryItem)
				{
					// Only these six names are read back; any other text, including a different
					// letter case, is dropped, so the returned list can be shorter than the stored
					// one.
					switch(strDev)
					{
						case "HDD":
							objList.Add(CommLib.BootSeqDev.HDD);
							break;
						case "ODD":
							objList.Add(CommLib.BootSeqDev.ODD);
							break;
						case "USBHDD":
							objList.Add(CommLib.BootSeqDev.USBHDD);
							break;
						case "USBODD":
							objList.Add(CommLib.BootSeqDev.USBODD);
							break;
						case "NETWORK":
							objList.Add(CommLib.BootSeqDev.NETWORK);
							break;
						case "USBFDD":
							objList.Add(CommLib.BootSeqDev.USBFDD);
							break;
						default:
							break;
					}
				}
			}
			catch (Exception)
			{
				
			}
			return objList;
		}

		public void SetAssetTagEnable(bool Enable)
		{
			string strEnable = string.Empty;
			if(Enable == true)
			{
				strEnable = "Yes";
			}
			else
			{
				strEnable = "No";
			}
			SetAttribute("AssetTag", "Enable", strEnable);
		}

		public bool GetAssetTagEnable()
		{
			bool blEnable = false;
			string strTempValue = GetAttribute("AssetTag", "Enable");

			if(strTempValue == "Yes")
			{
				blEnable = true;
			}
			else
			{
				blEnable = false;
			}
			return blEnable;
		}
		/// <summary>
		/// The value goes through SetAttribute, so a null tag is stored as an empty string.
		/// </summary>
		public void SetAssetTag(string strAssetTag)
		{
			SetAttribute("AssetTag", "Value", strAssetTag);
		}
		public string GetAssetTag()
		{
			return GetAttribute("AssetTag", "Value");
		}
    }
}
