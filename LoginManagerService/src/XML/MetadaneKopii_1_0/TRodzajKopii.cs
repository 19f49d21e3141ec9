namespace LoginManagerService.XML.MetadaneKopii_1_0 {
    using System.Xml.Serialization;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.6.1055.0")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://infra.pl/Infra/LoginManager/MetadaneKopii_1-0")]
    public enum TRodzajKopii {
        
        Automatyczna,
        
        Uzytkownika,
        
        Specjalna,
    }
}
