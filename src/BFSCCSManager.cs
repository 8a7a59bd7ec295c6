/*
 * Keeps one bfgManager button at BannerLocation, hiding it while settings are open and re-creating
 * it when settings close or a layout change finishes. Its bounds come from the orientation at that
 * moment.
 */
using UnityEngine;
using bfg;

public class BFSCCSManager : MonoBehaviour {

	/// <summary>
	/// Set by the settings callbacks so OnLayoutChangeFinished leaves the button hidden while the
	/// settings menu is up.
	/// </summary>
	private bool settingMenuActive;

	// Use this for initialization
	void Start () {

		ShowButton("BannerLocation");
	}
	
	// Update is called once per frame
	void Update () {
	
	}


	void OnSettingsOpened()
	{
		settingMenuActive = true;
		bfgManager.hideCcsButton();
	}
	
	void OnSettingsClosed()
	{
		settingMenuActive = false;
		bfgManager.hideCcsButton();
		ShowButton("BannerLocation");
	}

	void ShowButton(string location)
	{
		if (bfgManager.isShowingCcsButton())
		{	
			bfgManager.hideCcsButton();
		}

		bfgUtils.bfgRect bounds;
		
		// Landscape passes 0.05 and portrait 0.12 as the first bounds argument, both with the same
		// BottomLeft and TopLeft anchors.
		if (JALVIBEXLayoutManager.GetInstance().Orientation.IsLandscape()) 
		{
			Debug.Log("BFSCCSManager ShowButton - landscape");
			bounds = bfgManager.createCcsButtonBounds(0.05f, bfgUtils.bfgAnchorLocation.BottomLeft, bfgUtils.bfgAnchorLocation.TopLeft);
		}
		else
		{
			Debug.Log("BFSCCSManager ShowButton - portrait");
			bounds = bfgManager.createCcsButtonBounds(0.12f, bfgUtils.bfgAnchorLocation.BottomLeft, bfgUtils.bfgAnchorLocation.TopLeft);
		}
		
		bfgManager.showCcsButton(bounds, location);
	}

	void OnLayoutChangeFinished()
	{
		if (!settingMenuActive)
		{
			bfgManager.hideCcsButton();
			ShowButton("BannerLocation");
		}
	}
}
