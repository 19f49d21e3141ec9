/*
 * Contract for a web server that the host starts at a URI and stops.
 */
using System;

namespace LoginManagerWebServiceContracts {
    public interface ISelfHostedWebServer {
        string Start(Uri uri);
        bool Stop();
    }
}
