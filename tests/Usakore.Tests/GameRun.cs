// Runs the built game as a child process with a command script and its own data folder (USAKORE_DATA),
// and reads what it printed and the save it left (PlayerPrefs.json).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

public class GameRun
{
	public string Output;
	public int ExitCode;
	public string DataFolder;

	public static GameRun Start( string script, string dataFolder = null, string language = "English", bool debug = false, string scene = null )
	{
		GameRun run = new GameRun();
		run.DataFolder = dataFolder ?? Directory.CreateTempSubdirectory( "usakore" ).FullName;
		string game = Path.Combine( AppContext.BaseDirectory, "Usakore.dll" );
		ProcessStartInfo info = new ProcessStartInfo( "dotnet", "\"" + game + "\"" + ( scene != null ? " --scene " + scene : "" ) );
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.RedirectStandardError = true;
		info.WorkingDirectory = run.DataFolder;
		info.Environment["USAKORE_DATA"] = run.DataFolder;
		info.Environment["USAKORE_LANGUAGE"] = language;
		info.Environment["USAKORE_DEBUG"] = debug ? "1" : "0";
		using ( Process p = Process.Start( info ) )
		{
			var err = p.StandardError.ReadToEndAsync();
			p.StandardInput.Write( script );
			p.StandardInput.Close();
			run.Output = p.StandardOutput.ReadToEnd() + err.Result;
			p.WaitForExit();
			run.ExitCode = p.ExitCode;
		}
		return run;
	}

	static readonly Lazy<string> s_newSave = new Lazy<string>( () => Start( "wait 5\npause\nquit\n" ).Prefs()["RacAppSD"] );

	// A new data folder holding the save a first run leaves, its SaveData (TemplateSaveData.Data) changed by `edit`
	// (no hash: a mismatch only logs and the data is still used).
	public static string PreparedSave( Action<JsonNode> edit )
	{
		JsonNode save = JsonNode.Parse( s_newSave.Value );
		edit( save["Data"] );
		string folder = Directory.CreateTempSubdirectory( "usakore" ).FullName;
		File.WriteAllText( Path.Combine( folder, "PlayerPrefs.json" ), new JsonObject { ["RacAppSD"] = save.ToJsonString() }.ToJsonString() );
		return folder;
	}

	// PlayerPrefs as the game left them
	public Dictionary<string, string> Prefs()
	{
		string path = Path.Combine( DataFolder, "PlayerPrefs.json" );
		return File.Exists( path ) ? JsonSerializer.Deserialize<Dictionary<string, string>>( File.ReadAllText( path ) ) : new Dictionary<string, string>();
	}

	// the SaveData part of the save (TemplateSaveData.Data)
	public JsonElement Save()
	{
		return JsonDocument.Parse( Prefs()["RacAppSD"] ).RootElement.GetProperty( "Data" );
	}
}
