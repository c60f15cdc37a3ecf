namespace DOCXMigrator
{
	public partial class MainWindow
	{
		bool mFlagExtractPictures;
		string m_strApplicationPath = System.AppDomain.CurrentDomain.BaseDirectory.TrimEnd('\\', '/') + @"\";
		string m_strPicturesStoragePath;
		SautinSoft.PdfFocus m_clsPDFFocus = new SautinSoft.PdfFocus();

		public MainWindow()
		{
			InitializeComponent();
		}

		public void Debug(string strLine)
		{
			m_log.AppendText(strLine + System.Environment.NewLine);
		}

		public void saveRTF(int num)
		{
			Debug(@"Converting file " + num.ToString());
			m_log.SaveFile(m_strApplicationPath + @"log.rtf", System.Windows.Forms.RichTextBoxStreamType.RichText);
		}

		private void m_start_Click(object sender, System.EventArgs e)
		{
			mFlagExtractPictures = m_extractPictures.Checked;
			m_iPictureNumber = 0;
			string folderPath = m_outputFolder.Text + @"\";
			System.IO.Directory.CreateDirectory(folderPath + @"picturesExtracted");
			m_strPicturesStoragePath = folderPath + @"pictures\";
			System.IO.Directory.CreateDirectory(m_strPicturesStoragePath);

			string strSourceFolder = m_sourceFolder.Text;
			string strSourceName = System.IO.Path.GetFileName(strSourceFolder);
			Aspose.Email.Storage.Pst.PersonalStorage pst = null;
			Aspose.Email.Storage.Pst.FolderInfo folderInfo = null;
			if (m_savingType.SelectedIndex == 5)
			{
				pst = Aspose.Email.Storage.Pst.PersonalStorage.Create(folderPath + @"picturesExtracted\" + strSourceName + @".pst", Aspose.Email.Storage.Pst.FileFormatVersion.Unicode);
				folderInfo = pst.RootFolder.AddSubFolder(strSourceName);
			}

			int num = 0;
			ConvertFolder(ref num, folderInfo, folderPath, strSourceFolder);

			if (pst != null)
				pst.Dispose();
		}

		private void ConvertFolder(ref int num, Aspose.Email.Storage.Pst.FolderInfo folderInfo, string folderPath, string strFolder)
		{
			foreach (string strFile in System.IO.Directory.GetFiles(strFolder))
				ConvertFile(++num, m_savingType.SelectedIndex, folderInfo, folderPath, strFolder + @"\" + System.IO.Path.GetFileName(strFile), strFolder);

			foreach (string strSubFolder in System.IO.Directory.GetDirectories(strFolder))
			{
				string strName = System.IO.Path.GetFileName(strSubFolder);
				ConvertFolder(ref num, folderInfo == null ? null : folderInfo.AddSubFolder(strName), folderPath, strFolder + @"\" + strName);
			}
		}
	}
}
