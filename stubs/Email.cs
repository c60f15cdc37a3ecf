// Stand-in for Aspose.Email, which is not served here (paid licence), with only what DOCXMigrator calls:
// MSG files are read by MsgReader and written by MsgKit, EML files are written by MimeKit with an HTML body
// that RtfPipe makes from the RTF body.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Aspose.Email.Mapi;

namespace Aspose.Email
{
	public class MailAddress
	{
		public string Address;

		public MailAddress(string address)
		{
			Address = new System.Net.Mail.MailAddress(address).Address;
		}
	}

	public class SaveOptions
	{
		public static readonly SaveOptions DefaultEml = new SaveOptions();
		public static readonly SaveOptions DefaultMsgUnicode = new SaveOptions();
	}

	public class MailMessage
	{
		public string Subject;
		public string BodyRtf;
		public MailAddress From;
		public List<string> To = new List<string>();
		public System.DateTime? Date;
		protected bool m_bDraft;

		public static MailMessage Load(string fileName)
		{
			return Read(new MailMessage(), fileName);
		}

		protected static T Read<T>(T message, string fileName) where T : MailMessage
		{
			using (MsgReader.Outlook.Storage.Message msg = new MsgReader.Outlook.Storage.Message(fileName, FileAccess.Read))
			{
				message.Subject = msg.Subject;
				message.BodyRtf = msg.BodyRtf;
				if (!string.IsNullOrEmpty(msg.Sender?.Email))
					message.From = new MailAddress(msg.Sender.Email);
				message.To = msg.Recipients.Select(recipient => recipient.Email).ToList();
				message.Date = msg.SentOn?.LocalDateTime;
			}
			return message;
		}

		public void Save(string fileName, SaveOptions saveOptions)
		{
			if (saveOptions != SaveOptions.DefaultEml)
			{
				WriteMsg(fileName);
				return;
			}
			MimeKit.MimeMessage message = new MimeKit.MimeMessage();
			if (From != null)
				message.From.Add(MimeKit.MailboxAddress.Parse(From.Address));
			message.To.AddRange(To.Select(MimeKit.MailboxAddress.Parse));
			message.Subject = Subject;
			if (Date != null)
				message.Date = Date.Value;
			message.Body = new MimeKit.TextPart("html") { Text = RtfPipe.Rtf.ToHtml(BodyRtf) };
			message.WriteTo(fileName);
		}

		protected void WriteMsg(string fileName)
		{
			using (MsgKit.Email email = new MsgKit.Email(new MsgKit.Sender(From == null ? "" : From.Address, ""), Subject, m_bDraft, false, false))
			{
				foreach (string strTo in To)
					email.Recipients.AddTo(strTo, "");
				email.BodyRtf = BodyRtf;
				email.BodyRtfCompressed = true;
				email.SentOn = Date;
				email.Save(fileName);
			}
		}
	}
}

namespace Aspose.Email.Mapi
{
	public enum MapiMessageFlags { MSGFLAG_SUBMIT = 4 }

	public class MapiMessage : MailMessage
	{
		// A MAPI message stays a draft until it is marked for submission.
		public static new MapiMessage Load(string fileName)
		{
			MapiMessage message = Read(new MapiMessage(), fileName);
			message.m_bDraft = true;
			return message;
		}

		public static MapiMessage FromMailMessage(MailMessage mail)
		{
			return new MapiMessage { Subject = mail.Subject, BodyRtf = mail.BodyRtf, From = mail.From, To = mail.To, Date = mail.Date };
		}

		public void SetMessageFlags(MapiMessageFlags flags)
		{
			m_bDraft = (flags & MapiMessageFlags.MSGFLAG_SUBMIT) == 0;
		}

		public void Save(string fileName)
		{
			WriteMsg(fileName);
		}
	}
}

// No served package writes a PST, so the mailbox store is a plain stand-in: a folder at the store's path,
// its folders are sub-folders, and each message added is an .msg file in its folder.
namespace Aspose.Email.Storage.Pst
{
	public enum FileFormatVersion { Unicode }

	public class FolderInfo
	{
		string m_strPath;

		internal FolderInfo(string strPath)
		{
			m_strPath = strPath;
			Directory.CreateDirectory(strPath);
		}

		public FolderInfo AddSubFolder(string name)
		{
			return new FolderInfo(Path.Combine(m_strPath, name));
		}

		public void AddMessage(MapiMessage message)
		{
			message.Save(Path.Combine(m_strPath, System.Guid.NewGuid().ToString("N") + ".msg"));
		}
	}

	public class PersonalStorage : System.IDisposable
	{
		public FolderInfo RootFolder;

		public static PersonalStorage Create(string fileName, FileFormatVersion version)
		{
			return new PersonalStorage { RootFolder = new FolderInfo(fileName) };
		}

		public void Dispose()
		{
		}
	}
}
