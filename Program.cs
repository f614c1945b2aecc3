// The game's start. In Unity the host loads a scene and drives what it holds; here the engine stand-in
// (stubs/UnityEngine, Host) does that, and this start only tells it what each game scene holds.
using System;
using UnityEngine;

public static class Program
{
	public static int Main( string[] args )
	{
		Host.RegisterScene( SceneName.kLogo, typeof( LogoDirector ) );
		Host.RegisterScene( SceneName.kTitle, typeof( TitleDirector ), typeof( DbgSaveManager ) );
		Host.RegisterScene( SceneName.kPlaza, typeof( PlazaDirector ) );
		Host.RegisterScene( SceneName.kMain, typeof( MainGameDirector ) );
		Host.RegisterScene( "test", typeof( Test ) );

		string scene = SceneName.kInit;
		if ( args.Length == 2 && args[0] == "--scene" )
		{
			scene = args[1];
		}
		return Host.Run( scene, Console.In );
	}
}
