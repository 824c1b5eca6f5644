/*
 * Drives the scrolling world map screen: a list view shows the map pages of one theme, each page
 * is built from its own prefab, and each level slot gets a button whose stars, grey state and
 * highlight follow the user's level data. The list view calls back three hooks: prepare decides
 * whether a drag may cross into another theme, will-update checks bounds, and update builds the
 * page for a list index, where index i is map ID i + 1. A theme jump starts in OnClickSubject,
 * which sets _isJumpingTheme, pauses scrolling and opens a JumpView. When that view closes, the
 * list is rebuilt for the new theme and the flag is cleared. _levelIDToLevelNode is filled as
 * level slots refresh and cleared on every rebuild, so lookups only find slots on pages built
 * since then.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Events;
using calmefen.Base;
using calmefen;
using Alsanor.Hex4;

public class MapScreenView_UGUI : MonoBehaviour
{
	public ListView mapListView;
	public GameObject panelUnreadMailCount;
	public Text	textUnreadMailCount;
	public Text	themeName;
	public Text	starNum;
	public GameObject achievementCanGet;
	public Text	achievementGetNum;
	public GameObject adWatchBtn;
	public GameObject eventMapEnter_1;
	public GameObject eventMapEnter_2;
	public GameObject jumPToBt;

	private int	_currentThemeID				 = -1;
	private int	_needJumpMapID				 = int.MinValue;
	private bool _isJumpingTheme;
	private Dictionary<int, GameObject> _levelIDToLevelNode = new Dictionary<int, GameObject> ();
	private AdBtnController adBtnController;
	private GameObject _prevHighlightButton = null;

	void refreshAdWatchBtn()
	{
		// Counts how many of the jump button and the two event-map entries are showing, and lowers
		// the ad button 120 units for each; with two of them visible it sits at y = -240.
		int yPosition = 0;
		if (jumPToBt.activeSelf && jumPToBt.activeInHierarchy) {
			yPosition++;
		}
		if (eventMapEnter_1.activeSelf && eventMapEnter_1.activeInHierarchy) {
			yPosition++;
		}
		if (eventMapEnter_2.activeSelf && eventMapEnter_2.activeInHierarchy) {
			yPosition++;
		}
		adWatchBtn.GetComponent<RectTransform> ().localPosition = new Vector3 (-80f, -(yPosition * 120), 0f);

		if (adBtnController != null) {
			adBtnController.Refresh ();
		}
	}

	public void Awake()
	{
		// The controller must exist before the first refresh so that Refresh runs on it. The
		// 30-second repeat keeps the button's state and position current, and OnDestroy cancels it
		// by the same method name.
		adBtnController = new AdBtnController(adWatchBtn, AdBtnController.AD_ID_TYPE.PLZAZ_GEM);
		refreshAdWatchBtn ();
		InvokeRepeating ("refreshAdWatchBtn", 0f, 30f);

	}

	private void InitMap(GameObject mapGameObj_)
	{
		// Each child of the page's LevelList is a placeholder named by its level ID. A Level_
		// instance is placed under it with the same name and label, which is how
		// RefreshLevelItem(Transform) later finds it by parsing the placeholder name.
		RectTransform map = mapGameObj_.transform.Find("LevelList").GetComponent<RectTransform>();
		List<RectTransform> levelList = new List<RectTransform>();
		foreach (RectTransform level_ in map)
		{
			levelList.Add(level_);
		}

		for (int i = 0; i < levelList.Count; i++)
		{
			RectTransform trans = levelList[i];
			GameObject prefab = calmefen.ResourcesEx.LoadResourcesOrLocal<GameObject> ("Prefabs/UI/UGUI/map/Level_");
			GameObject level	= Instantiate(prefab);
			level.transform.SetParent(trans);
			level.transform.localScale = Vector3.one;
			level.transform.localPosition = Vector3.zero;
			level.name = trans.name;
			var text = level.transform.Find("clickBt/Level").GetComponent<Text>();
			text.text = trans.name;
		
			Button btn = level.transform.GetComponent<Button>();
			btn.name = trans.name;
		}
	}

	private void SetHuangeObj(GameObject o_, int index_)
	{
		// Shows the highlight only on the user's next level to clear, clamped to 1 through the
		// last level's number. For example, with 300 levels and maxWillClearLevelID 305, level 300
		// is highlighted. The shown object is kept so OnUIResume can hide it later.
		int highlightLevelID = ModelInstance.Instance.user.maxWillClearLevelID;
		var levels = ModelInstance.Instance.levelListService.levels;
		int lastLevelNum = levels[levels.Count - 1].levelNum;
		highlightLevelID = Mathf.Clamp (highlightLevelID, 1, lastLevelNum);
		if (index_ == highlightLevelID) {
			o_.SetActive (true);
			_prevHighlightButton = o_;
			o_.transform.Find ("Level").GetComponent<Text> ().text = index_.ToString ();
		} else {
			o_.SetActive (false);
		}
	}

	public void OnUIPreload( BaseEventArg arg )
	{
		// On screens narrower than 9:16, the list grows to the screen height scaled to a 1080-wide
		// reference and never shrinks. A 1080x2340 screen gives a height of 2340.
		if (Screen.width / 1080f < Screen.height / 1920f) {
			RectTransform rt = mapListView.GetComponent<RectTransform> ();
			rt.sizeDelta = new Vector2 (rt.sizeDelta.x, Mathf.Max (1080f / Screen.width * Screen.height, rt.sizeDelta.y));
		}
		InitListMaps();
		EventManagerExtensionsClass.AddEvent<UIEventArgs.RefreshUnReadMailCountInMapScreen>(gameObject, OnRefreshUnreadMailCountCallBack);
		EventManagerExtensionsClass.AddEvent<UIEventArgs.RefreshAchievementCanGet>(gameObject, OnRefreshAchievementCanGet);
		EventManagerExtensionsClass.AddEvent<UIEventArgs.GMCommandAddStarArg>(gameObject, OnGMCommandAddStar);
		// A GM add-star command and a resolved social-ID conflict both rebuild the map through the
		// same handler.
		EventManagerExtensionsClass.AddEvent<GameDataEventArgs.SocialIDResolvedConflictArg>(gameObject, OnGMCommandAddStar);


		// Fills the mail badge once, since no refresh event has arrived yet.
		OnRefreshUnreadMailCountCallBack(null, null);
	}

	public void OnUIHide( BaseEventArg arg )
	{
	}

	public void WillUIPopup( BaseEventArg arg )
	{
		UIManager.OpenUI<PopupMessageView_UGUI> (
			new UIViewArgs.OpenPopupMessageViewArg()
			{
				viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Confirm,
				content = "check_quit_app",
				onClickConfirmOKCallBack = ()=>
				{
					Application.Quit();
				}
			});
	}
	private void InitListMaps()
	{
		// The theme's maps hold map IDs, and list indices are map ID - 1, so a theme with maps 4,
		// 5 and 6 starts on indices 3 to 5. Auto-update may run from index 0 up to the highest map
		// ID of any theme, and springback keeps the theme's map count.
		var levelID = ModelInstance.Instance.user.GetMaxClearedMainLevel();
		//在指定地图地动态加载创建地图
		var activeTheme = ModelInstance.Instance.themeLevelList.GetThemeByLevelID(levelID);
		var needOrder = activeTheme.maps[0] - 1;
		var maxOrder = needOrder + activeTheme.maps.Count - 1;
		mapListView.autoUpdateItemMinIndex = 0;
		mapListView.autoUpdateItemMaxIndex = ModelInstance.Instance.themeLevelList.GetMaxMapIDInAllTheme();
		mapListView.autoUpdateItemCountWhenSpringback = activeTheme.maps.Count;
		mapListView.onItemAutoUpdateCallBack = OnListViewItemsAutoUpdateCallBack;
		mapListView.onItemWillAutoUpdateCallBack = OnListViewItemsWillAutoUpdateCallBack;
		mapListView.onItemsPrepareAutoUpdateCallBack = OnListViewItemsPrepareAutoUpdateCallBack;
		mapListView.InitItemWithAutoUpdate(needOrder, maxOrder);
		RefreshTheme (activeTheme);
		// Scrolls to the slot of the highest cleared main level only if that slot is already
		// registered; otherwise the view keeps its position.
		GameObject nextlevelNode = GetLastClearedMapNode();
		if (null != nextlevelNode) {
			mapListView.LocationByGameObject(nextlevelNode);
		}
	}

	private void RefreshView()
	{
		RefreshEventMapEnter();
		refreshAdWatchBtn();
	}

	private void RefreshEventMapEnter()
	{
		eventMapEnter_1.SetActive(ModelInstance.Instance.acitivtyConfigService.IsOpenedActivity(ActivityType.EventMap_1));
		eventMapEnter_2.SetActive(ModelInstance.Instance.acitivtyConfigService.IsOpenedActivity(ActivityType.EventMap_2));
	}

	//刷新指定关卡
	private GameObject RefreshLevelItem(int levelID)
	{
		// Returns null for event or treasure levels, for a level with no theme, or for a level
		// whose page is not built. Otherwise it refreshes the slot and returns it so the caller
		// can scroll there.
		GameObject nextlevelNode = null;
		if (LevelType.IsEventLevel(levelID) ||
			LevelType.IsTreasureLevel(levelID)) {
			//活动关不刷新
			return nextlevelNode;
		}
		var activeTheme = ModelInstance.Instance.themeLevelList.GetThemeByLevelID(levelID);
		if (activeTheme == null) {
			calmefen.Log.Error ("MapScreenView_UGUI RefreshLevelItem error: not find theme by level id=" + levelID);
			return nextlevelNode;
		}
		nextlevelNode = GetLevelNodeByLevelID(levelID);
		if (null == nextlevelNode) {
			calmefen.Log.Error ("MapScreenView_UGUI RefreshLevelItem error: not find level node by level id=" + levelID);
			return nextlevelNode;
		}
		RefreshLevelItem (nextlevelNode.transform);
		return nextlevelNode;
	}

	//上下拖拽前准备节点
	private bool OnListViewItemsPrepareAutoUpdateCallBack(int startIndex, int endIndex)
	{
		// The index is turned into the last level of its map: with 15 levels per map, index 9 is
		// map 10 and level 150. Beyond maxLevel, a lock popup opens and the drag is refused.
		if (startIndex < 0) {
			return false;
		}
		var mapID = startIndex + 1;
		var levelID = mapID * ModelInstance.Instance.settings.perMapLevelNumbs;
		if (levelID > ModelInstance.Instance.settings.maxLevel) {
			UIManager.OpenUI<PopupMessageView_UGUI> (
				new UIViewArgs.OpenPopupMessageViewArg()
				{
					viewType = UIViewArgs.OpenPopupMessageViewArg.ViewType.Lock,
					content = "maxlevel_desc",
				});
			return false;
		}

		//检查是不是在主题跳转中
		if (_isJumpingTheme) {
			//如果jumping... 则可优先考虑返回所有的主题，防止死锁.. 
			return true;
		}

		//检测当前地图是不是属于另外的主题，如果是则打一个热身界面屏蔽掉dojump,dojump会还原listview的数据
		var activeTheme = ModelInstance.Instance.themeLevelList.GetThemeByMapID(mapID);
		// Reaching this point with the current theme means there is nothing to switch to, so the
		// call is logged and refused.
		if (activeTheme.themeID == _currentThemeID) {
			calmefen.Log.Error ("MapScreenView_UGUI OnListViewItemsPrepareAutoUpdateCallBack error: It's the same theme id=" + _currentThemeID);
			return false;
		}
		var oldThemeID = _currentThemeID;
		_currentThemeID = activeTheme.themeID;

		// _currentThemeID is -1 at first and after OnGMCommandAddStar, so the first call only
		// records the theme and allows the drag. Later, a drag into another theme starts a jump
		// and is refused. The start index is stored after OnClickSubject, which resets it, so that
		// the rebuild scrolls to it.
		if (oldThemeID > 0) {
			//捕捉到在拖拽的界面一次从主题1拖到了主题2,还原listview,进行当前主题列表的限制,需要记录当前的mapID，将其滚动到需要的位置上，需要延迟滚动
			OnClickSubject (activeTheme.themeID);
			_needJumpMapID = startIndex;
			return false;
		}

		return true;
	}

	//上下拖拽地图前限制地图加载，需要进行相关的检测
	private bool OnListViewItemsWillAutoUpdateCallBack(int index)
	{
		// Refuses negative indices, map IDs with no theme, and maps whose last level is past
		// maxLevel.
		if (index < 0) {
			return false;
		}
		var mapID = index + 1;
		var activeTheme = ModelInstance.Instance.themeLevelList.GetThemeByMapID(mapID);
		if (activeTheme == null) {
			calmefen.Log.Error ("MapScreenView_UGUI error: not find map id=" + mapID);
			return false;
		}
		var levelID = mapID * ModelInstance.Instance.settings.perMapLevelNumbs;
		if (levelID > ModelInstance.Instance.settings.maxLevel) {
			return false;
		}
		
		return true;
	}

	//上下拖拽加载到新地图的回调(只在超出屏幕后过渡时刻触发)
	private void OnListViewItemsAutoUpdateCallBack(int index, GameObject item)
	{
		// The item is reused: its old children are removed and it is renamed to the map ID. The
		// page prefab for that map is placed under it, and then its levels are refreshed, which
		// registers them in _levelIDToLevelNode.
		UnityHelper.RemoveChildren (item);
		var mapID = index + 1;
		item.name = mapID.ToString ();
		//ugui中不支持不可见的元素，需要强制新元素放到视野范围内
		GameObject newMap = CreateNewMapNode(mapID);
		UnityHelper.ChangeParentLocalPosition (newMap, item);
		//这里只刷新当前地图，地图刷新是由逻辑进行了限制的,刷新是需要遍历所有的主题数据->地图数据
		RefreshLevelItems(newMap.transform);
	}

	private void OnRefreshUnreadMailCountCallBack(object sender, BaseEventArg arg)
	{
		// The badge is hidden at zero. Counts at or above the cap show as the cap followed by "+",
		// so a cap of 99 with 120 mails shows "99+".
		int unreadMailCount = ModelInstance.Instance.pitayaService.mailDatas.Count;
		panelUnreadMailCount.gameObject.SetActive(unreadMailCount > 0);
		if (unreadMailCount >= GlobalConstants.MAX_WORLD_MAP_UNREAD_MAIL_COUNT)
		{
			textUnreadMailCount.text = GlobalConstants.MAX_WORLD_MAP_UNREAD_MAIL_COUNT + "+";
		}
		else
		{
			textUnreadMailCount.text = unreadMailCount.ToString();
		}
	}

	private void OnRefreshAchievementCanGet(object sender, BaseEventArg arg)
	{
		// Shows the achievement badge and its number only when the event's clearNum is above zero.
		UIEventArgs.RefreshAchievementCanGet ach = arg as UIEventArgs.RefreshAchievementCanGet;
		achievementCanGet.SetActive (ach.clearNum > 0);
		achievementGetNum.text = ach.clearNum.ToString ();
	}

	private void OnGMCommandAddStar(object sender, BaseEventArg arg)
	{
		//指定主题地图创建
		_currentThemeID = -1;
		var levelID = ModelInstance.Instance.user.maxWillClearLevelID;
		try 
		{
			var activeTheme = ModelInstance.Instance.themeLevelList.GetThemeByLevelID(levelID);
			if (activeTheme == null) {
				calmefen.Log.Error ("MapScreenView_UGUi OnGMCommandAddStar error: no theme data ,levle id is " + levelID);
				return;
			}
			if (activeTheme.maps.Count == 0) {
				calmefen.Log.Error( "MapScreenView_UGUi OnGMCommandAddStar error: no map data");
				return;
			}
			var needOrder = activeTheme.maps[0];
			needOrder = needOrder - 1;
			var maxOrder = needOrder + activeTheme.maps.Count - 1;
			// Nodes of the old pages are forgotten before the pages are rebuilt.
			_levelIDToLevelNode.Clear();
			mapListView.InitItemWithAutoUpdate(needOrder, maxOrder, _needJumpMapID);
			RefreshTheme (activeTheme);
			GameObject nextlevelNode = GetLastClearedMapNode();
			if (null != nextlevelNode) {
				mapListView.LocationByGameObject(nextlevelNode);
			}
			return;
		} catch (System.Exception e) {
			calmefen.Log.Error("MapScreenView_UGUi OnGMCommandAddStar Exception: refresh binding data fail,maxWillClearLevelID is " + levelID + ", " + e);
			return;
		}
	}

	private void RefreshLevelItems(Transform levelsNode) 
	{
		//遍历所有的地图，地图的子节点代表关卡，只有顶点地图才触发刷新
		Transform mapsNode = levelsNode.Find("LevelList");
		// Refreshes every placeholder on the page; each is named by its level ID.
		foreach (Transform mapNode in mapsNode) {
			RefreshLevelItem (mapNode);
		}
	}

	private void RefreshLevelItem(Transform levelNode) 
	{
		// Placeholders whose names are not integers are skipped.
		int levelID = 0;
		if (int.TryParse (levelNode.name, out levelID) == false) {
			return;
		}
		_levelIDToLevelNode[levelID] = levelNode.gameObject;
		Transform levelParent = levelNode.Find (levelID.ToString ());
		LevelData data = ModelInstance.Instance.user.GetLevelData (levelID);
		// A level with no user data counts as zero stars. The i-th star child shows when stars ≥ i
		// + 1, so 2 stars out of 3 children shows the first two. The grey button shows only at
		// zero stars.
		int star = data != null ? data.star : 0;
		Transform starNode = levelParent.Find ("star");
		starNode.gameObject.SetActive (star >= 1);
		GameObject greyButton = levelParent.Find ("clickBtHui").gameObject;
		GameObject highlightButton = levelParent.Find ("hungBt").gameObject;
		SetHuangeObj (highlightButton, levelID);
		greyButton.transform.Find ("Level").GetComponent<Text> ().text = levelID.ToString ();

		greyButton.SetActive (star <= 0);

		for (int i = 0; i < starNode.transform.childCount; i++) {
			var child = starNode.transform.GetChild (i);
			child.gameObject.SetActive (star >= i + 1);
		}

		// levelParent's parent is the placeholder itself, so the mission item is looked for among
		// the placeholder's children.
		Transform missionNode = levelParent.parent.Find ("mission");
		if (missionNode != null) {
			missionNode.GetComponent<MissionMapItem> ().RefreshLevelItem ();
		}
	}

	private void RefreshTheme(IThemeLevel themeLevel)
	{
		// Sums stars over startLevel to endLevel inclusive and shows them against the requirement,
		// such as "12/45". When _currentThemeID is 1, dragging past the front bound is disabled;
		// otherwise the front bound uses the behind-bound ratio.
		int perMapLevelNumbs = ModelInstance.Instance.settings.perMapLevelNumbs;

		themeName.GetComponent<calmefen.LocalizationComponent> ().languageKey = themeLevel.themeName;
		int star = 0;
		for (int levelID = themeLevel.startLevel; levelID <= themeLevel.endLevel; levelID++) {
			star += ModelInstance.Instance.user.GetLevelData (levelID).star;
		}
		starNum.text = star.ToString () + "/" + themeLevel.requireStars.ToString ();
	
		if (_currentThemeID == 1) {
			mapListView.maxDragOutOfFrontBoundsRatio = 0f;
		} else {
			mapListView.maxDragOutOfFrontBoundsRatio = mapListView.maxDragOutOfBehindBoundsRatio;
		}
	}

	private GameObject GetLevelNodeByLevelID(int levelID)
	{
		GameObject item = null;

		// Non-positive IDs and slots not yet registered both give null.
		if (levelID <= 0) {
			return item;
		}

		_levelIDToLevelNode.TryGetValue (levelID, out item);
		return item;
	}

	private GameObject GetLastClearedMapNode()
	{
		var levelID = ModelInstance.Instance.user.GetMaxClearedMainLevel();
		return GetLevelNodeByLevelID (levelID);
	}

	private GameObject CreateNewMapNode(int mapID){
		// Loads the page prefab named after the map ID; if none is found, null is returned.
		GameObject prefab = calmefen.ResourcesEx.LoadResourcesOrLocal<GameObject> ("Prefabs/UI/UGUI/map/map_" + mapID);
		GameObject map = null;
		if (prefab != null) {
			map = Instantiate (prefab);
			InitMap (map);
		}
		return map;
	}


	public void OnUIOpen( BaseEventArg arg )
	{
		// Refreshes the event entries and the ad button, then raises an achievement check.
		RefreshView();
		EventManagerExtensionsClass.InvokeEvent(this, new GameDataEventArgs.AchievementCheckCanGet());
	}

	public void OnUIResume( BaseEventArg arg )
	{
		//刷新指定关卡
		var levelArg = arg as UIViewArgs.OpenMapScreenViewArg;
		int unlockLevelID = 0;
		if (levelArg != null && LevelType.IsTreasureLevel (levelArg.levelID)) {
			unlockLevelID = TreasureConfig.GetUnlockLevelID (levelArg.levelID);
		} else if (levelArg != null) {
			unlockLevelID = levelArg.levelID;
		}
		if (levelArg != null && unlockLevelID > 0) {
			GameObject nextlevelNode = RefreshLevelItem (unlockLevelID);
			if (null != nextlevelNode) {
				mapListView.LocationByGameObject(nextlevelNode);
			}
		}

		// After a cleared level, the old highlight is hidden and the slot of the new next level is
		// refreshed, and SetHuangeObj shows the highlight there.
		if (null != _prevHighlightButton) {
			_prevHighlightButton.SetActive (false);
			_prevHighlightButton = null;

			var node = GetLevelNodeByLevelID (ModelInstance.Instance.user.maxWillClearLevelID);
			if (null != node) {
				RefreshLevelItem (node.transform);
			}
		}

		// The theme header follows the highest cleared main level.
		int levelID = ModelInstance.Instance.user.GetMaxClearedMainLevel ();
		IThemeLevel activeTheme = ModelInstance.Instance.themeLevelList.GetThemeByLevelID (levelID);
		RefreshTheme (activeTheme);

		refreshAdWatchBtn ();
	}


	public void OnClickAvatarBt()
	{
		ModelInstance.Instance.audioService.Play (AudioId.ClickIcon, 0.26f, true);
		UIManager.OpenUI<AvatarView_UGUI>(null);
	}

	public void OnClickMenuBt()
	{
		ModelInstance.Instance.audioService.Play (AudioId.ClickIcon, 0.26f, true);
		UIManager.OpenUI<GameMenuView_UGUI>(null);
	}

	public void OnClickTaskBt()
	{
		ModelInstance.Instance.audioService.Play (AudioId.ClickIcon, 0.26f, true);
		UIManager.OpenUI<GameTaskView_UGUI>(null);
	}

	public void OnClickFriendBt()
	{
		ModelInstance.Instance.audioService.Play (AudioId.ClickIcon, 0.26f, true);
		UIManager.OpenUI<FriendView_UGUI>(null);
	}

	public void OnClickMailBt()
	{
		ModelInstance.Instance.audioService.Play (AudioId.ClickIcon, 0.26f, true);
		UIManager.OpenUI<MailView_UGUI>(null);
	}

	public void OnClickAchievement()
	{
		ModelInstance.Instance.audioService.Play (AudioId.ClickIcon, 0.26f, true);
		UIManager.OpenUI<AchievementView_UGUI> (null);
	}

	public void GoToCurMap()
	{
		ModelInstance.Instance.audioService.Play (AudioId.ClickIcon, 0.26f, true);
		// Theme IDs are taken as list position + 1, paired with the theme names in the same order,
		// and every theme is offered. The chosen ID goes to OnClickSubject.
		List<int> idList = new List<int>();
		List<string> subName = new List<string>();
		List<IThemeLevel> themeLevels = ModelInstance.Instance.themeLevelList.themeLevels;
		for (int i = 0; i < themeLevels.Count; i++)
		{
			idList.Add(i + 1);
			subName.Add(themeLevels[i].themeName);
		}
		UIManager.OpenUI<MapScreenPreviewView_UGUI>(
			new UIViewArgs.OpenMapScreenPreviewArg
			{
				unLocks = idList,
				names = subName,
				onClickEvent = OnClickSubject
			});
	}

	public void OnClickEventMap_1()
	{
		UIManager.OpenUI<JumpView_UGUI>(new UIViewArgs.OpenJumpViewArg { eventMapId = ModelInstance.Instance.acitivtyConfigService.eventMap_1_Id});
	}

	public void OnClickEventMap_2()
	{
		UIManager.OpenUI<JumpView_UGUI>(new UIViewArgs.OpenJumpViewArg { eventMapId = ModelInstance.Instance.acitivtyConfigService.eventMap_2_Id});
	}
		
	public void OnClickSubject(int themeID)
	{
		// Only one jump runs at a time. Input is locked for 2 seconds and scrolling is paused
		// until OnJumpViewCloseCallBack rebuilds the list once the JumpView closes.
		if(_isJumpingTheme)
		{
			Log.Warning("MapScreenView_UGUI OnClickSubject error: jumping... theme id=" + themeID);
			return;
		}
		ModelInstance.Instance.audioService.PlayVoice(VoiceId.area_switch, 0.7f );

		_currentThemeID = themeID;
		// Clears any stored scroll target; the prepare callback sets it again after this call when
		// a drag started the jump.
		_needJumpMapID = int.MinValue;

		_isJumpingTheme = true;
		BlockInput.Instance.LockUI(2f);
		//把listview禁止滚动即
		mapListView.PauseScrolling();

		//播放音效
		ModelInstance.Instance.audioService.Play (AudioId.ThemeChanging, 0.26f, true);
		//打开跳转界面
		UIManager.OpenUI<JumpView_UGUI>(null);
		EventManagerExtensionsClass.AddEvent<UIViewArgs.CloseJumpViewArg>(gameObject, OnJumpViewCloseCallBack);
	}

	private void OnJumpViewCloseCallBack(object sender, BaseEventArg arg)
	{
		// Rebuilds the list on the target theme's maps and scrolls to the stored index, which is
		// int.MinValue when no drag set one. It then clears the stored index and the jump flag,
		// unsubscribes and resumes scrolling.
		var activeTheme = ModelInstance.Instance.themeLevelList.getThemeByID(_currentThemeID);
		if (activeTheme.maps.Count == 0) {
			Log.Error( "MapScreenView_UGUi OnClickSubject error: no map data");
			return;
		}
		var needOrder = activeTheme.maps[0];
		needOrder = needOrder - 1;
		var maxOrder = needOrder + activeTheme.maps.Count - 1;
		_levelIDToLevelNode.Clear();
		mapListView.InitItemWithAutoUpdate(needOrder, maxOrder, _needJumpMapID);
		RefreshTheme (activeTheme);
		_needJumpMapID = int.MinValue;
		_isJumpingTheme = false;

		//解除回调
		EventManagerExtensionsClass.RemoveEvent<UIViewArgs.CloseJumpViewArg>(gameObject);
		//使listview继续恢复滚动
		mapListView.ResumeScrolling();
	}

	private void OnDestroy()
	{
		// Drops every event subscription tied to this object and stops the repeating ad refresh.
		if (this.gameObject != null)
		{
			EventManagerExtensionsClass.RemoveAllEvent(this.gameObject);
		}
		CancelInvoke ("refreshAdWatchBtn");
	}

	public void OnClickAdEventBt()
	{
		adBtnController.OnClickAdBtnCallback ();
	}
}
