using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace LoginManagerService.XML.LicencjaAktualizacje_1_0 {

  /// <remarks/>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://vendor.example/Vendor/LoginManager/LicencjaAktualizacje_1-0")]
  [System.Xml.Serialization.XmlRootAttribute(Namespace="http://vendor.example/Vendor/LoginManager/LicencjaAktualizacje_1-0", IsNullable=false)]
  [Serializable()]
  [DebuggerStepThrough()]
  [DesignerCategory("code")]
  [GeneratedCode("xsd", "4.6.1055.0")]
  public class LicencjaAktualizacje {

    private string idLicencjiInfraField;

    private DateTime dataWaznosciPlikuLicencjiField;

    private DateTime aktualizacjeDostepneDoDniaField;

    private SignatureType signatureField;

    private string rodzajDokumentuField;

    public LicencjaAktualizacje() {
      this.rodzajDokumentuField = "LicencjaAktualizacje_1-0";
    }

    /// <remarks/>
    public string IdLicencjiInfra {
      get {
        return this.idLicencjiInfraField;
      }
      set {
        this.idLicencjiInfraField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public DateTime DataWaznosciPlikuLicencji {
      get {
        return this.dataWaznosciPlikuLicencjiField;
      }
      set {
        this.dataWaznosciPlikuLicencjiField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public DateTime AktualizacjeDostepneDoDnia {
      get {
        return this.aktualizacjeDostepneDoDniaField;
      }
      set {
        this.aktualizacjeDostepneDoDniaField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(Namespace="http://www.w3.org/2000/09/xmldsig#")]
    public SignatureType Signature {
      get {
        return this.signatureField;
      }
      set {
        this.signatureField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string RodzajDokumentu {
      get {
        return this.rodzajDokumentuField;
      }
      set {
        this.rodzajDokumentuField = value;
      }
    }
  }
}//LoginManagerService.XML.LicencjaAktualizacje_1_0
