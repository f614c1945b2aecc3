/*
 * Loads effect resources through SystemIO and instantiates effect prefabs, either with an
 * EffectObj component attached or as bare GameObjects moved onto a layer. It also keeps
 * reference-counted orthographic cameras, one per effect layer. A camera's ID is its index in
 * m_listCamera. Released slots are set to null rather than removed, so IDs already handed out keep
 * their index, and a new camera is appended at the end. DestroyAllEffectCamera empties the list,
 * so IDs start again from 0 after it.
 */
using UnityEngine;
using System.Collections.Generic;

public class EffectManager
{
	private List<EffCamData> m_listCamera;

	public	EffectManager()
	{
		m_listCamera = new List<EffCamData>();
	}

	public void LoadAll()
	{
		SystemIO io = SystemManager.GetIO();
		// Walks each integer value from Change up to, but not including, MAX, and queues one load
		// request per value.
		for (EEffectType type = EEffectType.Change; type < EEffectType.MAX; type++)
		{
			io.RequestLoad(EResource.EFFECT, (uint)type);
		}
	}

	public void RequestLoad(EEffectType type)
	{
		SystemIO io = SystemManager.GetIO();
		io.RequestLoad( EResource.EFFECT, (uint)type );
	}

	public void Load(EEffectType type)
	{
		SystemIO io = SystemManager.GetIO();
		io.ResourceLoad( EResource.EFFECT, (uint)type );
	}

	/**
	 * エフェクト用カメラの作成
	 * ※Unityの仕様上Depthの変更はできないのでRender To Textureで
	 * 必要になったタイミングで作成
	 * @param	EObjectLayer layer 描画を行うエフェクトのレイヤー
	 * @retval	エフェクトカメラの作成ID
	 */
	public int CreateEffectCamera(EObjectLayer layer)
	{
		int i = 0;
		foreach (EffCamData data in m_listCamera)
		{
			// Reuses the first live camera whose culling mask contains this layer's bit. For layer
			// 12 that bit is 1 << 12 = 4096. Null slots left by a release are skipped but still
			// advance i, so i stays equal to the list index.
			if( data != null && ( data.camera.cullingMask & (1 << (int)layer)) != 0 )
			{
				data.refCnt += 1;
				return i;
			}
			i += 1;
		}

		// すでに作成してあるカメラではなかったので新規でエフェクトカメラを作成
		string name = "EffectCamera_" + i;
		// Reaching here means i equals the list count, so the new camera's name and returned ID
		// both match the slot it is appended to.
		GameObject	entity = new GameObject(name);

		EffCamData newCamera = new EffCamData();
		newCamera.camera = entity.AddComponent<Camera>();
		newCamera.refCnt = 1;
		// The near and far planes give a 20-unit depth slab centred on the camera. An
		// orthographicSize of 1 makes the view 2 world units tall.
		newCamera.camera.nearClipPlane = -10.0f;
		newCamera.camera.farClipPlane = 10.0f;
		// Clearing only depth keeps the colour drawn by earlier cameras, so effects render on top
		// of them.
		newCamera.camera.clearFlags = CameraClearFlags.Depth;
		newCamera.camera.orthographic = true;
		newCamera.camera.orthographicSize = 1.0f;
		newCamera.camera.cullingMask = (1 << (int)layer);
		// A higher layer gives a higher depth, so it renders later. A layer value of 12 gives
		// depth 4.
		newCamera.camera.depth = (int)layer - 8;
		m_listCamera.Add(newCamera);

		return i;
	}

	/**
	 * エフェクト用カメラの削除
	 * @param	int id エフェクトカメラの作成ID
	 * @retval	true:削除成功 false:削除失敗
	 */
	public bool ReleaseEffectCamera(int id)
	{
		if( id < 0 || id >= m_listCamera.Count )
		{
			return false;
		}

		EffCamData camData = m_listCamera[id];
		if( camData == null )
		{
			return false;
		}

		// Returns true only when the last reference goes and the camera is destroyed. A release
		// that leaves other users returns false, and so does an invalid or already released id.
		camData.refCnt--;
		if( camData.refCnt <= 0 )
		{
			if( camData.camera != null )
			{
				Object.Destroy(camData.camera.gameObject);
			}

			m_listCamera[id] = null;
			return true;
		}

		return false;
	}

	public void DestroyAllEffectCamera()
	{
		foreach( EffCamData data in m_listCamera )
		{
			if( data != null && data.camera != null )
			{
				Object.Destroy(data.camera.gameObject);
			}
		}

		// Any previously returned IDs become stale once the list is cleared.
		m_listCamera.Clear();
	}

	/**
	 * エフェクト用のオブジェクトを生成
	 * ※アニメーションクリップの名前が"play"で登録してあるので
	 *   Playを行う時は必ずplayメソッドを呼ぶこと、停止はStop
	 * @param	EEffectType type エフェクトタイプ
	 * @reval	エフェクトクラス　生成エラーの場合はnullが返ってきます
	 */
	public EffectObj CreateEffectObj(EEffectType type, EObjectLayer layer)
	{
		// 事前にロードしていたリソースからPrefabを探してくる
		Object	io_prefab = SystemManager.GetIO().GetObj(EResource.EFFECT, (uint)type);

		// 見つからなかったので
		if( null == io_prefab )
		{
			// Only debug builds log the failure. The null return is the only signal in release
			// builds.
			if( UnityEngine.Debug.isDebugBuild )
			{
				Debug.LogWarning("Create Failed =" + type );
			}
			return null;
		}

		// Prefabを元にインスタンスを生成
		GameObject		instance = Object.Instantiate(io_prefab) as GameObject;

		// 生成したインスタンスにEffectScriptを追加
		EffectObj effect = instance.AddComponent<EffectObj>();
		// Before EffectObj.Start runs, SetLayer only stores the layer. Start later applies it to
		// the particle systems it finds.
		effect.SetLayer(layer);

		// エフェクトのスクリプトを返す
		return effect;
	}

	public EffectObj CreateEffectObj(EEffectType type)
	{
		return CreateEffectObj(type, EObjectLayer.Effect_12);
	}

	/**
	 * エフェクト用のゲームオブジェクトを生成
	 * ※自分で好きなようにモーションを編集
	 * @param	EEffectType type エフェクトタイプ
	 * @reval	エフェクト用のゲームオブジェクト　生成エラーの場合はnullが返ってきます
	 */
	public GameObject CreateEffectGameObject(EEffectType type, EObjectLayer layer)
	{
		// 事前にロードしていたリソースからPrefabを探してくる
		Object	io_prefab = SystemManager.GetIO().GetObj(EResource.EFFECT, (uint)type);

		// 見つからなかったので
		if( null == io_prefab )
		{
			if( UnityEngine.Debug.isDebugBuild )
			{
				Debug.Log("Create Failed =" + type );
			}
			return null;
		}

		// Prefabを元にインスタンスを生成
		GameObject	instance = Object.Instantiate(io_prefab) as GameObject;

		// The returned array includes the root's own Transform, so the root is moved to the layer
		// as well.
		Transform[] children = instance.GetComponentsInChildren<Transform>();

		foreach (Transform child in children)
		{
			child.gameObject.layer = (int)layer;
		}

		// エフェクトのゲームオブジェクトを返す
		return instance;
	}

	public GameObject CreateEffectGameObject(EEffectType type)
	{
		return CreateEffectGameObject(type, EObjectLayer.Effect_12);
	}
	/// <summary>
	/// Holds a camera shared by every CreateEffectCamera caller for the same layer, with refCnt
	/// counting how many have not yet released it.
	/// </summary>
	private class EffCamData {
		public Camera camera;
		public int refCnt;
		public EffCamData() {
		}
	}
}
