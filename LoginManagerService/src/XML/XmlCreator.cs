using System.IO;
using System.Threading;
using System.Xml;
using System.Xml.Serialization;

namespace LoginManagerService.XML {

  /// <summary>
  /// Klasa używana do odwoływania się do operacji serializacji / deserializacji dokumentów.
  /// Nie wykorzystuje styli (XSLT) i wykonuje szybkie operacje.
  /// </summary>
  public class XmlCreator<T> {
    /// <summary>
    /// Serializator.
    /// </summary>
    private XmlSerializer serializer;

    /// <summary>
    /// Używany do sygnalizowania końca tworzenia klasy.
    /// </summary>
    private ManualResetEvent xmlSerializerResetEvent;

    /// <summary>
    /// Czas oczekiwania na event gotowości serializatora.
    /// </summary>
    private const int TimeToWaitIfNoSerializer = 2000;

    /// <summary>
    /// Inicjalizacja nowej instancji klasy <see cref="XmlCreator{T}"/>; asynchronicznie lub synchronicznie.
    /// </summary>
    /// <param name="asyncInit">Jeżeli ustawione na true inicjalizacja zachodzi asynchronicznie.</param>
    public XmlCreator(bool asyncInit) {
      xmlSerializerResetEvent = new ManualResetEvent(false);

      // Runs synchronously if async was not requested or the thread pool refused the work item.
      if (!asyncInit || !ThreadPool.QueueUserWorkItem(CreateXmlSerializer)) {
        CreateXmlSerializer(null); // jeśli asyncInit == false lub nie skolejkowano to wykonaj synchronicznie.
      } // if ...
    } // XmlCreator ...

    /// <summary>
    /// Tworzy serializator.
    /// </summary>
    /// <param name="state">Wymagane - obiekt dla metody rozpoczynającej tę metodę nie używany przez metodę.</param>
    private void CreateXmlSerializer(object state) {
      serializer = new XmlSerializer(typeof(T));
      xmlSerializerResetEvent.Set();
    } // CreateXmlSerializer ...

    /// <summary>
    /// Tworzy XmlDocument z dokumentu typu wskazanego(T).
    /// </summary>
    /// <param name="document">Dokument typu T.</param>
    /// <returns>Zwraca dokument XML.</returns>
    public XmlDocument Create(T document) {
      // After 2 s without a ready serializer, one is built on this thread; both threads may then
      // assign serializer.
      if (!xmlSerializerResetEvent.WaitOne(TimeToWaitIfNoSerializer, false)) {
        CreateXmlSerializer(null);
      } // if

      var newDocument = new XmlDocument();
      using (var memoryStream = new MemoryStream()) {
        serializer.Serialize(memoryStream, document);
        memoryStream.Position = 0;
        using (var xmlReader = XmlReader.Create(memoryStream)) {
          newDocument.Load(xmlReader);

          //Ustawienie kodowania UTF-8 w deklaracji dokumentu
          AddUtf8EncodingToXmlDeclaration(newDocument);

          // Explicit Close inside using is redundant but harmless.
          xmlReader.Close();
        }
        memoryStream.Close();
      }
      return newDocument;
    } // Create ...

    /// <summary>
    /// Tworzy z dokumentu XmlDocument obiekt typu wskazanego(T).
    /// </summary>
    /// <param name="document">Dokument XML.</param>
    /// <returns>Zwraca instancję obiektu wskazanego przez T.</returns>
    public T Create(XmlDocument document) {
      if (!xmlSerializerResetEvent.WaitOne(TimeToWaitIfNoSerializer, false)) {
        CreateXmlSerializer(null);
      } // if
      T result = default(T);
      using (var memoryStream = new MemoryStream()) {
        document.Save(memoryStream);

        memoryStream.Position = 0;
        // The document is saved and reparsed through a stream because XmlSerializer reads from a
        // stream or reader, not from XmlDocument.
        result = (T)serializer.Deserialize(memoryStream);
        memoryStream.Close();
      }
      return result;
    } // Create ...

    /// <summary>
    /// Ustawia kodowanie UTF-8 w deklaracji dokumentu XML, jeżeli dokument posiada deklarację.
    /// </summary>
    /// <param name="xmlDocument">Dokument XML.</param>
    private void AddUtf8EncodingToXmlDeclaration(XmlDocument xmlDocument) {
      // FirstChild is assumed non-null, which holds for the output of XmlSerializer.
      if (xmlDocument.FirstChild.OuterXml.StartsWith("<?xml")) {
        // Sprawdź, czy istnieje deklaracja
        ((XmlDeclaration)xmlDocument.FirstChild).Encoding = "UTF-8"; // Ustaw kodowanie UTF-8
      } // if
    } // AddUtf8EncodingToXmlDeclaration ...
  } // XmlCreator ...
}//XML
