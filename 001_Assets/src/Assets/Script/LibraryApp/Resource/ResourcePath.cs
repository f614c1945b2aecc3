/*
 * Parses an asset list text into per-category arrays of resource entries and answers lookups by
 * category and object index. SetResourcePath must run before any lookup, since the getters
 * enumerate s_m_aPath directly. It groups lines by their category column and keeps line order, so
 * an object ID is the entry's position among its category's lines. SetSplitList then marks entries
 * that are split into several bundles, matching them by path without extension.
 */
using System.Collections.Generic;
using System.IO;

/// <summary>
/// リソースのパスを格納してる構造体
/// </summary>
public struct SResourceData {
	public string path;
	public EResourceDataType type;
	public long lTimeStamp;
	public string[] aSplitName;

    public SResourceData( string _path ){
		path		= _path;
		type		= EResourceDataType.LOCAL;
		lTimeStamp	= 0;
		aSplitName	= null;
	}

	public SResourceData( string _path, EResourceDataType _type, long _lTimeStamp ){
		path		= _path;
		type		= _type;
		lTimeStamp	= _lTimeStamp;
		aSplitName	= null;
	}
}

public static class ResourcePath
{
	private struct SData {
		public EResource id;
		public SResourceData[] aData;
		
		public SData( EResource _id, SResourceData[] _aData ){
			id		= _id;
			aData	= _aData;
		}
		
		public SData( EResource _id, List<SResourceData> _resourceList ){
			id = _id;
			
			int max	= _resourceList.Count;
			aData	= new SResourceData[max];
			for ( int i = 0; i < max; i ++ ) {
				aData[i] = _resourceList[i];
			}
		}
	}
	private static SData[] s_m_aPath = null;
	
	
	private struct SList {
		public EResource id;
		public List<SResourceData> resourceList;
	}
	
	/// <summary>
	/// リソースのパスを取得.
	/// </summary>
	/// <returns></returns>
	/// <param name="categoryId"></param>
	/// <param name="uiObjId"></param>
	public static SResourceData Get ( EResource categoryId, uint uiObjId ) {
		// A local, unsplit entry with a null path; it is returned unchanged when the category is
		// missing or uiObjId is past its end.
		SResourceData resourceData = new SResourceData(null);
		
		foreach ( SData element in s_m_aPath ) {
			if ( element.id == categoryId ) {
				if( uiObjId < element.aData.Length )
				{
					resourceData	= element.aData[uiObjId];
				}
				break;
			}
		}
		return resourceData;
	}
	
	/// <summary>
	/// リソースのパスを取得.
	/// </summary>
	/// <returns>リソースパス</returns>
	/// <param name="categoryId">カテゴリーID</param>
	/// <param name="uiObjId">オブジェクトのID</param>
	public static string GetPathString ( EResource categoryId, uint uiObjId ) {
		// Unlike Get, a category with too few entries does not stop the search; an empty string
		// means no match.
		foreach ( SData element in s_m_aPath ) {
			if ( element.id == categoryId && uiObjId < element.aData.Length ) {
				return element.aData[uiObjId].path;
			}
		}
		return string.Empty;
	}
	
	
	/// <summary>
	/// リソースの総数を取得.
	/// </summary>
	/// <returns>リソースファイルの総数</returns>
	/// <param name="categoryId">カテゴリーID</param>
	public static int GetNumResources ( EResource categoryId ) {
		foreach ( SData element in s_m_aPath ) {
			if ( element.id == categoryId ) {
				return element.aData.Length;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// オブジェクトリストがどのタイミングでも取得できるようにパスを返す.
	/// </summary>
	/// <returns>リソースパス</returns>
	public static string GetAssetListPath() {
		// ローカルで動かすかどうか.
		if( !SystemManager.IsLoadServerData() ){
			// ローカルで動かす時は、クライアント用のものを返す.
			return "AssetList";
		}
		
		return SystemIO.GetDataFolder() + "/AssetList.txt";
	}

	/// <summary>
	/// オブジェクトリストがどのタイミングでも取得できるようにパスを返す.
	/// </summary>
	/// <returns>リソースパス</returns>
	public static string GetCharListPath() {
		return "extract";
	}
	
	//isusecode SplitAssetBundle
	/// <summary>
	/// splitListで分けられたモデルリストがどのタイミングでも取得できるようにパスを返す.
	/// </summary>
	/// <returns>リソースパス</returns>
	public static string GetSplitListPath() {
		return SystemIO.GetAssetBundleURL() + "/splitList.txt";
	}
	//endisusecode SplitAssetBundle
	
	
	
	/// <summary>
	/// アセットリストの情報をセットする
	/// </summary>
	/// <param name="assetList">アセットリスト</param>
	public static void SetResourcePath( string assetList )
	{
		assetList = Common.Utility.Utf8ToAscii( assetList );
		
		string[] lineList = assetList.Split('\n');

		List<SList>	resourceList	= new List<SList>();
		
		// l is the list currently being filled. Its resourceList is a reference, so adding through
		// l also adds to the copy stored in resourceList.
		SList l;
		l.id	= 0;
		l.resourceList	= null;
		
		foreach ( string element in lineList ) {
			if ( element.Length == 0 ) {				// データに空行が紛れ込む事があるので排除.
				continue;
			}
			
			string[] elementList	= element.Split(',');
			// 要素数0番目 = カテゴリーID
			// 要素数1番目 = リソースパス.
			// 要素数2番目 = ファイルの配信元.
			// 要素数3番目 = ファイルのタイムスタンプ.
			
			EResource resourceType	= (EResource)uint.Parse( elementList[ 0 ] );
			
			bool bAdd	= false;
			
			if ( resourceList.Count == 0 ) {
				// リストがなければ生成.
				bAdd = true;
			}
			else if ( l.id != resourceType ) {
				bAdd = true;
				foreach ( SList s in resourceList ) {
					if ( s.id == resourceType ){
						// 重複生成を防止.
						l = s;
						bAdd = false;
						break;
					}
				}
			}
			
			if ( bAdd ) {
				l = new SList();
				l.id = resourceType;
				l.resourceList	= new List<SResourceData>();
				resourceList.Add( l );
			}

			SResourceData lData = new SResourceData();
			lData.path	= elementList[1];
			// Local runs set the type to LOCAL and strip every .png and .jpg occurrence from the
			// path; server runs read the type from the third column.
			if( !SystemManager.IsLoadServerData() )
			{
				// ローカルから取得を行う場合のみ.
				lData.type	= EResourceDataType.LOCAL;
				
				// 拡張子を削る.
				lData.path	= lData.path.Replace( ".png", string.Empty );
				lData.path	= lData.path.Replace( ".jpg", string.Empty );
			}
			else 
			{
				lData.type	= (EResourceDataType)uint.Parse( elementList[2] );
			}
			
			// The timestamp column is optional and defaults to 0.
			if( elementList.Length >= 4 )
			{
				lData.lTimeStamp	= long.Parse( elementList[3] );
			}
			else
			{
				lData.lTimeStamp	= 0;
			}
			l.resourceList.Add( lData );
		}
		
		int	max	= resourceList.Count;
		// s_m_aPath is replaced only after every line has parsed; a malformed number throws before
		// this point and leaves the previous table in place.
		s_m_aPath = new SData[max];
		for ( int i = 0; i < max; i ++ ) {
			s_m_aPath[i] = new SData ( resourceList[i].id, resourceList[i].resourceList );
		}
	}

	//----------------------------------------------------------
	// プロパティ取得.
	//----------------------------------------------------------
	/// <summary>
	/// リソースカテゴリー数を取得.
	/// </summary>
	/// <returns>リソースカテゴリー数</returns>
	public static int GetNumResourceCategory(){
		return s_m_aPath.Length;
	}
	
	/// <summary>
	/// リソースデータ取得.
	/// </summary>
	/// <returns>リソースデータ</returns>
	/// <param name="iNo">カテゴリー番号</param>
	public static SResourceData[] GetResourceDataArray( int iNo ){
		// iNo is a position in s_m_aPath, in order of first appearance in the list, not a category
		// ID; past the end it yields null.
		if( iNo >= s_m_aPath.Length )
		{
			return null;
		}
		return s_m_aPath[iNo].aData;
	}
	
	//----------------------------------------------------------
	// public メソッド.
	//----------------------------------------------------------
    //isusecode SplitAssetBundle
    /// <summary>
    /// split_AssetBundle情報をセットする.
    /// </summary>
    /// <param name="splitList">split_AssetBundle情報</param>
    public static void SetSplitList( string splitList ){
		string lString = Common.Utility.Utf8ToAscii( splitList );
		
		string[] lineList = lString.Split('\n');
        // Each line names a parent file followed by its split parts: a.bundle,a_0,a_1 gives the
        // entry whose path is a the names [a_0, a_1] and the SPLIT_BUNDLE type.
        for (int splitListCount = 0, lineCount = lineList.Length; splitListCount < lineCount; ++splitListCount )
        {
            string[] elementList	= lineList[splitListCount].Split(',');
			
			// 要素数がない場合はスキップ.
			if( elementList.Length <= 0 ){
				continue;
			}
			
			// 最大数を取得.
			int resourceMax = s_m_aPath.Length;
			
			// 分割ファイルの親ファイルの対象をさがして名前を格納.
			string parentFileName = Path.ChangeExtension( elementList[ 0 ], null );
			bool bFound = false;
			// Only the first entry with a matching path, searched category by category, is
			// updated; bFound ends the outer loop and break ends the inner one.
			for ( int resourceID = 0; resourceID < resourceMax && !bFound; resourceID++ ) {
				for ( int objID = 0; objID < s_m_aPath[resourceID].aData.Length; objID++ ) {
					// Writing through the array indexers changes the stored struct itself rather
					// than a copy.
					if( s_m_aPath[ resourceID ].aData[ objID ].path == parentFileName ) {
						//親の分割ファイルのリストを確保
						s_m_aPath[ resourceID ].aData[ objID ].aSplitName = new string[ elementList.Length - 1 ];
						for ( int fileNameCount = 1; fileNameCount < elementList.Length; fileNameCount++ )
						{
							//リストに名前を格納.
							s_m_aPath[ resourceID ].aData[ objID ].aSplitName[ fileNameCount - 1 ] = elementList[ fileNameCount ];
						}
						//分割ファイルにフラグを立てる
						s_m_aPath[ resourceID ].aData[ objID ].type = EResourceDataType.SPLIT_BUNDLE;
						bFound = true;
						break;
					}
				}
			}
		}
	}
	//endisusecode SplitAssetBundle

}
