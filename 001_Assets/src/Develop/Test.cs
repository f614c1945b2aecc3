/*
 * Runs a development director for web view, webcam and clothing-texture experiments. A button
 * toggles an embedded web view for m_url. Another button starts the first webcam at the size typed
 * into two labels and shows it on the CamTex UI texture. Saving pauses the camera and, at frame
 * end, masks a 256×256 region of the camera image into a PNG in the persistent data path. It then
 * applies that image to m_usakore's clothing. At start that PNG, if present, is loaded back into
 * CamTex and handed to m_usakore.
 */
using UnityEngine;
using System.Collections;

public class Test : DirectorBase {
	private class MySaveData {

	}

    private const string kSaveFileName = "MT61_Save";

	public string m_url = string.Empty;
	public bool m_showWebView = false;
	private GameObject m_CamTex= null;
	private GameObject m_CamTex2 = null;
	private UILabel m_LabelW = null;
	private UILabel m_LabelH = null;
	private UsakoreBase m_usakore = null;
	private bool m_webCamLog = false;
	private WebCamTexture m_WebCamTex = null;

	protected override void awake() {
		m_EnableCamera = false;
	}

	protected override void start() {
		m_showWebView = false;
		m_CamTex = GameObject.Find("CamTex");
		if(m_CamTex == null) {
			Debug.Log("No Find CamTex");
		}
		m_CamTex2 = GameObject.Find("CamTex2");
		// The objects named Label_W and Label_H must exist with a UILabel, since GetComponent is
		// called on the Find result directly.
		m_LabelW = GameObject.Find("Label_W").GetComponent<UILabel>();
		m_LabelH = GameObject.Find("Label_H").GetComponent<UILabel>();
		// The saved PNG is loaded into CamTex before m_usakore is created, so the clothing texture
		// read below can be the saved one.
		SaveDataLoad();
		SystemManager.FadeIn(EFadeType.MASTER, 0.0f);

		UsakoreManager usakoreManager = UsakoreManager.GetInstance();
		if(usakoreManager != null) {
			int nUsakoreIndex = usakoreManager.Create(UsakoreBase.eMode.Plaza);
			m_usakore = usakoreManager.GetUsakore(nUsakoreIndex);
			m_usakore.localPos = new Vector3(-153.0f , -211.0f , 0.0f);
			m_usakore.SetPartsVisible(UsakoreBase.eParts.Acce , false);
			// 保存した服もつけておく
			UITexture tex = (m_CamTex != null) ? m_CamTex.GetComponent<UITexture>() : null;
			if(tex != null && tex.mainTexture != null){
				m_usakore.SetTextureHuku(tex.mainTexture as Texture2D);
			}
		}
	}
	protected override void update() {
		// Uninstalls the web view on every frame where it is neither wanted nor visible.
		if (m_showWebView == false	&&	!WebMediator.IsVisible()) {
			WebMediator.unInstall();
		}

		// Logs the camera size once, after the camera starts playing, and scales both quads to its
		// pixel size. webCamPlay clears m_webCamLog so a restart logs again.
		if (!m_webCamLog && m_WebCamTex != null && m_WebCamTex.isPlaying) {
			Debug.Log("WebCamTex Width = " + m_WebCamTex.width + "\nOrg WebCamTex Height = " + m_WebCamTex.height);
			m_webCamLog = true;
			m_CamTex.transform.localScale = new Vector3((float)m_WebCamTex.width, (float)m_WebCamTex.height, 1.0f);
			m_CamTex2.transform.localScale = m_CamTex.transform.localScale;
		}
	}

    /// <summary>
    /// パス作成.
	/// </summary>
	/// <returns></returns>
	private string getFilePath() {
        return Application.persistentDataPath + "/";
	}

    /// <summary>
    /// ロード.
    /// </summary>
    public void SaveDataLoad() {
		if(m_CamTex == null) {
			return;
		}
		UITexture uiTexture = m_CamTex.GetComponent<UITexture>();
		if(uiTexture == null) {
			return;
		}

		string path = getFilePath() + "SaveHuku.png";
		if(System.IO.File.Exists(path)) {
			byte[] dataByte = System.IO.File.ReadAllBytes(path);

			// LoadImage resizes the 4×4 placeholder to the PNG's size. Its pixels are then copied
			// into an ARGB32 texture without mipmaps, and the temporary one is destroyed.
			var tex2d = new Texture2D(4,4);
			bool isLoaded = tex2d.LoadImage(dataByte);
			if(isLoaded == true) {
				Texture2D applyTex2d = new Texture2D(tex2d.width, tex2d.height, TextureFormat.ARGB32, false);
				applyTex2d.SetPixels(tex2d.GetPixels());
				applyTex2d.Apply();

				//テクスチャを使用する
				uiTexture.material.mainTexture = applyTex2d;
				Debug.Log("Load Success !");
			} else {
				Debug.Log("Load Fail !");
			}
			Destroy(tex2d);
		}
    }

    /// <summary>
    /// セーブ
    /// </summary>
    public void SaveDataSave() {
		if(m_CamTex == null) {
			return;
		}

		UITexture uiTexture = m_CamTex.GetComponent<UITexture>();
		if(uiTexture == null) {
			return;
		}
		StartCoroutine(saveDataWrite());
    }

	/// <summary>
	/// テクスチャーの作成.
	/// </summary>
	/// <returns></returns>
	private IEnumerator createScreenShotTexture2D() {
		// Waiting for end of frame lets ReadPixels capture the fully rendered screen.
		yield return new WaitForEndOfFrame();

		int width = Screen.width;
		int height = Screen.height;
		var tex = new Texture2D(width, height, TextureFormat.RGB24, false);

		tex.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		tex.Apply();

		m_CamTex.GetComponent<UITexture>().material.mainTexture = tex;
	}

	/// <summary>
	/// セーブ データの書き込み.
	/// </summary>
	/// <returns></returns>
	private IEnumerator saveDataWrite() {
		yield return new WaitForEndOfFrame();

		UITexture tex = m_CamTex.GetComponent<UITexture>();
		Debug.Log("Line 120!");

		if(tex == null) {
			Debug.Log ("tex null !");
			yield break;
		}

		if(tex.material == null) {
			Debug.Log ("tex.material null !");
			yield break;
		}

		Texture2D tex2D;
		// Only a WebCamTexture source is masked; any other texture type ends the coroutine without
		// saving.
		if(tex.material.mainTexture != null) {
			WebCamTexture srcTex2D = tex.material.mainTexture as WebCamTexture;
			if(srcTex2D == null) {
				Debug.Log("srcTex2D null !");
				yield break;
			}

			tex2D = new Texture2D(256, 256, TextureFormat.ARGB32, false);
			if(tex2D == null) {
				Debug.Log("tex2D null !");
				yield break;
			}

			// Black pixels in the mask texture copy camera pixels; all other pixels become
			// transparent.
			Texture2D cutRefTex2D = Resources.Load("Test/huku_mask") as Texture2D;
			if(cutRefTex2D == null) {
				Debug.Log("cutRefTex2D null !");
				yield break;
			}
			// マスクする部分を切り取る(とりあえず四角形のボディのみの部分)
                int w = tex2D.width;
                int h = tex2D.height;
			// Destination (x, y) reads source (h − y, x), e.g. with 256×256, (0, 0) reads (256, 0)
			// and (10, 3) reads (253, 10).
			int srcX = h;
			int srcY = 0;
			for(int y = 0; y < h; y++) {
				srcY = 0;
				for(int x = 0; x < w; x++) {
					Color refColor = cutRefTex2D.GetPixel(x, y);
					if(refColor == Color.black) {
						tex2D.SetPixel(x, y, srcTex2D.GetPixel(srcX, srcY));
					} else {
						tex2D.SetPixel(x, y, Color.clear);
					}
					srcY++;
				}
				srcX--;
			}
		} else {
			if(Debug.isDebugBuild) {
				Debug.Log("No Texture");
			}

			// With no texture, a 1×1 texture is still encoded and written, replacing any earlier
			// save.
			tex2D = new Texture2D(1, 1);
		}

		//キャプチャしたデータをテクスチャに適用
		tex2D.Apply();
		//テクスチャをPNGに変換
		byte[] aryByte = tex2D.EncodeToPNG();
		Debug.Log("Texture EncodeToPNG !");

		string filePath = getFilePath() + "SaveHuku.png";
		System.IO.File.WriteAllBytes(filePath, aryByte);

		if(m_usakore != null) {
			m_usakore.SetTextureHuku(tex2D);
		}

		tex2D = null;

		if(Debug.isDebugBuild) {
			Debug.Log("Save Finish");
		}

		// The camera paused by ClickButtonSave is stopped here and released after the save.
		if(m_WebCamTex != null) {
			m_WebCamTex.Stop();
			m_WebCamTex = null;
		}
	}

	public void ClickButton() {
		Debug.Log("ClickButton");
		// The first three margins are 5% of screen width or height and the last is 20% of height,
		// e.g. 50, 30, 50, 120 on a 1000×600 screen.
		m_showWebView = !m_showWebView;
		if(m_showWebView) {
			Debug.Log("WebView Show");
			WebMediator.Install();
			WebMediator.LoadUrl(m_url);
			WebMediator.SetMargin((int)(Screen.width * 0.05f), (int)(Screen.height * 0.05f),
				(int)(Screen.width * 0.05f), (int)(Screen.height * 0.20f));
			WebMediator.Show();
		} else {
			Debug.Log("WebView Hide");
			WebMediator.Hide();
		}
	}

	public void ClickButtonCam() {
		Debug.Log("ClickButtonCam");
		StartCoroutine(webCamStart());
	}

	public void ClickButtonSave() {
		Debug.Log("ClickButtonSave");
		if(m_WebCamTex != null) {
			// Pausing freezes the camera frame before the end-of-frame save reads it.
			m_WebCamTex.Pause();
		}
		SaveDataSave();
	}

	private IEnumerator webCamStart() {
		// Camera play starts only if the user grants webcam permission.
		yield return Application.RequestUserAuthorization(UserAuthorization.WebCam);
		if(Application.HasUserAuthorization(UserAuthorization.WebCam)) {
			webCamPlay();

		}
	}

	//
	// webカメラの再生
	//
	private void webCamPlay() {
		Debug.Log("webCamPlay");
		// テクスチャ作成
		int w = 1;
		int h = 1;
		// Empty labels keep a 1×1 request size; non-numeric text makes int.Parse throw.
		if(m_LabelW.text != null && m_LabelW.text.Length > 0) {
			w = int.Parse(m_LabelW.text);
		}
		if(m_LabelH.text != null && m_LabelH.text.Length > 0)  {
			h = int.Parse(m_LabelH.text);
		}

		Debug.Log("LabelTex Width = " + w + "\n LabelTex Height = " + h);

		// Cameraのデバイスから情報取得
		WebCamDevice[] devices = WebCamTexture.devices;
		if(devices.Length > 0 == false) {
			Debug.Log("WebCam No Device");
			return;
		}
		Debug.Log("Find Cam Devices");
		WebCamDevice camDevice = devices[0];
		// カメラから取得したテクスチャを作る
		if(m_WebCamTex != null) {
			m_WebCamTex.Stop();
		}
		// The first device is used at the requested size and 15 frames per second. Any previous
		// camera is stopped first.
		m_WebCamTex = new WebCamTexture(camDevice.name, w , h, 15);

		if(m_WebCamTex != null) {
			// UI.Textureが持つテクスチャにセットして再生
			UITexture uiTex = m_CamTex.GetComponent<UITexture>();
			if (uiTex != null) {
				uiTex.material.mainTexture = m_WebCamTex;
			}

			m_WebCamTex.Play();
			m_webCamLog = false;
		}
	}
}
