// Stand-in for Mono.Xml.SmallXmlParser from the engine's runtime library: the reading is
// System.Xml's (a fragment may have several top elements), and the handler's members are called
// in document order.
using System.IO;
using System.Xml;

namespace Mono.Xml
{
	public class SmallXmlParser
	{
		public interface IContentHandler
		{
			void OnStartParsing(SmallXmlParser parser);
			void OnEndParsing(SmallXmlParser parser);
			void OnStartElement(string name, IAttrList attrs);
			void OnEndElement(string name);
			void OnProcessingInstruction(string name, string text);
			void OnChars(string text);
			void OnIgnorableWhitespace(string text);
		}

		/// <summary>
		/// Only look-up by name is offered here; Mono's IAttrList also has Length, IsEmpty, Names,
		/// Values and look-up by index.
		/// </summary>
		public interface IAttrList
		{
			string GetValue(string name);
		}

		class AttrList : IAttrList
		{
			XmlReader reader;

			public AttrList(XmlReader reader) { this.reader = reader; }

			public string GetValue(string name) { return reader.GetAttribute(name); }
		}

		public void Parse(TextReader input, IContentHandler handler)
		{
			XmlReaderSettings settings = new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment, DtdProcessing = DtdProcessing.Ignore };
			handler.OnStartParsing(this);
			using (XmlReader reader = XmlReader.Create(input, settings))
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.Element:
							string name = reader.Name;
							bool empty = reader.IsEmptyElement;
							handler.OnStartElement(name, new AttrList(reader));
							if (empty) handler.OnEndElement(name);
							break;
						case XmlNodeType.EndElement:
							handler.OnEndElement(reader.Name);
							break;
						case XmlNodeType.Text:
						case XmlNodeType.CDATA:
							handler.OnChars(reader.Value);
							break;
						case XmlNodeType.Whitespace:
						case XmlNodeType.SignificantWhitespace:
							handler.OnIgnorableWhitespace(reader.Value);
							break;
						case XmlNodeType.ProcessingInstruction:
							handler.OnProcessingInstruction(reader.Name, reader.Value);
							break;
					}
				}
			}
			handler.OnEndParsing(this);
		}
	}
}
