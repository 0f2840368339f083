/*
 * Converts between a packed story file and a VStory. Reading takes one leading byte, a 4-byte
 * big-endian length and that many bytes of binary XML decoded with Charset. Resource records
 * follow, each a 4-byte size, a 10-byte NUL-padded name and the data, until the bytes run out;
 * ToCalbezoData then maps the XML to scenarios and texts. Load(VStory) rebuilds Xml, and Save
 * writes the byte 1, the packed XML and the resources. Failures go to Error instead of being
 * thrown, and SetCharset must precede loading or saving.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;

namespace Calbezo
{
	/// <summary>
	/// ボーンインXMLローダ
	/// </summary>
	public class BinaryXmlLoader
	{
		public const string UTF8 = "utf-8";
		public const string SJIS = "shift_jis";

		public string Error = null;
		/// <summary>
		/// Xml holds the document from the last load and is the owner document that
		/// AppendChildElement creates nodes with.
		/// </summary>
		public TinyBinaryXml Xml;

		// キャラセット
		private Encoding Charset = System.Text.Encoding.UTF8;

		// リソース一覧
		private Dictionary<string, VStory.Resource> Resources = new Dictionary<string, VStory.Resource>();

		// キャラセット設定
		public void SetCharset(string charset)
		{
			try {
				// An unknown charset name leaves the previous encoding in place and only sets
				// Error.
				Charset = Encoding.GetEncoding(charset);
			}
			catch (Exception e)
			{
				Error = e.Message;
			}
		}

		// バイナリロード
		public VStory Load(byte[] bytes)
		{
			ByteReader reader = new ByteReader(bytes);
			VStory data = null;

			try {
				byte signature = reader.ReadByte();
				XmlDocument xml = RetrieveBinaryXml(reader);

				// A truncated record makes Array.Copy throw, which lands in the catch and yields
				// null with Error set.
				while (true) {
					if (!RetrieveResource(reader))
						break;
				};
				
				data = ToCalbezoData();
			}
			catch (Exception e)
			{
				Error = e.Message;
			}

			return data;
		}

		// バイナリロード
		public VStory Load(string path)
		{
			// A missing file returns null without setting Error.
			if (System.IO.File.Exists(path) == false)
				return null;

			byte[] bytes;
			using (FileStream fs = new System.IO.FileStream(path, FileMode.Open))
			{
				bytes = new byte[fs.Length];
				fs.Read(bytes, 0, (int)fs.Length);
			}

			return Load(bytes);
		}

		// VStoryからXMLを組み立てる
		public bool Load(VStory story)
		{
			// Xml has to be replaced before any AppendChildElement call, because that method
			// creates nodes from this document.
			Xml = new TinyBinaryXml();

			XmlNode game = AppendChildElement(Xml, "game");
			AppendChildElement(game, "game_id", story.GameId.ToString());
			AppendChildElement(game, "app_name", story.AppName.ToString());
			AppendChildElement(game, "today_play_max", story.PlayMax.ToString());
			foreach (string viewName in story.ViewNames)
				AppendChildElement(game, "view_name", viewName);
			AppendChildElement(game, "textImage", story.TextImage);

			// Choices beyond the fifth have no letter and are not written.
			string[] SelectorNames = { "a", "b", "c", "d", "e" };

			XmlNode scenarios = AppendChildElement(game, "scenarios");
			foreach (VStory.Scenario sc in story.Scenarios.Values)
			{
				XmlNode scenario = AppendChildElement(scenarios, "scenario");
				
				AppendChildElement(scenario, "scenario_no", sc.No.ToString());
				AppendChildElement(scenario, "next_no", sc.NextNo.ToString());

				if (sc.Selector != null)
				{
					AppendChildElement(scenario, "select_begin_id", sc.Selector.BeginNo.ToString());
					for (int i = 0; i < sc.Selector.Choices.Count && i < SelectorNames.Length; i++)
					{
						VStory.Choice c = sc.Selector.Choices[i];
						string index = SelectorNames[i];

						AppendChildElement(scenario, "select_" + index, c.Text);
						AppendChildElement(scenario, "select_" + index + "_point", c.Point.ToString());
						AppendChildElement(scenario, "select_" + index + "_id", c.NextNo.ToString());
					}
				}

				XmlNode texts = AppendChildElement(scenario, "texts");
				foreach (VStory.Text text in sc.Texts.Values)
				{
					XmlNode node = AppendChildElement(texts, "text");
					AppendChildElement(node, "text_no", text.No.ToString());
					AppendChildElement(node, "text_backImg", text.BackImg);
					AppendChildElement(node, "text_charImgL", text.CharImgLeft);
					AppendChildElement(node, "text_charImgR", text.CharImgRight);
					AppendChildElement(node, "text_voice", text.Voice);
					// Only full-screen mode is written as a value; any other mode becomes an empty
					// element, and reading then leaves Mode unassigned.
					AppendChildElement(node, "text_mode", text.Mode == VStory.Text.ScreenMode.FullScreen ? "フルスクリーン" : string.Empty);
					// Blind.ToString() gives the enum member name, which reading compares with IN
					// and OUT ignoring case, so In and Out survive a round trip.
					AppendChildElement(node, "text_blind", text.Blind.ToString());
					// Lines are joined with [NEXT] plus a trailing one; Lines A, B become
					// A[NEXT]B[NEXT], and reading splits this back to A, B because empty entries
					// are removed.
					AppendChildElement(node, "text_text", string.Join("[NEXT]", text.Lines) + "[NEXT]");
				}
			}			

			return false;
		}

		// タグ追加
		private XmlNode AppendChildElement(XmlNode parent, string name, string value = null)
		{
			XmlNode node = Xml.CreateElement(name);
			parent.AppendChild(node);
			// A null value leaves the element with no text child.
			if (value != null)
				node.InnerText = value;
			return node;
		}

		// セーブ
		public bool Save(string path)
		{
			try
			{
				// 書き出し
				ByteWriter writer = new ByteWriter(Charset, new BinaryWriter(File.Open(path, FileMode.Create)));
				writer.WriteByte(1);

				// Loaderで読み込んだとき
				PackBinaryXml(writer);
				// Writing the leading byte, then the XML, then the resources matches the order
				// Load reads them back.
				PackResources(writer);

				// 閉じる
				writer.Close();
			}
			catch (Exception e) {
				Error = e.Message;
				return false;
			}

			return true;
		}

		// セーブ(XMLのみ)
		public void SaveXml(string path)
		{
			if (Xml == null)
				return;
			Xml.Save(path);
		}

		// baraデータ取り出し
		private XmlDocument RetrieveBinaryXml(ByteReader reader)
		{
			// The length is a big-endian int, and exactly that many following bytes form the XML.
			int length = reader.ReadInt();
			byte[] bytes = reader.Read(length);
			
			Xml = new TinyBinaryXml();
			Xml.LoadBinaryXml(Charset, bytes);

			return Xml;
		}

		// resource取り出し
		private bool RetrieveResource(ByteReader reader)
		{
			if (reader.IsEnd())
				return false;

			int size = reader.ReadInt();
			byte[] nameBytes = reader.Read(10);
			byte[] fileBytes = reader.Read(size);

			VStory.Resource r = new VStory.Resource();
			// The 10-byte name field is decoded with Charset and its NUL padding trimmed; for
			// bg01.png the extension becomes png.
			r.Name = Charset.GetString(nameBytes).TrimEnd(new char[]{'\0'});
			r.Data = fileBytes;
			r.Ext = Path.GetExtension(r.Name).TrimStart(new char[]{ '.' });

			// Resources lives as long as the loader, so a later Load adds to it; when a name
			// repeats, the first record is kept.
			if (!Resources.ContainsKey(r.Name))
				Resources.Add(r.Name, r);

			return true;
		}

		// vapl用のデータに変換
		private VStory ToCalbezoData()
		{
			VStory data = new VStory();
			data.Resources = this.Resources;
			
			// game
			data.GameId = ParseInt(Xml, "/game/game_id");
			data.GameName = ParseString(Xml, "/game/game_name");
			data.AppName = ParseInt(Xml, "/game/app_name");
			data.PlayMax = ParseInt(Xml, "/game/today_play_max");
			data.ViewNames = ParseStrings(Xml, "/game/view_name");
			
			// scenario 
			System.Xml.XmlNodeList scenarios = ((System.Xml.XmlNode)Xml).SelectNodes("//scenario");
			// The //scenario path matches scenario elements at any depth, not only under
			// /game/scenarios.
			foreach (System.Xml.XmlNode node in scenarios)
			{
				VStory.Scenario sc = new VStory.Scenario();
				sc.No = ParseInt(node, "scenario_no");
				sc.NextNo = ParseInt(node, "next_no");
				
				// text 
				System.Xml.XmlNodeList texts = node.SelectNodes("texts/text");
				foreach (System.Xml.XmlNode textNode in texts)
				{
					VStory.Text vs = new VStory.Text();
					vs.No = ParseInt(textNode, "text_no");
					vs.BackImg = ParseString(textNode, "text_backImg");
					vs.CharImgLeft = ParseString(textNode, "text_charImgL");
					vs.CharImgRight = ParseString(textNode, "text_charImgR");
					vs.Voice = ParseString(textNode, "text_voice");

					string msg = ParseString(textNode, "text_text");
					// Newlines are removed before splitting, so [NEXT] markers alone divide the
					// lines.
					msg = msg.Replace("\n", string.Empty);
					vs.Lines = msg.Split(new string[] { "[NEXT]" }, StringSplitOptions.RemoveEmptyEntries);
					
					string mode = ParseString(textNode, "text_mode");
					if (mode == "フルスクリーン")
						vs.Mode = VStory.Text.ScreenMode.FullScreen;
					
					string blind = ParseString(textNode, "text_blind");
					if (string.Equals(blind, "IN", StringComparison.OrdinalIgnoreCase))
						vs.Blind = VStory.Text.Effect.In;
					if (string.Equals(blind, "OUT", StringComparison.OrdinalIgnoreCase))
						vs.Blind = VStory.Text.Effect.Out;

					vs.IsEnd = "YES" == ParseString(textNode, "text_end");
					
					// A duplicate text_no is logged and then Add throws, so Load fails with Error
					// set; a duplicate scenario_no fails the same way at Scenarios.Add below.
					if (sc.Texts.ContainsKey(vs.No))
						Debug.Log("err(ToCalbezoData) vs.Texts.ContainsKey : " + vs.No);
					
					sc.Texts.Add(vs.No, vs);
				}
				
				
				VStory.Selector sel = new VStory.Selector();
				foreach (string index in new string[]{"a", "b", "c"})
				{
					VStory.Choice c = new VStory.Choice();
					c.NextNo = ParseInt(node, "select_" + index + "_id");
					// ParseInt gives 0 for a missing or unparseable id, so such a choice is
					// skipped; only the letters a to c are read.
					if (c.NextNo == 0)
						continue;

					c.Text = ParseString(node, "select_" + index);
					c.Point = ParseInt(node, "select_" + index + "_point");
					sel.Choices.Add(c);
				}
				
				sel.BeginNo = ParseInt(node, "select_begin_id");
				// A scenario gets a Selector only when at least one choice has a non-zero next id.
				if (sel.Choices.Count > 0)
					sc.Selector = sel;
				
				data.Scenarios.Add(sc.No, sc);
			}
			
			return data;
		}
		
		// intalize化 なんか失敗したら0返す
		private int ParseInt(XmlNode node, string xpath)
		{
			try
			{
				XmlNodeList list = node.SelectNodes(xpath);
				// Only the first match is parsed, so 12 gives 12, while x or an empty element
				// throws inside the try and gives 0.
				if (list.Count == 0)
					return 0;
			
				return int.Parse(list[0].InnerText);
			} catch
			{
				return 0;
			}
		}
		
		// string化、なんか失敗したらnull返す
		private string ParseString(XmlNode node, string xpath)
		{
			try
			{
				XmlNodeList list = node.SelectNodes(xpath);
				// Missing nodes give null, so a text element without text_text makes msg.Replace
				// throw in ToCalbezoData and fails the whole Load.
				if (list.Count == 0)
					return null;
				
				return list[0].InnerText;
			} catch
			{
				return null;
			}
		}
		
		private List<string> ParseStrings(XmlNode node, string xpath)
		{
			List<string> list = new List<string>();
			try
			{
				// 読み込んだタイトルに改行が入っていないのでここで追加
				if (xpath == "/game/view_name")
				{
					foreach (System.Xml.XmlNode item in node.SelectNodes(xpath))
				    {
						list.Add(item.InnerText + "\n");
					}
				} else
				{
					foreach (System.Xml.XmlNode item in node.SelectNodes(xpath))
				    {
						list.Add(item.InnerText);
					}
					
				}
			    return list;
			} catch
			{
				return list;
			}
		}

		// BinaryXmlのPack
		private bool PackBinaryXml(ByteWriter writer)
		{
			if (Xml == null)
				return false;
			
			// The XML is encoded with Charset, so reading it back needs the same charset.
			byte[] bytes = Xml.WriteBinaryXml(Charset).ToArray();

			writer.WriteInt(bytes.Length);
			writer.WriteBytes(bytes);

			return true;
		}

		// Resourcesのpack
		private bool PackResources(ByteWriter writer)
		{
			foreach (VStory.Resource res in Resources.Values)
			{
				// Each record is written as size, name and data, in the order RetrieveResource
				// reads them.
				writer.WriteInt(res.Data.Length);
				writer.WriteString(res.Name, 10);
				writer.WriteBytes(res.Data);
			}
			
			return true;
		}

		// バイナリ読み取り
		class ByteReader
		{
			public byte[] Bytes;
			public long Offset;

			public ByteReader(byte[] bytes)
			{
				this.Bytes = bytes;
			}

			public long Length { get {
				return Bytes != null ? Bytes.Length : 0;
			} }

			public bool IsEnd()
			{
				return Offset >= Length;
			}

			public byte ReadByte()
			{
				return Bytes[Offset++];
			}

			public int ReadInt()
			{
				byte[] bytes = new byte[4];
				// Bytes are taken from Offset and reversed before BitConverter, so on a
				// little-endian host they read as big-endian: 00 00 01 02 gives 258.
				Array.Copy(Bytes, Offset, bytes, 0, 4);
				Offset += 4;
				Array.Reverse(bytes);
				return BitConverter.ToInt32(bytes, 0);
			}

			public byte[] Read(int size)
			{
				byte[] bytes = new byte[size];
				// Reading past the end makes Array.Copy throw rather than return fewer bytes.
				Array.Copy(Bytes, Offset, bytes, 0, size);
				Offset += size;
				return bytes;
			}
		}

		
		// バイナリ書き込み
		public class ByteWriter
		{
			BinaryWriter _Writer;
			Encoding _Charset;
			
			// コンストラクタ
			public ByteWriter(Encoding charset, BinaryWriter writer)
			{
				_Charset = charset;
				_Writer = writer;
			}
			
			// 閉じる
			public void Close()
			{
				if (_Writer != null)
					_Writer.Close();
			}
			
			// 1byte書き込み
			public void WriteByte(byte b)
			{
				_Writer.Write(b);
			}
			
			// intを4byteで書き込み
			public void WriteInt(int value)
			{
				byte[] bytes = BitConverter.GetBytes(value);
				// Reversing on a little-endian host writes the int big-endian, mirroring
				// ByteReader.ReadInt.
				Array.Reverse(bytes);
				_Writer.Write(bytes);
			}
			
			// 指定バイト数で文字列を書き込み
			public void WriteString(string value, int size)
			{
				byte[] bytes = new byte[size];
				byte[] src = _Charset.GetBytes(value);
				// The text is copied into a zero-filled buffer of size bytes: a shorter name is
				// padded with NULs and a longer one is cut, so a 12-byte name keeps its first 10
				// bytes.
				Array.Copy(src, bytes, bytes.Length > src.Length ? src.Length : bytes.Length);
				_Writer.Write(bytes);
			}
			
			// bytesを書き込み
			public void WriteBytes(byte[] bytes)
			{
				_Writer.Write(bytes);
			}
		}
		
	}	// class BinaryXmlLoader
} // namespace Calbezo
