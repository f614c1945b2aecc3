/*
 * Schedules the entry of pooled characters on a timer driven by loaded JSON tables. Load must run
 * first: it reads the stage's pattern and costume tables, requests every resource they name, and
 * creates 12 normal instances and 1 big instance. Init then parses the rest into lookup structures
 * and fills the costume lists. Start resets the timers and hides every instance. On each Update,
 * the elapsed time selects an entry-pattern row. That row picks a parameter set by weighted random
 * draw, and each parameter row starts a free pooled instance once its own delay has passed. When
 * all rows have started and the row's interval has run out, a new pick is made.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace MainGame
{
    //----------------------------------------------------------
    //! @brief 侵入うぅ゛ぁ# 管理クラス
    //!  
    //! ローカルデータをいかに利用するかが達成の鍵！
    //----------------------------------------------------------
    public class UsakoreEntryManager
    {

        // 定義値
        private const int kUsakoreBufNum = 12;
        /// <summary>
        /// The big pool holds one instance, so at most one big entry can be active at a time.
        /// </summary>
        private const int kBigUsakoreBufNum = 1;
        private const float kNorenAnimPlayY = 480f;     //! のれんアニメーションを再生する Y座標

        // バッファ・リソース
        private GameUsakore[] m_aryUsakore;             //! 常にuも、常設している
        /// <summary>
        /// Created with mode Game_Atugi in Load. Only these instances change m_entryBigUsaCount.
        /// </summary>
        private GameUsakore[] m_aryBigUsakore;          //! 大侵入ウンサギ

        /// <summary>
        /// Singleton that owns the instances; this class only keeps references into it.
        /// </summary>
        private UsakoreManager m_usaMgr = null;
        private MainGameDirector m_director = null;
        /// <summary>
        /// 13 slots, one per pooled instance in buffer order: normal 0 to 11, then big at 12.
        /// </summary>
        private int[] m_touchUsaIdTbl = null;           //! うぅ゛ぁ#にタッチした際に、ID記録用領域
        /// <summary>
        /// Time since Start. It is compared against the startTime of the entry-pattern rows.
        /// </summary>
        private float m_entryTblTimer = 0f;             //! エントリ制御パターン時間管理用
        /// <summary>
        /// Runs only after every row of the current parameter set has started; once it reaches the
        /// row's interval, a new pick follows.
        /// </summary>
        private float m_entryIntervalTimer = 0f;        //! エントリインターバルタイマー 
        /// <summary>
        /// Position in m_aryPrmEntryPtnTbl. It advances by at most one row per update.
        /// </summary>
        private int m_entryTblIndex = 0;
        /// <summary>
        /// Big instances started and not yet reported as fallen through UsakoreFallOnsen.
        /// </summary>
        private int m_entryBigUsaCount = 0;
        /// <summary>
        /// Request to draw a new parameter set on the next updateEntry.
        /// </summary>
        private bool m_changeUsaPtn = false;


        /// <summary>
        /// Parameter rows of the set drawn last; null until a draw succeeds.
        /// </summary>
        private ParamUsa[] m_activeAryPrmUsa = null;

        /// <summary>
        /// Working copy of the current pattern's IDs and rates. Each rate drops by one every time
        /// its slot is drawn.
        /// </summary>
        private UsaPtnRateData[] m_activeUsaPtnTbl = null;
        /// <summary>
        /// Sum of the rates in m_activeUsaPtnTbl. A value of 0 or below makes the next draw refill
        /// the table.
        /// </summary>
        private int m_rateTotal = 0;

        //----------------------------------------------------------
        //! @brief うぅ゛ぁ#ごとのエントリ状態の格納用
        //----------------------------------------------------------
        UsaEntryData[] m_aryEntryUsa = null;

        //----------------------------------------------------------
        //! @brief うぅ゛ぁ#のコスチューム切り替え情報の登録テーブル
        //----------------------------------------------------------
        List<UsaCostumeData>[] m_aryUsaCosList = null;


        /// <summary>
        /// Clothes textures in the same order as m_aryPrmStgUsaCos, looked up through
        /// UsaCostumeData.bufHukuTexIdx.
        /// </summary>
        private Texture2D[] m_aryBufHukuTex = null;     //! 一時格納用

        //----------------------------------------------------------
        //! @brief コンストラクタ
        //!         各種初期化を行う
        //----------------------------------------------------------
        public UsakoreEntryManager() {

            // 利用するポインタの確保
            m_aryUsakore = new GameUsakore[kUsakoreBufNum];
            // Only the reference arrays are allocated here; Load fills them with instances from
            // the manager.
            m_aryBigUsakore = new GameUsakore[kBigUsakoreBufNum];           

            // Keyed by parameter-set ID. Init fills it.
            m_usaParamDic = new Dictionary<int, ParamUsa[]>();

            // コレはランダム切り替えのため、固定値でよい
            m_activeUsaPtnTbl = new UsaPtnRateData[ParamUsaPattern.kMaxPatternTbl];
            for( int i = 0 ; i < m_activeUsaPtnTbl.Length ; i++ ){
                // The table always holds kMaxPatternTbl entries; updateEntry overwrites their
                // values on each refill.
                m_activeUsaPtnTbl[i] =  new UsaPtnRateData();
            }            

            // タッチ格納用
            m_touchUsaIdTbl = new int[kUsakoreBufNum + kBigUsakoreBufNum];

            // コスチュームデータ格納用領域の確保
            m_aryUsaCosList = new List<UsaCostumeData>[(int)GameUsakore.eMoveType.Max];
            // There is one costume list per eMoveType below Max, so a move type's integer value
            // indexes its list.
            for (int i = 0; i < m_aryUsaCosList.Length; i++)
            {
                m_aryUsaCosList[i] = new List<UsaCostumeData>();
            }


            m_usaMgr = UsakoreManager.GetInstance();

            // The stage and level are captured at construction; Load uses them to choose resource
            // IDs.
            m_selStgType    = SystemManager.GetCoreGameManager().GetSelectStage();
            m_selStgLevel   = SystemManager.GetCoreGameManager().GetSelectStageLevel();
        }


        private EStageType m_selStgType = EStageType.STG_01;
        private EStageLevel m_selStgLevel = EStageLevel.Lv01;

        /// <summary>
        /// Stage-wide values from the director, read in startUsakore for scores and the added Y
        /// move.
        /// </summary>
        ParamCommonStg m_commonStgParam = null;

        Dictionary<int, ParamUsa[]> m_usaParamDic = null;
        ParamUsaPattern[] m_aryPrmUsaPtn = null;
        /// <summary>
        /// Rows ordered by startTime; updateEntry walks them forward as time passes.
        /// </summary>
        ParamEntryPattern[] m_aryPrmEntryPtnTbl = null;
        ParamStgUsaCosParam[] m_aryPrmStgUsaCos = null;

        //----------------------------------------------------------
        //! @brief のロード処理
        //!
        //!  ロード処理のみを間借りする GameLoader クラスが
        //!   全リソースパラメータのロードを制御する
        //!   
        //!　パラメータ類のロードは複雑なため、直接ロードする
        //----------------------------------------------------------
        public void Load()
        {
            // パラメータのプリロード
            // ※各種パラメータは全体的にUsakoreEntryManagerに配置する
            SystemIO io = SystemManager.GetIO();

            // うぅ゛ぁ#パターン
            uint id = ParamUtility.getResourceID_UsaPattern(m_selStgType, m_selStgLevel);
            // The pattern table is parsed right after its load, because its contents name the
            // other resources to load.
            io.ResourceLoad(EResource.PARAM, id);

            // Jsonから直接パラメータへ展開
            TextAsset srcText = SystemManager.GetIO().GetObj(EResource.PARAM, id) as TextAsset;
            m_aryPrmUsaPtn = JsonMapper.ToObject<ParamUsaPattern[]>(srcText.text);
            if (m_aryPrmUsaPtn == null)
            {
                Debug.LogWarning("Failed Json Read = ParamUsaPattern");
            }


            // うぅ゛ぁ#パターンで使われるうぅ゛ぁ#パターンを全てロード
            foreach (ParamUsaPattern prmUsaPattern in m_aryPrmUsaPtn)
            {
                // パターン出現率
                int ptnNum = ParamUsaPattern.kMaxPatternTbl;
                // Every one of the kMaxPatternTbl slots of every pattern is requested, including
                // IDs that repeat across patterns.
                for (int i = 0 ; i < ptnNum ; i++ )
                {
                    // 使用されているパターンをロード
                    id = ParamUtility.getResourceID_UsaParam((uint)prmUsaPattern.getUsePatternID(i));
                    io.ResourceLoad(EResource.PARAM, id);
                }
            }

            

            // オンセンエントリパターン
            id = ParamUtility.getResourceID_EntryPattern( m_selStgType , m_selStgLevel);
            io.ResourceLoad(EResource.PARAM, id);


            // うぅ゛ぁ#の特殊変化選択用パラメータ
            id = ParamUtility.getResourceID_StgUsaCos(m_selStgType);
            io.ResourceLoad(EResource.PARAM, id);



            // カラーパレット情報のロード
            io.ResourceLoad(EResource.PARAM, (uint)EParamDataType.ColorParam);


            id = ParamUtility.getResourceID_StgUsaCos(m_selStgType);
            srcText = io.GetObj(EResource.PARAM, id) as TextAsset;
            // The costume table is parsed already in Load, because the texture requests and the
            // texture buffer size depend on it.
            m_aryPrmStgUsaCos = JsonMapper.ToObject<ParamStgUsaCosParam[]>(srcText.text);


            // うサンの服テクスチャをAsyncLoad 
            foreach (ParamStgUsaCosParam srcParam in m_aryPrmStgUsaCos)
            {
                // Init picks these textures up later with GetObj, so it relies on these requests.
                io.RequestLoad(EResource.CHARA_CLOTHES, (uint)srcParam.hukuPicID);
            }

            // One texture slot per costume row, whether or not that row later gets a costume
            // entry.
            m_aryBufHukuTex = new Texture2D[m_aryPrmStgUsaCos.Length];
            

            // 通常のユウサギ枠取り
            for (int i = 0; i < kUsakoreBufNum; i++)
            {
                // ユウサギの作成
                int usaID = m_usaMgr.Create(UsakoreBase.eMode.Game);
                
                // The manager's instance is cast to GameUsakore. A missing one is logged and its
                // slot stays null.
                m_aryUsakore[i] = (GameUsakore)m_usaMgr.GetUsakore(usaID);
                if (m_aryUsakore[i] != null)
                {
                    m_aryUsakore[i].SetPartsVisible(UsakoreBase.eParts.Huku, true);
                }
                else
                {
                    Debug.LogWarning("Usakore NULL !! index = " + i + " ID = " + usaID);
                }
            }

            // 大うサンの作成
            for (int i = 0; i < kBigUsakoreBufNum; i++)
            {
                // Big instances use mode Game_Atugi, which startUsakore and UsakoreFallOnsen test
                // to track the big count.
                int usaID = m_usaMgr.Create(UsakoreBase.eMode.Game_Atugi);
                m_aryBigUsakore[i] = (GameUsakore)m_usaMgr.GetUsakore(usaID);
                m_aryBigUsakore[i].SetPartsVisible(UsakoreBase.eParts.Huku, true);
            }
            
            // 更新OFF
            m_usaMgr.SetVisibleUsakoreAll(false);
        }

        //----------------------------------------------------------
        //! @brief 初期化
        //!
        //! @return なし
        //----------------------------------------------------------
        public bool Init()
        {
            m_director = MainGameDirector.GetInstance();

            // The director is needed here, so Init must run after MainGameDirector exists.
            m_commonStgParam = m_director.GetCommonStgParam();

            SystemIO io = SystemManager.GetIO();
            TextAsset textAsset;

            // うぅ゛ぁ#登場パターン
            uint id = ParamUtility.getResourceID_EntryPattern(m_selStgType , m_selStgLevel);
            textAsset = io.GetObj(EResource.PARAM, id) as TextAsset;
            // Entry-pattern rows are parsed only in Init, although Load requested them.
            m_aryPrmEntryPtnTbl = JsonMapper.ToObject<ParamEntryPattern[]>(textAsset.text);



            // うぅ゛ぁ#パターンで使われるうぅ゛ぁ#パターンを全てロード
            foreach (ParamUsaPattern prmUsaPattern in m_aryPrmUsaPtn)
            {
                // パターン出現率
                int ptnNum = ParamUsaPattern.kMaxPatternTbl;
                for (int i = 0; i < ptnNum; i++)
                {
                    // 使用されているパターンを展開
                    int ptnID = prmUsaPattern.getUsePatternID(i);
                    id = ParamUtility.getResourceID_UsaParam((uint)ptnID);
                    textAsset = io.GetObj(EResource.PARAM, id) as TextAsset;

                    ParamUsa[] prmUsaParam = JsonMapper.ToObject<ParamUsa[]>(textAsset.text);
                    // When an ID repeats, the first parsed array is kept; later copies are parsed
                    // but dropped.
                    if (!m_usaParamDic.ContainsKey(ptnID))
                    {
                        m_usaParamDic.Add(ptnID, prmUsaParam);
                    }
                }
            }

            // カラーパレット情報
            textAsset = io.GetObj(EResource.PARAM, (uint)EParamDataType.ColorParam) as TextAsset;
            ParamColor[] prmColor = JsonMapper.ToObject<ParamColor[]>(textAsset.text);        
            

            // ユウサギテクスチャ
            int bufHukuResourceCount = 0;
            foreach (ParamStgUsaCosParam srcParam in m_aryPrmStgUsaCos)
            {
                // 移動タイプ分け
                for (int i = 0; i < m_aryUsaCosList.Length; i++ )
                {
                    // The inner loop matches only the list whose index equals usaMoveType. A move
                    // type outside the list range adds nothing, though the texture below is still
                    // stored.
                    if (i == srcParam.usaMoveType)
                    {
                        UsaCostumeData data = new UsaCostumeData();
                        
                        // Rows whose colorID lies outside the palette get no costume entry. Their
                        // texture slot is still filled and the counter still advances, so indices
                        // stay aligned. Example: rows {move 0, color 2} and {move 3, color 9} with
                        // 4 colours: list 0 gets idx 0, the second row adds nothing, and the
                        // texture still fills slot 1.
                        if (prmColor.Length > srcParam.colorID)
                        {
                            ParamColor paramColor = prmColor[srcParam.colorID];
                            data.colorBody = paramColor.bodyColor;
                            data.colorEar = paramColor.earColor;
                            data.colorMouth = paramColor.subColor;
                            // The costume row's position, which is also the index of its texture
                            // in m_aryBufHukuTex.
                            data.bufHukuTexIdx = bufHukuResourceCount;

                            m_aryUsaCosList[i].Add(data);
                        }
                    }
                }

                // 服テクセット
                m_aryBufHukuTex[bufHukuResourceCount] =  
                    io.GetObj(EResource.CHARA_CLOTHES , (uint)srcParam.hukuPicID) as Texture2D;


                // Counts every costume row, matched or not, keeping texture slots in costume-row
                // order.
                bufHukuResourceCount++;
            }
            // The palette is needed only here; its colours are copied into UsaCostumeData before
            // the release.
            io.Release(EResource.PARAM, (uint)EParamDataType.ColorParam);            


            // 初期化パラメータ設定 & 初期化
            foreach (GameUsakore usa in m_aryUsakore)
            {
                if (usa != null)
                {
                    // Physics is switched on for every created instance, normal and big, before
                    // gameplay starts.
                    usa.SetRigidbodyEnable(true);
                }
            }
            foreach (GameUsakore usa in m_aryBigUsakore)
            {
                if (usa != null)
                {
                    usa.SetRigidbodyEnable(true);
                }
            }

            // Always returns true.
            return true;
        }

        //----------------------------------------------------------
        //! @brief 開始
        //!
        //! @return なし
        //----------------------------------------------------------
        public void Start()
        {
            m_entryTblTimer = 0f;
            m_entryTblIndex = 0;
            m_entryBigUsaCount = 0;

            // With m_rateTotal at 0 and m_changeUsaPtn true, the first updateEntry refills the
            // rate table and draws a set.
            m_rateTotal = 0;
            m_changeUsaPtn = true;


            // Every instance starts disabled, inactive and hidden; startUsakore switches each one
            // back on when it enters.
            m_usaMgr.SetEnableUpdateUsakoreAll(false);
            m_usaMgr.SetEnableActiveUsakoreAll(false);
            m_usaMgr.SetVisibleUsakoreAll(false);
        }

        //----------------------------------------------------------
        //! @brief 更新
        //!
        //! @return なし
        //----------------------------------------------------------
        public void Update()
        {
            // The noren pass runs before entries are processed each frame.
            updateNoren();
            updateEntry();
        }

        //----------------------------------------------------------
        //! @brief 破棄
        //!
        //!  ※ ユウサギは、内部でDestroyしてるので自分自身でdestoryを叩かない
        //!
        //! @return なし
        //----------------------------------------------------------
        public void Destroy()
        {
            // ユウサギポインタの解放
            for (int i = 0; i < kUsakoreBufNum; i++)
            {
                // Only the normal references are dropped here; the manager then destroys all
                // instances, big ones included.
                m_aryUsakore[i] = null;
            }
            m_aryUsakore = null;

            // 各ユウサギが勝手に解放処理を入れてるので解放を周知
            m_usaMgr.DestroyUsakoreAll();
            // m_usaMgr is null afterwards, so Destroy must be the last call on this object.
            m_usaMgr = null;
        }



        public int GetEntryBigUsaNum() {
            // Used to know how many big instances are in play; this is 0 or 1 with a one-slot
            // pool.
            return m_entryBigUsaCount;
        }

        //----------------------------------------------------------
        //! @brief うぅ゛ぁ#が落ちた
        //!
        //! @param 落ちたうぅ゛ぁ#のインスタンス
        //! @return なし
        //----------------------------------------------------------
        public void UsakoreFallOnsen(UsakoreBase usa)
        {
            // 大ユウサギならエントリ可能数の -1
            if (usa.paramData.mode == UsakoreBase.eMode.Game_Atugi)
            {
                // Only big instances change the count. The clamp stops extra fall reports from
                // driving it below 0.
                m_entryBigUsaCount--;
                if (m_entryBigUsaCount < 0)
                {
                    m_entryBigUsaCount = 0;
                }
            }
        }

        //----------------------------------------------------------
        //! @brief エントリー中のうぅ゛ぁ#のタッチ判定
        //!
        //! @param タッチ位置
        //! @return タッチしているIDテーブル -1はなにもなし
        //----------------------------------------------------------
        public int[] IsEntryUsakoreTouch(Vector2 touchPos)
        {
            // The slot index follows buffer order, so table slot n always belongs to the same
            // pooled instance.
            int touchIdx = 0;
            
            // 数が多いのでタッチ判定を限定
            // 1. アクティブか ( 実用上使われないが )
            // 2. 服非表示か   ( 脱皮アニメ再生中は落下しててもつつけるため )
            foreach (GameUsakore usa in m_aryUsakore)
            {
                // Every slot is reset to -1 on each call, so stale IDs from the last touch never
                // remain.
                m_touchUsaIdTbl[touchIdx] = -1;

                if (usa.activeFlg == true                                       &&
                    usa.stateHuku != GameUsakore.eHukuState.TakeOff &&
                    usa.IsTouch(touchPos))
                {
                    m_touchUsaIdTbl[touchIdx] = usa.paramData.id;
                }
                touchIdx++;
            }

            foreach (GameUsakore usa in m_aryBigUsakore)
            {
                m_touchUsaIdTbl[touchIdx] = -1;

                // Big instances skip the clothes-state test and are hit whenever they are active.
                if (usa.activeFlg == true   && 
                    usa.IsTouch(touchPos) )
                {
                    m_touchUsaIdTbl[touchIdx] = usa.paramData.id;
                }
                touchIdx++;
            }

            // The same array is returned on every call and overwritten on the next one; a caller
            // must copy it to keep the result.
            return m_touchUsaIdTbl;
        }



        //==========================================================
        //! @brief のれん処理
        //----------------------------------------------------------
        void updateNoren()
        {
        }



        //==========================================================
        //! @brief オンセンに入る
        //!
        //! ※全うぅ゛ぁ#を落とした場合、エントリ時間が更新されない
        //!     -> 同一のテーブルを参照し続ける事になる
        //----------------------------------------------------------
        void updateEntry()
        {
            // One frame delta drives the table timer, every row timer and the interval timer
            // alike.
            float delta = Time.deltaTime;

            // エントリタイマーを進める
            m_entryTblTimer += delta;

            // エントリタイマーから現在のエントリテーブルを割り出す
            ParamEntryPattern paramEntryPattern = null;
            // Example: startTimes [0, 10, 25]. At a timer of 10.02 the index moves from 0 to 1 and
            // a new draw is requested. It can reach 2 only on a later frame, at 25 or more.
            if (m_entryTblIndex + 1 < m_aryPrmEntryPtnTbl.Length)
            {
                if (m_entryTblTimer >= m_aryPrmEntryPtnTbl[m_entryTblIndex + 1].startTime)
                {
                    m_entryTblIndex++;
                    // A new row forces a fresh draw at once, and resetting m_rateTotal refills the
                    // rates from that row's pattern.
                    m_changeUsaPtn = true;

                    // 確率のリセットを 再計算
                    m_rateTotal = 0;
                }
            }
            else
            {
                // Past the last row the index stays on it, so the final row applies until the game
                // ends.
                m_entryTblIndex = m_aryPrmEntryPtnTbl.Length - 1;
            }
            paramEntryPattern = m_aryPrmEntryPtnTbl[m_entryTblIndex];



            // 出現するうぅ゛ぁ#を選出する
            if (m_changeUsaPtn)
            {
                // The request is cleared before the draw, so a failed draw is not retried every
                // frame.
                m_changeUsaPtn = false;

                // うぅ゛ぁ#配置パターンは初期化して、方位へ
                m_activeAryPrmUsa = null;



                // パターンエントリ
                ParamUsaPattern paramUsaPattern = m_aryPrmUsaPtn[paramEntryPattern.useUsaPtnID];



                // まずは、エントリパターンの確率をもとめて、ランダム値域を求める
                if (m_rateTotal <= 0)
                {
                    // The refill copies each slot's ID and rate from the pattern and sums the
                    // rates. It happens only when the total is used up or reset.
                    m_rateTotal = 0;
                    int ptnNum = ParamUsaPattern.kMaxPatternTbl;
                    for (int i = 0; i < ptnNum; i++)
                    {
                        m_activeUsaPtnTbl[i].usaPtnID = paramUsaPattern.getUsePatternID(i);
                        m_activeUsaPtnTbl[i].rate = paramUsaPattern.getRate(i);
                        m_rateTotal += m_activeUsaPtnTbl[i].rate;
                    }
                }



                // 一つ排出する
                int rate = UnityEngine.Random.Range(0, m_rateTotal);

                int total = 0;

                int ptnID = -1;
                for (int i = 0; i < m_activeUsaPtnTbl.Length; i++)
                {
                    // 値域に達した
                    if ((m_activeUsaPtnTbl[i].rate + total) > rate && rate >= total) {

                        ptnID = m_activeUsaPtnTbl[i].usaPtnID;

                        // 選ばれるたびに値域を１先細る
                        m_activeUsaPtnTbl[i].rate--;
                        m_rateTotal--;

                        break;
                    }
                    total += m_activeUsaPtnTbl[i].rate;
                }

                if (ptnID != -1 && m_usaParamDic.ContainsKey(ptnID))
                {
                    m_activeAryPrmUsa = m_usaParamDic[ptnID];

                    // エントリデータ作成
                    m_aryEntryUsa = new UsaEntryData[m_activeAryPrmUsa.Length];
                    for (int i = 0; i < m_aryEntryUsa.Length; i++)
                    {
                        m_aryEntryUsa[i].active = false;
                        m_aryEntryUsa[i].timer = 0f;
                    }

                    // The interval is measured again from when all rows of this new set have
                    // started.
                    m_entryIntervalTimer = 0f;
                }
                else
                {
                    if (ptnID == -1) {
                        Debug.LogWarning("No Hit Tbl");
                    }
                    else {
                        Debug.LogWarning("Not Find Value Key = " + ptnID);
                    }
                    // After a failed draw m_activeAryPrmUsa stays null and m_changeUsaPtn is
                    // false, so nothing enters until the table index moves to the next row.
                    return;
                }
            }


            // うぅ゛ぁ#の配置に必要なパターンパラメータは無い
            if (m_activeAryPrmUsa == null)
            {
                return;
            }

            // 各エントリデータのタイマー更新
            // うぅ゛ぁ#がエントリしていない
            for (int i = 0; i < m_aryEntryUsa.Length; i++)
            {
                // A row that has started never counts time again or starts a second instance.
                if (m_aryEntryUsa[i].active) {
                    continue;
                }

                // エントリ時間をUpdateしていく
                m_aryEntryUsa[i].timer += delta;


                // エントリ時間になっているならうぅ゛ぁ#をエントリ
                if ( m_aryEntryUsa[i].timer >= m_activeAryPrmUsa[i].entryTime )
                {
                    // The row is marked as started even if startUsakore finds no free instance; in
                    // that case the entry is used up without spawning.
                    m_aryEntryUsa[i].active= true;

                    // Rows of move type Atugi use the big pool; every other move type uses the
                    // normal pool.
                    if (m_activeAryPrmUsa[i].usaMoveType == (int)GameUsakore.eMoveType.Atugi) {
                        startUsakore( m_aryBigUsakore , m_activeAryPrmUsa[i] );                        
                    }
                    else {
                        startUsakore(m_aryUsakore, m_activeAryPrmUsa[i]);                        
                    }
                }
            }
            
            // 強制所要キック
            // 侵入インターバルタイマーを進めて
            // 終える -> 次のパターンへ

            bool isAllEntry = true;
            // All rows must have started before the interval timer begins to run.
            for (int i = 0; i < m_aryEntryUsa.Length; i++)
            {
                if (m_aryEntryUsa[i].active == false)
                {
                    isAllEntry = false;
                }
            }

            if (isAllEntry == true) {
                m_entryIntervalTimer += delta;

                // The new draw happens on the next update. Example: interval 3 means a new set
                // about 3 s after the last row of this set started.
                if (m_entryIntervalTimer >= paramEntryPattern.interval) {
                    m_changeUsaPtn = true;
                }
            }
        }

        //----------------------------------------------------------
        //! @brief うぅ゛ぁ#のエントリ開始
        //!         空いているバッファの一体をパラメータで開始する
        //----------------------------------------------------------
        void startUsakore(GameUsakore[] buffer, ParamUsa srcParam)
        {
            foreach (GameUsakore usa in buffer)
            {
                // The first inactive instance in buffer order is used. If all are active, the loop
                // ends and nothing starts.
                if (usa.activeFlg == true)
                {
                    continue;
                }

                GameUsakore.Param param = new GameUsakore.Param();
                


                // The instance is marked active before its setup, so it is already taken for the
                // rest of this call.
                usa.activeFlg = true;
                param.animSpeed = (float)srcParam.animSpeed;
                param.hukuNum = srcParam.hukuNum;
                param.moveSpeedX = srcParam.moveSpeedX;
                param.moveSpeedY = srcParam.moveSpeedY;
                param.rotAng = srcParam.rotAng;
                param.moveType = (GameUsakore.eMoveType)srcParam.usaMoveType;

                // The added Y move comes from the stage-wide parameters, not from the row.
                param.addMoveValY = m_commonStgParam.leaveAddMoveVal;
                // frip 0 faces left; any other value faces right.
                usa.direction = srcParam.frip == 0 ? UsakoreBase.eDirection.Left : UsakoreBase.eDirection.Right;

                // ウぅ゛ぁ#の位置
                float posX = srcParam.posX;
                if (srcParam.rndValX > 0) {
                    // The offset spreads the position around posX. With integer bounds
                    // Random.Range excludes the maximum, so the +1 lets +rndValX itself be drawn.
                    posX += UnityEngine.Random.Range(-srcParam.rndValX, srcParam.rndValX + 1);
                }

                float posY = srcParam.posY;
                if (srcParam.rndValY > 0) {
                    posY += UnityEngine.Random.Range(-srcParam.rndValY, srcParam.rndValY + 1);
                }

                Vector3 createPos = new Vector3(posX, posY, 0);


                // ウぅ゛ぁ#の角度
                float initAngZ = srcParam.initAng;
                // A non-negative initAng is used as it is; a negative one asks for a random start
                // angle.
                if (initAngZ >= 0) {
                    usa.rotZ = initAngZ;
                }
                else
                {
                    // The integer Random.Range excludes 361, so the angle is a whole number from 0
                    // to 360.
                    usa.rotZ = UnityEngine.Random.Range(0, 361);
                }



                // うぅ゛ぁ#パラメータ - 得点 と 残滓加算
                switch (param.moveType)
                {
                    // 侵入
                    case GameUsakore.eMoveType.Atugi: {
                            param.point = m_commonStgParam.usaAtugiScore;
                            // Atugi takes its lastPoint from the row itself; every other type
                            // reuses its stage-wide score for both values.
                            param.lastPoint = srcParam.atugiLastPoint;
                        } break;

                    // 飛行  ( 上から降ってくる系の奴らが飛行タイプ )
                    case GameUsakore.eMoveType.Fly_1:
                    case GameUsakore.eMoveType.Fly_2:
                        {
                                param.point = m_commonStgParam.usaFlyScore;
                                param.lastPoint = m_commonStgParam.usaFlyScore;
                        } break;

                    // 円運動
                    case GameUsakore.eMoveType.ArcMove: {
                                param.point = m_commonStgParam.usaArcScore;
                                param.lastPoint = m_commonStgParam.usaArcScore;

                                // 円運動で右なら、角度が + で左なら - ( ※銀ウサギ )
                                if (usa.direction == UsakoreBase.eDirection.Left)
                                {
                                    // For arc movement, the angle is negated for left-facing
                                    // instances, including a randomly chosen angle.
                                    usa.rotZ = -usa.rotZ;
                                }
                        }break;

                    // 虹
                    case GameUsakore.eMoveType.Niji: {
                                param.point = m_commonStgParam.usaNijiScore;
                                param.lastPoint = m_commonStgParam.usaNijiScore;
                        }break;

                    // Unknown move types are scored like Normal.
                    default:
                    case GameUsakore.eMoveType.Normal: {
                                param.point = m_commonStgParam.usaScore;
                                param.lastPoint = m_commonStgParam.usaScore;
                        }break;
                }
                // The score and movement parameters are applied before the costume, the position
                // and Start.
                usa.SetParam(param);



                // コスチューム設定（色と服テクスチャ）
                int moveType = (int)param.moveType;
                // A move type at or beyond the list count gets no costume and keeps its current
                // look.
                if (m_aryUsaCosList.Length > moveType )
                {
                    List<UsaCostumeData> aryUsaCosData = m_aryUsaCosList[moveType];

                    if (aryUsaCosData.Count > 0)
                    {

                        UsaCostumeData setUsaCosData = null;

                        // A list with one entry is taken directly, with no random draw.
                        if (aryUsaCosData.Count == 1)
                        {
                            setUsaCosData = aryUsaCosData[0];
                        }
                        else
                        {
                            // The integer Random.Range excludes Count, so any index from 0 to
                            // Count - 1 can be picked.
                            int randomIdx = UnityEngine.Random.Range(0, aryUsaCosData.Count);
                            setUsaCosData = aryUsaCosData[randomIdx];
                        }


                        usa.SetPartsColor(UsakoreBase.eParts.Body   , setUsaCosData.colorBody);
                        // The tail shares the body colour.
                        usa.SetPartsColor(UsakoreBase.eParts.Tail   , setUsaCosData.colorBody);
                        usa.SetPartsColor(UsakoreBase.eParts.Ear    , setUsaCosData.colorEar);
                        usa.SetPartsColor(UsakoreBase.eParts.Mouth  , setUsaCosData.colorMouth);
                        // The texture comes through the costume's index into the buffer filled in
                        // Init.
                        usa.SetTextureHuku(m_aryBufHukuTex[setUsaCosData.bufHukuTexIdx]);
                    }
                }

                
                usa.localPos = createPos;
                // The position, update flag and visibility are set before Start, so the instance
                // begins already placed and shown.
                usa.updateFlg = true;               // アップデート処理許可
                usa.visible = true;
                usa.Start();

                //  大ユウサギのエントリ数更新
                if (usa.paramData.mode == UsakoreBase.eMode.Game_Atugi)
                {
                    // The count rises only for instances of mode Game_Atugi; UsakoreFallOnsen
                    // lowers it again.
                    m_entryBigUsaCount++;
                }

                // Only one instance is started per call, so each parameter row spawns at most one.
                break;
            }
        }






        //==========================================================
        //!  内部定義用構造体
        //==========================================================
        private struct UsaEntryData
        {
            /// <summary>
            /// Time since the set was drawn, compared with that row's entryTime.
            /// </summary>
            public float timer;
            /// <summary>
            /// True once the row's start was attempted; it never returns to false within the same
            /// set.
            /// </summary>
            public bool active;
        }

        private struct UsaPtnRateData
        {
            public int usaPtnID;
            /// <summary>
            /// Remaining weight of this slot; updateEntry lowers it by one on each draw.
            /// </summary>
            public int rate;
        }


        /// <summary>
        /// Costume lists hold references to these entries, and several instances can share one.
        /// </summary>
        private class UsaCostumeData {

            public Color colorBody;
            public Color colorEar;
            public Color colorMouth;
            /// <summary>
            /// Index into m_aryBufHukuTex, equal to the costume row's position in
            /// m_aryPrmStgUsaCos.
            /// </summary>
            public int bufHukuTexIdx;

        }
    }
}
