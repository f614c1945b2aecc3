/*
 * Keeps a list of item bubbles that are created on demand, updated each frame, and destroyed and
 * removed once they report that they have ended. Each new bubble gets its ID from a counter.
 * Callers use that ID with IsTouch, ItemGet and GetBubble. When the item of a Bird bubble is
 * taken, a shared flag is set and every bubble is told through SetActiveBirdBubble. When a Bird
 * bubble ends, the flag is cleared and the bubbles are told again. The lifecycle runs through
 * MainGameBase: myInit finds the bubble root object and creates the item-get effect, myStart
 * clears all bubbles and restarts IDs, and myDestroy releases everything.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MainGame
{

    //----------------------------------------------------------
    //!
    //! @brief アイテムバブル管理クラス
    //!
    //----------------------------------------------------------
    public class ItemBubbleManager : MainGameBase
    {
        // 内部管理リソース
        private GameObject m_resBubble = null;

        // リスト
        private List<GameItemBubble> m_itemBubbleList = null;

        // インデックス
        private int m_itemBubbleIndex = 0;


        // 関数ポインタ用
        public delegate void CallbackItemBubble(eMSG msg , int bubbleID , int param);


        /// <summary>
        /// Message kinds that travel through CallbackItemBubble. This manager never raises them
        /// itself; it only hands the callback to each bubble it creates.
        /// </summary>
        public enum eMSG
        {
            BonunsAddScore, // 加算得点  -int param
            EntryBirdLine,  // エントリ開始
            AddTime,        // タイマー加算
        }


        // ポインタ用コールバック
        CallbackItemBubble m_callback = null;


        //----------------------------------------------------------
        //! @brief  目玉バブルが登場しているか
        //----------------------------------------------------------
        bool m_birdActive = false;


        // エフェクト
        private int m_effCamID = MainGameDefine.kEffectID_Delete; 
        /// <summary>
        /// One effect object is shared by every item get. ItemGet moves it to the bubble and
        /// replays it, so gets that follow each other closely reuse the same effect.
        /// </summary>
        private EffectObj m_effItemGet = null;


        //----------------------------------------------------------
        //! @brief Constructor
        //----------------------------------------------------------
        public ItemBubbleManager()
        {
            // The list exists from construction, so setVisible, setPause and the query methods can
            // run before myInit without a null list.
            m_itemBubbleList = new List<GameItemBubble>();
        }


        //----------------------------------------------------------
        //! @brief 初期化
        //----------------------------------------------------------
        protected override bool myInit()
        {
            // Every bubble is initialised with this root as its source object. Without it no
            // bubble can be built, so init reports failure before any effect is created.
            m_resBubble = m_parentDirector.GetUIMainGame().GetRootObj(UIMainGame.eRootType.Bubble);
            if (m_resBubble == null)
            {
                return false;
            }

            // エフェクトを用意  %itemGet
            EffectManager effectMgr = SystemManager.GetCoreGameManager().GetEffectManager();
            // The camera ID is stored so myDestroy can release it. Until this call it holds
            // kEffectID_Delete.
            m_effCamID = effectMgr.CreateEffectCamera(EObjectLayer.BG_Effect_06);
            m_effItemGet = effectMgr.CreateEffectObj(EEffectType.ItemGet , EObjectLayer.BG_Effect_06);

            return true;
        }

        //----------------------------------------------------------
        //! @brief 開始
        //----------------------------------------------------------
        protected override void myStart()
        {
          // Clearing also restarts the ID counter at 0. Resetting the bird flag makes new bubbles
          // start in normal mode.
          bubbleClear();
          m_birdActive = false;          
        }

        //----------------------------------------------------------
        //! @brief 更新
        //----------------------------------------------------------
        protected override void myUpdate()
        {
            if (m_itemBubbleList.Count > 0)
            {
                // Removal is deferred to a second loop because removing from m_itemBubbleList
                // inside its own foreach would throw InvalidOperationException.
                List<GameItemBubble> deleteList = new List<GameItemBubble>();

                // 更新
                foreach (GameItemBubble bubble in m_itemBubbleList)
                {
                    // 現在ロスト状態か？
                    if (bubble.IsEnd())
                    {
                        // A bubble that has already ended is queued for removal and not updated
                        // again.
                        deleteList.Add(bubble);
                        continue;
                    }

                    // 更新 
                    bubble.Update();

                    // 終了状態チェック
                    if (bubble.IsEnd())
                    {
                        // A bubble that ends during its own update is caught here, so it is
                        // removed in the same frame.
                        deleteList.Add(bubble);
                        continue;
                    }
                }

                // Records whether a Bird bubble left this frame, so the broadcast runs once after
                // all removals and reaches only the bubbles still listed.
                bool birdActiveEnd = false;

                // 不要になったバブルを解放
                foreach (GameItemBubble del in deleteList)
                {
                    // 目玉かどうか
                    if (del.nowItemType == GameItemBubble.eItem.Bird)
                    {
                        m_birdActive = false;
                        birdActiveEnd = true;
                    }

                    // The bubble is destroyed first and then dropped from the list, so the manager
                    // keeps no reference to a destroyed bubble.
                    del.Destroy();
                    m_itemBubbleList.Remove(del);
                }

                // 目玉が消えていたら、他も消す
                if (birdActiveEnd)
                {
                    // m_birdActive is false here, so every remaining bubble is told that Bird mode
                    // has ended. Example: a Bird get sets the flag and switches the others; when
                    // that Bird bubble ends, false is broadcast to them.
                    setActiveBirdBubble(m_birdActive);
                }
            }
        }

        //----------------------------------------------------------
        //! @brief 解放処理
        //----------------------------------------------------------
        protected override void myDestroy()
        {
            // Bubbles are destroyed before the effect resources they do not own are released.
            bubbleClear();

            // エフェクト解放 %itemGet
            SystemManager.GetCoreGameManager().GetEffectManager().ReleaseEffectCamera(m_effCamID);
            // Releases the effect camera by the ID obtained in myInit.
            m_effItemGet.Destroy();
            m_effItemGet = null;
        }

        //----------------------------------------------------------
        //! @brief 表示状態の設定
        //----------------------------------------------------------
        protected override void setVisible(bool visible)
        {
            foreach (GameItemBubble bubble in m_itemBubbleList)
            {
                // Only bubbles in the list now receive the value; CreateItemBubble does not apply
                // it to bubbles made later.
                bubble.visible = visible;
            }
        }

        //----------------------------------------------------------
        //! @brief ポーズ状態の設定
        //----------------------------------------------------------
        protected override void setPause(bool pause)
        {
            foreach (GameItemBubble bubble in m_itemBubbleList)
            {
                // As with visibility, only bubbles in the list now are paused or resumed.
                bubble.Pause(pause);
            }
        }

        //----------------------------------------------------------
        //! @brief バブル全クリア
        //----------------------------------------------------------
        void bubbleClear()
        {
            foreach (GameItemBubble bubble in m_itemBubbleList)
            {
                bubble.Destroy();
            }
            m_itemBubbleList.Clear();

            // IDs restart at 0, so an ID is unique only among bubbles created since the last
            // clear. An ID kept across a restart can match a newer bubble.
            m_itemBubbleIndex = 0;
        }

        //----------------------------------------------------------
        //! @brief 目玉バブル以外を出没させるかどうか
        //----------------------------------------------------------
        void setActiveBirdBubble(bool active)
        {
            foreach (GameItemBubble bubble in m_itemBubbleList)
            {
                 // Each bubble decides for itself how to react to Bird mode; this loop only passes
                 // the flag on.
                 bubble.SetActiveBirdBubble(active);
            }
        }

        //----------------------------------------------------------
        //! @brief アイテムバブルの作成
        //!
        //! @param 種別
        //! @param アニメーション速度
        //! @param アイテム切り替え速度
        //----------------------------------------------------------
        public int CreateItemBubble(GameItemBubble.eType type, float animMoveSpeed, float itemChangeInterval)
        {
            // 作成
            GameItemBubble bubble = new GameItemBubble();

            // パラメータ作成
            GameItemBubble.InitData initData = new GameItemBubble.InitData();
            // data.id takes the current counter value, which is also the value this method
            // returns.
            GameItemBubble.Data data = new GameItemBubble.Data();

            // 入力パラメータ設定
            data.id = m_itemBubbleIndex;
            data.type = type;
            data.moveAnimSpeed = animMoveSpeed;
            data.itemChangeInterval = itemChangeInterval;
            initData.data = data;

            // 初期化パラメータ設定
            initData.srcObj = m_resBubble;

            // 初期化
            bubble.Init(initData);
            
            // 目玉バブルが出ているかどうかで状態を変更
            bubble.SetActiveBirdBubble(m_birdActive);

            // コールバック
            if (m_callback != null)
            {
                // The callback is attached only at creation. Bubbles made before SetCallback keep
                // none, and a later SetCallback does not reach bubbles that already exist.
                bubble.callback = m_callback;
            }

            // リストに格納
            m_itemBubbleList.Add(bubble);
            
            // Example: with the counter at 3, the bubble gets ID 3, 3 is returned, and the counter
            // moves to 4.
            int bubbleIndex = m_itemBubbleIndex;

            // ユニークなIDにする
            m_itemBubbleIndex++;

            // バブルを返す
            return bubbleIndex;
        }

        //----------------------------------------------------------
        //! @brief タッチしている場合は、そのバブルのIDを返す
        //!　　　タッチがない場合は -1 が返る
        //----------------------------------------------------------
        public int IsTouch(Vector2 touchPos)
        {
            foreach (GameItemBubble bubble in m_itemBubbleList)
            {
                if (bubble.IsTouch(touchPos))
                {
                    // When bubbles overlap, the first one in list order wins; list order is
                    // creation order with removed bubbles left out.
                    return bubble.paramData.id;
                }
            }
            // -1 is also returned when the list is empty.
            return -1;
        }

        //----------------------------------------------------------
        //! @brief アイテムを得た状態へ
        //!
        //! @param bubbleID入力するバブルのID
        //----------------------------------------------------------
        public bool ItemGet(int bubbleID)
        {
            // 不正なIDパラメータ
            if (bubbleID < 0)
            {
                // Negative IDs, including the -1 that IsTouch returns on a miss, are rejected
                // before the search.
                return false;
            }

            // ID一致を探索
            foreach (GameItemBubble bubble in m_itemBubbleList)
            {
                if (bubble.paramData.id == bubbleID)
                {
                    // nowItemType is read after the bubble's ItemGet call, so the check below sees
                    // the item type as it is after that call.
                    bubble.ItemGet();
                    
                    // 目玉バブルなら、他を消す
                    if (bubble.nowItemType == GameItemBubble.eItem.Bird)
                    {
                        m_birdActive = true;
                        // The flag is set and broadcast to every listed bubble, including the Bird
                        // bubble that was just taken.
                        setActiveBirdBubble(m_birdActive);
                    }
                    
                    // サウンド
                    SystemManager.GetSoundManager().PlaySE(ESEId.SEID_017);
                    
                    // エフェクト %itemGet
                    m_effItemGet.transform.position = bubble.pos;
                    // The shared effect is moved to the taken bubble's position before it plays.
                    m_effItemGet.Play();

                    return true;
                }
            }
            // Returned when no listed bubble has this ID, for example one that myUpdate has
            // already removed.
            return false;
        }

        //----------------------------------------------------------
        //! @brief コールバック関数の設定
        //!
        //! @param コールバック
        //----------------------------------------------------------
        public void SetCallback(CallbackItemBubble callback)
        {
            // Replaces any earlier callback. Only bubbles created afterwards receive it.
            m_callback = callback;
        }

        //----------------------------------------------------------
        //! @brief バブルの情報を得る
        //!
        //! @param 入力するバブルのID
        //----------------------------------------------------------
        public GameItemBubble GetBubble(int bubbleID)
        {
            foreach (GameItemBubble bubble in m_itemBubbleList)
            {
                if (bubble.paramData.id == bubbleID)
                {
                    return bubble;
                }
            }
            // null means that no bubble with this ID is in the list.
            return null;
        }

        //----------------------------------------------------------
        //! @brief 出ているアイテムバブルの数を返す
        //!
        //----------------------------------------------------------
        public int ActiveItemBubbleNum()
        {
            // Counts every bubble still in the list; bubbles that ended inside their update were
            // already removed in myUpdate.
            return m_itemBubbleList.Count;
        }


        //----------------------------------------------------------
        //! @brief 目玉バブル以外のポーズ状態 一時停止
        //!
        //! @param ポーズON-OFF
        //! @return なし
        //----------------------------------------------------------
        public void SetBirdPause(bool pause)
        {
            if (pause)
            {
                foreach (GameItemBubble bubble in m_itemBubbleList)
                {
                    // Bird bubbles keep running while all the others freeze.
                    if (bubble.nowItemType != GameItemBubble.eItem.Bird)
                    {
                        bubble.Pause(true);
                    }
                }
            }
            else
            {
                foreach (GameItemBubble bubble in m_itemBubbleList)
                {
                    // Unpausing resumes every bubble, including Bird bubbles and bubbles paused
                    // through setPause.
                    bubble.Pause(false);
                }
            }
        }
    }
}
