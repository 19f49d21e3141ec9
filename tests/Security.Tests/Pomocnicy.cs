/*
 * Gives tests file-system and network locations: the repository root, found by walking up from the
 * test binaries to the folder holding Security.sln, unique temporary folders, a temporary folder
 * holding a copy of the built SelfHostedWebServer plugin, and a free loopback port.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;

namespace Security.Tests {
    /// <summary>Paths and ports shared by the tests.</summary>
    public static class Pomocnicy {
        public static string KatalogRepozytorium() {
            DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while(!File.Exists(Path.Combine(d.FullName, "Security.sln"))) {
                d = d.Parent;
            }
            return d.FullName;
        }

        public static string NowyFolder() {
            // A new GUID for each call, so folders never collide.
            string folder = Path.Combine(Path.GetTempPath(), "SecurityTests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        public static string FolderZWtyczkaSHWS() {
            string folder = NowyFolder();
            // The plugin built in the repository under stubs.
            string dll = Path.Combine(KatalogRepozytorium(), "stubs", "SelfHostedWebServer", "bin", "Debug", "net48", "SelfHostedWebServer.dll");
            File.Copy(dll, Path.Combine(folder, "SelfHostedWebServer.dll"));
            return folder;
        }

        public static int WolnyPort() {
            // Port 0 makes the system pick a free port. The listener is stopped before returning
            // so that the caller can bind that port.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
