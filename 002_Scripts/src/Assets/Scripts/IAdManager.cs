/*
 * Ad control contract that AdManager implements: show, hide, position, config update.
 */
using UnityEngine;

public interface IAdManager {
	void adShow();
	void adHide();
	void adSetPos(AdManager.EPosType type, int paddingW, int paddingH);
	void adUpdateConfig();
}
