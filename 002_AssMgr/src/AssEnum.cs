/*
 * Declares the network adapter kinds and the comparison kinds that search conditions use.
 */
namespace AssMgr
{
    public enum NetworkAdapterType
    {
        LAN = 0,
        WLAN = 1,
        MobileBroadband = 2,
    }

    public enum SearchConditionType
    {
        LessAndEqual = 0,
        LargeAndEqual = 1,
        Equal = 2,
    }
}
