/*
 * Drives one on-screen soap bubble. The bubble shows an item icon that changes on a timer, is
 * popped by touch, and then runs a reward sequence for the item it showed. Init clones a template
 * object, and Update must then be called every frame. Update runs a step machine from None to
 * Start, Main, TouchStart and TouchAfter; changes requested by updateStep are applied in the same
 * call, and a change requested by ItemGet is applied in the next call. On TouchAfter, setDelegate
 * installs update, destroy and pause handlers for the Bird, Bonus or TimeIcon sequence, and other
 * items end at once. Destroy runs the installed destroy handler before removing the clone.
 */
using UnityEngine;


namespace MainGame
{
    // シャボン玉
    public class GameItemBubble
    {
        //--------------------------------------
        // 初期化用
        public class InitData
        {
            /// <summary>
            /// Held by reference: Init assigns this object directly to m_Data, so later edits to it
            /// are seen by the bubble.
            /// </summary>
            public Data data;
            /// <summary>
            /// Init clones this object and parents the clone to the same parent.
            /// </summary>
            public GameObject srcObj;   // 元になるオブジェクト
        }

        // データ
        public class Data
        {
            /// <summary>
            /// Selects the kChangeItemTbl row, the set of move animations in changeStep, and the
            /// first item Init shows; Normal and Rare are the only values with rows.
            /// </summary>
            public eType type;              // タイプ
            public int id;                  // 識別用ＩＤ
            /// <summary>
            /// Passed as the playback speed of the move animation chosen at random in the Start
            /// step.
            /// </summary>
            public float moveAnimSpeed;     // 動きなしモードで初期化した場合のアニメ速度
            /// <summary>
            /// Seconds between icon changes in Main; m_timer is compared with &gt;=, so 0 changes
            /// the item on every frame.
            /// </summary>
            public float itemChangeInterval;    // アイテム変更時間
        }
        //--------------------------------------

        // bubbleアニメリストの順番に合わせる(名前)
        private enum eAnim
        {
            /// <summary>
            /// Values index kAnimNameTbl, so both lists must keep the same order.
            /// </summary>
            Bomb = 0,       // バクハツ
            NormalMove_L,   // 普通の玉の移動用：L
            NormalMove_C,   // 普通の玉の移動用：C
            NormalMove_R,   // 普通の玉の移動用：R
            RareMove_L,     // レアな玉の移動用：L
            RareMove_R,     // レアな玉の移動用：R
            Max,
        };

        // アニメ
        enum eBirdAnim
        {
            /// <summary>
            /// Only In and CatchOut have clip names in playBirdAnim; any other value makes it
            /// return without playing.
            /// </summary>
            In = 0,     // 線を生やした時
            CatchOut,   // 線をキャッチした時
            Max,
        }

        // 玉のパーツ
        protected enum eParts
        {
            /// <summary>
            /// Values index m_aryParts and the findTbl path list in Init, so a new part needs an
            /// entry in both at the same position.
            /// </summary>
            GetAnim,    // ゲット時アニメ用
            Bubble,     // 玉
            BubbleEff_1,    // 玉エフェクト1
            BubbleEff_2,    // 玉エフェクト2
            Item,       // アイテム
            Max,
        };

        // 小鳥アニメパーツ
        enum eBirdParts
        {
            /// <summary>
            /// Values index m_aryBirdParts; initBird fills Line from the Barrier root and Bird from
            /// the KotoriAnim root, in that order.
            /// </summary>
            Line,   // 線
            Bird,   // 小鳥
            Max,
        }

        // ステップ
        protected enum eStep
        {
            /// <summary>
            /// None is the state before the first Update; TouchStart and TouchAfter follow only
            /// after ItemGet is called during Main.
            /// </summary>
            None,
            Start,      // 開始
            Main,       // メイン
            TouchStart, // 触られた瞬間
            TouchAfter, // 触られた後
        }

        // 小鳥アニメステップ
        enum eBirdStep
        {
            /// <summary>
            /// Wait holds until HukuCatchBird starts the bird; updateBird then moves In to CatchOut
            /// to Finish as each clip stops playing.
            /// </summary>
            Wait = 0,   // なにもなし
            In,         // アニメ最初
            CatchOut,   // 線キャッチできる
            Finish,     // 終わり
        }

        // プライベート
        // アニメ再生を一時停止するための一時変数
        private float m_pauseAnimSpeed;
        /// <summary>
        /// Cached once in Init from the Item part; changeItem only swaps its spriteName.
        /// </summary>
        private UISprite m_bubbleItemSprite;    // 表示アイテムのスプライト
        /// <summary>
        /// Hit distance for IsTouch, set in Init as the Bubble sprite's relativeSize.x times its
        /// local x scale, e.g. 1 × 96 gives 96.
        /// </summary>
        protected float m_bubbleRadius;
        /// <summary>
        /// Clone of InitData.srcObj that owns the Animation playing the move and pop clips; Destroy
        /// sets it to null, after which the position getters and IsTouch cannot be used.
        /// </summary>
        protected GameObject m_root;
        /// <summary>
        /// While true, the Main-step item cycle skips over Bird.
        /// </summary>
        private bool m_activeBirdBubble;
        private delegate void partialMethod();
        private delegate void partialMethodPause(bool pause);
        /// <summary>
        /// Installed by setDelegate on entering TouchAfter; they stay null before that and for
        /// items that only end, which is why Update, Destroy and Pause check them for null.
        /// </summary>
        private partialMethod m_delegateUpdate;
        private partialMethod m_delegateDestroy;
        private partialMethodPause m_delegatePause;
        // 動きアニメ名 ＊ 変更する場合はeAnimを変更してください
        static readonly string[] kAnimNameTbl = {
            "solp_touch",   // バクハツ",
            "solp_nomal_l_in",   // 普通の玉の移動用：L",
            "solp_nomal_s_in",   // 普通の玉の移動用：C",
            "solp_nomal_r_in",   // 普通の玉の移動用：R",
            "solp_rare_l_in",    // レアな玉の移動用：L",
            "solp_rare_r_in",    // レアな玉の移動用：R",
        };
        // アイテムスプライト名
        static private string[][] kItemSprNameTbl =
        {
            new string[]
            {
                "soap_bonus"    ,   // ボーナス
                "soap_bird"     ,   // 小鳥
                "soap_time"     ,   // 時間延長
                "soap_angel"    ,   // 使い子復活
                "soap_huku"     ,   // 福
                "soap_acce"     ,   // アクセサリ
            },
            new string[]
            {
                "soap_bonus_EN" ,   // ボーナス
                "soap_bird"     ,   // 小鳥
                "soap_time"     ,   // 時間延長
                "soap_angel"    ,   // 使い子復活
                "soap_huku"     ,   // 福
                "soap_acce"     ,   // アクセサリ
            }
        };
        // 入れ替えアイテム
        static int[][] kChangeItemTbl = {
            new int[] // type=Normal
            {
                (int)eItem.Bonus,
                (int)eItem.Bird,
                (int)eItem.TimeIcon,
            },
            new int[] // type=Rare
            {
                (int)eItem.Item_Huku,
                (int)eItem.Item_Acce,
            },
        };

        /// <summary>
        /// Step whose per-frame logic updateStep runs; assigned by Init and changeStep.
        /// </summary>
        protected eStep m_nowStep;
        /// <summary>
        /// Pending step; None means no change is queued. Update applies it after updateStep and
        /// then clears it.
        /// </summary>
        private eStep m_nextStep;
        /// <summary>
        /// Seconds accumulated in Main since the last item change; reset to 0 on each change.
        /// </summary>
        private float m_timer;
        /// <summary>
        /// Position in the current type's kChangeItemTbl row; it wraps to 0 when it passes the end
        /// of the row.
        /// </summary>
        private int m_itemChangeIndex;

        /// <summary>
        /// Last value given to the visible property; Init sets it to false and the Start step sets
        /// it to true.
        /// </summary>
        protected bool m_visible;
        /// <summary>
        /// Called as (message, bubble id, value) for EntryBirdLine, BonunsAddScore and AddTime. It
        /// must be set before a Bird, Bonus or TimeIcon sequence starts, because those sequences
        /// call it without a null check.
        /// </summary>
        protected ItemBubbleManager.CallbackItemBubble m_callback;

        /// <summary>
        /// Set when the move clip ends in Main, when a collected item has no sequence, when the
        /// last bonus or time sprite arrives, or by destroyBird. Pause returns early once it is
        /// set.
        /// </summary>
        private bool m_end;                 // 終了フラグ

        //------------------------------------------------
        // ボーナス用
        private Vector3 m_startPos;
        /// <summary>
        /// The start and end position and scale fields are shared by the bonus and time sequences:
        /// initBonus or initTime fills them, and every sprite moving in that sequence lerps between
        /// the same pair.
        /// </summary>
        private Vector3 m_endPos;
        private Vector3 m_startScale;
        private Vector3 m_endScale;
        /// <summary>
        /// Seconds one bonus sprite takes to travel; updateBonus uses t = timer / 0.35, clamped at
        /// 1.
        /// </summary>
        private float m_moveFinishTime = 0.35f;
        //-------------------------------------------------
        // アイテムアニメタイプ
        protected eItem m_itemType;
        /// <summary>
        /// Replaced in Init by the reference passed in InitData.
        /// </summary>
        protected Data m_Data;
        //------------------------------------------------
        // 小鳥用
        private bool m_birdInit;    // 初期化したかフラグ
        /// <summary>
        /// Starts at Wait through the field default; initBird does not reset it.
        /// </summary>
        private eBirdStep m_birdStep;   // アニメ用ステップ
        /// <summary>
        /// Clip speed read right after playBirdAnim starts a clip; setPauseBird restores it on
        /// resume.
        /// </summary>
        private float m_saveAnimBirdSpeed;  // アニメスピード保存用
        /// <summary>
        /// Filled by initBird from roots obtained through UIMainGame rather than from this bubble's
        /// clone.
        /// </summary>
        private GameObject[] m_aryBirdParts;    // 小鳥用パーツ
        //------------------------------------------------
        // 福用変数
        private int m_bonusAddScore;        // 福１枚一あたりの加算スコア
        /// <summary>
        /// Random count between bonusBubbleMin and bonusBubbleMax; it sets both the array length
        /// and the number of score callbacks.
        /// </summary>
        private int m_bonusAddNum;      // 福を加算する数
        BonusHuku[] m_aryHuku;          // 福スプライト
        /// <summary>
        /// Only the front sprite is Active and moves; the back sprite is shown one depth lower as a
        /// waiting preview.
        /// </summary>
        private BonusHuku m_frontHuku;  // 手前の福
        private BonusHuku m_backHuku;   // 奥にある福
        private int m_frontHukuIndex;   // 福の配列のインデックス
        /// <summary>
        /// Depth of the first sprite, which is 0; each new back sprite is set to this value minus
        /// 1.
        /// </summary>
        private int m_frontHukuDepth;   // 手前の福の深度
        //------------------------------------------------
        // タイム補正
        private int m_addTime;  // 加算する時間
        /// <summary>
        /// Random count between bubbleAddTimeMin and bubbleAddTimeMax, used as the length of
        /// m_aryTimeIcon.
        /// </summary>
        private int m_timeAddNum;   // 補正を加算する回数
        TimeIcon[] m_aryTimeIcon;   // 時間アイコンの配列
        private TimeIcon m_frontTimeIcon;   // 手前のアイコン
        private TimeIcon m_backTimeIcon;    // 後ろのアイコン
        private int m_frontTimeIconIndex;   // 先頭アイコンのインデックス
        private int m_frontTimeIconDepth;   // 手前のアイコンの深度
        /// <summary>
        /// Seconds one time icon takes to travel, used the same way as m_moveFinishTime.
        /// </summary>
        private float m_moveIconFinishTime = 0.35f; // １つのアイコンが移動して終わるまでの時間
        //------------------------------------------------

        public GameItemBubble()
        {
            // Gives paramData a non-null object before Init, which replaces it.
            m_Data = new Data();
        }

        // 指定のパーツのゲームオブジェクト取得
        protected GameObject getParts(eParts type)
        {
            // Index follows eParts; an entry is null if Find failed in Init, because that case
            // only logs a warning.
            return m_aryParts[(int)type];
        }

        //--------------------------------------------------
        // 外から値が変更される可能性があるもの
        private GameObject[] m_aryParts; // パーツゲームオブジェクト
        /// <summary>
        /// Item currently shown; on entering TouchAfter it decides which sequence setDelegate
        /// installs.
        /// </summary>
        public eItem nowItemType
        {
            get { return m_itemType; }
        }
        public Data paramData
        {
            get { return m_Data; }
        }
        public bool visible
        {
            get { return m_visible; }
            set
            {
                // Setting the property activates or deactivates the whole clone recursively, so it
                // needs m_root from Init.
                m_visible = value;
                setVisible(m_visible);
            }
        }
        //------------------------------------------------------
        public ItemBubbleManager.CallbackItemBubble callback
        {
            // Write-only; the stored callback is invoked by the bird, bonus and time sequences.
            set { m_callback = value; }
        }
        //----------------------------------------
        public bool IsEnd()
        {
            // Exposes m_end; see that field for the cases that set it.
            return m_end;
        }
        //-----------------------------------------
        public Vector3 localPos
        {
            // Position in the parent's space, which is the space IsTouch compares touch points in.
            get { return m_root.transform.localPosition; }
        }
        //----------------------------------------
        public Vector3 pos
        {
            // World-space position of the clone; only valid between Init and Destroy.
            get { return m_root.transform.position; }
        }
        //----------------------------------------

        // アイテムの種類列挙
        public enum eItem
        {
            /// <summary>
            /// Order matches the columns of kItemSprNameTbl, which changeItem indexes with this
            /// value.
            /// </summary>
            Bonus = 0,                  // ボーナス
            Bird,                       // 小鳥
            TimeIcon,                   // 残り時間が増加
            EntryUsakoreSP,             // うさこれBP導入
            Item_Huku,                  // 福
            Item_Acce,                  // アクセサリー
            Max,
        }

        // 玉の種類
        public enum eType
        {
            /// <summary>
            /// Values index the rows of kChangeItemTbl.
            /// </summary>
            Normal = 0, // 普通のやつ
            Rare,       // レアなやつ
            Max
        }

        // 初期化
        public bool Init(InitData initData)
        {
            m_Data = initData.data;
            // The clone goes under the template's parent with unit scale and zero local position.
            m_root = Object.Instantiate(initData.srcObj) as GameObject;
            m_root.transform.parent = initData.srcObj.transform.parent;
            m_root.transform.localScale = Vector3.one;
            m_root.transform.localPosition = Vector3.zero;

            // The name includes the id, e.g. id 3 gives ItemBubble_3.
            m_root.name = ("ItemBubble_" + m_Data.id.ToString());

            // パーツをすべて検索
            m_aryParts = new GameObject[(int)eParts.Max];
            // Paths are listed in eParts order, so findTbl[i] fills the slot for eParts value i.
            string[] findTbl =
            {
                "get_anim/get", // ゲット時アニメ用
                "soap_1",       // 普通の玉
                "soap_ef_1",    // 普通の玉エフェクト
                "soap_ef_2",    // 普通の玉エフェクト
                "soap_icon",    // アイテム
            };
            for (int i = 0; i < m_aryParts.Length; i++)
            {
                m_aryParts[i] = Common.Utility.Find(m_root, findTbl[i]);
                if (m_aryParts[i] == null)
                {
                    UnityEngine.Debug.LogWarning("NULL !! Index = " + i);
                }
            }

            m_bubbleItemSprite = getParts(eParts.Item).GetComponent<UISprite>();
            // Kept hidden until the first Update applies the Start step.
            this.visible = false;

            // シャボン玉の大きさ取得
            UISprite bubbleSprite = getParts(eParts.Bubble).GetComponent<UISprite>();
            // Trace: a relativeSize.x of 1 and a local x scale of 96 give a hit distance of 96 in
            // IsTouch.
            m_bubbleRadius = (bubbleSprite.relativeSize.x * bubbleSprite.gameObject.transform.localScale.x);

            Debug.Log("m_bubbleRadius = " + m_bubbleRadius);

            // With None current and Start pending, the first Update runs no step logic and only
            // enters Start.
            m_nowStep = eStep.None;
            m_nextStep = eStep.Start;
            m_timer = 0.0f;
            m_itemChangeIndex = 0;

            // ステートがＮＯＲＭＡＬ
            switch (m_Data.type)
            {
                case eType.Normal: changeItem(eItem.Bonus); break;
                case eType.Rare: changeItem(eItem.Item_Huku); break;
            }

            return true;
        }

        // 更新
        public void Update()
        {
            // Step logic runs first so that a change it requests is applied in this same call. The
            // item delegate runs last, so on the frame TouchAfter is entered the new sequence is
            // both initialized and updated once.
            updateStep();
   
            if (m_nextStep != eStep.None)
            {
                changeStep(m_nextStep);
                m_nextStep = eStep.None;

               
            }

            if (m_delegateUpdate != null)
            {
                m_delegateUpdate();
            }
        }

        // 破棄
        public void Destroy()
        {
            // The item handler runs first so sprites cloned by initBonus or initTime are destroyed
            // along with the root.
            if (m_delegateDestroy != null)
            {
                m_delegateDestroy();
            }

            Object.Destroy(m_root);
            m_root = null;
        }

        // ポーズ
        public void Pause(bool pause)
        {
            // An ended bubble ignores pause requests and leaves its animation speed as it is.
            if (m_end)
            {
                return;
            }

            // The bubble's own clip is paused first, then the item handler is called; of the three
            // handlers, only the bird handler does any work.
            pauseAnim(pause);

            if (m_delegatePause != null)
            {
                m_delegatePause(pause);
            }
        }

        // タッチされているか
        public bool IsTouch(Vector2 touchPos)
        {
            // Only a bubble in Main can be hit, so bubbles that are popping or finished are
            // ignored.
            if (m_nowStep != eStep.Main)
            {
                return false;
            }

            Vector2 bubble_v2 =
            new Vector2( m_root.transform.localPosition.x, m_root.transform.localPosition.y );
            // Uses x and y only, in the root's parent space. Example: bubble at (100, 0), touch at
            // (130, 40) and radius 50 give a length of exactly 50, which counts as a hit because
            // the test is <=.
            Vector2 touch_v2 = bubble_v2 - touchPos;

            if (touch_v2.magnitude <= m_bubbleRadius)
            {
                return true;
            }
            return false;
        }

        // アイテムをゲット
        public void ItemGet()
        {
            // The request is queued: the next Update runs Main logic once more and then applies
            // TouchStart.
            if (m_nowStep != eStep.Main) { return; }

            m_nextStep = eStep.TouchStart;
        }

        // 小鳥バブルをアクティブにする
        public void SetActiveBirdBubble(bool active)
        {
            m_activeBirdBubble = active;
        }

        // シャボン玉の表示非表示
        private void setVisible(bool visible)
        {
            // Recursive activation also turns on parts that were hidden on their own, which is why
            // the Start step hides the effect and get parts again right afterwards.
            m_root.SetActiveRecursively(visible);
        }

        // 更新処理の分岐
        private void updateStep()
        {
            switch (m_nowStep)
            {
                case eStep.Start:
                    // Start lasts one Update; the same call then moves on to Main.
                    m_nextStep = eStep.Main;
                break;

                case eStep.Main:
                    // アイテムスプライトの切り替え
                    m_timer += Time.deltaTime;
                    // Trace for Normal (Bonus, Bird, TimeIcon): from index 0 the next change shows
                    // Bird, or TimeIcon if m_activeBirdBubble is set; after index 2 the index
                    // wraps to Bonus. Rare alternates between Item_Huku and Item_Acce.
                    if (m_timer >= m_Data.itemChangeInterval)
                    {
                        m_timer = 0.0f;
                        m_itemChangeIndex++;
                        if (getChangeItemListMax() <= m_itemChangeIndex)
                        {
                            m_itemChangeIndex = 0;
                        }
                        eItem type = getChangeItemListVal(m_itemChangeIndex);
                        // The skip advances one more step with the same wrap rule; each row holds
                        // Bird at most once, so a single skip is enough.
                        if (m_activeBirdBubble && (type == eItem.Bird))
                        {
                            // スキップ
                            m_itemChangeIndex++;
                            if (getChangeItemListMax() <= m_itemChangeIndex)
                            {
                                m_itemChangeIndex = 0;
                            }

                            type = getChangeItemListVal(m_itemChangeIndex);
                        }

                        changeItem(type);
                    }

                    // アニメが再生し終わったら消す
                    if (!isAnimPlaying())
                    {
                        // An untouched bubble ends as soon as its move clip stops playing.
                        m_end = true;
                    }
                break;

                case eStep.TouchStart:
                    // アニメ再生終了待ち
                    if (isAnimPlaying())
                    {
                        // Stays in TouchStart until the Bomb clip started by changeStep has
                        // stopped.
                        break;
                    }

                    m_nextStep = eStep.TouchAfter;
                    break;

                case eStep.TouchAfter:
                // TouchAfter has no step logic of its own; the item delegate installed on entry
                // drives the rest.
                break;
            }
        }

        // 現在のステートを終了して次へ：nextで指定ステートを開始する
        private void changeStep(eStep next)
        {
            switch (next)
            {
                case eStep.Start:
                    // Showing the clone reactivates every child, so the effect and get-animation
                    // parts are hidden again below.
                    visible = true;

                    setPartsVisible(eParts.BubbleEff_1, false);
                    setPartsVisible(eParts.BubbleEff_2, false);
                    setPartsVisible(eParts.GetAnim, false);

                    // スタートアニメの再生
                    eAnim[] arrayAnim = null;
                    switch (m_Data.type)
                    {
                        case eType.Normal:
                            arrayAnim = new eAnim[]
                            {
                                eAnim.NormalMove_L,
                                eAnim.NormalMove_C,
                                eAnim.NormalMove_R,
                            };
                        break;
                        case eType.Rare:
                            arrayAnim = new eAnim[]
                            {
                                eAnim.RareMove_L,
                                eAnim.RareMove_R,
                            };
                        break;
                    }
                    // Reached only for a type other than Normal or Rare; no move clip plays then,
                    // so Main ends the bubble on its first frame.
                    if (arrayAnim == null) { break; }

                    // Unity's integer Random.Range excludes the upper bound, so idx is 0 to
                    // Length-1: one of three paths for Normal and one of two for Rare.
                    int idx = Random.Range(0, arrayAnim.Length);
                    playAnim(arrayAnim[idx], m_Data.moveAnimSpeed);
                break;

                case eStep.Main:
                break;

                case eStep.TouchStart: // 触られた瞬間
                    // 弾けるアニメーション
                    playAnim(eAnim.Bomb);
                    setPartsVisible(eParts.BubbleEff_1, true);
                    setPartsVisible(eParts.BubbleEff_2, true);
                break;

                case eStep.TouchAfter:
                    // 現在のアイテムに合わせて専用動作へ移行
                    setDelegate(m_itemType);
                break;
            }
            // The new step is recorded after its entry actions have run.
            m_nowStep = next;
        }

        // アニメの再生
        private void playAnim(eAnim type)
        {
            playAnim(type, 1.0f);
        }

        // アニメの再生
        private void playAnim(eAnim type, float animSpeed)
        {
            // Looks up the clip through kAnimNameTbl, makes it the default clip, then sets its
            // speed and rewinds it before Play, so each play starts from the beginning.
            m_root.animation.clip = m_root.animation.GetClip(kAnimNameTbl[(int)type]);
            string clipName = m_root.animation.clip.name;

            m_root.animation[clipName].speed = animSpeed;    // 再生速度
            m_root.animation[clipName].time = 0.0f;          // 再生位置
            m_root.animation.Play();
        }

        // アニメが再生中か
        private bool isAnimPlaying()
        {
            return m_root.animation.isPlaying;
        }

        // アニメの一時停止
        private void pauseAnim(bool pause)
        {
            // When no clip is playing there is nothing to pause or resume.
            if (!isAnimPlaying()) { return; }

            string clipName = m_root.animation.clip.name;

            // スピードを０にすることによって再生していない状態と同じにする
            if (pause)
            {
                // The speed is saved when pausing and restored on resume, so the clip keeps its
                // moveAnimSpeed or 1.0.
                m_pauseAnimSpeed = m_root.animation[clipName].speed;
                m_root.animation[clipName].speed = 0.0f;
            }
            else
            {
                m_root.animation[clipName].speed = m_pauseAnimSpeed;
            }
        }

        // 表示非表示
        private void setPartsVisible(eParts type, bool visible)
        {
            // Used on single parts after the whole root has already been activated.
            getParts(type).SetActiveRecursively(visible);
        }

        // アイテムの切り替え
        private void changeItem(eItem type)
        {
            // The language enum value picks the row. Rows 0 and 1 differ only in the Bonus sprite,
            // and only these two values have rows.
            int lang = (int)SystemManager.GetLanguage();
            m_bubbleItemSprite.spriteName = kItemSprNameTbl[lang][(int)type];
            // タイプ代入
            m_itemType = type;
        }

        // 入れ替えアイテムリストから指定のインデックスのアイテム取得
        private eItem getChangeItemListVal(int index)
        {
            // Reads from the row chosen by m_Data.type; index must be below getChangeItemListMax.
            return (eItem)(kChangeItemTbl[(int)m_Data.type][index]);
        }
        // 入れ替えアイテムリストの最大
        private int getChangeItemListMax()
        {
            return kChangeItemTbl[(int)m_Data.type].Length;
        }
        //-------------------------------------------------------
        // アイテムリストは同時にうまく作る必要がある

        // 指定のアイテムに合わせてデリゲートを切り替えを行う
        private void setDelegate(eItem type)
        {
            // Bird, Bonus and TimeIcon each get update, destroy and pause handlers, and their init
            // runs here before the handlers are assigned. The other three items only set m_end and
            // leave the handlers null.
            switch (type)
            {
                case eItem.Bird:
                    initBird();
                    m_delegateUpdate = updateBird;
                    m_delegateDestroy = destroyBird;
                    m_delegatePause = setPauseBird;
                break;

                case eItem.Bonus:
                    initBonus();
                    m_delegateUpdate = updateBonus;
                    m_delegateDestroy = destroyBonus;
                    m_delegatePause = setPauseBonus;
                break;

                case eItem.TimeIcon:
                    initTime();
                    m_delegateUpdate = updateTime;
                    m_delegateDestroy = destroyTime;
                    m_delegatePause = setPauseTime;
                break;

                case eItem.EntryUsakoreSP:
                    m_end = true;
                break;

                case eItem.Item_Huku:
                    m_end = true;
                break;

                case eItem.Item_Acce:
                    m_end = true;
                break;
            }
        }

        //----------------------------------------------
        // 小鳥関係
        private GameObject getBirdParts(eBirdParts type)
        {
            return m_aryBirdParts[(int)type];
        }
        // 初期化
        private void initBird()
        {
            // The bird parts come from shared UI roots reached through UIMainGame.
            UIMainGame uiMainGame = MainGameDirector.GetInstance().GetUIMainGame();

            // Order follows eBirdParts: Barrier fills Line and KotoriAnim fills Bird.
            UIMainGame.eRootType[] typeTbl =
            {
                UIMainGame.eRootType.Barrier,
                UIMainGame.eRootType.KotoriAnim
            };

            m_aryBirdParts = new GameObject[(int)eBirdParts.Max];
            for (int i = 0; i < m_aryBirdParts.Length; i++)
            {
                m_aryBirdParts[i] = uiMainGame.GetRootObj(typeTbl[i]);
                if (m_aryBirdParts[i] == null)
                {
                    UnityEngine.Debug.LogWarning("NULL !! = " + typeTbl[i]);
                }
            }

            // 表示有効
            getBirdParts(eBirdParts.Line).SetActiveRecursively(true);
            // シャボン玉は非表示
            getParts(eParts.Item).SetActiveRecursively(false);

            // Reports a bird line for this bubble id, passing 0 as the value.
            m_callback(ItemBubbleManager.eMSG.EntryBirdLine, m_Data.id, 0);

            // From here on HukuCatchBird, IsHukuCatch and IsHukuCatchAnimFinish can return true;
            // before this they return false.
            m_birdInit = true;
        }
        // 更新
        private void updateBird()
        {
            switch (m_birdStep)
            {
                case eBirdStep.Wait:
                break;

                case eBirdStep.In:
                    // When the In clip stops, the CatchOut clip starts with its sound effect and
                    // catching becomes possible.
                    if (isPlayBirdAnim()) { break; }

                    playBirdAnim(eBirdAnim.CatchOut);
                    SystemManager.GetSoundManager().PlaySE(ESEId.SEID_020);
                    m_birdStep = eBirdStep.CatchOut;
                break;

                case eBirdStep.CatchOut:
                    if (isPlayBirdAnim()) { break; }

                    // Once CatchOut stops, the sequence is finished and the line is hidden;
                    // updateBird does not set m_end, which only destroyBird sets on this path.
                    m_birdStep = eBirdStep.Finish;
                    getBirdParts(eBirdParts.Line).SetActiveRecursively(false);
                break;

                case eBirdStep.Finish:
                break;
            }
        }
        // 破棄
        private void destroyBird()
        {
            m_end = true;
        }
        // ポーズ
        private void setPauseBird(bool pause)
        {
            // Unlike pauseAnim, resuming here uses the speed stored when the clip started.
            Animation anim = getBirdParts(eBirdParts.Bird).animation;
            if (!anim.isPlaying) { return; }

            if (pause)
            {
                anim[anim.clip.name].speed = 0.0f;
            }
            else
            {
                anim[anim.clip.name].speed = m_saveAnimBirdSpeed;
            }
        }

        // 小鳥を飛ばす
        private void playBirdAnim(eBirdAnim type)
        {
            string animName = string.Empty;
            switch (type)
            {
                case eBirdAnim.In: animName = "kotori_in"; break;
                case eBirdAnim.CatchOut: animName = "kotori_catchout"; break;
                default: return;
            }

            Animation birdAnim = getBirdParts(eBirdParts.Bird).animation;

            // Assigning the clip and calling Play starts the named clip; its speed is then stored
            // for setPauseBird.
            birdAnim.clip = birdAnim.GetClip(animName);
            birdAnim.Play();

            // スピード取得
            m_saveAnimBirdSpeed = birdAnim[birdAnim.clip.name].speed;
        }

        // 再生中か
        private bool isPlayBirdAnim()
        {
            return getBirdParts(eBirdParts.Bird).animation.isPlaying;
        }

        // 福キャッチに合わせて小鳥飛ばす
        public bool HukuCatchBird()
        {
            // Works once per bubble: initBird must have run and the step must still be Wait.
            if (!m_birdInit) { return false; }
            if (m_birdStep != eBirdStep.Wait) { return false; }

            // 小鳥飛ばす
            getBirdParts(eBirdParts.Bird).SetActiveRecursively(true);
            playBirdAnim(eBirdAnim.In);
            SystemManager.GetSoundManager().PlaySE(ESEId.SEID_033);
            m_birdStep = eBirdStep.In;

            return true;
        }

        // 落下物がキャッチされしたか
        public bool IsHukuCatch(Vector3 localPos)
        {
            if (!m_birdInit) { return false; }
            if (m_birdStep != eBirdStep.CatchOut) { return false; }

            // 小鳥オブジェクトの方が、落下物のｘ位置より低くなったら
            if (localPos.x <= getBirdParts(eBirdParts.Bird).animation.transform.localPosition.x)
            {
                return true;
            }

            return false;
        }

        // アニメ終了したか
        public bool IsHukuCatchAnimFinish()
        {
            if (!m_birdInit) { return false; }

            return m_birdStep == eBirdStep.Finish;
        }

        //----------------------------------------------
        // 福バブル初期化
        private void initBonus()
        {
            MainGameDirector mainGameDirector = MainGameDirector.GetInstance();

            ParamCommonStg paramCommonStg = mainGameDirector.GetCommonStgParam();
            ParamStage paramStage = mainGameDirector.GetStgParam();

            // 出現数決定
            m_bonusAddScore = paramCommonStg.bubbleBonusScore;
            // Both bounds are inclusive because the integer Random.Range excludes its upper bound,
            // e.g. min 2 and max 4 give 2, 3 or 4 sprites.
            int minNum = paramStage.bonusBubbleMin;
            int maxNum = paramStage.bonusBubbleMax;
            m_bonusAddNum = Random.Range(minNum, maxNum + 1);

            GameObject targetSrcObj = getParts(eParts.Item);
            Vector3 localPos = m_root.transform.localPosition;
            // アイテム生成
            m_aryHuku = new BonusHuku[m_bonusAddNum];
            for (int i = 0; i < m_aryHuku.Length; i++)
            {
                m_aryHuku[i] = new BonusHuku();

                // Each sprite is a clone of the Item part, parented to the Item's grandparent and
                // placed at the bubble's local position.
                GameObject huku = Object.Instantiate(targetSrcObj) as GameObject;
                UISprite hukuSprite = huku.GetComponent<UISprite>();
                hukuSprite.transform.parent = targetSrcObj.transform.parent.parent;
                hukuSprite.transform.localPosition = localPos;

                hukuSprite.name = "bubble_" + m_Data.id + "_bonus_" + i;
                hukuSprite.spriteName = "soap_huku";
                hukuSprite.MakePixelPerfect();
                // All sprites start at depth 0; only the back sprite is lowered later.
                hukuSprite.depth = 0;

                m_aryHuku[i].sprite = hukuSprite;
                m_aryHuku[i].state = BonusHuku.eState.Wait;
                // Hidden and waiting until it becomes the front or back sprite.
                m_aryHuku[i].visible = false;
                m_aryHuku[i].timer = 0.0f;
            }

            // 手前設定
            m_frontHukuIndex = 0;
            m_frontHuku = m_aryHuku[m_frontHukuIndex];
            m_frontHuku.state = BonusHuku.eState.Active;
            m_frontHuku.visible = true;
            m_frontHukuDepth = m_frontHuku.sprite.depth;

            // １つ以上の場合は表示させる
            if (m_bonusAddNum >= 2)
            {
                // 奥に２枚目
                m_backHuku = m_aryHuku[m_frontHukuIndex + 1];
                m_backHuku.visible = true;
                // One below the front so the preview draws behind it.
                m_backHuku.sprite.depth = m_frontHukuDepth - 1;
            }

            // Start values are read from the first sprite; later sprites reuse them because they
            // were all placed the same way.
            m_startPos = m_frontHuku.transform.localPosition;
            // Target is half a screen width left of center at height 128, with the scale growing
            // to 16.
            m_endPos = new Vector3(-(UserDefine.kScreenWidth * 0.5f), 128.0f, 0.0f);
            m_startScale = m_frontHuku.transform.localScale;
            m_endScale = new Vector3(16.0f, 16.0f, 1.0f);

            SystemManager.GetSoundManager().PlaySE(ESEId.SEID_019);
        }
        // 更新
        private void updateBonus()
        {
            // The front becomes null only inside nextHuku, so the update idles once the sequence
            // is over.
            if (m_frontHuku == null)
            {
                return;
            }

            // 左に移動
            foreach (BonusHuku huku in m_aryHuku)
            {
                if (huku == null) { continue; }
                if (huku.state != BonusHuku.eState.Active) { continue; }

                huku.timer += Time.deltaTime;
                // Trace: at 60 fps, t reaches 1 after about 21 frames; the sprite then sits at
                // m_endPos with scale 16.
                float t = huku.timer / m_moveFinishTime;
                if (t >= 1.0f) { t = 1.0f; }
                huku.transform.localPosition = Vector3.Lerp(m_startPos, m_endPos, t);
                huku.transform.localScale = Vector3.Lerp(m_startScale, m_endScale, t);

                if (t >= 1.0f)
                {
                    // Each arrival adds m_bonusAddScore once through the callback, e.g. 3 sprites
                    // worth 100 each add 300 in total.
                    huku.timer = 0.0f;
                    // 加算する
                    m_callback(ItemBubbleManager.eMSG.BonunsAddScore, m_Data.id, m_bonusAddScore);

                    // 消去後次の福へ
                    bool hasNextHuku = nextHuku();
                    // The promoted sprite has a higher array index, so this same foreach reaches
                    // it and moves it in this frame too.
                    if (hasNextHuku)
                    {
                        // 次の福あるよ
                        SystemManager.GetSoundManager().PlaySE(ESEId.SEID_019);
                    }
                    else
                    {
                        // 終了
                        m_end = true;
                        // Stops the loop once no sprite is left to move.
                        break;
                    }
                }
            }
        }
        // 破棄
        private void destroyBonus()
        {
            // Destroys every cloned sprite; those already destroyed by nextHuku are skipped
            // through UnityEngine.Object's null comparison.
            foreach (BonusHuku huku in m_aryHuku)
            {
                if (huku.sprite != null)
                {
                    Object.Destroy(huku.sprite.gameObject);
                }
            }
        }
        // ポーズ
        private void setPauseBonus(bool pause) { }
        // 次の福へ移動
        private bool nextHuku()
        {
            // Retires and destroys the front sprite, promotes the back sprite or the next index,
            // then picks a new back sprite; returns false when no sprite remains.
            if (m_frontHuku != null)
            {
                m_frontHuku.state = BonusHuku.eState.Finish;
                m_frontHuku.visible = false;
                Object.Destroy(m_frontHuku.sprite.gameObject);
                m_frontHuku = null;
            }
            else
            {
                return false;
            }

            // 次のために奥がNULLじゃないかの確認
            if (m_backHuku != null)
            {
                // Trace for 3 sprites: the first arrival moves front 0→1 with back 2, the second
                // moves 1→2 with no back, and the third finds no back and 2+1 ≥ 3, so it returns
                // false.
                m_frontHuku = m_backHuku;
                m_frontHukuIndex++;
            }
            else
            {
                // 終了
                if (m_frontHukuIndex + 1 >= m_aryHuku.Length)
                {
                    return false;
                }
                m_frontHukuIndex++;
                m_frontHuku = m_aryHuku[m_frontHukuIndex];
            }

            m_frontHuku.state = BonusHuku.eState.Active;
            m_frontHuku.visible = true;

            // 手前は一つ前に移動
            if (m_frontHukuIndex + 1 < m_aryHuku.Length)
            {
                m_backHuku = m_aryHuku[m_frontHukuIndex + 1];
                m_backHuku.visible = true;
                m_backHuku.sprite.depth = m_frontHukuDepth - 1;
            }
            else
            {
                m_backHuku = null;
            }

            return true;
        }
        //--------------------------------------------
        // 時間バブル初期化
        private void initTime()
        {
            MainGameDirector mainGameDirector = MainGameDirector.GetInstance();

            ParamStage paramStage = mainGameDirector.GetStgParam();

            // 出現数決定
            m_addTime = 1;
            int minNum = paramStage.bubbleAddTimeMin;
            int maxNum = paramStage.bubbleAddTimeMax;
            m_timeAddNum = Random.Range(minNum, maxNum + 1);

            GameObject targetSrcObj = getParts(eParts.Item);
            Vector3 localPos = m_root.transform.localPosition;

            // アイテム生成
            m_aryTimeIcon = new TimeIcon[m_timeAddNum];
            for(int i = 0; i < m_aryTimeIcon.Length; i++)
            {
                m_aryTimeIcon[i] = new TimeIcon();

                GameObject timeIcon = Object.Instantiate(targetSrcObj) as GameObject;
                UISprite timeIconSprite = timeIcon.GetComponent<UISprite>();
                timeIconSprite.transform.parent = targetSrcObj.transform.parent.parent;
                timeIconSprite.transform.localPosition = localPos;

                timeIconSprite.name = "bubble_" + m_Data.id + "_timeIcon_" + i;
                timeIconSprite.spriteName = "soap_time";
                timeIconSprite.MakePixelPerfect();
                timeIconSprite.depth = 0;

                m_aryTimeIcon[i].sprite = timeIconSprite;
                m_aryTimeIcon[i].state = TimeIcon.eState.Wait;
                m_aryTimeIcon[i].visible = false;
                m_aryTimeIcon[i].timer = 0.0f;
            }

            // 手前設定
            m_frontTimeIconIndex = 0;
            m_frontTimeIcon = m_aryTimeIcon[m_frontTimeIconIndex];
            m_frontTimeIcon.state = TimeIcon.eState.Active;
            m_frontTimeIcon.visible = true;
            m_frontTimeIconDepth = m_frontTimeIcon.sprite.depth;

            // １つ以上の場合は表示させる
            if (m_timeAddNum >= 2)
            {
                // 奥に２枚目
                m_backTimeIcon = m_aryTimeIcon[m_frontTimeIconIndex + 1];
                m_backTimeIcon.visible = true;
                m_backTimeIcon.sprite.depth = m_frontTimeIconDepth - 1;
            }

            m_startPos = m_frontTimeIcon.transform.localPosition;
            // Icons fly to (285, 440) in the parent's local space, growing to scale 16.
            m_endPos = new Vector3(285.0f, 440.0f, 0.0f);
            m_startScale = m_frontTimeIcon.transform.localScale;
            m_endScale = new Vector3(16.0f, 16.0f, 1.0f);

            SystemManager.GetSoundManager().PlaySE(ESEId.SEID_019);
        }

        // 更新
        private void updateTime()
        {
            // The front becomes null only inside nextTimeIcon, so the update idles once the
            // sequence is over.
            if (m_frontTimeIcon == null)
            {
                return;
            }

            // 左に移動
            foreach (TimeIcon icon in m_aryTimeIcon)
            {
                if (icon == null) { continue; }
                if (icon.state != TimeIcon.eState.Active) { continue; }

                icon.timer += Time.deltaTime;
                float t = icon.timer / m_moveIconFinishTime;
                if (t >= 1.0f) { t = 1.0f; }
                icon.transform.localPosition = Vector3.Lerp(m_startPos, m_endPos, t);
                icon.transform.localScale = Vector3.Lerp(m_startScale, m_endScale, t);

                if (t >= 1.0f)
                {
                    // Each arrival reports AddTime with m_addTime, e.g. 3 icons add 3 in total.
                    icon.timer = 0.0f;
                    // 加算する
                    m_callback(ItemBubbleManager.eMSG.AddTime, m_Data.id, m_addTime);
                    // 消去後次の福へ
                    bool hasNextTimeIcon = nextTimeIcon();
                    // The promoted icon has a higher index, so this same loop also moves it in
                    // this frame.
                    if (hasNextTimeIcon)
                    {
                        // 次の福あるよ
                        SystemManager.GetSoundManager().PlaySE(ESEId.SEID_019);
                    }
                    else
                    {
                        // 終了
                        m_end = true;
                        break;
                    }
                }
            }
        }

        // 破棄
        private void destroyTime()
        {
            // Destroys every cloned icon; icons already destroyed by nextTimeIcon are skipped
            // through the same null comparison.
            foreach (TimeIcon icon in m_aryTimeIcon)
            {
                if (icon.sprite != null)
                {
                    Object.Destroy(icon.sprite.gameObject);
                }
            }
        }

        // ポーズ
        private void setPauseTime(bool pause) { }

        // 次の福へ移動
        private bool nextTimeIcon()
        {
            // Mirrors nextHuku for the time icons, with the same promotion and end rules.
            if (m_frontTimeIcon != null)
            {
                m_frontTimeIcon.state = TimeIcon.eState.Finish;
                m_frontTimeIcon.visible = false;
                Object.Destroy(m_frontTimeIcon.sprite.gameObject);
                m_frontTimeIcon = null;
            }
            else
            {
                return false;
            }

            // 次のために奥がNULLじゃないかの確認
            if (m_backTimeIcon != null)
            {
                m_frontTimeIcon = m_backTimeIcon;
                m_frontTimeIconIndex++;
            }
            else
            {
                // 終了
                if (m_frontTimeIconIndex + 1 >= m_aryTimeIcon.Length)
                {
                    return false;
                }
                m_frontTimeIconIndex++;
                m_frontTimeIcon = m_aryTimeIcon[m_frontTimeIconIndex];
            }

            m_frontTimeIcon.state = TimeIcon.eState.Active;
            m_frontTimeIcon.visible = true;

            // 手前は一つ前に移動
            if (m_frontTimeIconIndex + 1 < m_aryTimeIcon.Length)
            {
                m_backTimeIcon = m_aryTimeIcon[m_frontTimeIconIndex + 1];
                m_backTimeIcon.visible = true;
                m_backTimeIcon.sprite.depth = m_frontTimeIconDepth - 1;
            }
            else
            {
                m_backTimeIcon = null;
            }

            return true;
        }

        //---------------------------------------
        // 福の情報を一つ管理する
        private class BonusHuku
        {
            /// <summary>
            /// The transform and visible members both read through sprite, so it must be set before
            /// they are used.
            /// </summary>
            public UISprite sprite;     // 福スプライト
            public eState state;        // 状態
            /// <summary>
            /// Seconds since this sprite became Active; reset to 0 when it arrives.
            /// </summary>
            public float timer;         // タイマー

            public enum eState
            {
                Wait = 0,   // 指定
                Active,     // 動いている
                Finish,     // 終わった
            }

            public Transform transform { get { return sprite.transform; } }
            /// <summary>
            /// Toggles the UISprite component's enabled flag, not the GameObject's active state.
            /// </summary>
            public bool visible { get { return sprite.enabled; } set { sprite.enabled = value; } }
        }

        //---------------------------------------
        // 時間アイコンの情報を一つ管理する
        private class TimeIcon
        {
            /// <summary>
            /// The transform and visible members both read through sprite, so it must be set before
            /// they are used.
            /// </summary>
            public UISprite sprite;     // 時間アイコンスプライト
            public eState state;        // 状態
            /// <summary>
            /// Seconds since this icon became Active; reset to 0 when it arrives.
            /// </summary>
            public float timer;         // タイマー

            public enum eState
            {
                Wait = 0,   // 指定
                Active,     // 動いている
                Finish,     // 終わった
            }

            public Transform transform { get { return sprite.transform; } }
            /// <summary>
            /// Toggles the UISprite component's enabled flag, not the GameObject's active state.
            /// </summary>
            public bool visible { get { return sprite.enabled; } set { sprite.enabled = value; } }
        }
    }
}
