// Stand-in for SautinSoft.PdfFocus, which is not served here (paid licence), with only what DOCXMigrator
// calls: PdfPig reads each page's text in lines, written page by page as HTML or RTF, without layout.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace SautinSoft
{
	public class PdfFocus
	{
		public class CWordOptions
		{
			public enum eWordDocument { Rtf }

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

		public int ToHtml(string fileName)
		{
			File.WriteAllText(fileName, "<html><body>" + string.Join("<hr>", m_pages.Select(page => string.Concat(page.Select(line => "<p>" + System.Net.WebUtility.HtmlEncode(line) + "</p>")))) + "</body></html>");
			return 0;
		}

		public int ToWord(string fileName)
		{
			File.WriteAllText(fileName, @"{\rtf1\ansi " + string.Join(@"\page ", m_pages.Select(page => string.Concat(page.Select(line => Aspose.Words.Document.EscapeRtf(line) + "\\par\r\n")))) + "}");
			return 0;
		}
	}
}
