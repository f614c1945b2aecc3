// Stand-in for WebMediator (the unity-webview native web-view plug-in, not available here): keeps url, margins and visibility and prints what it would show.
using System;

public static class WebMediator
{
	static bool s_installed;
	static string s_url;
	static int s_left, s_top, s_right, s_bottom;
	static bool s_visible;

	public static void Install()
	{
		s_installed = true;
	}

	// Drops the view and everything it kept.
	public static void unInstall()
	{
		s_installed = false;
		s_url = null;
		s_left = s_top = s_right = s_bottom = 0;
		s_visible = false;
	}

	public static void LoadUrl(string url)
	{
		s_url = url;
	}

	public static void SetMargin(int left, int top, int right, int bottom)
	{
		s_left = left; s_top = top; s_right = right; s_bottom = bottom;
	}

	public static void Show()
	{
		s_visible = true;
		Console.WriteLine("webview: " + s_url);
		Console.Out.Flush();
	}

	public static void Hide()
	{
		s_visible = false;
		Console.WriteLine("webview: hidden");
		Console.Out.Flush();
	}

	public static bool IsVisible()
	{
		return s_visible;
	}
}
