namespace LoginManagerService.XML.MetadaneAktualizacji_1_0 {
  using System.Xml;
  using System.Xml.Serialization;

  /// <summary>
  /// Podpis XML (xmldsig). Podpis jest sprawdzany na dokumencie XmlDocument, nie przez ten obiekt,
  /// więc jego treść jest przechowywana bez rozbioru.
  /// </summary>
  [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.w3.org/2000/09/xmldsig#")]
  [System.SerializableAttribute()]
  [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
  public class SignatureType {

    private XmlElement[] anyField;

    /// <remarks/>
    [System.Xml.Serialization.XmlAnyElementAttribute()]
    public XmlElement[] Any {
      get {
        return this.anyField;
      }
      set {
        this.anyField = value;
      }
    }
  }
}
