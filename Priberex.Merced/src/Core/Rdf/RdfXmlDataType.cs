/*
 * Holds an optional type attribute and an optional language attribute, with value equality on
 * their text rather than on the attribute objects.
 */
using System.Xml.Linq;

namespace Priberex.Merced.Core.Rdf {
  public struct RdfXmlDataType : System.IEquatable<RdfXmlDataType> {
    private readonly XAttribute _xsdType;
    private readonly XAttribute _language;
    public RdfXmlDataType(XAttribute xsdType, XAttribute language) {
      _xsdType = xsdType;
      _language = language;
    }
    /// <summary>
    /// Type "int" with language "en" gives "int#en"; null parts add nothing, so the default struct
    /// gives an empty string.
    /// </summary>
    public override string ToString() {
      return
        (this._xsdType != null ? this._xsdType.Value : string.Empty) +
        (this._language != null ? "#" + this._language.Value : string.Empty);
    }
    /// <summary>
    /// Compares the joined text, so type "a#b" alone equals type "a" with language "b".
    /// </summary>
    public bool Equals(RdfXmlDataType dataType) {
      return this.ToString() == dataType.ToString();
    }
    public override bool Equals(object o) {
      return o is RdfXmlDataType && this.Equals((RdfXmlDataType)o);
    }
    /// <summary>
    /// Hashes the same string that Equals compares.
    /// </summary>
    public override int GetHashCode() {
      return this.ToString().GetHashCode();
    }
    public static bool operator ==(RdfXmlDataType dt0, RdfXmlDataType dt1) {
      return dt0.Equals(dt1);
    }
    public static bool operator !=(RdfXmlDataType dt0, RdfXmlDataType dt1) {
      return !dt0.Equals(dt1);
    }
    public XAttribute XsdType {
      get { return this._xsdType; }
    }
    public XAttribute Language {
      get { return this._language; }
    }
  }
}
