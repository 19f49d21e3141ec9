/*
 * Holds a port number and an IP address string as two settable values.
 */
namespace LoginManagerService
{
    internal class KonfiguracjaTCP
    {
        public int Port { get; set; }
        public string AdresIp { get; set; }
    }
}
