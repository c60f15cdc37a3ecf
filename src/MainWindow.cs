/*
 * Converts one document file into one of several output forms, chosen by an integer: PDF, HTML,
 * DOCX, an RTF-bodied e-mail (EML, MSG, or a message added to a PST folder), XPS, MHTML, EMF,
 * OpenXPS, per-page PDF/DOC/DOCX/HTML, or DOC/DOCX. Every branch loads the source with
 * Aspose.Words and builds its output path from the same folder and base name. Some branches also
 * pass work to other members of the form, such as manipulatePdf, processPictures, the PDF Focus
 * instance and Debug. State shared across calls comes from form fields: mFlagExtractPictures,
 * m_strPicturesStoragePath, m_strApplicationPath, m_mailAddress and m_clsPDFFocus.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using Aspose.Words;
using Aspose.Email;
using Aspose.Email.Mapi;
using Aspose.Email.Storage.Pst;
using System.Runtime.InteropServices;

namespace DOCXMigrator
{
	public partial class MainWindow : System.Windows.Forms.Form
	{	
		/// <summary>
		/// Converts one source file into the output chosen by iSavingType (0 to 16) and writes it
		/// under folderPath + "picturesExtracted\". folderPath must already end with a backslash,
		/// since it is joined without one. num makes temp and fallback names unique per file. Any
		/// exception ends work on this file and is logged. Output from steps before the failure
		/// may stay on disk.
		/// </summary>
		public void ConvertFile(int num, int iSavingType, Aspose.Email.Storage.Pst.FolderInfo folderInfo_Write, string folderPath, string strTreePath, string strCurrentFolder)
		{
			try
			{
				Aspose.Words.Document document;
				
				// msg and tr are only assigned in the e-mail branches (types 3 to 5); every other
				// branch leaves them null.
				Aspose.Email.Mapi.MapiMessage msg = null;
				System.IO.StreamReader tr = null;
				string strFileName = string.Empty;

				// The base name is the text after the last backslash, cut at its last dot. For
				// example, "C:\docs\report.v2.docx" gives "report.v2", and a name with no dot is
				// kept whole. With no backslash in strTreePath, strFileName stays empty.
				int pos = strTreePath.LastIndexOf('\\');
				if ( pos != -1) 
				{				
					strFileName = strTreePath.Substring(pos+1);
					pos = strFileName.LastIndexOf('.');
					if ( pos != -1) 
						strFileName = strFileName.Substring(0, pos);
				}

				// saveRTF runs for every saving type before any branch. If it throws, no branch
				// runs and the outer catch logs the failure.
				saveRTF(num);

				// Type 0 is PDF. Save with only a path lets Aspose.Words pick the format from the
				// ".pdf" extension.
				if ( iSavingType == 0)
				{					
					string strOutputFileName = folderPath + @"picturesExtracted" + @"\"  + strFileName + @".pdf";

					document = new Aspose.Words.Document(strTreePath);
					document.Save(strOutputFileName);

					if(System.IO.File.Exists(strOutputFileName) && mFlagExtractPictures)
					{
						// m_strPicturesStoragePath is joined without a separator, so it must end
						// with a backslash. For example, with "S:\store\" and num 3 the temp file
						// is "S:\store\temp3.pdf".
						string strPDFInputFileName = m_strPicturesStoragePath;
						strPDFInputFileName = strPDFInputFileName + @"temp" + num.ToString() + @".pdf";
						
						manipulatePdf(strOutputFileName, strPDFInputFileName);

						// The reworked PDF replaces the Aspose.Words output only if manipulatePdf
						// actually wrote the temp file. Otherwise the unmodified PDF stays in
						// place.
						if(System.IO.File.Exists(strPDFInputFileName))
						{
							System.IO.File.Delete(strOutputFileName);
							System.IO.File.Copy(strPDFInputFileName, strOutputFileName, true);
						}
					}
				}
				else if ( iSavingType == 1)
				{					
					// Type 1 is HTML. With picture extraction on, the source goes Word to PDF,
					// then through manipulatePdf, then to HTML through PDF Focus, and the
					// intermediate PDF is removed at the end. With it off, Aspose.Words writes
					// HTML directly.
					if (mFlagExtractPictures) 
					{
						string strPDFOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".pdf";
						{
							// save the pdf file
							document = new Aspose.Words.Document(strTreePath);
							document.Save(strPDFOutputFileName);

							if(System.IO.File.Exists(strPDFOutputFileName) && mFlagExtractPictures)
							{
								string strPDFInputFileName = m_strPicturesStoragePath;
								strPDFInputFileName = strPDFInputFileName + @"temp" + num.ToString() + @".pdf";
								
								manipulatePdf(strPDFOutputFileName, strPDFInputFileName);

								if(System.IO.File.Exists(strPDFInputFileName))
								{
									System.IO.File.Delete(strPDFOutputFileName);
									System.IO.File.Copy(strPDFInputFileName, strPDFOutputFileName, true);
								}
							}

							
							string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".html";
							
							// save the html file
							if(System.IO.File.Exists(strOutputFileName))
							{
								strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @"_" + num.ToString() + @".html";
							}

							// PDF Focus opens the PDF at the fixed name. By now this may be the
							// copy that replaced the Aspose.Words output.
							m_clsPDFFocus.OpenPdf(strPDFOutputFileName);

							// A PDF with no pages produces no HTML, but it is still closed and
							// deleted below.
							if (m_clsPDFFocus.PageCount > 0)
							{
								m_clsPDFFocus.ToHtml(strOutputFileName);
							}

							m_clsPDFFocus.ClosePdf();

							// A failed delete is ignored, so a leftover intermediate PDF does not
							// count as a failed conversion once the HTML exists.
							try
							{
								System.IO.File.Delete(strPDFOutputFileName);
							}
							catch
							{
							}
						}
					}
					else
					{
						string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".html";

						if(System.IO.File.Exists(strOutputFileName))
						{
							strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @"_" + num.ToString() + @".html";
						}

						document = new Aspose.Words.Document(strTreePath);
						document.Save(strOutputFileName);
					}
				}
				else if ( iSavingType == 2)
				{
					if(mFlagExtractPictures) 
					{
						// Same PDF round trip as the HTML path, with PDF Focus writing the .docx.
						string strPDFOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".pdf";
						{
							// save the pdf file
							document = new Aspose.Words.Document(strTreePath);
							document.Save(strPDFOutputFileName);

							if(System.IO.File.Exists(strPDFOutputFileName) && mFlagExtractPictures)
							{
								string strPDFInputFileName = m_strPicturesStoragePath;
								strPDFInputFileName = strPDFInputFileName + @"temp" + num.ToString() + @".pdf";
								
								manipulatePdf(strPDFOutputFileName, strPDFInputFileName);

								if(System.IO.File.Exists(strPDFInputFileName))
								{
									System.IO.File.Delete(strPDFOutputFileName);
									System.IO.File.Copy(strPDFInputFileName, strPDFOutputFileName, true);
								}
							}

							// The .docx name gets the same one-time "_num" suffix when the plain
							// name already exists.
							string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".docx";

							if(System.IO.File.Exists(strOutputFileName))
							{
								strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @"_" + num.ToString() + @".docx";
							}

							m_clsPDFFocus.OpenPdf(strPDFOutputFileName);

							if (m_clsPDFFocus.PageCount > 0)
							{
								// The Docx format is set on every call, because WordOptions belongs
								// to the shared PDF Focus instance.
								m_clsPDFFocus.WordOptions.Format = SautinSoft.PdfFocus.CWordOptions.eWordDocument.Docx;
								m_clsPDFFocus.ToWord(strOutputFileName);
							}

							m_clsPDFFocus.ClosePdf();

							try
							{
								// The intermediate PDF is removed even when ToWord was skipped for
								// a zero-page PDF.
								System.IO.File.Delete(strPDFOutputFileName);
							}
							catch
							{
							}
						}
					}
					else
					{
						// Without picture extraction, Aspose.Words converts straight to DOCX, with
						// no PDF step and no PDF Focus.
						string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".docx";

						if(System.IO.File.Exists(strOutputFileName))
						{
							strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @"_" + num.ToString() + @".docx";
						}

						document = new Aspose.Words.Document(strTreePath);

						document.Save(strOutputFileName);
					}
				}
				else if ( iSavingType == 3)
				{
					// This RTF file serves only as the message body source and is deleted at the
					// end. A failed load or save deletes it and ends work on this file.
					string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".rtf";

					try
					{
						document = new Aspose.Words.Document(strTreePath);
						document.Save(strOutputFileName, Aspose.Words.SaveFormat.Rtf);
					}
					catch
					{
						System.IO.File.Delete(strOutputFileName);
						throw;
					}

					// From here on, the message is built from a template. Types 3 and 4 open
					// "Message.msg" by a relative path, which resolves against the process's
					// current directory, while type 5 opens it under m_strApplicationPath.
					if(System.IO.File.Exists(strOutputFileName))
					{
						msg = Aspose.Email.Mapi.MapiMessage.Load(@"Message.msg");
						// The RTF text is read as UTF-8 and set as the template's RTF body. The
						// subject is the source base name, and the MAPI submit flag is set.
						tr = new System.IO.StreamReader(strOutputFileName, System.Text.Encoding.UTF8);
						msg.BodyRtf = tr.ReadToEnd();
						msg.Subject	= strFileName;
						msg.SetMessageFlags(MapiMessageFlags.MSGFLAG_SUBMIT);
						tr.Close();

						// The intermediate MSG is named by num alone, as in "3.msg", so files with
						// the same base name do not collide here.
						string strTempFileName = folderPath + @"picturesExtracted" + @"\" + num.ToString() + @".msg";

						msg.Save(strTempFileName);

						if(System.IO.File.Exists(strTempFileName))
						{
							// The MSG is reloaded as a MailMessage so that Date and From can be
							// set. From is taken from the m_mailAddress text box at the moment of
							// the call.
							MailMessage mail = Aspose.Email.MailMessage.Load(strTempFileName);
							mail.Date = System.DateTime.Now;
							mail.From = new MailAddress(m_mailAddress.Text);

							// Type 3 writes the final message as an .eml file named after the
							// source.
							string strSendFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".eml";
							mail.Save(strSendFileName, SaveOptions.DefaultEml);
						}

						// If anything between the MSG save and this point throws, this cleanup is
						// skipped and both the .rtf and the numbered .msg remain.
						try
						{
							System.IO.File.Delete(strOutputFileName);
							System.IO.File.Delete(strTempFileName);
						}
						catch{}
					}
				}
				else if ( iSavingType == 4)
				{
					string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".rtf";

					try
					{
						document = new Aspose.Words.Document(strTreePath);
						document.Save(strOutputFileName, Aspose.Words.SaveFormat.Rtf);
					}
					catch
					{
						System.IO.File.Delete(strOutputFileName);
						throw;
					}

					if(System.IO.File.Exists(strOutputFileName))
					{
						msg = Aspose.Email.Mapi.MapiMessage.Load(@"Message.msg");
						tr = new System.IO.StreamReader(strOutputFileName, System.Text.Encoding.UTF8);
						msg.BodyRtf = tr.ReadToEnd();
						msg.Subject	= strFileName;
						msg.SetMessageFlags(MapiMessageFlags.MSGFLAG_SUBMIT);
						tr.Close();

						string strTempFileName = folderPath + @"picturesExtracted" + @"\" + num.ToString() + @".msg";

						msg.Save(strTempFileName);

						if(System.IO.File.Exists(strTempFileName))
						{
							MailMessage mail = Aspose.Email.MailMessage.Load(strTempFileName);
							mail.Date = System.DateTime.Now;
							mail.From = new MailAddress(m_mailAddress.Text);
							
							string strSendFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".msg";
							// Type 4 follows the type 3 steps but saves the final message as a
							// Unicode MSG named after the source.
							mail.Save(strSendFileName, Aspose.Email.SaveOptions.DefaultMsgUnicode);
						}

						try
						{
							System.IO.File.Delete(strOutputFileName);
							System.IO.File.Delete(strTempFileName);
						}
						catch{}
					}
				}
				else if ( iSavingType == 5)
				{
					string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".rtf";

					try
					{
						document = new Aspose.Words.Document(strTreePath);
						document.Save(strOutputFileName, Aspose.Words.SaveFormat.Rtf);
					}
					catch
					{
						System.IO.File.Delete(strOutputFileName);
						throw;
					}

					if(System.IO.File.Exists(strOutputFileName))
					{
						// Type 5 reads the template from picturesExtracted under
						// m_strApplicationPath, not from the current directory.
						msg	= Aspose.Email.Mapi.MapiMessage.Load(m_strApplicationPath + @"picturesExtracted" + @"\" + @"Message.msg");
						tr	= new System.IO.StreamReader(strOutputFileName, System.Text.Encoding.UTF8);
						msg.BodyRtf = tr.ReadToEnd();
						msg.Subject	= strFileName;
						msg.SetMessageFlags(MapiMessageFlags.MSGFLAG_SUBMIT);
						tr.Close();

						string strTempFileName = folderPath + @"picturesExtracted" + @"\" + num.ToString() + @".msg";

						msg.Save(strTempFileName);

						if(System.IO.File.Exists(strTempFileName))
						{
							MailMessage mail	= Aspose.Email.MailMessage.Load(strTempFileName);
							mail.Date	= System.DateTime.Now;
							mail.From	= new MailAddress(m_mailAddress.Text);
							// The MailMessage is turned back into a MapiMessage because the PST
							// folder takes MAPI messages. folderInfo_Write must be non-null for
							// this type; no other branch touches it.
							MapiMessage msgMapi	= Aspose.Email.Mapi.MapiMessage.FromMailMessage(mail);

							folderInfo_Write.AddMessage(msgMapi);
						}

						try
						{
							System.IO.File.Delete(strOutputFileName);
							System.IO.File.Delete(strTempFileName);
						}
						catch{}
					}
				}
				else if ( iSavingType == 6)
				{
					// Types 6 to 9 share one pattern: load, optionally run processPictures on the
					// in-memory document, then save with an explicit SaveFormat. Unlike types 15
					// and 16, they do not check for an existing file first.
					string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".xps";

					document = new Aspose.Words.Document(strTreePath);

					if(mFlagExtractPictures)
						processPictures(document, @"pictures");

					document.Save(strOutputFileName, Aspose.Words.SaveFormat.Xps);
				}
				else if ( iSavingType == 7)
				{
					string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".mht";

					document = new Aspose.Words.Document(strTreePath);

					if(mFlagExtractPictures)
						processPictures(document, @"pictures");

					document.Save(strOutputFileName, Aspose.Words.SaveFormat.Mhtml);
				}
				else if ( iSavingType == 8)
				{
					string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".emf";

					document = new Aspose.Words.Document(strTreePath);

					if(mFlagExtractPictures)
						processPictures(document, @"pictures");

					document.Save(strOutputFileName, Aspose.Words.SaveFormat.Emf);
				}
				else if ( iSavingType == 9)
				{
					string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".oxps";

					document = new Aspose.Words.Document(strTreePath);

					if(mFlagExtractPictures)
						processPictures(document, @"pictures");

					document.Save(strOutputFileName, Aspose.Words.SaveFormat.OpenXps);
				}
				else if ( iSavingType == 10)
				{
					// Types 10 to 14 split by page. ExtractPages takes a zero-based index and the
					// name suffix is one-based, so a 3-page "report" yields report_1.pdf,
					// report_2.pdf and report_3.pdf. A one-page document keeps the plain name with
					// no suffix.
					document = new Aspose.Words.Document(strTreePath);
					if (document.PageCount > 1)
						for (int i = 0; i < document.PageCount; i++) 
						{
							// PageCount is read again in the loop condition and in each log line
							// on every iteration.
							Debug(@"Extracting Page : " + (i + 1).ToString() + " of " + document.PageCount.ToString() + " pages");
							string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName;
							Aspose.Words.Document document1 = document.ExtractPages(i, 1);
							document1.Save(strOutputFileName + @"_" + (i + 1).ToString() + @".pdf");
						}
					else
					{
						string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".pdf";

						Aspose.Words.Document document1 = document.ExtractPages(0, 1);
						document1.Save(strOutputFileName);
					}
				}
				else if ( iSavingType == 11)
				{
					// Type 11 splits pages into .doc files, using the page naming of type 10.
					document = new Aspose.Words.Document(strTreePath);
					if (document.PageCount > 1)
						for (int i = 0; i < document.PageCount; i++) 
						{
							Debug(@"Extracting Page : " + (i + 1).ToString() + " of " + document.PageCount.ToString() + " pages");
							string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName;
							Aspose.Words.Document document1 = document.ExtractPages(i, 1);
							document1.Save(strOutputFileName + @"_" + (i + 1).ToString() + @".doc");
						}
					else
					{
						string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".doc";

						Aspose.Words.Document document1 = document.ExtractPages(0, 1);
						document1.Save(strOutputFileName);
					}
				}
				else if ( iSavingType == 12)
				{
					// Type 12 follows the same steps and names as type 11, so it also produces
					// .doc files.
					document = new Aspose.Words.Document(strTreePath);
					if (document.PageCount > 1)
						for (int i = 0; i < document.PageCount; i++) 
						{
							Debug(@"Extracting Page : " + (i + 1).ToString() + " of " + document.PageCount.ToString() + " pages");
							string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName;
							Aspose.Words.Document document1 = document.ExtractPages(i, 1);
							document1.Save(strOutputFileName + @"_" + (i + 1).ToString() + @".doc");
						}
					else
					{
						string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".doc";

						Aspose.Words.Document document1 = document.ExtractPages(0, 1);
						document1.Save(strOutputFileName);
					}

				}
				else if ( iSavingType == 13)
				{
					// Type 13 splits pages into .docx files.
					document = new Aspose.Words.Document(strTreePath);
					if (document.PageCount > 1)
						for (int i = 0; i < document.PageCount; i++) 
						{
							Debug(@"Extracting Page : " + (i + 1).ToString() + " of " + document.PageCount.ToString() + " pages");
							string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName;
							Aspose.Words.Document document1 = document.ExtractPages(i, 1);
							document1.Save(strOutputFileName + @"_" + (i + 1).ToString() + @".docx");
						}
					else
					{
						string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".docx";

						Aspose.Words.Document document1 = document.ExtractPages(0, 1);
						document1.Save(strOutputFileName);
					}

				}
				else if ( iSavingType == 14)
				{
					// Type 14 splits pages into .html files. The format comes from the extension,
					// as with Save(path) elsewhere.
					document = new Aspose.Words.Document(strTreePath);
					if (document.PageCount > 1)
						for (int i = 0; i < document.PageCount; i++) 
						{
							Debug(@"Extracting Page : " + (i + 1).ToString() + " of " + document.PageCount.ToString() + " pages");
							string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName;
							Aspose.Words.Document document1 = document.ExtractPages(i, 1);
							document1.Save(strOutputFileName + @"_" + (i + 1).ToString() + @".html");
						}
					else
					{
						string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".html";

						Aspose.Words.Document document1 = document.ExtractPages(0, 1);
						document1.Save(strOutputFileName);
					}

				}
				else if ( iSavingType == 15)
				{
					// Type 15 saves as DOC. If the plain name exists it uses the one-time "_num"
					// suffix, and pictures are processed before saving.
					string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".doc";

					if(System.IO.File.Exists(strOutputFileName))
					{
						strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @"_" + num.ToString() + @".doc";
					}

					document = new Aspose.Words.Document(strTreePath);

					if(mFlagExtractPictures)
						processPictures(document, @"pictures");

					document.Save(strOutputFileName, Aspose.Words.SaveFormat.Doc);
				}
				else if ( iSavingType == 16)
				{
					// Type 16 is the DOCX form of type 15, with the same rename rule and picture
					// step.
					string strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @".docx";

					if(System.IO.File.Exists(strOutputFileName))
					{
						strOutputFileName = folderPath + @"picturesExtracted" + @"\" + strFileName + @"_" + num.ToString() + @".docx";
					}

					document = new Aspose.Words.Document(strTreePath);

					if(mFlagExtractPictures)
						processPictures(document, @"pictures");

					document.Save(strOutputFileName, Aspose.Words.SaveFormat.Docx);
				}
			}
			catch(System.Exception ex)
			{
				// The exception is logged with the source path and not rethrown, so the caller
				// carries on with its next file.
				Debug(@"Failed to convert " + strTreePath + " : " + ex.Message);
			}
		}
	}
}
