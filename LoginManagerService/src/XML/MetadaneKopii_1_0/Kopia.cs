using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace LoginManagerService.XML.MetadaneKopii_1_0 {
  using System.Xml.Serialization;

  /// <remarks/>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://vendor.example/Vendor/LoginManager/MetadaneKopii_1-0")]
  [System.Xml.Serialization.XmlRootAttribute(Namespace="http://vendor.example/Vendor/LoginManager/MetadaneKopii_1-0", IsNullable=false)]
  [Serializable()]
  [DebuggerStepThrough()]
  [DesignerCategory("code")]
  [GeneratedCode("xsd", "4.6.1055.0")]
  public class Kopia {
    
    private string wersjaSystemuField;
    
    private string wersjaLaucheraField;
    
    private string wersjaLoginManagerField;
    
    private TRodzajKopii rodzajKopiiField;
    
    private string opisField;
    
    private string opcjeField;

    private DateTime dataField;

    private TBaza[] bazaField;
    
    private string rodzajDokumentuField;
    
    public Kopia() {
      this.rodzajDokumentuField = "MetadaneKopii_1-0";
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
    public string WersjaLauchera {
      get {
        return this.wersjaLaucheraField;
      }
      set {
        this.wersjaLaucheraField = value;
      }
    }
    
    /// <remarks/>
    public string WersjaLoginManager {
      get {
        return this.wersjaLoginManagerField;
      }
      set {
        this.wersjaLoginManagerField = value;
      }
    }
    
    /// <remarks/>
    public TRodzajKopii RodzajKopii {
      get {
        return this.rodzajKopiiField;
      }
      set {
        this.rodzajKopiiField = value;
      }
    }
    
    /// <remarks/>
    public string Opis {
      get {
        return this.opisField;
      }
      set {
        this.opisField = value;
      }
    }
    
    /// <remarks/>
    public string Opcje {
      get {
        return this.opcjeField;
      }
      set {
        this.opcjeField = value;
      }
    }
    
    /// <remarks/>
    public System.DateTime Data {
      get {
        return this.dataField;
      }
      set {
        this.dataField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("Baza")]
    public TBaza[] Baza {
      get {
        return this.bazaField;
      }
      set {
        this.bazaField = value;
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
}//LoginManagerService.XML.MetadaneKopii_1_0
