/*
 * Wraps Unity's Social API for sign-in, showing a leaderboard and reporting scores.
 * ShowLeaderboard and ReportLeaderboardScore do nothing unless a Login has succeeded, because both
 * return early for an unauthenticated user. Results arrive through callbacks that only write to
 * the log.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class GameCenter
{
	/// <summary>
	/// Kept in a field so the load callback can read the scores of the most recently created
	/// leaderboard.
	/// </summary>
	ILeaderboard		m_Leaderboard;
	
	
	public void Login()
	{
		Social.localUser.Authenticate(
			(bool success) => {
            	didAuthenticate(success);
			}
		);
	}
	public bool IsLogin()
	{
		return Social.localUser.authenticated;
	}
	public bool	ShowLeaderboard( string leaderboardID )
	{
		if(Social.localUser.authenticated==false) {
			// False tells the caller that nothing was shown because the user isn't signed in.
			return false;
		}
		m_Leaderboard = Social.CreateLeaderboard();
		m_Leaderboard.id = leaderboardID;
		m_Leaderboard.LoadScores((bool result) => {
            didLoadLeaderboard(result);
            });
		// The UI is shown straight away and does not wait for LoadScores to finish.
		Social.ShowLeaderboardUI();
		
		return	true;
	}
	public void ReportLeaderboardScore( string leaderboardID , long reportScore)
	{
		if(Social.localUser.authenticated==false) {
			return;
		}
        Social.ReportScore(reportScore, leaderboardID, (bool success) => {
            didReportScore(success);
            });
	}
	
	private void didLoadLeaderboard(bool result)
	{
		// Logs the scores whatever the result flag says.
		Debug.Log("Received " + m_Leaderboard.scores.Length + " scores");
        foreach (IScore score in m_Leaderboard.scores)
		{
        	Debug.Log(score);
		}
	}
	
	private void didReportScore(bool success)
	{
		Debug.Log(success ? "Reported score successfully" : "Failed to report score");
	}
	
	private void didAuthenticate(bool success) {
		if (success) {
			Debug.Log("Authentication successful");
			string userInfo = 
				"Username: " + Social.localUser.userName +
				"\nUser ID: " + Social.localUser.id +
				"\nIsUnderage: " + Social.localUser.underage;
			Debug.Log (userInfo);
		} else {
			Debug.Log("Authentication failed");
		}
	}
}
