/*
 * Drives the item-selection part of the customize sub-window: it has three category tabs, a sort
 * menu and a fixed grid of item icons that is paged ten at a time. myInit copies the saved item
 * box into one list per category and binds the grid icons, tab widgets and popup list. ChangeTab
 * builds m_arySortItem, the display order for the current tab, and RequestUpdateIconList flags a
 * refresh. myUpdate then waits until no icon is still loading before it fills the grid from that
 * order, and after that it re-applies the equipped-item marking. Each sort entry keeps the item's
 * index in the unsorted category list, and icon presses resolve items through that index.
 */
using UnityEngine;
using System.Collections.Generic;
using Common;


namespace Customize
{
	public class CustomizeObjTabBase : PlazaSubWindowObjBase
	{
		public enum eParts
		{
			TabBG = 0,
			TabHuku = 1,
			TabAcce = 2,
			TabColor = 3,
			Max = 4
		}
		
		public enum eRootObj
		{
			ItemList = 0,
			Tab = (ItemList+1),
			SortMenu = (Tab+1),
			Max = (SortMenu+1),
		}
		
		private const int kMaxPageIconNum = 10;
		
		/// <summary>
		/// Capacity per tab, indexed by eTab, so the order here must match Huku, Acce, BodyColor.
		/// </summary>
		static readonly int[] kMaxItemNum = new int[]{AppDefine.kMaxHuku, AppDefine.kMaxAcce, AppDefine.kMaxColor};
		
		private GameObject[]			m_aryRoot;
		private Vector3[]				m_aryRootOffset;
		private GameObject[]			m_aryParts;
		
		private UIChangeButtonCallback	m_customBtnCallback = null;
		
		private bool					m_updateIconList;
		/// <summary>
		/// One list per category, indexed by the category's integer value, in the order items were
		/// read or added; sorting never reorders these lists.
		/// </summary>
		private List<ItemData>[]		m_aryItemDataList;
		private List<ItemIcon>			m_itemIconList;
		
		public enum eTab
		{
			Huku = 0,
			Acce = 1,
			BodyColor = 2,
			
			Max = (BodyColor+1),
			None = Max + 1
		}
		/// <summary>
		/// Starts as None so that the first ChangeTab call always runs its setup.
		/// </summary>
		private eTab						m_nowTabType;
		private UISprite[]					m_aryTabNewMark;
		private int[]						m_aryNowPage;
		private int[] 						m_aryMaxPage;
		/// <summary>
		/// Count of items still flagged new in each category; UpdateTabNewMark and NewItemExist
		/// read it.
		/// </summary>
		private int[]						m_aryNewItemNum;
		private int[]						m_aryItemTotalNum;
		

		private bool						m_sortEnable;
		private UIPopupList					m_popupList;
		private eSortOrder					m_nowSortOrder;
		
		private enum eSortID
		{
			A = 0,
			B = 1,
			C = 2,
			D = 3,
			E = 4,
			
			Max = (E+1)
		}
		
		private enum eSortMode
		{
			DESC,
			ASC
		}
		
		private class SortItem
		{
			public int			itemListID;
			public ItemData		itemData;
		}
		/// <summary>
		/// Current tab's display order, rebuilt by createSortOrderData; null until a tab has been
		/// chosen.
		/// </summary>
		private SortItem[]		m_arySortItem;
		
		private bool			m_updateEquipIcon;
		private EItemCategory	m_equipItemCategory;
		private int				m_equipItemID;
		
		public CustomizeObjTabBase()
		{
			
			m_aryRoot = new GameObject[(int)eRootObj.Max];
			m_aryRootOffset = new Vector3[(int)eRootObj.Max];
			m_aryNowPage = new int[(int)eTab.Max];
			m_aryMaxPage = new int[(int)eTab.Max];
			m_aryNewItemNum = new int[(int)eTab.Max];
			m_aryItemTotalNum = new int[(int)eTab.Max];
			
			m_itemIconList = new List<ItemIcon>();
			
			m_aryItemDataList = new List<ItemData>[(int)eTab.Max];
			for(int i = 0; i < (int)eTab.Max; i++){
				m_aryItemDataList[i] = new List<ItemData>();
			}
			
			
		}
		
		private GameObject getRoot(eRootObj type)
		{
			return m_aryRoot[(int)type];
		}
		
		private GameObject getParts(eParts type)
		{
			return m_aryParts[(int)type];
		}
		
		public bool sortEnable
		{
			get{return m_sortEnable;}
			set{m_sortEnable = value;}
		}
		
		
		/// <summary>
		/// Binds the scene objects in the same order as eRootObj, loads the popup labels and the
		/// item box, and leaves the window hidden with no tab selected.
		/// </summary>
		protected override bool myInit()
		{
			//コールバック取得
			GameObject callbackObj = GameObject.Find("UIChangeButtonCallback");
			m_customBtnCallback = callbackObj.GetComponent<UIChangeButtonCallback>();
			
			UICustomize.eRootType[] aryType = new UICustomize.eRootType[]
			{
				UICustomize.eRootType.ChangeItemList,
				UICustomize.eRootType.Tab,
				UICustomize.eRootType.SortMenu,
			};
			
			UICustomize cUICustomize = m_parentDirector.GetUICustomize();
			for(int i = 0; i < (int)eRootObj.Max; i++){
				
				m_aryRoot[i] = cUICustomize.GetRootObj(aryType[i]);
				m_aryRootOffset[i] = cUICustomize.GetInitLocalPos(aryType[i]);
			}
			
			m_aryParts = new GameObject[(int)eParts.Max];
			string[] aryPartsName = new string[]
			{
				"gb",
				"tab_huku",
				"tab_acce",
				"tab_color",
			};
			for(int i = 0; i < m_aryParts.Length; i++){
				GameObject child = Utility.FindChild(getRoot(CustomizeObjTabBase.eRootObj.Tab), aryPartsName[i]);
				m_aryParts[i] = child;
			}
			
			CoreGameManager cCoreGameManager = CoreGameManager.GetInstance();
			
			//ソートメニュー
			callbackObj = Utility.FindChild(getRoot(eRootObj.SortMenu),"Popup List");
			m_popupList = callbackObj.GetComponent<UIPopupList>();
			
			m_nowSortOrder = cCoreGameManager.GetSelectSortOrder();
			
			// Labels are added only when the list is empty, as consecutive message entries from
			// SORT_ORDER_1, so a label's position equals its eSortOrder value; myUpdate relies on
			// this.
			if(m_popupList.items.Count <= 0){
				Message msg = SystemManager.GetMessageManager().GetData(EResourceMessage.PLAZA);
				for(int i = 0; i < (int)eSortOrder.Max; i++){
					int idx = (int)plazaMessage.ELabels.SORT_ORDER_1 + i;
					string str = msg.GetString(idx);
					m_popupList.items.Add(str);
				}
			}

			//アイテムリスト取得
			int copyNum = 0;
			// Reads item box slots from index 0 and stops at the first slot with a count of zero
			// or less, or after kMaxSaveGetItem slots.
			do{
				GetItemData itemData = cCoreGameManager.GetItemBoxItemFromIndex(copyNum);
				if(itemData.num <= 0){
					break;
				}
				
				ItemData data = addItem(((EItemCategory)itemData.category), (int)itemData.id);
				data.visibleNew = !cCoreGameManager.IsItemBoxItemState(itemData, GetItemData.eState.NewEnd);
				if(data.visibleNew){
					//new件数加算
					m_aryNewItemNum[(int)data.category]++;
				}
				//総件数加算
				m_aryItemTotalNum[(int)data.category]++;
				
				m_aryItemDataList[(int)data.category].Add(data);
				
				copyNum++;
			}while(copyNum < AppDefine.kMaxSaveGetItem);
			
			//ページ数初期化
			for(int i = 0; i < (int)eTab.Max; i++){
				// Pages come from tab capacity, not from owned items: a capacity of 25 gives
				// ceil(25 / 10) = 3 pages.
				m_aryMaxPage[i] = Mathf.CeilToInt(kMaxItemNum[i] / ((float)kMaxPageIconNum));
				if(Debug.isDebugBuild){Debug.Log("Category = " + ((EItemCategory)i) + " Num=" + m_aryItemTotalNum[i]);}
			}
			
			if(Debug.isDebugBuild){Debug.Log("Entry Total Num=" + copyNum);}
			
			
			
			GameObject grid = Utility.FindChild(getRoot(CustomizeObjTabBase.eRootObj.ItemList), "grid");
			// Grid children are looked up by the names "1" to "10", and icon i is bound to child
			// i+1.
			for(int i = 0; i < kMaxPageIconNum; i++){
				ItemIcon icon = new ItemIcon();
				GameObject childIcon = Utility.FindChild(grid, (i+1).ToString());
				icon.Init(childIcon);
				icon.active = false;
				m_itemIconList.Add(icon);
			}
			
			UIGrid uiGrid = grid.GetComponent<UIGrid>();
			if(uiGrid != null){
				// Icons keep their placed positions because the grid component is turned off.
				uiGrid.enabled = false;
			}
			
			//タブの更新マーク
			m_aryTabNewMark = new UISprite[(int)eTab.Max];
			for(int i = 0; i < (int)eTab.Max; i++){
				GameObject newMark = Utility.FindChild(getTabParts((eTab)i), "new");
				m_aryTabNewMark[i] = newMark.GetComponent<UISprite>();
			}
			
			
			visible = false;
			m_nowTabType = eTab.None;
			m_updateIconList = false;
			
			return true;
		}
		
		/// <summary>
		/// Ticks every icon each frame, then handles any pending grid refresh, the equip marking
		/// and the sort menu selection.
		/// </summary>
		protected override void myUpdate()
		{
			
			foreach(ItemIcon icon in m_itemIconList){
				icon.Update();
			}
			
			if(m_updateIconList == true){
				bool loading = false;
				foreach(ItemIcon icon in m_itemIconList){
					if(icon.ReqLoadExist() == true){
						loading = true;
						break;
					}
				}
				
				// The grid is rebuilt only after no icon has a pending load; until then the
				// request stays set and the check repeats on later frames.
				if(loading == false){
					m_updateIconList = false;
					updateIconList();
				}
				
				m_updateEquipIcon = true;
			}
			
			
			if(m_updateEquipIcon == true){
				m_updateEquipIcon = false;
				updateEquipIcon();
			}
			
			//ソートボタン操作
			if(m_sortEnable){
				if(m_customBtnCallback.GetPushFlg() == UIChangeButtonCallback.ePush.SortMenu){
					SystemManager.GetSoundManager().PlaySE(ESEId.SEID_001);
					
					int i = 0;
					foreach(string label in m_popupList.items){
						// The index of the matching label becomes the new sort order, and the view
						// then goes back to the first page and rebuilds the order and the grid.
						if(label == m_customBtnCallback.GetLastSelectionItem()){
							m_nowSortOrder = (eSortOrder)i;
							
							//先頭ページへ
							SetPage(0);
							
							//ソートデータ作成
							createSortOrderData(m_nowSortOrder);
							//ボタン入れ替え
							RequestUpdateIconList();
							
							
							break;
						}
						i++;
					}
					
				}
			}
		}
		
		protected override void setVisible(bool visible)
		{
			for(int i = 0; i < (int)eRootObj.Max; i++){
				// The item list root is set active without recursion, and its icons are switched
				// one by one.
				if(i == (int)eRootObj.ItemList){
					foreach(ItemIcon ico in m_itemIconList){
						ico.SetVisible(visible);
					}
					m_aryRoot[i].active = visible;
				}else{
					m_aryRoot[i].SetActiveRecursively(visible);
				}
			}
		}
		protected override void setPause(bool pause)
		{
			
		}
		
		protected override void setLocalPos(Vector3 localPos)
		{
			for(int i = 0; i < (int)eRootObj.Max; i++){
				// Each root keeps its initial local offset relative to the shared position.
				m_aryRoot[i].transform.localPosition = localPos + m_aryRootOffset[i];
			}
		}
		
		protected override void setMsg(PlazaSubWindowTask.eMsg msg)
		{
			switch(msg){
			case PlazaSubWindowTask.eMsg.WillShow:
				break;
			case PlazaSubWindowTask.eMsg.Showed:
				break;
			case PlazaSubWindowTask.eMsg.WillClose:
				//並び替え保存
				SystemManager.GetCoreGameManager().SetSelectSortOrder(m_nowSortOrder);
				break;
			case PlazaSubWindowTask.eMsg.Closed:
				break;
			}
		}
		
		public override void SetTouchEnable(bool enable)
		{
			//icon
			SetIconListTouchEnable(enable);
			
			//ポップアップリスト
			SetPopupListTouchEnable(enable);
		}
		
		public void SetPopupListTouchEnable(bool enable)
		{
			GameObject obj = m_popupList.gameObject;
			if(obj != null
			&& obj.collider != null)
			{
				obj.collider.enabled = enable;
			}
		}
		
		public void SetIconListTouchEnable(bool enable)
		{
			// Enabling skips empty and equipped icons so that they stay unpressable, while
			// disabling covers every icon.
			if(enable){
				foreach(ItemIcon ico in m_itemIconList){
					if(!ico.IsEmpty()
					&& !ico.itemEquip)
					{
						ico.SetTouchEnable(true);
					}
				}
			}else{
				foreach(ItemIcon ico in m_itemIconList){
					ico.SetTouchEnable(false);
				}
			}
		}
		
		public void SetEquipItemIcon(EItemCategory category, int itemID)
		{
			m_equipItemCategory = category;
			m_equipItemID = itemID;
			m_updateEquipIcon = true;
		}
		
		/// <summary>
		/// Compares each filled icon's item with the stored category and id, which
		/// m_updateEquipIcon requests, and marks the match equipped and unpressable while making
		/// the others pressable.
		/// </summary>
		private void updateEquipIcon()
		{
			List<ItemData> selectItemList = getNowTabItemList();
			foreach(ItemIcon icon in m_itemIconList){
				if(icon.IsEmpty()){
					continue;
				}
				
				if(selectItemList.Count <= icon.itemListID){
					continue;
				}
				
				ItemData checkItemData = selectItemList[icon.itemListID];
				if(checkItemData.category == m_equipItemCategory
				&& checkItemData.id == m_equipItemID)
				{
					icon.itemEquip = true;
					icon.SetTouchEnable(false);
				}else{
					icon.itemEquip = false;
					icon.SetTouchEnable(true);
				}
			}
		}
		
		/// <summary>
		/// Gives every widget child of the tab part the given depth, except widgets that have the
		/// new-mark's name; ChangeTab uses 5 for the front tab and 0 for the others.
		/// </summary>
		private void setTabDepth( eParts type , int depth )
		{
			Transform transform = getParts(type).transform;
			int count = transform.GetChildCount();
			
			for (int i=0; i<count; i++) {
				Transform child = transform.GetChild(i);
				UIWidget uiWidget = child.GetComponent<UIWidget>();
				
				string newMarkName = m_aryTabNewMark[i].name;
				if(uiWidget != null
				   && uiWidget.name != newMarkName)
				{
					uiWidget.depth = depth;
				}
			}	
		}
		
		private List<ItemData> getNowTabItemList()
		{
			EItemCategory idx = EItemCategory.Huku;
			switch(m_nowTabType){
			case eTab.Huku:
				idx = EItemCategory.Huku;
				break;
			case eTab.Acce:
				idx = EItemCategory.Acce;
				break;
			case eTab.BodyColor:
				idx = EItemCategory.BodyColor;
				break;
			}
			
			return m_aryItemDataList[(int)idx];
		}
		
		/// <summary>
		/// Shows up to ten entries of arySortItem starting at nowPageNo * 10, and then shows the
		/// remaining icons as empty slots until the tab's capacity is reached. With page 1 and 13
		/// entries, icons 0 to 2 get entries 10 to 12, and icons 3 to 9 appear empty while 10 + i
		/// is below capacity.
		/// </summary>
		private void setIconListApply(int nowPageNo, SortItem[] arySortItem)
		{
			int totalNum = nowPageNo * kMaxPageIconNum;
			int startNo = totalNum;
			if(startNo >= arySortItem.Length){
				startNo = arySortItem.Length - 1;
			}
			
			int iconListID = 0;
			ItemIcon icon = null;
			PlazaParamManager paramManager = PlazaDirector.GetParamManager();
			
			if(arySortItem.Length > totalNum){
				for(int i = startNo; i < arySortItem.Length; i++){
					if(iconListID >= m_itemIconList.Count){
						break;
					}
					ItemData uiItem = arySortItem[i].itemData;
					icon = m_itemIconList[iconListID];
					
					icon.active = true;
					icon.itemListID = arySortItem[i].itemListID;
					
					icon.SetItem(uiItem, paramManager.getParamIcon(uiItem.id, uiItem.category));
					
					//newマーク表示
					icon.SetVisibleNewMark(uiItem.visibleNew);
					
					//アイコンを表示
					icon.SetVisible(true);
					
					//ボタン入れ替え
					icon.SetTouchEnable(true);
					
					//callbackのID差し替え
					m_customBtnCallback.CallbackSet(icon.GetButtonObject(), iconListID);
					
					if(uiItem.category == EItemCategory.BodyColor){
					}else{
						icon.SetRarity(uiItem.rarity);
					}
					
					iconListID++;
				}
			}
			
			for(int i = iconListID; i < m_itemIconList.Count; i++){
				if((totalNum + i) >= kMaxItemNum[(int)m_nowTabType]){break;}
				
				icon = m_itemIconList[i];
				icon.active = true;
				icon.SetVisible(true);
			}
			
		}
		
		
		/// <summary>
		/// Clears every icon and resets its itemListID to -1, so stale icons resolve to no item;
		/// the grid is then filled only if sort data exists.
		/// </summary>
		private void updateIconList()
		{
			foreach(ItemIcon icon in m_itemIconList){
				icon.SetTouchEnable(false);
				icon.SetVisible(false);
				icon.SetEmpty();
				icon.active = false;
				icon.itemListID = -1;
			}
			
			//リストデータが無ければリストを空にしておく
			if(m_arySortItem == null){
				return;
			}
			
			
			if(m_arySortItem != null){
				int nowPageNo = m_aryNowPage[(int)m_nowTabType];
				setIconListApply(nowPageNo, m_arySortItem);
			}
			
			
			
		}
		
		private GameObject getTabParts(eTab type)
		{
			eParts idx = eParts.TabBG;
			switch(type){
			case eTab.Huku:
				idx = eParts.TabHuku;
				break;
			case eTab.Acce:
				idx = eParts.TabAcce;
				break;
			case eTab.BodyColor:
				idx = eParts.TabColor;
				break;
			}
			
			return getParts(idx);
		}
		
		/// <summary>
		/// Rebuilds m_arySortItem for the current tab. Body colors always sort by ascending id,
		/// whatever the order. The other tabs sort by history, by rarity (descending), by type or
		/// by acquisition.
		/// </summary>
		private void createSortOrderData(eSortOrder order)
		{
			List<ItemData> itemList = getNowTabItemList();
			int max = itemList.Count;
			
			m_arySortItem = null;
			
			if(m_nowTabType == eTab.BodyColor){
				m_arySortItem = new SortItem[max];
				int[] comparVal = new int[max];
				//nowItemDataを元に作成
				int srcID = 0;
				foreach(ItemData item in itemList){
					SortItem sortItem = new SortItem();
					sortItem.itemListID = srcID;
					sortItem.itemData = item;
					
					m_arySortItem[srcID] = sortItem;
					
					comparVal[srcID] = sortItem.itemData.id;
					
					srcID++;
				}
				
				sort(eSortMode.ASC, comparVal);
				
				return;
			}
			
			switch(order){
			case eSortOrder.History:
				
				EItemCategory category = (EItemCategory)m_nowTabType;
				CoreGameManager cCoreGameManager = SystemManager.GetCoreGameManager();
				// History gives its own entry count and item ids, and each id is matched against
				// the current category list to recover its list index.
				int num = cCoreGameManager.GetActiveHistoryNum(category);
				m_arySortItem = new SortItem[num];
				if(num <= 0){
					break;
				}
				for(int i = 0; i < m_arySortItem.Length; i++){
					int histID = cCoreGameManager.GetHistoryItemID(category, i);
					
					//該当アイテムを探す
					int findSrcID = 0;
					foreach(ItemData item in itemList){
						if(item.id == histID && item.category == category){
							SortItem sortItem = new SortItem();
							sortItem.itemListID = findSrcID;
							sortItem.itemData = item;
							
							m_arySortItem[i] = sortItem;
							break;
						}
						findSrcID++;
					}
				}
				
				break;
			case eSortOrder.Rarity:
			{
				m_arySortItem = new SortItem[max];
				int[] comparVal = new int[max];
				//nowItemDataを元に作成
				int srcID = 0;
				foreach(ItemData item in itemList){
					SortItem sortItem = new SortItem();
					sortItem.itemListID = srcID;
					sortItem.itemData = item;
					
					m_arySortItem[srcID] = sortItem;
					
					comparVal[srcID] = sortItem.itemData.rarity;
					
					srcID++;
				}
				
				sort(eSortMode.DESC, comparVal);
				
				break;
			}
			case eSortOrder.Type:
			{
				m_arySortItem = new SortItem[max];
				// Type order buckets the items by sortID, with only values below eSortID.Max
				// placed, then sorts each bucket by ascending id and joins the buckets in bucket
				// order.
				List<SortItem>[] sortCategoryList = new List<SortItem>[(int)eSortID.Max];
				for(int i = 0; i < sortCategoryList.Length; i++){
					sortCategoryList[i] = new List<SortItem>();
				}
				//ソートID毎に分ける
				int srcID = 0;
				foreach(ItemData item in itemList){
					SortItem sortItem = new SortItem();
					sortItem.itemListID = srcID;
					sortItem.itemData = item;
					
					int sortID = sortItem.itemData.sortID;
					
					if(sortCategoryList.Length > sortID){
						sortCategoryList[sortID].Add(sortItem);
					}
					
					srcID++;
				}
				
				
				//ID順に並び変え
				for(int i = 0; i < sortCategoryList.Length; i++){
					int[] comparVal = new int[sortCategoryList[i].Count];
					for(int j = 0; j < comparVal.Length; j++){
						comparVal[j] = sortCategoryList[i][j].itemData.id;
					}
					sortItemID(comparVal, sortCategoryList[i]);
				}
				
				int addDstID = 0;
				for(int i = 0; i < sortCategoryList.Length; i++){
					int cnt = sortCategoryList[i].Count;
					for(int j = 0; j < cnt; j++){
						m_arySortItem[addDstID] = sortCategoryList[i][j];
						addDstID++;
					}
				}
				
				break;
			}
			case eSortOrder.Get:
			default:
			{
				//getをデフォルトとしておく
				m_arySortItem = new SortItem[max];
				List<SortItem> sortNewList = new List<SortItem>();
				// Fills from the end backward: items that are not new first, then the new ones.
				// For the list [a, b(new), c, d(new)] the result is [d, b, c, a], which puts new
				// items first with the latest first.
				int dstID = m_arySortItem.Length - 1;
				int srcID = 0;
				//取得日順
				foreach(ItemData item in itemList){
					SortItem sortItem = new SortItem();
					sortItem.itemListID = srcID;
					sortItem.itemData = item;
					
					if(item.visibleNew == true){
						sortNewList.Add(sortItem);
					}else{
						m_arySortItem[dstID] = sortItem;
						dstID--;
					}
					
					srcID++;
				}
				
				foreach(SortItem sortItem in sortNewList){
					m_arySortItem[dstID] = sortItem;
					dstID--;
				}

			
				break;
			}
			}
			
			
			
		}
		
		/// <summary>
		/// Selection sort over m_arySortItem that swaps comparVal in step so each key stays with
		/// its entry; the order of equal keys is not kept.
		/// </summary>
		private void sort(eSortMode mode, int[] comparVal)
		{
			SortItem swapItem = null;
			int swapTmp = 0;
			int itemNum = m_arySortItem.Length;
			for(int i = 0; i < itemNum - 1; i++){
				int maxIdx = i;
				for(int j = i + 1; j < itemNum; j++){
					if(mode == eSortMode.DESC){
						if(comparVal[j] > comparVal[maxIdx]){
							maxIdx = j;
						}
					}else{
						if(comparVal[j] < comparVal[maxIdx]){
							maxIdx = j;
						}
					}
				}
				
				swapItem = m_arySortItem[maxIdx];
				m_arySortItem[maxIdx] = m_arySortItem[i];
				m_arySortItem[i] = swapItem;
				
				swapTmp = comparVal[maxIdx];
				comparVal[maxIdx] = comparVal[i];
				comparVal[i] = swapTmp;
			}
		}
		
		/// <summary>
		/// Same selection sort as sort, fixed to ascending order, applied to one type bucket.
		/// </summary>
		private void sortItemID(int[] comparVal, List<SortItem> sortList)
		{
			SortItem swapItem = null;
			int swapTmp = 0;
			int itemNum = sortList.Count;
			for(int i = 0; i < itemNum - 1; i++){
				int maxIdx = i;
				for(int j = i + 1; j < itemNum; j++){
					if(comparVal[j] < comparVal[maxIdx]){
						maxIdx = j;
					}
				}
				
				swapItem = sortList[maxIdx];
				sortList[maxIdx] = sortList[i];
				sortList[i] = swapItem;
				
				swapTmp = comparVal[maxIdx];
				comparVal[maxIdx] = comparVal[i];
				comparVal[i] = swapTmp;
			}
			
		}
		
		/// <summary>
		/// Rarity and sortID come from the parameter tables for clothes and accessories, and body
		/// colors keep default values; the id is stored as a short.
		/// </summary>
		private ItemData addItem(EItemCategory category, int itemID)
		{
			ItemData data = new ItemData();
			data.category = category;
			data.id = (short)itemID;

			switch(data.category){
			case EItemCategory.Huku:
				ParamHuku huku = PlazaDirector.GetParamManager().getParamHuku(data.id);
				data.rarity = huku.rarity;
				data.sortID = huku.sortID;
				break;
			case EItemCategory.Acce:
				ParamAcce acce = PlazaDirector.GetParamManager().getParamAcce(data.id);
				data.rarity = acce.rarity;
				data.sortID = acce.sortID;
				break;
			case EItemCategory.BodyColor:
				break;
			}
			
			return data;
		}
		
		public void SetVisibleIconList(bool visible)
		{
			if(visible == true){
				foreach(ItemIcon ico in m_itemIconList){
					if(ico.active == true){
						ico.SetVisible(true);
					}
				}
			}else{
				foreach(ItemIcon ico in m_itemIconList){
					ico.SetVisible(false);
				}
			}
		}
		
		/// <summary>
		/// Finds the shown icon holding the same item, updates both the stored flag and the icon
		/// mark, and lowers the tab's new count without going below zero.
		/// </summary>
		public void SetVisibleNewMark(ItemData checkItemData, bool visible)
		{
			List<ItemData> itemList = getNowTabItemList();
			foreach(ItemIcon icon in m_itemIconList){
				if(icon.itemListID < 0){
					continue;
				}
				
				ItemData itemData = itemList[icon.itemListID];
				
				if(itemData.category == checkItemData.category && itemData.id == checkItemData.id){
					
					itemList[icon.itemListID].visibleNew = visible;
					icon.SetVisibleNewMark(visible);
					
					m_aryNewItemNum[(int)m_nowTabType]--;
					if(m_aryNewItemNum[(int)m_nowTabType] < 0){
						m_aryNewItemNum[(int)m_nowTabType] = 0;
					}
					break;
				}
			}
		}
		
		public void UpdateTabNewMark()
		{
			for(eTab i = eTab.Huku; i < eTab.Max; i++){
				bool exist = NewItemExist(i);
				m_aryTabNewMark[(int)i].gameObject.SetActiveRecursively(exist);
			}
		}
	
		public int GetIconNum()
		{
			return m_itemIconList.Count;
		}
		
		public ItemData GetPushItemData(int pushNo)
		{
			// pushNo is a grid index from the button callback, and -1 means the icon holds no
			// item.
			int itemListID = m_itemIconList[pushNo].itemListID;
			if(itemListID < 0){
				return null;
			}
			
			List<ItemData> itemList = getNowTabItemList();
			
			return itemList[itemListID];
		}
		
		/// <summary>
		/// Page changes wrap around: the page after the last is 0, and the page before 0 is the
		/// last. Neither change refreshes the grid by itself.
		/// </summary>
		public bool PageNext()
		{
			m_aryNowPage[(int)m_nowTabType]++;
			
			if(m_aryNowPage[(int)m_nowTabType] >= m_aryMaxPage[(int)m_nowTabType]){
				m_aryNowPage[(int)m_nowTabType] = 0;
			}
			
			return true;
		}

		public bool PagePrev()
		{
			m_aryNowPage[(int)m_nowTabType]--;
			
			if(m_aryNowPage[(int)m_nowTabType] < 0){
				m_aryNowPage[(int)m_nowTabType] = m_aryMaxPage[(int)m_nowTabType]-1;
			}
			
			return true;
		}
		
		public void SetPage(int pageNo)
		{
			SetPage(m_nowTabType, pageNo);
		}
		
		public void SetPage(eTab tab, int pageNo)
		{
			m_aryNowPage[(int)tab] = pageNo;
		}
		
		public int GetPage(eTab tab)
		{
			// History order always reports a single page at page 0.
			if(m_nowSortOrder == eSortOrder.History){
				return 0;
			}
			
			return m_aryNowPage[(int)tab];
		}
		
		public int GetPage()
		{
			return GetPage(m_nowTabType);
		}
		
		public int GetMaxPage(eTab tab)
		{
			if(m_nowSortOrder == eSortOrder.History){
				//履歴ページはループ
				return 1;
			}
			
			return m_aryMaxPage[(int)tab];
		}
		
		public int GetMaxPage()
		{
			return GetMaxPage(m_nowTabType);
		}
		
		public bool NewItemExist()
		{
			int num = 0;
			for(int i = 0 ; i < m_aryNewItemNum.Length; i++ ){
				num += m_aryNewItemNum[i];
			}
			
			return (num > 0);
		}
		
		public bool NewItemExist(eTab type)
		{
			if((int)type < (int)eTab.Huku
			|| (int)type > (int)eTab.Max  )
			{
				return false;
			}
			
			return (m_aryNewItemNum[(int)type] > 0);
		}
		
		public bool IsIconLoading()
		{
			bool loading = false;
			foreach(ItemIcon icon in m_itemIconList){
				if(icon.ReqLoadExist() == true){
					loading = true;
					break;
				}
			}
			
			return loading;
		}
		
		public eTab GetTab()
		{
			return m_nowTabType;
		}
		
		/// <summary>
		/// Brings the chosen tab's widgets to the front, tints the background, hides the sort menu
		/// for body colors and rebuilds the sort data. The grid is not refreshed here, so callers
		/// must also request an icon list update.
		/// </summary>
		public void ChangeTab(eTab type)
		{
			//今と同じならば処理しない
			if(m_nowTabType == type){
				return;
			}
			
			
			switch(type){
			case eTab.Huku:
				getRoot(eRootObj.SortMenu).SetActiveRecursively(true);
				setTabDepth( eParts.TabHuku, 5 );
				setTabDepth( eParts.TabAcce, 0 );
				setTabDepth( eParts.TabColor, 0 );
				
				getParts(eParts.TabBG).GetComponent<UIWidget>().color = Utility.ConvertColor(255, 238, 238);
				break;
			case eTab.Acce:
				getRoot(eRootObj.SortMenu).SetActiveRecursively(true);
				setTabDepth( eParts.TabHuku, 0 );
				setTabDepth( eParts.TabAcce, 5 );
				setTabDepth( eParts.TabColor, 0 );
				
				getParts(eParts.TabBG).GetComponent<UIWidget>().color = Utility.ConvertColor(238, 255, 221);
				break;
			case eTab.BodyColor:
				getRoot(eRootObj.SortMenu).SetActiveRecursively(false);
				setTabDepth( eParts.TabHuku, 0 );
				setTabDepth( eParts.TabAcce, 0 );
				setTabDepth( eParts.TabColor, 5 );
				
				getParts(eParts.TabBG).GetComponent<UIWidget>().color = Utility.ConvertColor(187, 238, 255);
				break;
			}
			
			m_nowTabType = type;
			
			//ソートデータ作成・更新
			createSortOrderData(m_nowSortOrder);
		}

		public void RequestUpdateIconList()
		{
			m_updateIconList = true;
		}
		

		
		/// <summary>
		/// Appends to the end of the category list and counts the item as new; the current sort
		/// data is not rebuilt.
		/// </summary>
		public void AddNewItem(EItemCategory category, int itemID)
		{
			ItemData data = addItem(category, itemID);
			data.visibleNew = true;
			
			int categoryIndex = (int)data.category;
			//new件数加算
			m_aryNewItemNum[categoryIndex]++;
			//総件数加算
			m_aryItemTotalNum[categoryIndex]++;
			
			m_aryItemDataList[categoryIndex].Add(data);
		}
	}
}
