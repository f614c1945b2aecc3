/*
 * Static helpers shared across the game: scaling coordinates and rects from the base layout
 * resolution to the current screen, quaternion and matrix transforms, a UTF-8 to ASCII string
 * conversion, fixed-point and Unix time conversion, looking up GameObjects by name or path, simple
 * UI, color and collider setters, and replacing half-width katakana with full-width katakana. The
 * screen helpers build on the two base-rate methods, which divide by the UserDefine screen size.
 * The find helpers report a miss through Debug.Log and return null. Apart from the constant tables
 * and the epoch below, the methods keep no state.
 */
using System;
using UnityEngine;
using LitJson;

namespace Common
{
    internal static class Utility
    {
		/// <summary>
		/// wideKana and halfKana are index-aligned: the character at position i of one replaces the
		/// character at the same position of the other, so both must keep the same length and
		/// order.
		/// </summary>
		private const string wideKana = "アイウエオカキクケコサシスセソタチツテトナニヌネノハヒフヘホマミムメモヤユヨラリルレロワヲンー゛゜ァィゥェォャュョッ・。、「」";
		private const string halfKana = "ｱｲｳｴｵｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾅﾆﾇﾈﾉﾊﾋﾌﾍﾎﾏﾐﾑﾒﾓﾔﾕﾖﾗﾘﾙﾚﾛﾜｦﾝｰﾞﾟｧｨｩｪｫｬｭｮｯ･｡､｢｣";
		/// <summary>
		/// The dakuten and handakuten tables are aligned the same way, and each half-width base
		/// character here is matched together with a following separate voicing mark, so the pair
		/// becomes one full-width character.
		/// </summary>
		private const string dakutenWideKana = "ヴガギグゲゴザジズゼゾダヂヅデドバビブベボ";
		private const string dakutenHalfKana = "ｳｶｷｸｹｺｻｼｽｾｿﾀﾁﾂﾃﾄﾊﾋﾌﾍﾎ";
		private const string handakutenWideKana = "パピプペポ";
		private const string handakutenHalfKana = "ﾊﾋﾌﾍﾎ";
		/// <summary>
		/// Midnight at the start of 1970 with Kind Unspecified; both Unix time methods count
		/// seconds from it.
		/// </summary>
		private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        /// <summary>
        /// Gives the fraction of the base layout width that x represents; for example, with a base
        /// width of 960, x = 480 gives 0.5.
        /// </summary>
        public static float GetBaseScreenWidthRate(float x)
        {
            return x / UserDefine.kScreenWidth;
        }

        public static float GetBaseScreenHeightRate(float y)
        {
            return y / UserDefine.kScreenHeight;
        }

		/// <summary>
		/// 画面解像度から画面位置を返す
		/// </summary>
        /// <param name="pos">基準画素の解像度(960x640)での座標</param>
		/// <returns>画面解像度に変更した座標</returns>
		public static Vector2 GetScreenPosition(Vector2 pos)
		{
			// Each axis is multiplied by screen size over base size, so with a base 960 wide on a
			// 1920-wide screen an x of 100 becomes 200.
			pos.x = Screen.width * GetBaseScreenWidthRate(pos.x);
			pos.y = Screen.height * GetBaseScreenHeightRate(pos.y);

			return pos;
		}

		/// <summary>
		/// 画面解像度から座標と大きさを返す
		/// </summary>
        /// <param name="rect">基準画素の解像度(960x640)での座標</param>
		/// <returns>画面解像度に変更した座標と大きさ</returns>
		public static Rect GetScreenRect(Rect rect)
		{
			// Position and size are scaled alike, so the rect keeps the same share of the screen
			// at any resolution.
			rect.x = Screen.width * GetBaseScreenWidthRate(rect.x);
			rect.y = Screen.height * GetBaseScreenHeightRate(rect.y);
			rect.width = Screen.width * GetBaseScreenWidthRate(rect.width);
			rect.height = Screen.height * GetBaseScreenHeightRate(rect.height);

			return rect;
		}

		/// <summary>
		/// Vectorに回転をかけた結果を返す。
		/// </summary>
		/// <param name="pos">元のVector</param>
		/// <param name="q">掛ける回転値。</param>
		/// <returns>回転をかけたベクター</returns>
		public static Vector3 Vec3MultiQua(Vector3 pos,Quaternion q)
		{
			// Sandwiching the vector as a pure quaternion (w = 0) between q and its inverse
			// rotates it; only the x, y, z parts of the product are kept.
			Quaternion inv = Quaternion.Inverse(q);
			Quaternion v = new Quaternion(pos.x,pos.y,pos.z,0.0f);
			Quaternion p = q * v * inv;
			
			return new Vector3(p.x,p.y,p.z);
		}

		/// <summary>
		/// 矩形をマトリックス分回す
		/// </summary>
		/// <param name="rect">回す矩形</param>
		/// <param name="matrix">回転マトリックス</param>
		/// <returns>回した矩形</returns>
		public static Rect RectMultiMatrix4x4(Rect rect, Matrix4x4 matrix)
		{
			Rect r = new Rect();
			Vector3 p = new Vector3(rect.x, rect.y, 0);
			// The corner is transformed by the full matrix, translation included.
			p = matrix.MultiplyPoint3x4(p);
			r.x = p.x;
			r.y = p.y;

			p.x = rect.width;
			p.y = rect.height;
			// The translation column is cleared on this local copy (Matrix4x4 is a value type) so
			// the size is transformed as a direction; under a rotation the resulting width or
			// height can come out negative.
			matrix.m03 = 0;
			matrix.m13 = 0;
			matrix.m23 = 0;
			p = matrix.MultiplyPoint3x4(p);

			r.width = p.x;
			r.height = p.y;

			return r;
		}

        /// <summary>
        /// 文字コード変換
        /// </summary>
        /// <param name="strUtf8">変更を行いたい文字列.</param>
        /// <returns>文字列のコードをUTF-8からASCIIに変更したもの.</returns>
        public static String Utf8ToAscii(String strUtf8)
        {
            // Encoding情報を初期化しておきます.
            System.Text.Encoding encUTF8 = System.Text.Encoding.UTF8;   //エンコーディング情報UTF-8.
            // Counts the leading bytes to skip; it is set to 3 only when the encoded bytes start
            // with the UTF-8 byte order mark EF BB BF and more bytes follow.
            int bomLength = 0;

            // 文字列をUTF8からバイト配列に変換.
            byte[] bytesUtf8 = encUTF8.GetBytes(strUtf8);

            // UTF-8の場合はBOMを読み捨てます.
            if (bytesUtf8.Length > 3
                 && bytesUtf8[0] == 0xef
                 && bytesUtf8[1] == 0xbb
                 && bytesUtf8[2] == 0xbf)
            {
                bomLength = 3;
            }

            // ASCIIのEncoding情報.
            System.Text.Encoding encAscii = System.Text.Encoding.ASCII; /*エンコーディング情報ASCII*/

            //UTF8からASCIIに変更したバイト列を取得.
            byte[] bytesAscii = System.Text.Encoding.Convert
                               (encUTF8, encAscii
                               , bytesUtf8
                               , bomLength
                               , bytesUtf8.Length - bomLength);


            // 後処理 変換後のバイト配列からstringの生成.
            char[] charsAscii = new char[encAscii.GetCharCount(bytesAscii, 0, bytesAscii.Length)];
            // The default ASCII fallback has already turned each non-ASCII character into '?'
            // during the conversion, so decoding here yields plain ASCII text.
            encAscii.GetChars(bytesAscii, 0, bytesAscii.Length, charsAscii, 0);

            return new string(charsAscii);
        }

		/// <summary>
		/// FIX値から値への変換をする
		/// </summary>
		/// <param name="uiFixValue">FIX値.</param>
		/// <param name="iBit">FIX値の小数点以下の桁数.</param>
		/// <returns>FIX値を元に戻した値.</returns>
		public static Single Fix2float(UInt32 uiFixValue, Int32 iBit)
		{
			// Dividing by 2 to the power iBit moves the binary point: with iBit = 8, a raw value
			// of 384 gives 384 / 256 = 1.5.
			Single fInt = (int)uiFixValue;
			Single fDen = (Single)(1 << iBit);

			return fInt / fDen;
		}

		/// <summary>
        /// 指定時刻のUnix時間を取得する.
        /// </summary>
        /// <params name="targetTime">UnixTimeにしたい時刻</param>
        /// <returns>Unix時間</returns>
        public static long GetUnixTime(DateTime targetTime)
        {
            // Converting to UTC first makes a local time and its UTC equivalent give the same
            // count; the cast to long drops fractional seconds.
            targetTime = targetTime.ToUniversalTime();
 
            return (long)(targetTime - UNIX_EPOCH).TotalSeconds;
        }

        /// <summary>
        /// Unix時間から<see cref="System.DateTime"/>を取得する
        /// </summary>
        /// <param name="unixTime">UnixTime.</param>
        /// <returns>Unix時間</returns>
        public static DateTime GetDateTime(int unixTime)
        {
            // ToLocalTime treats the Unspecified epoch as UTC, so the result is local wall-clock
            // time for that Unix second.
            return UNIX_EPOCH.AddSeconds(unixTime).ToLocalTime();
        }

		/// <summary>
		/// 子オブジェクトの検索を行う
		/// </summary>
		/// <param name="obj">The この祖先</param>
		/// <param name="str">The Strings.</param>
		/// <returns> 子オブジェクト</returns>
		public static GameObject Find(GameObject obj, string str)
		{
			// Transform.Find accepts a name or a slash-separated path relative to obj.
			Transform tr = obj.transform.Find(str);
			if(tr == null)
			{
				Debug.Log(obj + "FIND NULL=" + str + ":parent=" + obj.name);
				return null;
			}
			return tr.gameObject;
		}

		/// <summary>
		/// 子オブジェクトの検索を行う
		/// </summary>
		/// <param name="obj">この祖先</param>
		/// <param name="str">子のオブジェクト名</param>
		/// <returns>子オブジェクト</returns>
		public static GameObject FindChild(GameObject obj, string str)
        {
			Transform tr = obj.transform.FindChild( str );
			if( tr == null )
            {
				Debug.Log(obj + "FIND NULL=" + str + ":parent=" + obj.name);
                return null;
            }

			return tr.gameObject;
        }

		/// <summary>
		/// 全子オブジェクトから指定された名前のオブジェクトを検索する.
		/// </summary>
		/// <param name="obj">この祖先.</param>
		/// <param name="str">オブジェクト名</param>
		/// <returns>該当するオブジェクト</returns>
		public static GameObject FindChildAll(GameObject obj, string str)
		{
			// GetComponentsInChildren includes obj itself and, by default, only active
			// descendants, and the first name match in that order is returned.
			Transform[] tr = obj.GetComponentsInChildren<Transform>();
			foreach(Transform oTr in tr)
			{
				if(oTr.name == str)
				{
					return oTr.gameObject;
				}
			}
			if(Debug.isDebugBuild)
			{
				Debug.Log(obj + "FIND NULL=" + str );
			}
			
			// When no name matched, FindChild is tried as a path lookup; if that also misses it
			// logs again and returns null.
			return FindChild(obj, str);
		}


		/// <summary>
		/// 端末の機種情報を取得する
		/// </summary>
		/// <returns>端末の機種情報 - AT_xx_NX のAT部分</returns>
		public static String GetDeviceOSText()
		{
            return "Android";
		}

		/// <summary>
		/// シーン内の指定されたUnityEngine.GameObjectを探す
		/// </summary>
		/// <param name="name">指定されたGameObject.name</param>
		/// <returns>指定されたGameObject</returns>
		public static GameObject FindObject(String name)
        {
			// FindObjectsOfTypeAll also returns inactive objects and loaded assets such as
			// prefabs, so the first object with the name need not be in the scene.
			UnityEngine.Object[] objects = Resources.FindObjectsOfTypeAll(typeof(GameObject));
			foreach (UnityEngine.Object obj in objects)
            {
				GameObject gameObject = obj as GameObject;
				if (name == gameObject.name)
                {
                    return gameObject;
                }
            }
            return null;
        }

		/// <summary>
		/// UILabel用キャプション設定
		/// </summary>
		/// <param name="obj">指定されたUILabelのGameObject</param>
		/// <param name="text">キャプションの内容を指定</param>
		public static void SetText(GameObject obj, string text)
		{
			// Objects without a UILabel are left untouched.
			UILabel label = obj.GetComponent<UILabel>();

			if(label != null)
			{
				label.text = text;
			}
		}

		/// <summary>
		/// デバイスのバイブ機能を利用して「bb」連続バイブさせる
		/// </summary>
		public static void DeviceVibrate()
		{
			Handheld.Vibrate();
		}

		/// <summary>
		/// RGBAでColorを戻す
		/// </summary>
		/// <param name="r">R値(0～255)</param>
		/// <param name="g">G値(0～255)</param>
		/// <param name="b">B値(0～255)</param>
		/// <returns>RGBAの画像のColor値(R=1.0f錠,B=0.0f錠,G=1.0f錠,A=1.0f錠)</returns>
		public static Color ConvertColor(int r , int g , int b)
		{
			return ConvertColor(r,g,b,255); 
		}

		/// <summary>
		/// RGBAでColorを戻す（アルファ設定つき）
		/// </summary>
		/// <param name="r">R値(0～255)</param>
		/// <param name="g">G値(0～255)</param>
		/// <param name="b">B値(0～255)</param>
		/// <param name="a">A値(0～255)</param>
		/// <returns>RGBAの画像のColor値(R=1.0f錠,B=0.0f錠,G=1.0f錠,A=1.0f錠)</returns>
		public static Color ConvertColor(int r , int g , int b , int a)
		{
			// Each 0–255 channel is divided by 255, so 255 becomes 1.0 and 128 about 0.502; values
			// outside that range are passed through unclamped.
			return new Color(r/255.0f, g/255.0f, b/255.0f, a/255.0f);
		}

		/// <summary>
		/// 指定したゲームオブジェクト内のコライダのON/OFFをおとこなう
		/// </summary>
		/// <param name="enable">ON/OFF</param>
		/// <param name="go">指定するゲームオブジェクト</param>
		public static void SetEnableColliderChildren(bool enable,GameObject go)
		{
			if(go == null)
			{
				return ;
			}

			// Only colliders on go itself and its active descendants are switched.
			Collider[] allChildren = go.GetComponentsInChildren<Collider>(); 
			foreach (Collider child in allChildren)
			{
				child.enabled = enable;
			}
		}

        /// <summary>
        /// 半角カナを全角カナに変換する.
        /// </summary>
        /// <param name="str">変換対象の文字列.</param>
        /// <returns>(変換結果)全角カナを含む文字列.</returns>
		public static string ConvHalfKanaToWide(string str)
		{
			// Voiced and semi-voiced pairs are replaced before the single-character pass;
			// otherwise 'ｶﾞ' would become 'カ゛' instead of 'ガ'.
			for (int i = 0; i < dakutenHalfKana.Length; i++) str = str.Replace(dakutenHalfKana[i] + "ﾞ", dakutenWideKana[i].ToString());
			for (int i = 0; i < handakutenHalfKana.Length; i++) str = str.Replace(handakutenHalfKana[i] + "ﾟ", handakutenWideKana[i].ToString());
			// Remaining half-width characters, lone voicing marks included, are mapped one at a
			// time through the aligned tables.
			for (int i = 0; i < halfKana.Length; i++) str = str.Replace(halfKana[i], wideKana[i]);
			return str;
		}
	}
}
