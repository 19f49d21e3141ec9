using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace LoginManagerService.XML.ListaZmian_1_0 {

  /// <remarks/>
  [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://vendor.example/Vendor/LoginManager/ListaZmian_1-0")]
  [System.Xml.Serialization.XmlRootAttribute(Namespace="http://vendor.example/Vendor/LoginManager/ListaZmian_1-0", IsNullable=false)]
  [Serializable()]
  [DebuggerStepThrough()]
  [DesignerCategory("code")]
  [GeneratedCode("xsd", "4.6.1055.0")]
  public class ListaZmian {

    private ListaZmianWersja[] wersjaField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("Wersja")]
    public ListaZmianWersja[] Wersja {
      get {
        return this.wersjaField;
      }
      set {
        this.wersjaField = value;
      }
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/Vendor/LoginManager/ListaZmian_1-0")]
  [Serializable()]
  [DebuggerStepThrough()]
  [DesignerCategory("code")]
  [GeneratedCode("xsd", "4.6.1055.0")]
  public class ListaZmianWersja {

    private ListaZmianWersjaZmiana[] zmianaField;

    private string wersjaField;

    /// <remarks/>
    [System.Xml.Serialization.XmlElementAttribute("Zmiana")]
    public ListaZmianWersjaZmiana[] Zmiana {
      get {
        return this.zmianaField;
      }
      set {
        this.zmianaField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string wersja {
      get {
        return this.wersjaField;
      }
      set {
        this.wersjaField = value;
      }
    }
  }

  /// <remarks/>
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://vendor.example/Vendor/LoginManager/ListaZmian_1-0")]
  [Serializable()]
  [DebuggerStepThrough()]
  [DesignerCategory("code")]
  [GeneratedCode("xsd", "4.6.1055.0")]
  public class ListaZmianWersjaZmiana {

    private string modulField;

    private string valueField;

    /// <remarks/>
    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string modul {
      get {
        return this.modulField;
      }
      set {
        this.modulField = value;
      }
    }

    /// <remarks/>
    [System.Xml.Serialization.XmlTextAttribute()]
    public string Value {
      get {
        return this.valueField;
      }
      set {
        this.valueField = value;
      }
    }
  }
}//LoginManagerService.XML.ListaZmian_1_0
