// Stand-in for Aspose.Words, which is not served here (paid licence), with only what DOCXMigrator calls.
// It reads DOCX packages and does no layout: pages end at explicit page breaks. PDF is written through
// PdfPig, MHTML through MimeKit. No served package writes Word's binary format, so Doc is written as RTF;
// Xps, OpenXps and Emf are fixed-page renderings that it does not rebuild: it writes their pages' text as
// plain UTF-8.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Writer;

namespace Aspose.Words
{
	public enum SaveFormat { Pdf, Html, Mhtml, Docx, Doc, Rtf, Xps, OpenXps, Emf }

	public enum NodeType { Shape }

	public class Node
	{
		protected XElement m_element;

		public void Remove()
		{
			m_element.Remove();
		}
	}

	public class NodeCollection : List<Node>
	{
	}

	public static class FileFormatUtil
	{
		public static string ImageTypeToExtension(Drawing.ImageType imageType)
		{
			return "." + imageType.ToString().ToLower();
		}
	}

	public class Document
	{
		static readonly XNamespace W = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
		Dictionary<string, byte[]> m_entries = new Dictionary<string, byte[]>();
		XDocument m_xml;

		public Document(string fileName)
		{
			using (ZipArchive zip = new ZipArchive(File.OpenRead(fileName)))
				foreach (ZipArchiveEntry entry in zip.Entries)
					using (MemoryStream stream = new MemoryStream())
					{
						entry.Open().CopyTo(stream);
						m_entries[entry.FullName] = stream.ToArray();
					}
			m_xml = XDocument.Load(new MemoryStream(m_entries["word/document.xml"]));
		}

		public int PageCount
		{
			get { return m_xml.Descendants().Count(IsPageBreak) + 1; }
		}

		public Document ExtractPages(int index, int count)
		{
			Document document = (Document)MemberwiseClone();
			document.m_xml = new XDocument(m_xml);
			int iPage = 0;
			foreach (XElement element in document.m_xml.Descendants().ToList())
			{
				if (IsPageBreak(element))
					iPage++;
				else if ((element.Name == W + "t" || element.Name == W + "drawing") && (iPage < index || iPage >= index + count))
					element.Remove();
			}
			foreach (XElement element in document.m_xml.Descendants().Where(IsPageBreak).Skip(count - 1).ToList())
				element.Remove();
			return document;
		}

		public NodeCollection GetChildNodes(NodeType nodeType, bool isDeep)
		{
			NodeCollection nodes = new NodeCollection();
			foreach (XElement drawing in m_xml.Descendants(W + "drawing"))
				nodes.Add(new Drawing.Shape(drawing, Image(drawing)));
			return nodes;
		}

		public void Save(string fileName)
		{
			Save(fileName, (SaveFormat)System.Enum.Parse(typeof(SaveFormat), Path.GetExtension(fileName).TrimStart('.'), true));
		}

		public void Save(string fileName, SaveFormat saveFormat)
		{
			switch (saveFormat)
			{
				case SaveFormat.Pdf:
					File.WriteAllBytes(fileName, Pdf());
					break;
				case SaveFormat.Html:
					File.WriteAllText(fileName, Html());
					break;
				case SaveFormat.Mhtml:
					new MimeKit.MimeMessage { Body = new MimeKit.MultipartRelated { new MimeKit.TextPart("html") { Text = Html() } } }.WriteTo(fileName);
					break;
				case SaveFormat.Docx:
					using (ZipArchive zip = new ZipArchive(File.Create(fileName), ZipArchiveMode.Create))
						foreach (KeyValuePair<string, byte[]> entry in m_entries)
							using (Stream stream = zip.CreateEntry(entry.Key).Open())
							{
								if (entry.Key == "word/document.xml")
									m_xml.Save(stream);
								else
									stream.Write(entry.Value, 0, entry.Value.Length);
							}
					break;
				case SaveFormat.Doc:
				case SaveFormat.Rtf:
					File.WriteAllText(fileName, Rtf(), Encoding.ASCII);
					break;
				default:
					File.WriteAllText(fileName, string.Join("\r\n\r\n", Pages().Select(page => string.Join("\r\n", page.OfType<string>()))));
					break;
			}
		}

		static string EscapeRtf(string strText)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in strText)
				sb.Append(c == '\\' || c == '{' || c == '}' ? "\\" + c : c > 127 ? "\\u" + (short)c + "?" : c.ToString());
			return sb.ToString();
		}

		static bool IsPageBreak(XElement element)
		{
			return element.Name == W + "br" && (string)element.Attribute(W + "type") == "page";
		}

		Drawing.ImageData Image(XElement drawing)
		{
			XAttribute embed = drawing.Descendants().Attributes().FirstOrDefault(attribute => attribute.Name.LocalName == "embed");
			if (embed == null)
				return null;
			XElement relationship = XDocument.Load(new MemoryStream(m_entries["word/_rels/document.xml.rels"])).Root.Elements().First(element => (string)element.Attribute("Id") == embed.Value);
			string strTarget = "word/" + (string)relationship.Attribute("Target");
			Drawing.ImageType imageType;
			System.Enum.TryParse(Path.GetExtension(strTarget).TrimStart('.').Replace("jpg", "jpeg"), true, out imageType);
			byte[] bytes;
			return m_entries.TryGetValue(strTarget, out bytes) ? new Drawing.ImageData { ImageType = imageType, ImageBytes = bytes } : null;
		}

		// Each page holds its paragraphs' text (string) and pictures (Drawing.ImageData) in document order.
		List<List<object>> Pages()
		{
			List<List<object>> pages = new List<List<object>> { new List<object>() };
			foreach (XElement paragraph in m_xml.Descendants(W + "p"))
			{
				string strText = "";
				foreach (XElement element in paragraph.Descendants())
				{
					Drawing.ImageData image = element.Name == W + "drawing" ? Image(element) : null;
					if (element.Name == W + "t")
						strText += element.Value;
					else if (image != null)
						pages.Last().Add(image);
					else if (IsPageBreak(element))
					{
						if (strText != "")
							pages.Last().Add(strText);
						strText = "";
						pages.Add(new List<object>());
					}
				}
				if (strText != "")
					pages.Last().Add(strText);
			}
			return pages;
		}

		byte[] Pdf()
		{
			PdfDocumentBuilder builder = new PdfDocumentBuilder();
			PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14Font.Helvetica);
			foreach (List<object> page in Pages())
			{
				PdfPageBuilder pageBuilder = builder.AddPage(UglyToad.PdfPig.Content.PageSize.A4);
				double dY = 790;
				foreach (object item in page)
				{
					Drawing.ImageData image = item as Drawing.ImageData;
					IEnumerable<string> lines = image != null ? new string[] { null } : System.Text.RegularExpressions.Regex.Matches((string)item, @"\S.{0,89}(?=\s|$)|\S{90}").Cast<System.Text.RegularExpressions.Match>().Select(match => match.Value);
					foreach (string strLine in lines)
					{
						double dHeight = image != null ? 150 : 14;
						if (dY - dHeight < 40)
						{
							pageBuilder = builder.AddPage(UglyToad.PdfPig.Content.PageSize.A4);
							dY = 790;
						}
						dY -= dHeight;
						if (strLine != null)
							pageBuilder.AddText(strLine, 11, new PdfPoint(50, dY), font);
						else if (image.ImageType == Drawing.ImageType.Png)
							pageBuilder.AddPng(image.ImageBytes, new PdfRectangle(50, dY, 200, dY + 146));
						else if (image.ImageType == Drawing.ImageType.Jpeg)
							pageBuilder.AddJpeg(image.ImageBytes, new PdfRectangle(50, dY, 200, dY + 146));
					}
				}
			}
			return builder.Build();
		}

		string Html()
		{
			StringBuilder sb = new StringBuilder("<html><body>");
			foreach (object item in Pages().SelectMany(page => page))
			{
				Drawing.ImageData image = item as Drawing.ImageData;
				sb.Append(image != null ? "<img src=\"data:image/" + image.ImageType.ToString().ToLower() + ";base64," + System.Convert.ToBase64String(image.ImageBytes) + "\">" : "<p>" + System.Net.WebUtility.HtmlEncode((string)item) + "</p>");
			}
			return sb.Append("</body></html>").ToString();
		}

		string Rtf()
		{
			StringBuilder sb = new StringBuilder(@"{\rtf1\ansi{\fonttbl{\f0 Helvetica;}}\f0 ");
			foreach (object item in Pages().SelectMany(page => page))
			{
				Drawing.ImageData image = item as Drawing.ImageData;
				if (image == null)
					sb.Append(EscapeRtf((string)item) + "\\par\r\n");
				else if (image.ImageType == Drawing.ImageType.Png || image.ImageType == Drawing.ImageType.Jpeg)
					sb.Append(@"{\pict\" + image.ImageType.ToString().ToLower() + "blip " + System.BitConverter.ToString(image.ImageBytes).Replace("-", "") + "}\\par\r\n");
			}
			return sb.Append("}").ToString();
		}
	}
}

namespace Aspose.Words.Drawing
{
	public enum ImageType { Unknown, Png, Jpeg, Gif, Bmp, Emf, Wmf }

	public class ImageData
	{
		public ImageType ImageType;
		public byte[] ImageBytes;

		public void Save(string fileName)
		{
			File.WriteAllBytes(fileName, ImageBytes);
		}
	}

	public class Shape : Node
	{
		public ImageData ImageData;

		internal Shape(System.Xml.Linq.XElement element, ImageData imageData)
		{
			m_element = element;
			ImageData = imageData;
		}

		public bool HasImage
		{
			get { return ImageData != null; }
		}
	}
}
