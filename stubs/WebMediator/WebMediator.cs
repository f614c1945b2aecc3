// Stand-in for WebMediator (the unity-webview native web-view plug-in, not available here): keeps url and visibility and prints what it would show.
// Install and SetMargin do nothing: whether it is installed and its margins would only be written, never read.
using UnityEngine;

public static class WebMediator
{
	static string s_url;
	static bool s_visible;

	public static void Install()
	{
	}

	// Drops the view and everything it kept.
	public static void unInstall()
	{
		s_url = null;
		s_visible = false;
	}

	public static void LoadUrl(string url)
	{
		s_url = url;
	}

	public static void SetMargin(int left, int top, int right, int bottom)
	{
	}

	public static void Show()
	{
		s_visible = true;
		Engine.Print("webview: " + s_url);
	}

	public static void Hide()
	{
		s_visible = false;
		Engine.Print("webview: hidden");
	}

	public static bool IsVisible()
	{
		return s_visible;
	}
}
