using EUslugiSvc;
using ZensaRex;
using LoginManagerService.EUslugiSvc;
using LoginManagerServiceContracts;
using System.Data.SqlClient;
using System.Net.NetworkInformation;
using System.ServiceModel;
using System.ServiceModel.Description;
using System.ServiceProcess;
using System.IO.Compression;
using WSInfraLicencje;
using System.Xml.Serialization;
using Quartz;
using Quartz.Impl;
using System.Security.Cryptography;
using InfraAktualizacjaContracts;
using System.Net.Sockets;
using ICSharpCode.SharpZipLib.Zip;
using FluentFTP;
using System.Configuration.Install;

namespace LoginManagerService
{
    /// <summary>
    /// Holds the TCP endpoint settings as plain auto-properties, with no defaults beyond zero and
    /// null.
    /// </summary>
    internal class KonfiguracjaTCP
    {
        /// <summary>
        /// Any int is accepted here, while a TCP port only makes sense from 0 to 65535.
        /// </summary>
        public int Port { get; set; }
        /// <summary>
        /// Kept as text and not parsed here.
        /// </summary>
        public string AdresIp { get; set; }
    }
}
