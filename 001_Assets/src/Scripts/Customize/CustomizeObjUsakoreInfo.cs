/*
 * Shows the name of the selected character and the names of its equipped accessory and clothes,
 * along with a name-change button. myInit gets three root objects and their initial offsets from
 * UICustomize, and setLocalPos moves all three together while each keeps its offset. The text
 * labels are found by child name under those roots, and any that cannot be found stay null. The
 * three setters write straight into those labels, so they should be called only after myInit.
 */
using UnityEngine;

namespace Customize
{
	public class CustomizeObjUsakoreInfo : PlazaSubWindowObjBase
	{
		private GameObject[]		m_aryRoot;
		private Vector3[]			m_aryRootOffset;
		private UILabel[]			m_aryParts;
		
		public enum eRootObj
		{
			UsaName = 0,
			UsaItemInfo = (UsaName+1),
			NameChangeButton = (UsaItemInfo+1),
			Max = (NameChangeButton+1),

		}
		
		public enum eParts
		{
			UsaName = 0,
			UsaAcceName = (UsaName+1),
			UsaHukuName = (UsaAcceName+1),
			Max = (UsaHukuName+1)
		}
		
		
		public CustomizeObjUsakoreInfo()
		{
			m_aryRoot = new GameObject[(int)eRootObj.Max];
			m_aryRootOffset = new Vector3[(int)eRootObj.Max];
			m_aryParts = new UILabel[(int)eParts.Max];
		}
		
		private GameObject getRoot(eRootObj type)
		{
			return m_aryRoot[(int)type];
		}
		
		private UILabel getParts(eParts type)
		{
			return m_aryParts[(int)type];
		}
		
		
		protected override bool myInit()
		{
			UICustomize.eRootType[] aryType = new UICustomize.eRootType[]
			{
				UICustomize.eRootType.UsakoreName,
				UICustomize.eRootType.UsakoreInfo,
				UICustomize.eRootType.NameChange,
			};
			
			UICustomize cUICustomize = m_parentDirector.GetUICustomize();
			
			
			for(int i = 0; i < (int)eRootObj.Max; i++){
				
				m_aryRoot[i] = cUICustomize.GetRootObj(aryType[i]);
				m_aryRootOffset[i] = cUICustomize.GetInitLocalPos(aryType[i]);
			}
			
			//子オブジェ取得
			GameObject childObj = Common.Utility.FindChild(getRoot(eRootObj.UsaName), "txt_name");
			if(childObj != null){
				m_aryParts[(int)eParts.UsaName] = childObj.GetComponent<UILabel>();
			}
			childObj = Common.Utility.FindChild(getRoot(eRootObj.UsaItemInfo), "txt_acce");
			if(childObj != null){
				m_aryParts[(int)eParts.UsaAcceName] = childObj.GetComponent<UILabel>();
			}
			childObj = Common.Utility.FindChild(getRoot(eRootObj.UsaItemInfo), "txt_huku");
			if(childObj != null){
				m_aryParts[(int)eParts.UsaHukuName] = childObj.GetComponent<UILabel>();
			}
			
			return true;
		}
		
		protected override void myUpdate()
		{
		}
		
		protected override void setVisible(bool visible)
		{
			// Every root, and every object below it, is shown or hidden together.
			foreach(GameObject obj in m_aryRoot){
				obj.SetActiveRecursively(visible);
			}
		}
		protected override void setPause(bool pause)
		{
			
		}
		
		protected override void setLocalPos(Vector3 localPos)
		{
			for(int i = 0; i < (int)eRootObj.Max; i++){
				m_aryRoot[i].transform.localPosition = localPos + m_aryRootOffset[i];
			}
		}
		
		public override void SetTouchEnable(bool enable)
		{
		}
		
		public void SetNameUsakore(string name)
		{
			getParts(eParts.UsaName).text = name;
		}
		public void SetNameAcce(string name)
		{
			getParts(eParts.UsaAcceName).text = name;
		}
		public void SetNameHuku(string name)
		{
			getParts(eParts.UsaHukuName).text = name;
		}
	}
}
