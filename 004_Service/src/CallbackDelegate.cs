/*
 * Declares delegate types that carry agent records, UUID strings, message lists or diagnosis
 * results between parts of the service. The file holds no logic, so each declaration sets just the
 * signature a handler method must match to be invoked through it.
 */
using System.Collections.Generic;
using System.Timers;
using CommLib;

namespace WcfConsoleService
{
    public delegate void InitDataCallback(string strAuthKey);
    public delegate void SendUnmanagedListToClient();
    public delegate void SendMsgToUI(List<string> msg);
    public delegate void SendAgentsToUIByWorkItem(RemoteAgentInfo remotedata);
    public delegate void DeleteAgentInDictionaryCallBack(string strUUID);
    public delegate void UpdateUIOnlineStatusCallback(string strUUID);
    public delegate void AddManagedAgentCallback(RemoteAgentInfo agentInfo);
    /// <summary>
    /// Unlike most delegates here, this returns a bool, so the invoked handler answers a yes-or-no
    /// question about one UUID.
    /// </summary>
    public delegate bool IsManagedAgentCallback(string strUUID);
    public delegate void CopyAgentDataIntoManagedCallback(RemoteAgentInfo remoteData);
    public delegate RemoteAgentInfo GetAgentInfoInServiceByUUIDCallback(string strUUID);
    /// <summary>
    /// The SortedDictionary hands handlers its entries in ascending string-key order.
    /// </summary>
    public delegate void SendAgentsDictionaryToUIByWorkItem(SortedDictionary<string, RemoteAgentInfo> remotedata);
    public delegate bool IsAgentOnlineCallback(string strUUID);
    public delegate void UpdateOnlineStatusCallback(string strUUID, bool online);
    public delegate void SendDiagnosisWCFCheckCallback(string strUUID, string strSNMPID, DiagnosisWCFResult dWCFResult);

    public delegate void AddToUnCertificateListCallback(string strUUID);
    public delegate void AddManagedAgentToDictionaryForceCallback(RemoteAgentInfo remotedata);
    public delegate void MoveAgentFromUnmanagedToManagedCallBack(string strUUID);
    public delegate void RemoveDiagnosisUUIDCallback(string strUUID);

    /// <summary>
    /// Pairs a Managed value with the agent data, so one handler receives both in a single call.
    /// </summary>
    public delegate void UpdateAgentToServiceByWorkItem(Managed managestate, RemoteAgentInfo remotedata);
    public delegate bool IsExistedInUnCertificateListCallback(string strUUID);
}
