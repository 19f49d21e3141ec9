/*
 * Shared contracts for a launcher service reached over .NET Remoting: one remoting exception, two
 * serializable data classes and two interfaces. IInfraLauncher returns version numbers, raw byte
 * arrays for the installer and program files, and update details, and takes login and password for
 * the permission and install calls. Progress comes from a separate IPostepInstalacji object that
 * hands back StatusInstalacji values. Types marked [Serializable] can be copied by value to the
 * other side of the remoting boundary.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.Remoting;

namespace InfraLauncherContracts
{
    /// <summary>
    /// Deriving from RemotingException lets callers catch it together with other remoting failures.
    /// </summary>
    [Serializable]
    public class AktualizacjaWTokuException : RemotingException 
    {
        public AktualizacjaWTokuException()
            : base()
        {
        }

        public AktualizacjaWTokuException(string message)
            : base(message)
        {
        }

        public AktualizacjaWTokuException(string message, Exception inner)
            : base(message, inner)
        {
        }

        /// <summary>
        /// Deserialization calls this constructor when the exception is rebuilt from a serialized
        /// stream, so without it the type could not cross the boundary.
        /// </summary>
        protected AktualizacjaWTokuException(
            System.Runtime.Serialization.SerializationInfo info,
            System.Runtime.Serialization.StreamingContext context) 
            : base(info, context)
        {
        }
    }

    /// <summary>
    /// Every property has a public getter and setter, so a serializer or the implementer can fill
    /// the fields in any order.
    /// </summary>
    [Serializable]
    public class DaneAktualizacji
    {
        public Version NumerWersji { get; set; }
        public DateTime DataWersji { get; set; }
        public string ListaZmian { get; set; }
        public string ListaZmianFormat { get; set; }
        public bool CzyWymagaZmianyStruktur { get; set; }
        public string Komentarz { get; set; }

        public Version PosiadanaWersjaNumer { get; set; }
        public DateTime PosiadanaWersjaDataWersji { get; set; }
        public DateTime PosiadanaWersjaDataInstalacji { get; set; }
    }

    [Serializable]
    public class StatusInstalacji
    {
        public string Wiadomosc { get; set; }
        public int ProcentZakonczenia { get; set; }
        public bool CzyZakonczona { get; set; }
        public bool CzyPowodzenie { get; set; }
    }

    public interface IInfraLauncher
    {
        Version LauncherDajNumerWersji();
        byte[] LauncherDajInstalator();

        bool AktualizacjaCzyOczekujeInstalacji();
        DaneAktualizacji AktualizacjaDajInformacje(string formatListyZmian);

        bool AktualizacjaCzyUprawniony(string login, string haslo);
        string AktualizacjaCzyMozeBycZainstalowana(string login, string haslo);
        void AktualizacjaZainstaluj(string login, string haslo);
        bool AktualizacjaCzyWToku();
        /// <summary>
        /// Progress comes back as its own interface object rather than a StatusInstalacji value.
        /// </summary>
        IPostepInstalacji AktualizacjaDajPostep();

        Version ProgramDajNumerWersji();
        byte[] ProgramPobierzPlikiProgramu();
    }

    public interface IPostepInstalacji
    {
        StatusInstalacji OczekujZmianyStatusu();
    }
}
