// Stand-in for SautinSoft.PdfFocus, which is not served here (paid licence), with only what DOCXMigrator
// calls: PdfPig reads each page's text in lines, written page by page as HTML or DOCX, without layout.
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace SautinSoft
{
	public class PdfFocus
	{
		public class CWordOptions
		{
			public enum eWordDocument { Docx }

			public eWordDocument Format;
		}

		public CWordOptions WordOptions = new CWordOptions();
		List<string[]> m_pages = new List<string[]>();

		public int PageCount
		{
			get { return m_pages.Count; }
		}

		public void OpenPdf(string fileName)
		{
			try
			{
				using (PdfDocument document = PdfDocument.Open(fileName))
					m_pages = document.GetPages().Select(page => ContentOrderTextExtractor.GetText(page).Split('\n')).ToList();
			}
			catch
			{
				ClosePdf();
			}
		}

		public void ClosePdf()
		{
			m_pages = new List<string[]>();
		}

		public void ToHtml(string fileName)
		{
			File.WriteAllText(fileName, "<html><body>" + string.Join("<hr>", m_pages.Select(page => string.Concat(page.Select(line => "<p>" + System.Net.WebUtility.HtmlEncode(line) + "</p>")))) + "</body></html>");
		}

		public void ToWord(string fileName)
		{
			Dictionary<string, string> entries = new Dictionary<string, string>
			{
				{ "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/vnd.openxmlformats-officedocument.wordprocessingml.document.main+xml\"/></Types>" },
				{ "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"word/document.xml\"/></Relationships>" },
				{ "word/document.xml", "<w:document xmlns:w=\"http://schemas.openxmlformats.org/wordprocessingml/2006/main\"><w:body>" + string.Join("<w:p><w:r><w:br w:type=\"page\"/></w:r></w:p>", m_pages.Select(page => string.Concat(page.Select(line => "<w:p><w:r><w:t xml:space=\"preserve\">" + System.Net.WebUtility.HtmlEncode(line) + "</w:t></w:r></w:p>")))) + "</w:body></w:document>" }
			};
			using (ZipArchive zip = new ZipArchive(File.Create(fileName), ZipArchiveMode.Create))
				foreach (KeyValuePair<string, string> entry in entries)
					using (StreamWriter writer = new StreamWriter(zip.CreateEntry(entry.Key).Open()))
						writer.Write(entry.Value);
		}
	}
}
