/*
 * Loads message text resources through SystemManager's IO and wraps the text in Message objects.
 * Each read is either a bundled local asset or downloaded server text, chosen by
 * SystemManager.IsLoadServerData. RequestDownLoad asks the IO to fetch every message file, using
 * timestamps set earlier by SetTimeStampList; Load queues a read, and GetData and IsLoadDone pick
 * up the result once the IO holds it. The SYSTEM message is never downloaded and GetSystemData
 * reads it directly. GetValidString filters text against a character list loaded once into a
 * static field.
 */
using UnityEngine;
using System;

public class MessageManager {
	private string[] m_aTimeStamp;
    /// <summary>
    /// Read once, when the class is first used; GetValidString treats any character absent from
    /// this text as unsupported.
    /// </summary>
    private static readonly string s_m_CharList = ( SystemIO.ResourceLoad( ResourcePath.GetCharListPath() ) as TextAsset).text;
    private static readonly byte[] s_m_aInvalidCode = new byte[ 3 ]{ 226, 150, 160 };
	
	public void RequestDownLoad() {
		int max = ( int ) EResourceMessage.MAX;
		SystemIO io = SystemManager.GetIO();
		for( int i = 0; i < max; i++ ) {
			if( i == ( int ) EResourceMessage.SYSTEM ) {
				continue;
			}
			SResourceMessageData data = ResourceMessagePath.Get( ( EResourceMessage ) i );
			long nTimeStamp = 0;
			// Entries are matched by enum index, so the list given to SetTimeStampList must follow
			// EResourceMessage order; a missing entry falls back to 0, and a non-numeric entry
			// makes long.Parse throw.
			if( m_aTimeStamp != null && i < m_aTimeStamp.Length )
			{
				nTimeStamp = long.Parse( m_aTimeStamp[ i ] );
			}
			io.RequestDownLoad( data.path, nTimeStamp );
		}
	}
	
    public void Load( EResourceMessage msgId ) {
        if( msgId == EResourceMessage.MAX ) {
            return;
        }
		
        SResourceMessageData data = ResourceMessagePath.Get( msgId );
		if( SystemManager.IsLoadServerData() == false )
		{
			SystemManager.GetIO().RequestLoad( this.getResourceId( msgId ), data.path, EResourceDataType.LOCAL );
		}
		else
		{
        	SystemManager.GetIO().RequestLoad( this.getResourceId( msgId ), data.path, EResourceDataType.TEXT );
		}
    }

    public Message GetData( EResourceMessage msgId ) {
        if( msgId == EResourceMessage.MAX ) {
            return null;
        }
		
		string text;
		if( SystemManager.IsLoadServerData() == false )
		{
	        TextAsset textData = SystemManager.GetIO().GetObj( this.getResourceId( msgId ) ) as TextAsset;
	        if( textData == null ) {
	            return null;
	        }
			text = textData.text;
		}
		else
		{
			text = SystemManager.GetIO().GetText( this.getResourceId( msgId ) );
	        if( text == null ) {
	            return null;
	        }
		}
        return new Message( text );
    }
    public Message GetSystemData() {
		string text;
        SResourceMessageData data = ResourceMessagePath.Get( EResourceMessage.SYSTEM );
        TextAsset textData = SystemIO.ResourceLoad( data.path ) as TextAsset;
        if( textData == null ) {
            return null;
        }
		text = textData.text;
        return new Message( text );
    }

    public bool IsLoadDone( EResourceMessage msgId ) {
        // Builds a whole Message just to test for null, so this is true only once the IO holds the
        // text for this id.
        return GetData( msgId ) != null ? true : false;
    }
	
	public string GetValidString( string str )
	{
		string validStr = string.Empty;
        for( int i = 0, nLength = str.Length; i < nLength; i++ ) {
            // Example: for "ab" where only 'a' is in the list, the result is "a" followed by the
            // UTF-8 decoding of s_m_aInvalidCode.
            if( MessageManager.s_m_CharList.IndexOf( str[ i ] ) >= 0 ) {
                validStr += str[ i ];
            } else {
                validStr += System.Text.Encoding.UTF8.GetString( MessageManager.s_m_aInvalidCode );
            }
        }
		return validStr;
	}
	
	public void SetTimeStampList( string timeStampList )
	{
		m_aTimeStamp = timeStampList.Split( '\n' );
	}
	
    private uint getResourceId( EResourceMessage msgId ) {
        // The category and the message index are combined with a bitwise OR into the one id used
        // for both RequestLoad and the later lookup.
        return 
			( uint ) EResource.MSG | 
			( uint )msgId;
    }
}
