/*
 * Base for in-game modules. The public Init, Start, Update, Destroy and Pause methods each forward
 * to a protected virtual hook that derived classes override. The visible property both stores the
 * flag and forwards it to setVisible. The parent director is fetched once, at construction.
 */
using UnityEngine;

namespace MainGame
{
    //----------------------------------------------------------
    //! @brief ゲーム内モジュールの基底クラス
    //!
    //! 初期化・開始・更新・破棄・一時停止・表示状態を派生クラスへ委譲する
    //----------------------------------------------------------
    public abstract class MainGameBase {
        /// <summary>
        /// Taken from the MainGameDirector singleton when the object is built. Derived classes use
        /// it, for example ItemBubbleManager.myInit to reach the UI root.
        /// </summary>
        protected MainGameDirector m_parentDirector = null; // 親


        //----------------------------------------------------------
        //! @brief  構築
        //----------------------------------------------------------
        public MainGameBase()
        {
            // 親となるインスタンス取得
            m_parentDirector = MainGameDirector.GetInstance();
        }


        //----------------------------------------------------------
        //! @brief 初期化処理
        //----------------------------------------------------------
        public bool Init()
        {
            // The result is whatever the derived myInit returns. The base hook returns false.
            return myInit();
        }


        //----------------------------------------------------------
        //! @brief 開始処理
        //----------------------------------------------------------
        public void Start()
        {
            myStart();
        }


        //----------------------------------------------------------
        //! @brief 更新処理
        //----------------------------------------------------------
        public void Update()
        {
            myUpdate();
        }

        //----------------------------------------------------------
        //! @brief 解放処理
        //----------------------------------------------------------
        public void Destroy()
        {
            myDestroy();
        }

        //----------------------------------------------------------
        //! @brief 一時停止状態 ON - OFF
        //!
        //! @param ON - OFF
        //! @return なし
        //----------------------------------------------------------
        public void Pause(bool pause)
        {
            // Pause state is not stored here, unlike visible, so there is no getter for it.
            setPause(pause);
        }

        //----------------------------------------------------------
        //! @brief 表示状態
        //----------------------------------------------------------
        protected bool m_visible = false;


        //----------------------------------------------------------
        //! @brief 表示状態 ON - OFF
        //!
        //! 派生クラス依存だが、基本は画面表示の状態など
        //----------------------------------------------------------
        public bool visible
        {
            get
            {
                return m_visible;
            }
            set
            {
                // The value is stored before the hook runs, so the getter already reports the new
                // state while setVisible works.
                m_visible = value;
                setVisible(m_visible);
            }
        }



        /// <summary>
        /// A derived class that does not override myInit makes Init report failure.
        /// </summary>
        protected virtual bool myInit() { return false; }
        protected virtual void myStart(){}
        protected virtual void myUpdate(){}
        protected virtual void myDestroy(){}

        protected virtual void setVisible(bool visible) { }
        protected virtual void setPause(bool pause) { }

    }

}
