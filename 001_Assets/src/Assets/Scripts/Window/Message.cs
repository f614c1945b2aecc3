/*
 * Splits text into lines at newlines, then turns each "#n" into a newline; GetString returns a
 * line by index.
 */
using System;

public class Message
{
	string[]	m_aMsg;

	public Message(string text)
	{
		split(text);
	}

	public string GetString(int iNo)
	{
		if(iNo >= m_aMsg.Length)
		{
			return string.Empty;
		}

		return m_aMsg[iNo];
	}

	void split(string text)
	{
		m_aMsg = text.Split('\n');

		for(int i = 0; i < m_aMsg.Length; i++)
		{
			m_aMsg[i] = m_aMsg[i].Replace("#n", "\n");
		}
	}
}
