using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;

public class SystemIO : MonoBehaviour
{
	/// <summary>
	/// One file to fetch from the bundle URL and store under persistentDataPath; lTimeStamp is
	/// compared with the saved file's last-write Unix time to decide whether it needs fetching
	/// again.
	/// </summary>
	private struct SDownLoadObj
	{
		public string		downLoadPath;
		public string		savePath;
		public string[]		aSplitName;
		public long			lTimeStamp;
		public bool			bAssetBundle;
		public bool			bSplit;
	};

	/// <summary>
	/// One queued or finished load. Only the member matching dataType is filled by the coroutine:
	/// obj and assetBundle for bundles and textures, text for TEXT and binary for BINARY.
	/// </summary>
	private struct SLoadObj
	{
		public uint					uiId;
		public UnityEngine.Object	obj;
		public AssetBundle			assetBundle;
		public string				text;
		public byte[]				binary;
		public string				path;
		public EResourceDataType	dataType;
		public bool					bResident;
		public string[]				aSplitName;
		public GameObject			texObject;
	};
	
	/// <summary>
	/// Pending loads; the coroutine reads from it and clears it after each pass.
	/// </summary>
	private List<SLoadObj>		m_QueueList;
	/// <summary>
	/// Requests that were pending or failed while m_bError was set; Retry moves them back into
	/// m_QueueList.
	/// </summary>
	private List<SLoadObj>		m_QueueRetryList;
	/// <summary>
	/// Finished non-resident loads; Release empties this list, for example on every scene change.
	/// </summary>
	private List<SLoadObj>		m_ResourceList;
	/// <summary>
	/// Finished loads requested with bResident; no method here removes them, so they survive
	/// Release.
	/// </summary>
	private List<SLoadObj>		m_ResidentResourceList;
	private	List<SDownLoadObj>	m_DownLoadList;
	private	List<SDownLoadObj>	m_DownLoadRetryList;
	
	/// <summary>
	/// Set by any failed fetch and cleared only by ClearError; while set, the coroutine skips
	/// loading and RequestExist reports true.
	/// </summary>
	private bool				m_bError;
	private	int					m_iNumDownLoad;

	/// <summary>
	/// The lists are created here, so requests made before Awake runs would hit null lists.
	/// DontDestroyOnLoad keeps the loader and its cache alive across scene loads.
	/// </summary>
	public void Awake()
	{
		m_QueueList = new List<SLoadObj>();
		m_QueueRetryList = new List<SLoadObj>();
		m_ResourceList = new List<SLoadObj>();
		m_ResidentResourceList = new List<SLoadObj>();
		m_DownLoadList = new List<SDownLoadObj>();
		m_DownLoadRetryList = new List<SDownLoadObj>();
		
		m_bError = false;
		
		DontDestroyOnLoad(this);
	}
	
	
	public void Start()
	{
		StartCoroutine(resourceLoad());
	}

	/// <summary>
	/// Queues a load only if the id is not already resident, queued or loaded. The path is chosen
	/// by type: bundles and text use the cached copy under persistentDataPath when that file
	/// exists, and otherwise the remote URL.
	/// </summary>
	public void RequestLoad(EResource categoryId, uint uiObjId, bool bResident)
	{
		// The id is the bitwise OR of category and object number, for example category 0x10000
		// with object 5 gives 0x10005; object numbers must not use the category's bits or two
		// resources will share an id.
		uint uiId = (uint)categoryId | uiObjId;
		
		foreach(SLoadObj residentObj in m_ResidentResourceList)
		{
			if(residentObj.uiId == uiId)
			{
				return;
			}
		}
		foreach(SLoadObj queueObj in m_QueueList)
		{
			if(queueObj.uiId == uiId)
			{
				return;
			}
		}
		foreach(SLoadObj obj in m_ResourceList)
		{
			if(obj.uiId == uiId)
			{
				return;
			}
		}
		
		SResourceData data = ResourcePath.Get(categoryId, uiObjId);
		
		// Unknown resources come back with a null path and are silently ignored.
		if(data.path == null)
		{
			return;
		}
		
		SLoadObj addData = new SLoadObj();
		addData.uiId = uiId;
		addData.dataType = data.type;
		addData.bResident = bResident;
		addData.text = null;
		addData.aSplitName = null;
		addData.texObject = null;
		
		// SPLIT_BUNDLE entries are turned into BUNDLE here, so they are queued and loaded as a
		// single .assetbundle file.
		if(addData.dataType == EResourceDataType.SPLIT_BUNDLE)
		{
			addData.dataType = EResourceDataType.BUNDLE;
		}
		
		switch(addData.dataType)
		{
		case EResourceDataType.BUNDLE:
			string cachePath = getCachePath(data.path + ".assetbundle");
			if(File.Exists(cachePath))
			{
				addData.path = "file://" + cachePath;
			}
			else
			{
				addData.path = GetAssetBundleURL() + "/" + data.path + ".assetbundle";
			}
			break;
		case EResourceDataType.TEXT:
			cachePath = getCachePath(data.path);
			if(File.Exists(cachePath))
			{
				addData.path = "file://" + cachePath;
			}
			else
			{
				addData.path = GetAssetBundleURL() + "/" + data.path;
			}
			break;
		case EResourceDataType.SPLIT_BUNDLE:
			cachePath = getCachePath(data.path + ".assetbundle");
			if(File.Exists(cachePath))
			{
				addData.path = "file://" + cachePath;
			}
			else
			{
				addData.path = GetAssetBundleURL() + "/" + data.path + ".assetbundle";
			}
			
			addData.aSplitName = new string[data.aSplitName.Length];
			for(int i = 0; i < data.aSplitName.Length; i++)
			{
				cachePath = getCachePath(data.aSplitName[i]);
				if(File.Exists(cachePath))
				{
					addData.aSplitName[i] = "file://" + cachePath;
				}
				else
				{
					addData.aSplitName[i] = GetAssetBundleURL() + "/" + data.path;
				}
			}
			break;
		// These paths are used as given: a Resources path for LOCAL, a full URL for external
		// textures.
		case EResourceDataType.LOCAL:
		case EResourceDataType.EXTERNAL_TEXTURE:
			addData.path = data.path;
			break;
		default:
			addData.path = GetAssetBundleURL() + "/" + data.path;
			break;
		}
		
		m_QueueList.Add(addData);
	}
	
	public void RequestLoad(EResource categoryId, uint uiObjId)
	{
		RequestLoad(categoryId, uiObjId, false);
	}
	
	public void RequestLoad(uint uiId, string path, EResourceDataType type)
	{
		RequestLoad(uiId, path, type, null);
	}
	
	/// <summary>
	/// Loads by an explicit id and path. When texObject is given, the duplicate checks are skipped,
	/// because the result is applied straight to that object's texture and never stored in the
	/// lists.
	/// </summary>
	public void RequestLoad(uint uiId, string path, EResourceDataType type, GameObject texObject)
	{
		if(path == null)
		{
			return;
		}
		
		if(texObject == null)
		{
			foreach(SLoadObj residentObj in m_ResidentResourceList)
			{
				if(residentObj.uiId == uiId)
				{
					return;
				}
			}
			foreach(SLoadObj queueObj in m_QueueList)
			{
				if(queueObj.uiId == uiId)
				{
					return ;
				}
			}
			foreach(SLoadObj obj in m_ResourceList)
			{
				if(obj.uiId == uiId)
				{
					return;
				}
			}
		}
		SLoadObj addData = new SLoadObj();
		addData.uiId = uiId;
		addData.dataType = type;
		addData.text = null;
		addData.bResident = false;
		addData.aSplitName = null;
		addData.texObject = texObject;
		
		switch(addData.dataType)
		{
		case EResourceDataType.BUNDLE:
			string cachePath = getCachePath(path + ".assetbundle");
			if(File.Exists(cachePath))
			{
				addData.path = "file://" + cachePath;
			}
			else
			{
				addData.path = GetAssetBundleURL() + "/" + path + ".assetbundle";
			}
			break;
		case EResourceDataType.TEXT:
			cachePath = getCachePath(path);
			if(File.Exists(cachePath))
			{
				addData.path = "file://" + cachePath;
			}
			else
			{
				addData.path = GetAssetBundleURL() + "/" + path;
			}
			break;
		case EResourceDataType.LOCAL:
		case EResourceDataType.TEXTURE:
		case EResourceDataType.EXTERNAL_TEXTURE:
		case EResourceDataType.BINARY:
			addData.path = path;
			break;
		default:
			addData.path = GetAssetBundleURL() + "/" + path;
			break;
		}
		
		m_QueueList.Add(addData);
	}
	 
	/// <summary>
	/// Builds the list of bundle files to fetch into the local cache for every category. Bundles
	/// whose saved copy was last written at or after their timestamp are skipped; for example,
	/// timestamp 1000 with a file written at 1200 is skipped. The counter restarts at zero for the
	/// new batch.
	/// </summary>
	public void RequestDownLoad()
	{
		int numCategory = ResourcePath.GetNumResourceCategory();
		for(int i = 0; i < numCategory; i++)
		{
			SResourceData[] aResourceData = ResourcePath.GetResourceDataArray(i);
			
			if(aResourceData == null)
			{
				continue;
			}
			
			foreach(SResourceData data in aResourceData)
			{
				SDownLoadObj addData = new SDownLoadObj();
				if(data.type == EResourceDataType.BUNDLE)
				{
					string cachePath = data.path + ".assetbundle";
					addData.downLoadPath = GetAssetBundleURL() + "/" + cachePath;
					addData.savePath = getCachePath(cachePath);
					addData.lTimeStamp = data.lTimeStamp;
					addData.bAssetBundle = true;
					addData.bSplit = false;
					addData.aSplitName = null;
					
					// A missing cache file is always added to the list.
					if(File.Exists(addData.savePath))
					{
						long lFileTimeStamp = Common.Utility.GetUnixTime(File.GetLastWriteTime(addData.savePath));
						if(addData.lTimeStamp <= lFileTimeStamp)
						{
							if(Debug.isDebugBuild)
							{
								Debug.Log(addData.savePath + " is already been written");
							}
							continue;
						}
					}
					
					m_DownLoadList.Add(addData);
				}
				else if(data.type == EResourceDataType.SPLIT_BUNDLE)
				{
					string cachePath = data.path + ".assetbundle";
					addData.downLoadPath = GetAssetBundleURL() + "/" + cachePath;
					addData.savePath = getCachePath(cachePath);
					addData.lTimeStamp = data.lTimeStamp;
					addData.bAssetBundle = true;
					addData.bSplit = false;
					addData.aSplitName = null;
					
					if(File.Exists(addData.savePath))
					{
						long lFileTimeStamp = Common.Utility.GetUnixTime(File.GetLastWriteTime(addData.savePath));
						if(addData.lTimeStamp <= lFileTimeStamp)
						{
							if(Debug.isDebugBuild)
							{
								Debug.Log(addData.savePath + " is already been written");
							}
							continue;
						}
					}
					
					m_DownLoadList.Add(addData);
				}
			}
		}
		
		m_iNumDownLoad = 0;
	}
	
	/// <summary>
	/// Queues a single non-bundle file for caching. The timestamp is only stored when a saved copy
	/// exists, so a new entry keeps lTimeStamp at zero.
	/// </summary>
	public void RequestDownLoad(string filePath, long lTimeStamp)
	{
		SDownLoadObj addData = new SDownLoadObj();
		addData.downLoadPath = GetAssetBundleURL() + "/" + filePath;
		addData.savePath = getCachePath(filePath);
		addData.bAssetBundle = false;
		addData.bSplit = false;
		addData.aSplitName = null;
		
		if(File.Exists(addData.savePath))
		{
			addData.lTimeStamp = lTimeStamp;
			long lFileTimeStamp = Common.Utility.GetUnixTime(File.GetLastWriteTime(addData.savePath));
			if(addData.lTimeStamp <= lFileTimeStamp)
			{
				if(Debug.isDebugBuild)
				{
					Debug.Log(addData.savePath + " is already been written");
				}
				return;
			}
		}
		
		m_DownLoadList.Add(addData);
	}
	
	/// <summary>
	/// Loads from the project's Resources folder at once, bypassing the queue and coroutine, and
	/// stores the result as non-resident even if the load returned null.
	/// </summary>
	public void ResourceLoad(uint uiId, string path)
	{
		if(path == null)
		{
			return;
		}
		
		foreach(SLoadObj obj in m_ResourceList)
		{
			if(obj.uiId == uiId)
			{
				return;
			}
		}
		foreach(SLoadObj residentObj in m_ResidentResourceList)
		{
			if(residentObj.uiId == uiId)
			{
				return;
			}
		}
		
		SLoadObj loadData = new SLoadObj();
		loadData.uiId = uiId;
		loadData.dataType = EResourceDataType.LOCAL;
		loadData.bResident = false;
		loadData.text = null;
		loadData.path = path;
		loadData.texObject = null;
		loadData.obj = ResourceLoad(loadData.path);
		m_ResourceList.Add(loadData);
	}
	
	public void ResourceLoad(EResource categoryId, uint uiObjId)
	{
		SResourceData data = ResourcePath.Get(categoryId, uiObjId);

		if(data.path == null)
		{
			return;
		}
		uint uiId =  (uint)categoryId | uiObjId;
		ResourceLoad(uiId, data.path);
	}

	public UnityEngine.Object GetObj(EResource categoryId, uint uiObjId)
	{
		uint uiId = (uint)categoryId | uiObjId;
		return GetObj(uiId);
	}
	
	/// <summary>
	/// Searches finished loads first and resident ones second. The result is null while the request
	/// is still queued, when it failed, or when the entry holds text or binary instead.
	/// </summary>
	public UnityEngine.Object GetObj(uint uiId)
	{
		foreach(SLoadObj obj in m_ResourceList)
		{
			if(obj.uiId == uiId)
			{
				return obj.obj;
			}
		}
		foreach(SLoadObj residentObj in m_ResidentResourceList)
		{
			if(residentObj.uiId == uiId)
			{
				return residentObj.obj;
			}
		}
		
		return null;
	}
	
	public string GetText(EResource categoryId, uint uiObjId)
	{
		uint uiId = (uint)categoryId | uiObjId;
		return GetText(uiId);
	}
	
	public string GetText(uint uiId)
	{
		foreach(SLoadObj obj in m_ResourceList)
		{
			if(obj.uiId == uiId)
			{
				return obj.text;
			}
		}
		foreach(SLoadObj residentObj in m_ResidentResourceList)
		{
			if(residentObj.uiId == uiId)
			{
				return residentObj.text;
			}
		}
		
		return null;
	}
	
    public byte[]		GetBinary(EResource categoryId, uint uiObjId)
	{
		uint uiId = (uint)categoryId | uiObjId;
		return GetBinary(uiId);
	}	

    public byte[]		GetBinary(uint uiId)
	{
		foreach(SLoadObj obj in m_ResourceList)
		{
			if(obj.uiId == uiId)
			{
				return obj.binary;
			}
		}
		foreach(SLoadObj residentObj in m_ResidentResourceList)
		{
			if(residentObj.uiId == uiId)
			{
				return residentObj.binary;
			}
		}
		
		return null;
	}	
	
	/// <summary>
	/// Callers can poll this to wait for loading. It stays true while an error is pending, so they
	/// keep waiting until Retry or ClearError is called.
	/// </summary>
	public bool RequestExist()
	{
		return (m_QueueList.Count > 0 || m_bError == true) ? true : false;
	}

	public bool DownLoadRequestExist()
	{
		return (m_DownLoadList.Count > 0 || m_bError == true) ? true : false;
	}
	
	public int GetNumDownLoadRequest()
	{
		return m_DownLoadList.Count;
	}
	
	public int GetNumDownLoad()
	{
		return m_iNumDownLoad;
	}
	
	/// <summary>
	/// Unload(false) frees the bundle data but keeps objects already taken from it, so instances in
	/// use stay valid. Resident entries are untouched.
	/// </summary>
	public void Release()
	{
		foreach(SLoadObj data in m_ResourceList)
		{
			if(data.assetBundle != null)
			{
				data.assetBundle.Unload(false);
				Destroy(data.assetBundle);
			}
		}
		m_ResourceList.Clear();
	}
	
	public void Release(EResource categoryId, uint uiObjId)
	{
		uint uiId = (uint)categoryId | uiObjId;
		Release(uiId);
	}
	
	/// <summary>
	/// Only the first entry with the id is removed. Bundles are unloaded with Unload(true) in
	/// releaseData, which also destroys assets loaded from them.
	/// </summary>
	public void Release(uint uiId)
	{
		for(int i = 0; i < m_ResourceList.Count; i++)
		{
			if(m_ResourceList[i].uiId == uiId)
			{
				releaseData(m_ResourceList[i]);
				m_ResourceList.Remove(m_ResourceList[i]);
				break;
			}
		}
	}
	
	/// <summary>
	/// Moves parked loads and downloads back to their active lists. m_bError must also be cleared
	/// with ClearError, or the coroutine parks them again.
	/// </summary>
	public void Retry()
	{
		foreach(SLoadObj data in m_QueueRetryList)
		{
			m_QueueList.Add(data);
		}
		m_QueueRetryList.Clear();
		
		foreach(SDownLoadObj data in m_DownLoadRetryList)
		{
			m_DownLoadList.Add(data);
		}
		m_DownLoadRetryList.Clear();
	}
	
	public bool	IsError()
	{
		return m_bError;
	}
	
	public void ClearError()
	{
		m_bError = false;
	}
	 
	public static UnityEngine.Object ResourceLoad(string path)
	{
		return Resources.Load(path);
	}
	
	/// <summary>
	/// Both helpers start the same WWW request; the caller must poll isDone and Dispose it.
	/// </summary>
	public static WWW DownloadObj(string path)
	{
		return new WWW(path);
	}
	
	public static WWW DownloadAssetBundle(string path)
	{
        return new WWW(path);
	}

	public static string GetDataFolder()
	{
		return "http://203.0.113.16/CityEscape/AssetBundles";
	}
	
	/// <summary>
	/// Every remote path in this class is built from this base plus the platform folder.
	/// </summary>
	public static string GetAssetBundleURL()
	{
		return GetDataFolder() + "/Android";
	}
	
	/// <summary>
	/// Runs for the component's lifetime and processes the whole queue each pass. It loops by index
	/// against the live Count, so requests added while it yields are handled in the same pass
	/// before the Clear.
	/// </summary>
	IEnumerator resourceLoad ()
	{
		// Time budget per slice of work is half a frame at the target rate, for example 30 fps
		// gives about 0.0167 s. A negative target rate makes it negative, so it yields after every
		// item.
		float fWaitTime = (1.0f / (float)Application.targetFrameRate) * 0.5f;
		
		while(true)
		{
			float fTime = Time.realtimeSinceStartup;
	
			for(int i = 0; i < m_QueueList.Count; i++)
			{
				// After an error, the remaining items in this pass are parked instead of loaded.
				if(m_bError)
				{
					m_QueueRetryList.Add(m_QueueList[i]);
					continue;
				}
				
				SLoadObj data = new SLoadObj();
				data.uiId = m_QueueList[i].uiId;
				data.texObject = m_QueueList[i].texObject;
				
				if(Debug.isDebugBuild)
				{
					Debug.Log(m_QueueList[i].path + " Load");
				}
				
				WWW www;
				switch(m_QueueList[i].dataType)
				{
				case EResourceDataType.LOCAL:
					// Resources.Load is synchronous; the yield only spreads consecutive local
					// loads over frames.
					data.obj = ResourceLoad(m_QueueList[i].path);
					yield return null;
					break;
				case EResourceDataType.SPLIT_BUNDLE:
					bool bError = false;
					
					int iLength = m_QueueList[i].aSplitName.Length;
					
					if(iLength == 0)
					{
						break;
					}
					
					// The buffer reserves 512 KiB per piece, for example 3 pieces give 1,572,864
					// bytes. Pieces that together exceed this make CopyTo throw.
					byte[] aBuf = new byte[iLength * 512 * 1024];
					uint uiSize = 0;
			
					for(int j = 0; j < iLength; j++)
					{
						www = DownloadObj(m_QueueList[i].aSplitName[j]);
						while(!www.isDone)
						{
							yield return www;
						}
						if(www.error != null)
						{
							if(Debug.isDebugBuild)
							{
								Debug.Log("AssetBundle Error" + www.error + "(" + m_QueueList[i].path + ")");
							}
							bError = true;
							m_bError = true;
							// One failed piece parks the whole item and stops fetching its
							// remaining pieces.
							m_QueueRetryList.Add(m_QueueList[i]);
							www.Dispose();
							break;
						}
						www.bytes.CopyTo(aBuf, uiSize);
						uiSize += (uint)www.bytes.Length;
						www.Dispose();
					}
					if(!bError	)
					{
						// The joined buffer starts with the eight ASCII bytes UnityWeb before
						// being trimmed to the bytes actually received and passed to
						// CreateFromMemory.
						aBuf[0] = (byte) 'U';
						aBuf[1] = (byte) 'n';
						aBuf[2] = (byte) 'i';
						aBuf[3] = (byte) 't';
						aBuf[4] = (byte) 'y';
						aBuf[5] = (byte) 'W';
						aBuf[6] = (byte) 'e';
						aBuf[7] = (byte) 'b';
						
						Array.Resize(ref aBuf, (int)uiSize);
							
						AssetBundleCreateRequest request = AssetBundle.CreateFromMemory(aBuf);
						while(!request.isDone)
						{
							yield return request;
						}
						if(request.assetBundle != null)
						{
							data.obj = request.assetBundle.mainAsset;
							data.assetBundle = request.assetBundle;	
						}
					}
					break;
				default:
					if(m_QueueList[i].dataType == EResourceDataType.BUNDLE)
					{
						www = DownloadAssetBundle(m_QueueList[i].path);
					}
					else
					{
						www = DownloadObj(m_QueueList[i].path);
					}
					
					while(!www.isDone)
					{
						yield return www;
					}
					if(www.error != null)
					{
						if(Debug.isDebugBuild)
						{
							Debug.Log("AssetBundle Error" + www.error + "(" + m_QueueList[i].path + ")");
						}
						m_bError = true;
						m_QueueRetryList.Add(m_QueueList[i]);
					}
					else
					{
						data.assetBundle = null;
						switch(m_QueueList[i].dataType)
						{
						case EResourceDataType.BUNDLE:
							// Responses shorter than eight bytes are treated as empty, leaving obj
							// null so the item is logged as not loaded.
							if(www.size >= 8)
							{
								data.obj = www.assetBundle.mainAsset;
								data.assetBundle = www.assetBundle;	
							}
							else
							{
								data.obj = null;
							}
							break;
						case EResourceDataType.TEXTURE:
						case EResourceDataType.EXTERNAL_TEXTURE:
							data.obj = www.texture;
							break;
						case EResourceDataType.TEXT:
							data.text = www.text;
							break;
						case EResourceDataType.BINARY:
							data.binary = www.bytes;
							break;
						default:
							data.obj = null;
							break;
						}
					}
					www.Dispose();
					break;
				}

				// Type and residency are copied from the request, because data was built fresh and
				// only holds what the load produced.
				data.dataType = m_QueueList[i].dataType;
				data.bResident = m_QueueList[i].bResident;
				
				// Items with no obj, text or binary are dropped after logging, so a later
				// RequestLoad for the same id queues them again.
				if(data.obj != null || data.text != null || data.binary != null)
				{
					if(data.texObject == null)
					{
						if(data.bResident == true)
						{
							m_ResidentResourceList.Add(data);
						}
						else
						{
							m_ResourceList.Add(data);
						}
					}
					else
					{
						// For a target object, the shared material is cloned first so only this
						// object changes. The texture is copied with Instantiate, and the bundle
						// is unloaded without destroying that copy.
						UITexture tex = data.texObject.GetComponent<UITexture>();
						tex.material = new Material(tex.material);
						tex.material.mainTexture = Instantiate(data.obj) as Texture2D;
						if(data.assetBundle != null)
						{
							data.assetBundle.Unload(false);
							Destroy(data.assetBundle);
						}
					}
					if(Debug.isDebugBuild)
					{
						Debug.Log(m_QueueList[i].path + "Load Done");
					}
				}
				else if(Debug.isDebugBuild)
				{
					Debug.Log("Couldn't Load Resource " + m_QueueList[i].path);
				}
				
				// Yields once the time budget for this frame is used, then starts a new budget.
				if(Time.realtimeSinceStartup >= (fTime + fWaitTime))
				{
					yield return null;
					fTime = Time.realtimeSinceStartup;
				}
			}
			
			m_QueueList.Clear();
			
			yield return null;
		}
	}
	
	/// <summary>
	/// Only BUNDLE entries own an asset bundle; other types need no cleanup here.
	/// </summary>
	private void releaseData(SLoadObj data)
	{
		if(data.dataType == EResourceDataType.BUNDLE)
		{
			data.assetBundle.Unload(true);
			Destroy(data.assetBundle);
		}
	}

	/// <summary>
	/// Cache files live under the app's persistent data folder, keeping the same relative path as
	/// on the server.
	/// </summary>
	private string getCachePath(string filePath)
	{
		return Application.persistentDataPath + "/" + filePath;
	}
};
