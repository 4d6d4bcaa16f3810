/*
 * Declares software queries that narrow by publisher and then by software name. It also lists
 * publishers and the software under one publisher.
 */
using System.Collections.Generic;

namespace AssMgr
{
    public interface ISoftwareAssMgr
    {
        List<string> GetAllSoftwarePublisher();
        List<string> GetAllSoftwareByPublisher(string strPublisher);
        List<AssSoftware> Query();
        List<AssSoftware> Query(string strPublisher);
        List<AssSoftware> Query(string strPublisher, string strSoftwareName);
    }
}
