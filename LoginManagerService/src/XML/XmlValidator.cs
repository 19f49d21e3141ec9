using System.Collections.Generic;
using System.Xml;
using System.Xml.Schema;

namespace LoginManagerService.XML {
  /// <summary>
  /// Klasa używana do walidacji pliku metadanych przeciw schematowi XSD.
  /// </summary>
  internal class XmlValidator {
    /// <summary>
    /// Lista wszystkich błędów walidacji.
    /// </summary>
    List<string> xmlValidationErrorList = new List<string>();

    /// <summary>
    /// Waliduje plik XML przeciw schematowi XSD. Zwraca listę błędów walidacji.
    /// </summary>
    /// <param name="xml">Dokument XML</param>
    /// <param name="schemaFile">Ścieżka do schematu</param>
    /// <returns>Metoda zwraca listę błędów warunku walidacji.</returns>
    public string[] Validate(XmlDocument xml, string schemaFile) {
      // The error list is shared state, so one instance must not validate on two threads at once.
      xmlValidationErrorList.Clear();
      var xss = new XmlSchemaSet();
      // Includes and imports in the schema resolve to files or to resources embedded next to the
      // XSD type.
      xss.XmlResolver = new ResourcesXmlResolver(typeof(XSD.XSD));
      var settings = new XmlReaderSettings();
      xss.Add(null, schemaFile);

      // This replaces any schemas already attached to the document.
      xml.Schemas = xss;
      xml.Validate(XmlReaderSettings_ValidationEventHandler);
      
      return xmlValidationErrorList.ToArray();
    }

    /// <summary>
    /// Obsługa zdarzeń walidacji XML.
    /// </summary>
    /// <param name="sender">Wymaganie - obiekt wysyłający zdarzenie nie używany w metodzie.</param>
    /// <param name="e">Argumenty zdarzenia walidacji XML.</param>
    void XmlReaderSettings_ValidationEventHandler(object sender, ValidationEventArgs e) {
      // Warnings are ignored; only errors are returned.
      if (e.Severity == XmlSeverityType.Error)
        xmlValidationErrorList.Add(e.Message);
    }
  }
}//LoginManagerService.XML
