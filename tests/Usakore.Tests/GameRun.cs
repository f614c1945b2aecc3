// Runs the built game as a child process with a command script and its own data folder (USAKORE_DATA),
// and reads what it printed and the save it left (PlayerPrefs.json).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

public class GameRun
{
	public string Output;
	public int ExitCode;
	public string DataFolder;

	Process m_process;
	System.Threading.Tasks.Task<string> m_errors;

	public static GameRun Start( string script, string dataFolder = null, string language = "English", bool debug = false, string scene = null )
	{
		GameRun run = Open( dataFolder, language, debug, scene );
		// The whole script is written up front. Quit then closes input, so the game reads the
		// script to its end.
		run.m_process.StandardInput.Write( script );
		return run.Quit();
	}

	// A run that waits for each Send, so that a test can read the screen before it acts.
	public static GameRun Open( string dataFolder = null, string language = "English", bool debug = false, string scene = null )
	{
		GameRun run = new GameRun();
		// Each run gets its own temp folder unless one is given, so runs share a save only when
		// handed the same folder.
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
		run.m_process = Process.Start( info );
		// Standard error is drained in the background from the start, so a full error pipe cannot
		// stall the game while its output is being read. Quit adds it after the output.
		run.m_errors = run.m_process.StandardError.ReadToEndAsync();
		return run;
	}

	// Runs the commands and answers what the game printed for them (up to the `show` of an object that is not there).
	public string Send( string script )
	{
		// No object is named sync, so the game answers "no active object: sync", which marks the
		// end of this reply. A null line means the game has ended.
		m_process.StandardInput.Write( script + "show sync\n" );
		m_process.StandardInput.Flush();
		string printed = "", line;
		while ( ( line = m_process.StandardOutput.ReadLine() ) != null && line != "no active object: sync" ) printed += line + "\n";
		Output += printed;
		return printed;
	}

	// The end of input ends the run.
	public GameRun Quit()
	{
		m_process.StandardInput.Close();
		Output += m_process.StandardOutput.ReadToEnd() + m_errors.Result;
		m_process.WaitForExit();
		ExitCode = m_process.ExitCode;
		m_process.Dispose();
		return this;
	}

	/// <summary>
	/// Built once per test process and shared by every PreparedSave. The run pauses, then quits.
	/// </summary>
	static readonly Lazy<string> s_newSave = new Lazy<string>( () => Start( "wait 5\npause\nquit\n" ).Prefs()["RacAppSD"] );

	// A new data folder holding the save a first run leaves, its SaveData (TemplateSaveData.Data) changed by `edit`
	// (no hash: a mismatch only logs and the data is still used).
	public static string PreparedSave( Action<JsonNode> edit )
	{
		JsonNode save = JsonNode.Parse( s_newSave.Value );
		edit( save["Data"] );
		string folder = Directory.CreateTempSubdirectory( "usakore" ).FullName;
		// PlayerPrefs.json maps each key to a string, so the save goes in as JSON text inside
		// JSON.
		File.WriteAllText( Path.Combine( folder, "PlayerPrefs.json" ), new JsonObject { ["RacAppSD"] = save.ToJsonString() }.ToJsonString() );
		return folder;
	}

	// PlayerPrefs as the game left them
	public Dictionary<string, string> Prefs()
	{
		string path = Path.Combine( DataFolder, "PlayerPrefs.json" );
		// With no file this returns an empty map, and Save() then throws KeyNotFoundException.
		return File.Exists( path ) ? JsonSerializer.Deserialize<Dictionary<string, string>>( File.ReadAllText( path ) ) : new Dictionary<string, string>();
	}

	// the SaveData part of the save (TemplateSaveData.Data)
	public JsonElement Save()
	{
		return JsonDocument.Parse( Prefs()["RacAppSD"] ).RootElement.GetProperty( "Data" );
	}

	// the blocks that `show <path>` printed for an object of that name (its line and the indented lines under it)
	public static List<string> Blocks( string output, string name )
	{
		// Only lines that start with the name match. That is the object a show was aimed at, not
		// one nested under it.
		return Regex.Matches( output, "^" + Regex.Escape( name ) + @" \(.*\n(?:[ ]+.*\n?)*", RegexOptions.Multiline ).Select( m => m.Value ).ToList();
	}

	// the local (x, y) of an object in what a `show` printed
	public static (int x, int y) Position( string shown, string name )
	{
		Match m = Regex.Match( shown, Regex.Escape( name ) + @" \((-?[\d.]+), (-?[\d.]+), " );
		Xunit.Assert.True( m.Success, name + " not shown" );
		// The cast truncates toward zero, so -3.7 gives -3.
		return ( (int)float.Parse( m.Groups[1].Value ), (int)float.Parse( m.Groups[2].Value ) );
	}
}
