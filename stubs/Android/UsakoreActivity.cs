// Stand-in for the game's own Android activity (its Java code is not available here): gallery save, ads, a yes/no
// dialog and the Pankia leaderboard, as AndroidBinder, AndroidDialog and Leaderboard_Android call them.
using System.IO;
using UnityEngine;

namespace JavaSide
{
	internal class UsakoreActivity
	{
		bool m_pankiaLogin;

		// Writes the PNG as a new picture in <persistentDataPath>/Pictures/<folder>/.
		public void SaveToPictureAndMediaRegister(string folder, byte[] png)
		{
			string dir = Path.Combine(Application.persistentDataPath, "Pictures", folder);
			Directory.CreateDirectory(dir);
			int n = 1;
			string path;
			while (File.Exists(path = Path.Combine(dir, string.Format("IMG_{0:D4}.png", n)))) n++;
			File.WriteAllBytes(path, png);
			Debug.Log("gallery: " + path);
		}

		public void AdInstall() { JavaLog.Print("ad", "AdInstall"); }
		public void AdCreate() { JavaLog.Print("ad", "AdCreate"); }
		public void AdShow() { JavaLog.Print("ad", "AdShow"); }
		public void AdHide() { JavaLog.Print("ad", "AdHide"); }
		public void AdSetPos(int type, int paddingW, int paddingH) { JavaLog.Print("ad", "AdSetPos", type, paddingW, paddingH); }

		// The player taps "yes": "Y" to AndroidDialog.callBack.
		public void ShowDialog(string title, string message)
		{
			JavaLog.Print("dialog", "ShowDialog", title, message);
			UnityPlayer.UnitySendMessage("AndroidDialogTask", "callBack", "Y");
		}

		// The player logs in (from the next frame on). The C# side polls IsPankiaLogin; no message is sent.
		public void PankiaLogin()
		{
			JavaLog.Print("pankia", "PankiaLogin");
			Host.Post(delegate { m_pankiaLogin = true; });
		}

		public bool IsPankiaLogin()
		{
			JavaLog.Print("pankia", "IsPankiaLogin");
			return m_pankiaLogin;
		}

		public void PankiaLbShow() { JavaLog.Print("pankia", "PankiaLbShow"); }
		public void PankiaLbSendScore(long score, int id) { JavaLog.Print("pankia", "PankiaLbSendScore", score, id); }
	}
}
