/*
 * Persists one TemplateSaveData object as JSON in PlayerPrefs, alongside a SHA-256 hex digest of
 * that JSON stored under a second key. Save serialises, hashes, writes both keys and flushes
 * PlayerPrefs. Load reads the JSON back, deserialises it and recomputes the digest to detect
 * edits. It falls back to default values when the data is absent or unreadable. Both sides hash
 * with Encoding.Default, so the digest only matches if that encoding is the same when loading.
 */
using UnityEngine;
using System;
using System.Text;
using System.Security.Cryptography;
using System.IO;
using LitJson;

/// <summary>
/// セーブデータのテンプレードデータ.
/// </summary>
public class TemplateSaveData
{
	/// <summary>
	/// ファイルサイズ
	/// </summary>
    public int FileSize;
	/// <summary>
	/// BGM音量
	/// </summary>
    public byte BGMVolume;
	/// <summary>
	/// SE音量
	/// </summary>
    public byte SEVolume;
	/// <summary>
	/// 名前のタグ
	/// </summary>
    public int Tag;
	/// <summary>
	/// バージョン
	/// </summary>
    public short Version;
	
	/// <summary>
	/// Game-specific payload, serialised together with the header fields.
	/// </summary>
	public SaveData Data;
}

/// <summary>
/// セーブデータの操作クラス
/// </summary>
public class SaveDataManager
{
	/// <summary>
	/// Result of Load; only LOAD_SUCCESS means the stored data was read and its digest matched.
	/// </summary>
	public enum ELoadResult
	{
		LOAD_SUCCESS = 0,					// 成功.
		ERROR_FILE_NOT_FOUND,				// ファイルが見つからない.
		ERROR_HASH,							// ハッシュが違う.
		ERROR_UNKNOWN,						// 不明なエラー.
	}
	
	/// <summary>
	/// セーブデータ名
	/// </summary>
    private readonly string m_kSaveDataName;
	/// <summary>
	/// ハッシュ値名
	/// </summary>
    private readonly string m_kHashName;
	/// <summary>
	/// テンプレートセーブデータ
	/// </summary>
    private TemplateSaveData m_SaveData;

	public SaveDataManager( string SaveDataName )
	{
		m_kSaveDataName	= SaveDataName;
		// The digest is stored under the data key plus a _Hash suffix, so each instance needs a
		// distinct name.
		m_kHashName = m_kSaveDataName + "_Hash";
		m_SaveData = new TemplateSaveData();
		m_SaveData.Data = new SaveData();
    }
	
	private void initSaveData()
	{
		m_SaveData.FileSize = 0;
		// 255 is the byte maximum, so both volumes default to full.
		m_SaveData.BGMVolume = 255;
		m_SaveData.SEVolume = 255;
		m_SaveData.Tag = 0;
		m_SaveData.Version = 0;
		m_SaveData.Data.SetInitData();
	}

	/// <summary>
	/// タグデータセット
	/// </summary>
    public void SetSaveDataTag( string tagName )
	{
        byte[] nameByteArray = Encoding.UTF8.GetBytes(tagName);

        int nameLength = tagName.Length;
        // Marshal.SizeOf of an int is 4, so at most four bytes are packed, lowest byte first: AB
        // gives 0x4241. Bytes are taken only up to the name's character count.
        int tagSize = System.Runtime.InteropServices.Marshal.SizeOf( m_SaveData.Tag );

        m_SaveData.Tag = 0;

        for ( int i = 0; i < tagSize; ++i ) {
            int wkTag;
            if (i < nameLength) {
                wkTag = nameByteArray[i];
            } else {
				wkTag = 0;
			}

            m_SaveData.Tag |= wkTag << ( 8 * i );
        }
    }
	
	/// <summary>
	/// セーブデータのログ表示
	/// </summary>
	public void SaveDataLog(){
		if ( Debug.isDebugBuild ){
            Debug.Log( "----TemplateSaveData----" );
			Debug.Log ( m_SaveData.FileSize );
			Debug.Log ( m_SaveData.BGMVolume );
			Debug.Log ( m_SaveData.SEVolume );
			Debug.Log ( m_SaveData.Version );
			m_SaveData.Data.Log();
		}
	}

	/// <summary>
	/// セーブ
	/// </summary>
	/// <returns>true:セーブ成功</returns>
    public bool Save()
	{
        try
		{
            string json = JsonMapper.ToJson( m_SaveData );
            PlayerPrefs.SetString( m_kSaveDataName, json );

            //ハッシュを作成
            SHA256	sha256 = SHA256.Create();

            // The digest is taken over the exact JSON string stored and is written as 64 lowercase
            // hex characters.
            byte[]	hash = sha256.ComputeHash( Encoding.Default.GetBytes( json ) );

            //ハッシュ値を16進数文字列に変換
            StringBuilder result = new StringBuilder();

            for( int i = 0; i < hash.Length; ++i ) {
                result.Append( hash[i].ToString( "x2" ) );
            }

            //格納
            PlayerPrefs.SetString( m_kHashName, result.ToString() );

            if ( Debug.isDebugBuild ) {
                Debug.Log( "Save File Size = " + Encoding.Default.GetBytes( json ).Length + "Byte");
            }

			// Writes both keys to storage; any exception on the way makes Save return false.
			PlayerPrefs.Save();
        }
        catch ( Exception e )
		{
            if ( Debug.isDebugBuild ) {
                Debug.LogWarning( "Save Error !=" + e );
            }
			return false;
        }
		
		if ( Debug.isDebugBuild ) {
            Debug.Log( "Save !" );
		}

        return true;
    }
	
	/// <summary>
	/// ロード
	/// </summary>
	/// <returns>ロードが成功したかどうかの結果</returns>
	public ELoadResult Load()
	{
        try
		{
            string json = PlayerPrefs.GetString( m_kSaveDataName );

            if ( json == string.Empty )
			{
				initSaveData();
				
				// ファイルが見つからない.
                return ELoadResult.ERROR_FILE_NOT_FOUND;
            }

            // m_SaveData is replaced before the digest check, so on ERROR_HASH it already holds
            // the loaded data.
            m_SaveData = JsonMapper.ToObject<TemplateSaveData>( json );
            m_SaveData.Data.DiffPad();

            //セーブされていない（初回起動等）の場合は、ハッシュの確認はしない
            if ( json != string.Empty )
            {
                //ハッシュを作成
                SHA256 sha256 = SHA256.Create();

                byte[] hash = sha256.ComputeHash(Encoding.Default.GetBytes(json));

                //ハッシュ値を16進数文字列に変換
                StringBuilder result = new StringBuilder();

                for ( int i = 0; i < hash.Length; ++i ) {
                    result.Append( hash[ i ].ToString( "x2" ) );
                }

                // A missing digest key reads as an empty string, so it also yields ERROR_HASH.
                string hashString = PlayerPrefs.GetString( m_kHashName );

                //ハッシュを比較
                if ( hashString != null && hashString.CompareTo( result.ToString() ) != 0 ){
					// ハッシュが違う.
					return ELoadResult.ERROR_HASH;
                }

                if ( Debug.isDebugBuild ) {
                    Debug.Log("Load File Size = " + Encoding.Default.GetBytes(json).Length + "Byte");
                }
            }
			

		}
		catch (Exception e)
		{
            if ( Debug.isDebugBuild ) {
                Debug.LogWarning( "Load Error=" + e );
            }
			// 読めないデータは初期化.
			m_SaveData.Data = new SaveData();
			// Unreadable data is reset to defaults, and Load reports ERROR_UNKNOWN.
			initSaveData();
			return ELoadResult.ERROR_UNKNOWN;
		}

		// ロードはできて特に問題なし.
        return ELoadResult.LOAD_SUCCESS;
    }

	/// <summary>
	/// ファイルが存在するか
	/// </summary>
	/// <returns>true:存在する</returns>
	public static bool IsFileFound( string filePath ) {
        // Checks the file system, not the PlayerPrefs keys this class saves to.
        return File.Exists(filePath);
	}

	/// <summary>
	/// テンプレートセーブデータ取得
	/// </summary>
    public TemplateSaveData GetSaveData() {
        return m_SaveData;
    }

	/// <summary>
	/// セーブデータ削除
	/// </summary>
    public void SaveDataDelete() {
        PlayerPrefs.DeleteKey( m_kSaveDataName );
        PlayerPrefs.DeleteKey( m_kHashName );
		
		// With both keys deleted, the next Load returns ERROR_FILE_NOT_FOUND.
		initSaveData();
    }
}
