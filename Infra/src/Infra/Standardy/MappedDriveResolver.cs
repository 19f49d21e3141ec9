using System.IO;

namespace Infra.Standardy
{
    public static class MappedDriveResolver
    {
        /// <summary>Czy ścieżka leży na dysku sieciowym (ścieżka UNC albo dysk zmapowany).</summary>
        public static bool IsNetworkDrive(string path)
        {
            if (path.StartsWith(@"\\") || path.StartsWith("//"))
            {
                return true;
            }
            return new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))).DriveType == DriveType.Network;
        }
    }
}
