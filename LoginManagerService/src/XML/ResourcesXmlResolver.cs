/*
 * Supplies schema files to XML validation: a relative URI with no base resolves against the
 * assembly's file path, and each resolved path is read from disk when it exists, otherwise from an
 * embedded resource. Setting credentials is refused.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Xml;

namespace LoginManagerService.XML {
  internal class ResourcesXmlResolver : XmlResolver {
    Type type;
    Assembly assembly;
    public ResourcesXmlResolver(Type typeInAssemblyWithTargetNamespace) {
      this.type = typeInAssemblyWithTargetNamespace;
      this.assembly = typeInAssemblyWithTargetNamespace.Assembly;
    }//ResourcesXmlResolver

    public override Uri ResolveUri(Uri baseUri, string relativeUri) {
      if (baseUri == null) {
        // With no base, a name like "a.xsd" resolves to that file in the assembly's directory.
        baseUri = new Uri(assembly.Location);
      }//if
      return base.ResolveUri(baseUri, relativeUri);
    }//ResolveUri

    public override ICredentials Credentials {
      set { throw new NotSupportedException(); }
    }//Credentials

    public override object GetEntity(Uri absoluteUri, string role, Type ofObjectToReturn) {
      string absolutePath = absoluteUri.LocalPath;
      Stream stream;
      if (File.Exists(absolutePath)) {
        stream = new FileStream(
          absolutePath,
          FileMode.Open,
          FileAccess.Read,
          FileShare.Read);
      }//if
      else {
        // The directory is dropped, and the resource name is scoped by the given type's namespace.
        stream = assembly.GetManifestResourceStream(
          type,
          Path.GetFileName(absolutePath));
      }//else
      return stream;
    }//GetEntity
  }//ResourcesXmlResolver
}//LoginManagerService.XML
