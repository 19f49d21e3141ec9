// Stand-in for Microsoft SQL Server, which can't be had here: a small TDS server on 127.0.0.1 that speaks
// enough of the protocol for System.Data.SqlClient and hands the statements to SQLite, one file per database.
// Usage: SqlServerStandIn.exe <port> <data folder> [database to create when missing ...]
using System;
using System.Threading;

namespace SqlServerStandIn {
    public static class Program {
        public static void Main(string[] args) {
            if(args.Length < 2) {
                Console.Error.WriteLine("SqlServerStandIn.exe <port> <data folder> [database ...]");
                Environment.Exit(2);
            }
            SerwerTds serwer = new SerwerTds(int.Parse(args[0]), args[1]);
            for(int i = 2; i < args.Length; i++) {
                serwer.UtworzBazeJesliBrak(args[i]);
            }
            serwer.Uruchom();
            Console.WriteLine("SQL Server stand-in on 127.0.0.1:" + serwer.Port + ", data in " + args[1]);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
