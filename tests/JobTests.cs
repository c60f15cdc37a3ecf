using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using DOCXMigrator;
using UglyToad.PdfPig;
using Xunit;

public class JobTests
{
	string m_strFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

	// Converts in\a.docx (two pages, a picture) and in\sub\b.docx (one page) through the Start button.
	MainWindow Convert(int iSavingType, bool bExtractPictures = false, string strMailAddress = "sender@example.com")
	{
		string strBase = AppDomain.CurrentDomain.BaseDirectory + "/";
		Environment.CurrentDirectory = strBase;
		Directory.CreateDirectory(m_strFolder + "/in/sub");
		File.Copy(strBase + "TwoPages.docx", m_strFolder + "/in/a.docx", true);
		File.Copy(strBase + "OnePage.docx", m_strFolder + "/in/sub/b.docx", true);
		MainWindow window = new MainWindow();
		window.Show();
		window.m_sourceFolder.Text = m_strFolder + "/in";
		window.m_outputFolder.Text = m_strFolder + "/out";
		window.m_savingType.SelectedIndex = iSavingType;
		window.m_extractPictures.Checked = bExtractPictures;
		window.m_mailAddress.Text = strMailAddress;
		window.m_start.PerformClick();
		return window;
	}

	string Output(string strName)
	{
		return m_strFolder + "/out/picturesExtracted/" + strName;
	}

	// The text of an output: a PDF's pages, a DOCX's document.xml, else the file itself.
	string Text(string strName)
	{
		if (strName.EndsWith(".pdf"))
			using (PdfDocument pdf = PdfDocument.Open(Output(strName)))
				return string.Join("\f", pdf.GetPages().Select(page => page.Text));
		if (!strName.EndsWith(".docx"))
			return File.ReadAllText(Output(strName));
		using (ZipArchive zip = ZipFile.OpenRead(Output(strName)))
			return new StreamReader(zip.GetEntry("word/document.xml").Open()).ReadToEnd();
	}

	[Fact]
	public void StartConvertsTheTreeAndKeepsTheLog()
	{
		MainWindow window = Convert(0);

		Assert.Equal("PDF,HTML,DOCX,EML,MSG,PST,XPS,MHT,EMF,OXPS,PDF per page,DOC per page,DOC per page,DOCX per page,HTML per page,DOC,DOCX", string.Join(",", window.m_savingType.Items.Cast<string>()));
		Assert.EndsWith("\fPage two text", Text("a.pdf"));
		Assert.True(File.Exists(Output("b.pdf")));
		Assert.Contains("Converting file 2", window.m_log.Text);
		Assert.StartsWith(@"{\rtf", File.ReadAllText(AppDomain.CurrentDomain.BaseDirectory + "/log.rtf"));
	}

	[Theory]
	[InlineData(0, ".pdf", false)]
	[InlineData(1, ".html", true)]
	[InlineData(2, ".docx", true)]
	[InlineData(6, ".xps", false)]
	[InlineData(7, ".mht", false)]
	[InlineData(8, ".emf", false)]
	[InlineData(9, ".oxps", false)]
	[InlineData(15, ".doc", true)]
	[InlineData(16, ".docx", true)]
	public void WholeFileConversionKeepsFirstOutputsOfClashingTypes(int iSavingType, string strExtension, bool bKeepsFirst)
	{
		Convert(iSavingType);
		Assert.True(File.Exists(Output("b" + strExtension)));

		File.WriteAllText(Output("a" + strExtension), "first output");
		Convert(iSavingType);
		Assert.Equal(bKeepsFirst, File.Exists(Output("a_1" + strExtension)));
		Assert.Equal(bKeepsFirst, File.ReadAllText(Output("a" + strExtension)) == "first output");
	}

	[Theory]
	[InlineData(10, ".pdf")]
	[InlineData(11, ".doc")]
	[InlineData(12, ".doc")]
	[InlineData(13, ".docx")]
	[InlineData(14, ".html")]
	public void PageSplitWritesOneFilePerPage(int iSavingType, string strExtension)
	{
		MainWindow window = Convert(iSavingType);

		Assert.Contains("Extracting Page : 2 of 2 pages", window.m_log.Text);
		Assert.Contains("Page one text", Text("a_1" + strExtension));
		Assert.True(File.Exists(Output("a_2" + strExtension)));
		Assert.False(File.Exists(Output("a_3" + strExtension)));
		Assert.True(File.Exists(Output("b" + strExtension)));
	}

	[Fact]
	public void PageSplitKeepsOnlyItsPage()
	{
		Convert(13);

		Assert.DoesNotContain("Page one text", Text("a_2.docx"));
		Assert.Contains("Page two text", Text("a_2.docx"));
		Assert.DoesNotContain("w:br", Text("a_1.docx"));
	}

	[Fact]
	public void MailFilesComeFromTheTemplateAndTheSender()
	{
		Convert(16);
		Convert(3);
		Assert.True(File.Exists(Output("a.docx")));
		MimeKit.MimeMessage eml = MimeKit.MimeMessage.Load(Output("a.eml"));
		Assert.Equal("a", eml.Subject);
		Assert.Equal("sender@example.com", eml.From.Mailboxes.Single().Address);
		Assert.Equal("archive@example.com", eml.To.Mailboxes.Single().Address);
		Assert.Contains("Page one text", eml.HtmlBody);

		Convert(4);
		using (MsgReader.Outlook.Storage.Message msg = new MsgReader.Outlook.Storage.Message(Output("b.msg")))
		{
			Assert.Equal("b", msg.Subject);
			Assert.Equal("sender@example.com", msg.Sender.Email);
			Assert.Contains("Single page text", msg.BodyRtf);
			Assert.True((DateTimeOffset.Now - msg.SentOn.Value).TotalMinutes < 5);
		}
	}

	[Fact]
	public void SenderThatIsNoAddressWritesNoMail()
	{
		MainWindow window = Convert(3, false, "no address");

		Assert.False(File.Exists(Output("a.eml")));
		Assert.Contains("Failed to convert", window.m_log.Text);
	}

	[Fact]
	public void MailboxStoreGetsAFolderForEachSourceFolder()
	{
		Convert(5);

		string strStore = Output("in.pst/in/");
		using (MsgReader.Outlook.Storage.Message msg = new MsgReader.Outlook.Storage.Message(Directory.GetFiles(strStore, "*.msg").Single()))
			Assert.Equal("a", msg.Subject);
		using (MsgReader.Outlook.Storage.Message msg = new MsgReader.Outlook.Storage.Message(Directory.GetFiles(strStore + "sub", "*.msg").Single()))
			Assert.Contains("Single page text", msg.BodyRtf);
	}

	[Fact]
	public void ExtractPicturesTakesThemOutOfTheOutputs()
	{
		string strPicture = m_strFolder + "/out/pictures/pictures1.png";

		Convert(1, true);
		Assert.Contains("Page one text", File.ReadAllText(Output("a.html")));
		Assert.True(File.Exists(strPicture));
		Assert.False(File.Exists(Output("a.pdf")));

		File.Delete(strPicture);
		Convert(2, true);
		Assert.Contains("Page two text", Text("a.docx"));
		Assert.True(File.Exists(strPicture));

		File.Delete(strPicture);
		Convert(16, true);
		Assert.DoesNotContain("<w:drawing", Text("a_1.docx"));
		Assert.Contains("Page one text", Text("a_1.docx"));
		Assert.True(File.Exists(strPicture));
	}
}
