/*
 * One SQL Server database, identified by server and catalog, together with every source that
 * resolves to it.
 */
using System.Collections.Generic;

namespace LoginManagerService.ObslugaBaz
{


    public class BazaWSQLServer
    {
        public string DataSource { get; set; }
        public string InitialCatalog { get; set; }
        public List<ZrodloBazy> Zrodla { get; set; }
    }
}
