using UglyToad.PdfPig;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Writer;

namespace DOCXMigrator
{
	public partial class MainWindow
	{
		int m_iPictureNumber;

		public void processPictures(Aspose.Words.Document document, string strPrefix)
		{
			foreach (Aspose.Words.Drawing.Shape shape in document.GetChildNodes(Aspose.Words.NodeType.Shape, true).ToArray())
			{
				if (shape.HasImage)
				{
					m_iPictureNumber++;
					shape.ImageData.Save(m_strPicturesStoragePath + strPrefix + m_iPictureNumber.ToString() + Aspose.Words.FileFormatUtil.ImageTypeToExtension(shape.ImageData.ImageType));
					shape.Remove();
				}
			}
		}

		public void manipulatePdf(string strSource, string strDestination)
		{
			PdfDocumentBuilder builder = new PdfDocumentBuilder();
			PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14Font.Helvetica);
			using (PdfDocument pdf = PdfDocument.Open(strSource))
			{
				foreach (Page page in pdf.GetPages())
				{
					foreach (IPdfImage image in page.GetImages())
					{
						byte[] png;
						m_iPictureNumber++;
						if (image.TryGetPng(out png))
							System.IO.File.WriteAllBytes(m_strPicturesStoragePath + @"pictures" + m_iPictureNumber.ToString() + @".png", png);
						else
							System.IO.File.WriteAllBytes(m_strPicturesStoragePath + @"pictures" + m_iPictureNumber.ToString() + @".jpeg", image.RawBytes.ToArray());
					}

					PdfPageBuilder pageBuilder = builder.AddPage(page.Width, page.Height);
					foreach (Word word in page.GetWords())
						pageBuilder.AddText(word.Text, word.Letters[0].PointSize, word.BoundingBox.BottomLeft, font);
				}
			}
			System.IO.File.WriteAllBytes(strDestination, builder.Build());
		}
	}
}
