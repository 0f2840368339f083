// Stand-in for TinyBinaryXml: an XmlDocument that writes itself to, and loads itself from, a compact binary form.
// The form (BinaryWriter/BinaryReader, little-endian; strings length-prefixed in the charset given):
//   document := int32 count, node*          (its elements and texts; comments and declarations are not kept)
//   node     := byte 1, string name, int32 attribute count, (string name, string value)*, int32 count, node*
//             | byte 2, string text         (text, CDATA and whitespace)
using System.IO;
using System.Text;
using System.Xml;

public class TinyBinaryXml : XmlDocument
{
	const byte ElementKind = 1;
	const byte TextKind = 2;

	/// <summary>Replaces the document's content with the binary form in bytes.</summary>
	public void LoadBinaryXml(Encoding charset, byte[] bytes)
	{
		RemoveAll();
		using (BinaryReader reader = new BinaryReader(new MemoryStream(bytes), charset))
			ReadChildren(reader, this);
	}

	void ReadChildren(BinaryReader reader, XmlNode parent)
	{
		int count = reader.ReadInt32();
		for (int i = 0; i < count; i++)
		{
			byte kind = reader.ReadByte();
			if (kind == TextKind)
			{
				parent.AppendChild(CreateTextNode(reader.ReadString()));
				continue;
			}
			if (kind != ElementKind)
				throw new InvalidDataException("TinyBinaryXml: unknown node kind " + kind);
			XmlElement element = CreateElement(reader.ReadString());
			int attributes = reader.ReadInt32();
			for (int a = 0; a < attributes; a++)
			{
				string name = reader.ReadString();
				element.SetAttribute(name, reader.ReadString());
			}
			parent.AppendChild(element);
			ReadChildren(reader, element);
		}
	}

	/// <summary>The document in the binary form.</summary>
	public MemoryStream WriteBinaryXml(Encoding charset)
	{
		MemoryStream stream = new MemoryStream();
		using (BinaryWriter writer = new BinaryWriter(stream, charset, true))
			WriteChildren(writer, this);
		stream.Position = 0;
		return stream;
	}

	static void WriteChildren(BinaryWriter writer, XmlNode parent)
	{
		int count = 0;
		foreach (XmlNode node in parent.ChildNodes)
			if (node is XmlElement || node is XmlCharacterData && !(node is XmlComment))
				count++;
		writer.Write(count);
		foreach (XmlNode node in parent.ChildNodes)
		{
			if (node is XmlElement)
			{
				writer.Write(ElementKind);
				writer.Write(node.Name);
				writer.Write(node.Attributes.Count);
				foreach (XmlAttribute attribute in node.Attributes)
				{
					writer.Write(attribute.Name);
					writer.Write(attribute.Value);
				}
				WriteChildren(writer, node);
			}
			else if (node is XmlCharacterData && !(node is XmlComment))
			{
				writer.Write(TextKind);
				writer.Write(node.Value);
			}
		}
	}
}
