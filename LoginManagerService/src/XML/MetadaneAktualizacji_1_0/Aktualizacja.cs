using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace LoginManagerService.XML.MetadaneAktualizacji_1_0 {
  using System.Xml.Serialization;

  /// <remarks/>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://vendor.example/Vendor/LoginManager/MetadaneAktualizacji_1-0")]
  [System.Xml.Serialization.XmlRootAttribute(Namespace="http://vendor.example/Vendor/LoginManager/MetadaneAktualizacji_1-0", IsNullable=false)]
  [Serializable()]
  [DebuggerStepThrough()]
  [DesignerCategory("code")]
  [GeneratedCode("xsd", "4.6.1055.0")]
  public class Aktualizacja {    
    private DateTime dataWersjiField;
    
    private string wersjaSystemuField;
    
    private string wersjaLauncheraField;

    private string plikZipSystemuField;

    private string plikZipSystemuSHA1Field;

    private string plikInstalacyjnyLauncheraField;
    
    private string plikInstalacyjnyLauncheraSHA1Field;
    
    private string plikWydrukowField;
    
    private string plikUprawnienField;
    
    private string plikDllAktualizacjiField;
    
    private string plikDllAktualizacjiSHA1Field;
    
    private string plikListyZmianField;

    private SignatureType signatureField;
    
    private string rodzajDokumentuField;
    
    public Aktualizacja() {
      this.rodzajDokumentuField = "MetadaneAktualizacji_1-0";
    }
    
    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute(DataType="date")]
    public DateTime DataWersji {
      get {
        return this.dataWersjiField;
      }
      set {
        this.dataWersjiField = value;
      }
    }
    
    /// <remarks/>
    public string WersjaSystemu {
      get {
        return this.wersjaSystemuField;
      }
      set {
        this.wersjaSystemuField = value;
      }
    }
    
    /// <remarks/>
    public string WersjaLaunchera {
      get {
        return this.wersjaLauncheraField;
      }
      set {
        this.wersjaLauncheraField = value;
      }
    }

    /// <remarks/>
    public string PlikZipSystemu {
      get {
        return this.plikZipSystemuField;
      }
      set {
        this.plikZipSystemuField = value;
      }
    }

    /// <remarks/>
    public string PlikZipSystemuSHA1 {
      get {
        return this.plikZipSystemuSHA1Field;
      }
      set {
        this.plikZipSystemuSHA1Field = value;
      }
    }

    /// <remarks/>
    public string PlikInstalacyjnyLaunchera {
      get {
        return this.plikInstalacyjnyLauncheraField;
      }
      set {
        this.plikInstalacyjnyLauncheraField = value;
      }
    }
    
    /// <remarks/>
    public string PlikInstalacyjnyLauncheraSHA1 {
      get {
        return this.plikInstalacyjnyLauncheraSHA1Field;
      }
      set {
        this.plikInstalacyjnyLauncheraSHA1Field = value;
      }
    }
    
    /// <remarks/>
    public string PlikWydrukow {
      get {
        return this.plikWydrukowField;
      }
      set {
        this.plikWydrukowField = value;
      }
    }

    /// <remarks/>
    public string PlikUprawnien {
      get {
        return this.plikUprawnienField;
      }
      set {
        this.plikUprawnienField = value;
      }
    }

    /// <remarks/>
    public string PlikDllAktualizacji {
      get {
        return this.plikDllAktualizacjiField;
      }
      set {
        this.plikDllAktualizacjiField = value;
      }
    }
    
    /// <remarks/>
    public string PlikDllAktualizacjiSHA1 {
      get {
        return this.plikDllAktualizacjiSHA1Field;
      }
      set {
        this.plikDllAktualizacjiSHA1Field = value;
      }
    }
    
    /// <remarks/>
    public string PlikListyZmian {
      get {
        return this.plikListyZmianField;
      }
      set {
        this.plikListyZmianField = value;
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
}//LoginManagerService.XML.MetadaneAktualizacji_1_0
