using System;
using System.Windows.Forms;

namespace DOCXMigrator
{
	static class Program
	{
		[STAThread]
		static void Main()
		{
			Application.Run(new MainWindow());
		}
	}
}
