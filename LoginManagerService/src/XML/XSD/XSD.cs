namespace LoginManagerService.XML.XSD {
	/// <summary>
	/// Marker type whose namespace is where the resolver looks for embedded schema resources.
	/// </summary>
	class XSD {
	}//XSD
}//LoginManagerService.XML.XSD
