using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace LoginManagerService.XML.LicencjaInfra_1_0 {

  /// <remarks/>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://vendor.example/Vendor/LoginManager/LicencjaInfra_1-0")]
  [System.Xml.Serialization.XmlRootAttribute(Namespace="http://vendor.example/Vendor/LoginManager/LicencjaInfra_1-0", IsNullable=false)]
  [Serializable()]
  [DebuggerStepThrough()]
  [DesignerCategory("code")]
  [GeneratedCode("xsd", "4.6.1055.0")]
  public class Licencja {

    private string idLicencjiField;

    private DateTime dataWaznosciPlikuLicencjiField;

    private LicencjaSystem[] systemyField;

    private SignatureType signatureField;

    private string rodzajDokumentuField;

    public Licencja() {
      this.rodzajDokumentuField = "LicencjaInfra_1-0";
    }

    /// <remarks/>
    public string IdLicencji {
      get {
        return this.idLicencjiField;
      }
      set {
        this.idLicencjiField = value;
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
    [System.Xml.Serialization.XmlArrayItemAttribute("System", IsNullable=false)]
    public LicencjaSystem[] Systemy {
      get {
        return this.systemyField;
      }
      set {
        this.systemyField = value;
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

  /// <remarks/>
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/Vendor/LoginManager/LicencjaInfra_1-0")]
  [Serializable()]
  [DebuggerStepThrough()]
  [DesignerCategory("code")]
  [GeneratedCode("xsd", "4.6.1055.0")]
  public class LicencjaSystem {

    private string symbolField;

    private DateTime? dataZakonczeniaField;

    private int? iloscUzytkownikowField;

    /// <remarks/>
    public string Symbol {
      get {
        return this.symbolField;
      }
      set {
        this.symbolField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(DataType="date", IsNullable=true)]
    public DateTime? DataZakonczenia {
      get {
        return this.dataZakonczeniaField;
      }
      set {
        this.dataZakonczeniaField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(IsNullable=true)]
    public int? IloscUzytkownikow {
      get {
        return this.iloscUzytkownikowField;
      }
      set {
        this.iloscUzytkownikowField = value;
      }
    }
  }
}//LoginManagerService.XML.LicencjaInfra_1_0
