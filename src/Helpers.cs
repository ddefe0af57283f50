using System;
using System.IO;
using System.IO.Compression;
using System.Xml;
using System.Xml.Xsl;
using System.Text;
using System.Security.Cryptography;
using System.Globalization;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;

namespace Microsoft.VALMETRO
{
	internal static class Utilities
	{
		/// <summary>
		/// Removes surrounding double quotes.  Null or empty input is returned as is.
		/// </summary>
		/// <param name="s"></param>
		/// <returns></returns>
		internal static string RemoveQuotes(string s)
		{
			if (string.IsNullOrEmpty(s)) return s;
			// Trim strips every leading and trailing quote, not one pair, so "\"\"a\"" gives "a"
			// and an unbalanced "\"a" gives "a".
			return s.Trim(@"""".ToCharArray());
		}

		public static CultureInfo Culture_EnUS = new CultureInfo("en-US");

		/// <summary>
		/// en-us culture info.
		/// </summary>
		/// <returns></returns>
		public static CultureInfo GetFormatProvider()
		{
			return Culture_EnUS;
		}

		internal static string StringToUpper(string s)
		{
			if (!string.IsNullOrEmpty(s)) {
				// Enforce that this always uses CultureInfo.InvariantCulture.
				// Although this isn't really required, 
				// some functions depend it and it is a good standard.
				return s.ToUpperInvariant();
			}
			return s;
		}

		/// <summary>
		/// Produce an MD5 hash from a byte array.
		/// </summary>
		/// <param name="b">Bytes to md5 hash</param>
		/// <returns>A Guid containing the MD5</returns>
		internal static Guid GetMD5HashFromBytes(byte[] b)
		{
			if (b == null) return System.Guid.Empty;

			// The first three Guid fields read their bytes little-endian, so ToString does not
			// show the digest bytes in order.
			return new Guid((new MD5CryptoServiceProvider()).ComputeHash(b));
		}

		/// <summary>
		/// Produce an MD5 hash from a string.
		/// </summary>
		/// <param name="s">String to md5 hash</param>
		/// <returns>A Guid containing the MD5</returns>
		internal static Guid GetMD5HashFromString(string s)
		{
			// Empty and null both give Guid.Empty without hashing, unlike an empty byte array.
			if (string.IsNullOrEmpty(s)) return System.Guid.Empty;
			// ASCII turns each non-ASCII character into '?', so strings that differ only there
			// hash alike.
			return GetMD5HashFromBytes(System.Text.Encoding.ASCII.GetBytes(s));
		}

		/// <summary>
		/// Obtains a Xpath like file system name.
		/// </summary>
		/// <param name="xNode">xml node</param>
		/// <returns></returns>
		internal static string GetXmlNodePath(XmlNode xNode)
		{
			string sReturn = "";
			XmlNode xCurNode = xNode;
			// Each name is put in front and every name gets a trailing slash. An element b under
			// root a yields "a/b/". An attribute has no ParentNode, so it yields just its own
			// name, as "id/".
			while (xCurNode != null && xCurNode.NodeType != XmlNodeType.Document) {
				sReturn = string.Format(GetFormatProvider(), "{0}/{1}", xCurNode.Name, sReturn);
				xCurNode = xCurNode.ParentNode;
			}
			return sReturn;
		}

		internal static void WriteLeafXmlNodeValue(XmlWriter xWriter, string NodeName, string NodeValue)
		{
			xWriter.WriteStartElement(NodeName);
			xWriter.WriteValue(string.IsNullOrEmpty(NodeValue) ? "" : NodeValue);
			xWriter.WriteEndElement();
		}

		internal static void WriteLeafXmlNodeValue(XmlWriter xWriter, string NodeName, string NodeValue, bool OnlyWriteWhenNotEmpty)
		{
			// An empty value still writes an empty element unless the flag is set.
			if (!string.IsNullOrEmpty(NodeValue) || !OnlyWriteWhenNotEmpty) {
				WriteLeafXmlNodeValue(xWriter, NodeName, NodeValue);
			}
		}

		internal static void WriteLeafXmlNodeValue(XmlElement xParent, string NodeName, string NodeValue, bool OnlyWriteWhenNotEmpty)
		{
			if (!string.IsNullOrEmpty(NodeValue) || !OnlyWriteWhenNotEmpty) {
				WriteLeafXmlNodeValue(xParent, NodeName, NodeValue);
			}
		}

		internal static void WriteLeafXmlNodeValue(XmlElement xParent, string NodeName, string NodeValue)
		{
			CreateXmlElement(xParent, NodeName).InnerText = (string.IsNullOrEmpty(NodeValue) ? "" : NodeValue);
		}

		internal static void WriteXmlDictionaryEntry(XmlElement xParent, string Key, string Value)
		{
			XmlElement xItem = CreateXmlElement(xParent, "Item");
			xItem.SetAttribute("Key", Key);
			xItem.SetAttribute("Value", Value);
		}

		internal static string GetXMLAttribute(XmlElement xNode, string AttributeName, string ReplacementIfNotExists)
		{
			if (xNode != null && xNode.HasAttribute(AttributeName)) return xNode.GetAttribute(AttributeName); else return ReplacementIfNotExists;
		}

		internal static string GetXMLNodeInnerText(XmlNode xNode, string ReplacementIfNotExists)
		{
			if (xNode != null) return xNode.InnerText; else return ReplacementIfNotExists;
		}

		internal static XmlElement CreateXmlElement(XmlElement xParent, string NodeName)
		{
			XmlElement ReturnValue = xParent.OwnerDocument.CreateElement(NodeName);
			xParent.AppendChild(ReturnValue);
			return ReturnValue;
		}


		internal static XmlElement CreateLeafLevelXmlElement(XmlElement xParent, string NodeName, string NodeValue, bool OnlyWriteWhenNotEmpty)
		{
			XmlElement ReturnValue = null;
			// Null is returned when nothing is written, so callers must check.
			if (!string.IsNullOrEmpty(NodeValue) || !OnlyWriteWhenNotEmpty) {
				ReturnValue = xParent.OwnerDocument.CreateElement(NodeName);
				ReturnValue.InnerText = NodeValue;
				xParent.AppendChild(ReturnValue);
			}
			return ReturnValue;
		}

		internal static XmlDocument LoadXmlDocumentStrippingNamespaces(string XmlFilePath)
		{
			XmlDocument ReturnValue = new XmlDocument();
			XslCompiledTransform _xslt = new XslCompiledTransform();
			// Each element and attribute is rebuilt under its local name only, so prefixes and
			// namespace URIs are dropped. For example, <x:a xmlns:x="u" x:b="1"/> becomes <a
			// b="1"/>. Namespace declarations are not matched by @*, so they vanish as well.
			string XSLTransform = "<?xml version=\"1.0\"?>" + 
				"<xsl:stylesheet version=\"1.0\" xmlns:xsl=\"http://www.w3.org/1999/XSL/Transform\">" + 
				"<xsl:output indent=\"yes\" method=\"xml\" encoding=\"utf-8\" omit-xml-declaration=\"yes\"/>" + 
				"<xsl:template match=\"*\">" + 
				"<xsl:element name=\"{local-name()}\">" + 
				"<xsl:apply-templates select=\"@* | node()\"/>" + 
				"</xsl:element>" + 
				"</xsl:template>" + 
				"<xsl:template match=\"@*\">" + 
				"<xsl:attribute name=\"{local-name()}\">" + 
				"<xsl:value-of select=\".\"/>" + 
				"</xsl:attribute>" + 
				"</xsl:template> " + 
				"<xsl:template match=\"comment() | text() | processing-instruction()\">" + 
				"<xsl:copy/>" +
				"</xsl:template>" +
				"</xsl:stylesheet>";
			XmlReader xsltReader;
			// The bytes carry no byte order mark, and the stylesheet's declaration names no
			// encoding, so the reader has to work out UTF-16 from the leading bytes.
			MemoryStream stream = new MemoryStream(Encoding.Unicode.GetBytes(XSLTransform));
			xsltReader = XmlReader.Create(stream);

			StringBuilder sb = new StringBuilder();
			XmlWriter writer = XmlWriter.Create(sb);
			using (Stream XmlStream = File.OpenRead(XmlFilePath)) {
				XmlReader reader = XmlReader.Create(XmlStream);
				_xslt.Load(xsltReader);
				_xslt.Transform(reader, writer);
			}
			ReturnValue.LoadXml(sb.ToString());
			return ReturnValue;
		}

		internal static XmlElement ImportAndAttachedXmlDocument(XmlElement xParent, string PathToXmlDocument)
		{
			XmlElement ReturnValue = null;
			using (Stream XmlStream = File.OpenRead(PathToXmlDocument)) {
				ReturnValue = ImportAndAttachedXmlDocument(xParent, XmlStream);
			}
			return ReturnValue;
		}

		internal static XmlElement ImportAndAttachedXmlDocument(XmlElement xParent, Stream DocumentContent)
		{
			XmlDocument d = new XmlDocument();
			d.Load(DocumentContent);

			// The document element is the only element child, so declarations and comments before
			// it are skipped.
			foreach (XmlNode x in d.ChildNodes) {
				if (x.NodeType == XmlNodeType.Element) {
					// Nodes cannot move between documents, so a deep import into the parent's
					// document comes first.
					return (XmlElement)xParent.AppendChild(xParent.OwnerDocument.ImportNode(x, true));
				}
			}

			return null;
		}

		internal static DateTime? ParseDateString(string DateToParse)
		{
			// Attempt to parse date string with the below date formats
			string[] DateFormatsToParse = {
				"MM-dd-yyyy",
				"MM/dd/yyyy"
			};

			// Ensure string is actually there
			if (string.IsNullOrEmpty(DateToParse)) return null;

			DateTime ReturnValue;

			// The parse is exact and month first, so "31-12-2020" fails. AssumeLocal marks results
			// as Local.
			if (DateTime.TryParseExact(DateToParse, DateFormatsToParse, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out ReturnValue)) {
				return ReturnValue;
			}
			return null;
		}

		public static DateTime SystemTimeToDateTime(byte[] SystemTime)
		{
			// Any failure, such as a null or short array or out of range values, leaves
			// DateTime.MinValue.
			DateTime ReturnValue = DateTime.MinValue;
			try {
				// Sixteen bytes are needed. The word at offset 4 is skipped, and the seven words
				// read fill year, month, day, hour, minute, second and millisecond in order.
				// BitConverter reads them in machine byte order.
				ReturnValue = new DateTime
				(
					BitConverter.ToUInt16(SystemTime, 0),
					BitConverter.ToUInt16(SystemTime, 2),
					BitConverter.ToUInt16(SystemTime, 6),
					BitConverter.ToUInt16(SystemTime, 8),
					BitConverter.ToUInt16(SystemTime, 10),
					BitConverter.ToUInt16(SystemTime, 12),
					BitConverter.ToUInt16(SystemTime, 14),
					DateTimeKind.Utc
				);
                
			}
			catch {
            }
			return ReturnValue;
		}

		internal static string GetTempFileWithSpecificExtention(string FileExtension)
		{
			string TempFile;

			// GetTempFileName creates an empty file, which is deleted because only the name with
			// the extension appended is returned. The loop repeats while that name is taken.
			do {
				TempFile = Path.GetTempFileName();
				File.Delete(TempFile);
				TempFile = TempFile + FileExtension;
			} while (File.Exists(TempFile));

			return TempFile;
		}

		/// <summary>
		/// Retrieves a resource from within the assembly based on filename.
		/// 
		/// Returns the first resource whose name ends with the given filename.
		/// </summary>
		/// <param name="FileName"></param>
		/// <returns></returns>
		internal static Stream GetResourceByFilename(Assembly AssemblyToSearch, string FileName)
		{
			foreach (string ResourceName in AssemblyToSearch.GetManifestResourceNames()) {
				// This is a suffix match, so "a.xml" also matches "Data.ba.xml". The first name in
				// manifest order wins.
				if (ResourceName.EndsWith(FileName, StringComparison.InvariantCultureIgnoreCase)) {
					return AssemblyToSearch.GetManifestResourceStream(ResourceName);
				}
			}
			return null;
		}

		/// <summary>
		/// Some things require thread to be in a particular appartment satate otherwise exceptions are thrown.
		/// 
		/// This validates that we're threading in the correct state to prevent said exceptions.
		/// </summary>
		/// <param name="RequiredAppartmentState"></param>
		internal static void CheckThreadAppartmentState(ApartmentState RequiredAppartmentState)
		{
			if (Thread.CurrentThread.GetApartmentState() != RequiredAppartmentState) {
				throw new Exception("Error: Parent function requires thread appartment state \"" + RequiredAppartmentState.ToString() + "\".  Current thread has appartment state of \"" + Thread.CurrentThread.GetApartmentState().ToString() + "\".");
			}
		}

		/// <summary>
		/// Enums don't support conversion to lists.  This way we can iterate all of the keys!
		/// http://dotnetslackers.com/articles/csharp/Enum-reflection.aspx/1
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <returns></returns>
		public static IEnumerable<T> GetEnumValues<T>()
		{
			// Enum.GetValues builds a T[] for enum types, so the cast holds. A non-enum T throws.
			return (T[])Enum.GetValues(typeof(T));
		}

	}
}
