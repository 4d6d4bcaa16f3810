namespace CommLib
{
    /// <summary>
    /// Outcome of the console's WCF check of an agent. The callers' spellings of one outcome are
    /// aliases (the value is only compared).
    /// </summary>
    public enum DiagnosisWCFResult
    {
        OK = 0,
        Offline,
        Firewall,
        CertificateNotMatched,

        WCFSucess = OK,
        WCFFailed_Firewall = Firewall,
        WCFFailed_Certificate = CertificateNotMatched,
    }
}
