/*
 * Five-valued enum whose first member, LicencjaPoprawna, is zero, so a default or unassigned value
 * of this type reads as that member.
 */
using LoginManagerService.XML.LicencjaInfra_1_0;
using System.Xml.Serialization;
using System.Security.Cryptography.Xml;
using System.Security.Cryptography.X509Certificates;
using InfraLauncherContracts;

namespace LoginManagerService.ObslugaLicencji {
    public enum WeryfikacjaLicencjiEnum {
        LicencjaPoprawna,
        BrakLicencji,
        PlikLicencjiStracilWaznosc,
        LicencjaNaSystemStracilaWaznosc,
        OsiagnietoLimitUzytkownikow
    }
}
