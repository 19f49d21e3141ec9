using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace LoginManagerService.XML.MetadaneKopii_1_0 {

  /// <remarks/>
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/Vendor/LoginManager/MetadaneKopii_1-0")]
  [Serializable()]
  [DebuggerStepThrough()]
  [DesignerCategory("code")]
  [GeneratedCode("xsd", "4.6.1055.0")]
  public class TBaza {

    private string idField;

    private string typField;

    private string plikField;

    /// <remarks/>
    public string Id {
      get {
        return this.idField;
      }
      set {
        this.idField = value;
      }
    }

    /// <remarks/>
    public string Typ {
      get {
        return this.typField;
      }
      set {
        this.typField = value;
      }
    }

    /// <remarks/>
    public string Plik {
      get {
        return this.plikField;
      }
      set {
        this.plikField = value;
      }
    }
  }
}//LoginManagerService.XML.MetadaneKopii_1_0
