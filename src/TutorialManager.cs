/*
 * Runs scripted tutorials as a sequence of data rows for one tutorial id, handling one step at a
 * time. TutorialProcess dispatches each step by its type string. Some steps schedule the next step
 * through the Delay coroutine; others wait for a dialog close, a click on a highlighted button, an
 * in-game panel's completion or a scene load. For highlighting, Scan indexes the buttons, sprites,
 * textures and labels under a UI hierarchy, and ActiveObject saves their colors and collider
 * states, dims everything except the chosen keys and brightens the rest. RestoreAll puts the saved
 * state back. The caches are cleared on scene load, on disable and on scan steps, so a scan has to
 * run in each scene before widgets can be highlighted.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// A singleton that OnAwake marks DontDestroyOnLoad, so one manager and its step position survive
/// scene changes.
/// </summary>
public class TutorialManager: Singleton<TutorialManager> {

	#region values...
	
	//widget controll...
	Dictionary<string, List<UIButton>> dicButtonList = new Dictionary<string, List<UIButton>>();
	/// <summary>
	/// Buttons, sprites and textures are grouped by GameObject name, so every scanned widget
	/// sharing a name is dimmed or highlighted together.
	/// </summary>
	Dictionary<string, List<UISprite>> dicSpriteList = new Dictionary<string, List<UISprite>>();
	/// <summary>
	/// Labels are keyed by their GameObject's GetHashCode() string rather than by name, so each key
	/// holds exactly one label.
	/// </summary>
	Dictionary<string, UILabel> dicLabelList = new Dictionary<string, UILabel>();
	Dictionary<string, List<UITexture>> dicTexutreList = new Dictionary<string, List<UITexture>>();
	/// <summary>
	/// Sprites, textures and labels share this one snapshot map; on a key collision the later
	/// kind's colors are appended to the list already stored under that key.
	/// </summary>
	Dictionary<string, List<Color>> dicColorListForRestore = new Dictionary<string, List<Color>>();
	/// <summary>
	/// Collider flags per button-name key, filled by SaveCurrentState and read back by index in
	/// Reset.
	/// </summary>
	Dictionary<string, List<bool>> dicColliderEnableForRestore = new Dictionary<string, List<bool>>();
	
	/// <summary>
	/// Buttons whose onClick currently holds cacheEventDelegate, so clicking any of them advances
	/// the tutorial.
	/// </summary>
	List<UIButton> currentActiveButtonList = new List<UIButton>();
	
	List<GameObject> arrowObjectList = new List<GameObject>();
	
	/// <summary>
	/// bTutorialMode gates every callback; bWidgetActiveMode is set by ActiveObject and cleared by
	/// RestoreAll.
	/// </summary>
	bool bTutorialMode;
	bool bWidgetActiveMode;
	
	List<ZZData_Tutorial> currentTutorialList = new List<ZZData_Tutorial>();
	
	/// <summary>
	/// currentStep indexes currentTutorialList and is incremented once at the end of each
	/// TutorialProcess call.
	/// </summary>
	int currentStep, currentTutorialId;
	
	/// <summary>
	/// A single delegate instance is built once, so Remove can find the exact object that Add put
	/// on a button's onClick.
	/// </summary>
	EventDelegate cacheEventDelegate;
	
	TutorialPanelForIngame ingameTutorialPanel;

	#endregion
		
	public bool IsTutorialMode() {
		return bTutorialMode;
	}
	
	protected override void OnAwake() {
		DontDestroyOnLoad(this);
		cacheEventDelegate = new EventDelegate(OnClickCurrentActiveButton);
	}
	
	/// <summary>
	/// Only false has an effect. If a tutorial was running, dimmed widgets are restored before the
	/// caches are dropped; passing true does nothing.
	/// </summary>
	public void SetEnable(bool bEnable) {
		if (bEnable == false) {
        	if (bTutorialMode) {//restore...
				RestoreAll();
			}
			
			bTutorialMode = false;
			ClearCache();
		}
	}
	
	/// <summary>
	/// Cached widgets belong to the previous scene, so they are cleared first. TutorialProcess then
	/// resumes the step after a "scene_wait".
	/// </summary>
	void OnLevelWasLoaded(int level) {
		ClearCache();
		TutorialProcess();
	}
	
	void ClearCache() {
		dicButtonList.Clear();
		dicTexutreList.Clear();
		dicSpriteList.Clear();
		dicLabelList.Clear();
		dicColliderEnableForRestore.Clear();
		dicColorListForRestore.Clear();
	}
	
	/// <summary>
	/// FindAll keeps the rows in data order. If no row matches the id, the first TutorialProcess
	/// call sees Count 0 &lt;= step 0 and ends the tutorial at once.
	/// </summary>
	public void TutorialStart(int tutorialId) {
		bTutorialMode = true;
		currentStep = 0;
		currentTutorialId = tutorialId;
		currentTutorialList = ZZDataContainer.Instance.tutorialList.FindAll(x=>x.id==tutorialId);
		
		TutorialProcess();
	}
	
	/// <summary>
	/// Time is accumulated from NGUI's RealTime, so the wait is not stretched by a tutorial
	/// timescale. The extra yield means even Delay(0) resumes a frame later, with no recursion
	/// inside the current call.
	/// </summary>
	IEnumerator Delay(float targettime) {
		float time = 0;
		while(targettime > time) {
			time += RealTime.deltaTime;
			yield return null;
		}
		yield return null;
		
		TutorialProcess();
	}
	
	/// <summary>
	/// Handles exactly one step, or one merged run of message steps. Steps that start Delay chain
	/// on by themselves; the others return and rely on a callback or a scene load to call back in.
	/// </summary>
	void TutorialProcess() {
		if (bTutorialMode == false) {
			return;	
		}
		
		// Reaching the end only clears the flag; widget state is left as the last step set it.
		if (currentTutorialList.Count <= currentStep) {
			Debug.Log("tutorial end");
			bTutorialMode = false;
			return;
		}
		
		switch(currentTutorialList[currentStep].type) {
		case "msg_1":
		case "msg_2":
		{
			// Consecutive rows of the same type become one dialog. For example, with rows 3–5 as
			// "msg_1" and row 6 as "delay", the loop leaves currentStep at 5. The increment at the
			// end makes it 6, so closing the dialog runs the delay.
			List<string> msgList = new List<string>();
			List<string> expressionList = new List<string>();
			
			msgList.Add(currentTutorialList[currentStep].param1);
			expressionList.Add(currentTutorialList[currentStep].param2);
			string curType = currentTutorialList[currentStep].type;
			
			for(int i=currentStep+1; i<currentTutorialList.Count; i++) {
				if (currentTutorialList[i].type == curType) {
					msgList.Add(currentTutorialList[i].param1);
					expressionList.Add(currentTutorialList[i].param2);
					currentStep = i;
				} else {
					break;	
				}
			}
			
			// Comparing with curType keeps "msg_1" and "msg_2" runs separate, each in its own
			// dialog prefab.
			string dlgName = "NpcMessageDlg";
			switch(curType) {
			case "msg_1":
				dlgName = "NpcMessageDlg";
				break;
			case "msg_2":
				dlgName = "NpcMessageDlg2";
				break;
			default:
				break;
			}
			MessageProcess(msgList, expressionList, dlgName); 
		}
			break;
		case "msg_system":
		{
			// Merged the same way as the NPC messages, but with no expression list.
			List<string> msgList = new List<string>();
			msgList.Add(currentTutorialList[currentStep].param1);
			
			for(int i=currentStep+1; i<currentTutorialList.Count; i++) {
				if (currentTutorialList[i].type == "msg_system") {
					msgList.Add(currentTutorialList[i].param1);
					currentStep = i;
				} else {
					break;	
				}
			}
			
			MessageProcess(msgList, null, "TalkMessageDlg"); 
		}
			break;
		case "delay": {
			// TryParse leaves 0 on bad input, which skips the dialog and waits one frame. For a
			// positive value, an "InvisibleDlg" is opened with the delay plus 0.1, so "2" gives
			// 2.1.
			float delayTime = 0f;
			float.TryParse(currentTutorialList[currentStep].param1, out delayTime);
			if (delayTime > 0) {
				GameObject blackDlgObject = Singleton<DialogManager>.Instance.AddDialog("InvisibleDlg");
				blackDlgObject.GetComponent<InvisibleDlg>().InitDlg(delayTime+0.1f);
			}
			StartCoroutine(Delay(delayTime));
		}
			break;
		case "delay_simple": {
			float delayTime = 0;
			float.TryParse(currentTutorialList[currentStep].param1, out delayTime);
			StartCoroutine(Delay(delayTime));
		}
			break;
		case "active": {
			// param1 holds keys separated by slashes, such as "a/b". No Delay is started, so this
			// step advances only when a highlighted button is clicked.
			string[] active_list = currentTutorialList[currentStep].param1.Split('/');
			ActiveObject(new List<string>(active_list));
		}
			break;
		case "scan": {
			// Clearing first limits the index to the named hierarchy plus the common top/bottom
			// widgets. A missing object is logged, but the common widgets are still scanned.
			ClearCache();
			
			GameObject parent = GameObject.Find(currentTutorialList[currentStep].param1);
			if (parent == null) {
				Debug.LogError("tutorial error. not found scan object : "+currentTutorialList[currentStep].param1);
			} else {
				Scan(parent.transform);	
			}
			
			Scan(Singleton<CommonTopBottomWidgetController>.Instance.transform);
			StartCoroutine(Delay(0));
		}
			break;
		case "reset_scan": {
			ClearCache();
			StartCoroutine(Delay(0));
		}
			break;
		// Schedules nothing; OnLevelWasLoaded calls TutorialProcess after the next scene load.
		case "scene_wait":
			break;
		case "ingame_panel_start": {
			// The panel is placed under "Panel - World" at local z -300. Delay(0) continues the
			// sequence without waiting for the panel to finish.
			GameObject parent = GameObject.Find("Panel - World");
			GameObject panel = Instantiate(Resources.Load("UI/Panel - Tutorial") as GameObject) as GameObject;
			panel.transform.parent = parent.transform;
			panel.transform.localPosition = new Vector3(0f, 0f, -300f);
			panel.transform.localScale = Vector3.one;
			
			ingameTutorialPanel = panel.GetComponent<TutorialPanelForIngame>();
			ingameTutorialPanel.InitTutorial(currentTutorialList[currentStep].param1, OnCompleteIngameTutorialPanel);
			
			StartCoroutine(Delay(0));
		}
			break;
		case "ingame_panel_start_callback": {
			// Same panel setup but with no Delay, so the sequence waits for
			// OnCompleteIngameTutorialPanel.
			GameObject parent = GameObject.Find("Panel - World");
			GameObject panel = Instantiate(Resources.Load("UI/Panel - Tutorial") as GameObject) as GameObject;
			panel.transform.parent = parent.transform;
			panel.transform.localPosition = new Vector3(0f, 0f, -300f);
			panel.transform.localScale = Vector3.one;
			
			ingameTutorialPanel = panel.GetComponent<TutorialPanelForIngame>();
			ingameTutorialPanel.InitTutorial(currentTutorialList[currentStep].param1, OnCompleteIngameTutorialPanel);
		}
			break;
		// Also schedules nothing; the step after it runs only once a callback reaches
		// TutorialProcess.
		case "ingame_panel_end": {
			if (ingameTutorialPanel != null) {
				ingameTutorialPanel.PlayEnd();
			}
		}
			break;
		case "timescale": {
			float timeScale = 0f;
			// Registered under the "tutorial" key so that "reset_timescale" can restore it. A
			// parse failure gives 0.
			float.TryParse(currentTutorialList[currentStep].param1, out timeScale);
			TimeScaleController.AddTimeScale ("tutorial", timeScale);
			StartCoroutine(Delay(0));
		}
			break;
		case "reset_timescale": {
			TimeScaleController.RestoreTimeScale ("tutorial");
			StartCoroutine(Delay(0));
		}
			break;
		case "tutorial_step": {
			int step = 0;
			// Saves tutorial progress on the user info manager; unparsable text stores 0.
			int.TryParse(currentTutorialList[currentStep].param1, out step);
			Singleton<UserinfoManager>.Instance.SetTutorialStep(step);
			StartCoroutine(Delay(0));
		}
			break;
		case "ingame_active_on": {
			Singleton<PlayerController>.Instance.ForceActiveSkillOn(2);
			StartCoroutine(Delay(0));
		}
			break;
		case "ingame_quiz_time_speed": {
			float speed = 0f;
			float.TryParse(currentTutorialList[currentStep].param1, out speed);
			Singleton<GameManager>.Instance.SetQuizTimeSpeed(speed);
			StartCoroutine(Delay(0));
		}
			break;
		default:
			// Unknown types are logged and skipped rather than stopping the tutorial.
			Debug.LogError("tutorial type is invalid: "+currentTutorialList[currentStep].type);
			StartCoroutine(Delay(0));
			break;
		}
		
		// Runs after every branch. For merged messages this moves past the last merged row.
		currentStep++;
	}
	
	/// <summary>
	/// Public hook for tk2d UI clicks that ends the current in-game tutorial panel, if one exists.
	/// </summary>
	public void OnClickTk2dUIEvent() {
		if (ingameTutorialPanel != null) {
			ingameTutorialPanel.PlayEnd();
		}
	}
	
	void InvokeDelay() {
		TutorialProcess();
	}

	/// <summary>
	/// In "MainScene", the "npc1" object is hidden first. Every scanned widget is then dimmed, with
	/// no exceptions, until the dialog's completion callback restores them.
	/// </summary>
	void MessageProcess(List<string> msgList, List<string> emotion = null, string dialogName = "NpcMessageDlg") {
		if (bTutorialMode == false) {
			return;
		}
		
		//for mainscene lobby npc..
		if (Application.loadedLevelName == "MainScene") {
			GameObject npcObject = GameObject.Find("npc1");
			if (npcObject != null) {
				npcObject.SetActive(false);
			}
		}

		// Saving must come before dimming, or RestoreAll would bring back the dimmed colors.
		SaveCurrentState();
		DeActivateAll();
		
		GameObject msg = Singleton<DialogManager>.Instance.AddDialog(dialogName, string.Empty, OnMessageDlgComplete);
		msg.GetComponent<NpcMessageDlg>().InitNpcMessageDlg(msgList, emotion);
	}
	
	/// <summary>
	/// Clears the NPC's onCompelete before restoring and advancing, so a later NPC completion
	/// cannot re-enter the tutorial.
	/// </summary>
	void OnMessageCompeleteByLobbyNpc() {
		if (bTutorialMode == false)
			return;
		
		GameObject npcObject = GameObject.Find("npc1");
		if (npcObject != null) {
			npcObject.GetComponent<NpcController>().onCompelete = null;
		}
		
		RestoreAll();
		TutorialProcess();
	}
	
	/// <summary>
	/// The dialog name passed by DialogManager is ignored; any completion restores widgets and
	/// advances.
	/// </summary>
	void OnMessageDlgComplete(string name) {
		if (bTutorialMode == false) {
			return;
		}

		RestoreAll();
		TutorialProcess();
	}
	
	void OnCompleteIngameTutorialPanel() {
		if (bTutorialMode == false) {
			return;
		}
		
		ingameTutorialPanel = null;
		TutorialProcess();
	}
		
	/// <summary>
	/// Each highlighted button has its delegate removed and its scroll view re-enabled, and the
	/// arrows are destroyed. Only then are the dimmed widgets restored and the next step run.
	/// </summary>
	void OnClickCurrentActiveButton() {
		if (bTutorialMode == false) {
			return;
		}
		
		Debug.Log("OnClickCurrentActiveButton");
		foreach(UIButton button in currentActiveButtonList) {
			button.onClick.Remove(cacheEventDelegate);
			EnableScrollView(button.transform, true);
		}
		
		foreach(GameObject obj in arrowObjectList) {
			Destroy(obj);
		}
		arrowObjectList.Clear();
		
		currentActiveButtonList.Clear();
		
		RestoreAll();
		TutorialProcess();
	}
	
	#region public functions...
	
	/// <summary>
	/// Appends to the caches without clearing them. Scanning the same hierarchy twice lists each
	/// button, sprite and texture twice, while labels stay once per key.
	/// </summary>
	public void Scan(Transform panel) {
		RecursiveScan(panel);
	}
	
	public void ActiveObject(string key) {
		List<string> keys = new List<string>();
		keys.Add(key);
		ActiveObject(keys);
	}
	
	/// <summary>
	/// Repeat calls without a restore are logged and restored first. The snapshot is taken before
	/// dimming, and each key is then looked up in the button, sprite and texture maps in turn.
	/// </summary>
	public void ActiveObject(List<string> keys) {
		if (bWidgetActiveMode) {
			Debug.LogError("error. already activeobject. plz restore first.");
			RestoreAll();
		}
		bWidgetActiveMode = true;
		
		SaveCurrentState();
		DeActivateAll(keys);
		
		bool bFind = false;
		foreach(string key in keys) {
			Debug.Log(key);
			if (dicButtonList.ContainsKey(key)) {
				ActiveButton(dicButtonList[key]);
				bFind = true;
			}
			
			if (dicSpriteList.ContainsKey(key)) {
				ActiveSprite(dicSpriteList[key]);
				bFind = true;
			}
			
			if (dicTexutreList.ContainsKey(key)) {
				ActiveTexture(dicTexutreList[key]);
				bFind = true;
			}
		}
		
		// If no key matched any map, SetEnable(false) restores all widgets and ends the tutorial.
		if (bFind == false) {
			string text = string.Empty;
			keys.ForEach(x=>text+=x+", ");
			Debug.LogError("tutorial error. not find activeObject : "+text);
			SetEnable(false);
		}
	}
	
	#endregion
	
	#region private functions...
		
	void DeActivateAll() {
		DeActivateAll(new List<string>());
	}
		
	/// <summary>
	/// Keys are compared with name-based entries, and label keys are hash strings, so labels are
	/// dimmed unless ForceActiveImageByTransform re-colors them under a highlighted widget.
	/// </summary>
	void DeActivateAll(List<string> exclusiveKeys) {		
		foreach(string key in dicSpriteList.Keys) {
			
			if (exclusiveKeys.Contains(key)) {
				continue;	
			}
			
			DeActiveSprite(dicSpriteList[key]);
		}
		
		foreach(string key in dicTexutreList.Keys) {
			
			if (exclusiveKeys.Contains(key)) {
				continue;	
			}
			
			DeActiveTexture(dicTexutreList[key]);
		}
		
		foreach(string key in dicButtonList.Keys) {
			if (exclusiveKeys.Contains(key)) {
				continue;	
			}

			DeActiveButton(dicButtonList[key]);
		}
		
		foreach(string key in dicLabelList.Keys) {
			if (exclusiveKeys.Contains(key)) {
				continue;	
			}
			
			DeActiveLabel(dicLabelList[key]);
		}
	}
	
	/// <summary>
	/// Unity's == null is true for destroyed objects, so lists are rebuilt without them and dead
	/// labels are removed. This keeps restore from touching objects destroyed since the scan.
	/// </summary>
	void CheckNullObject() {
		Dictionary<string, List<UIButton>> tempDicButtonList = new Dictionary<string, List<UIButton>>();
		foreach(string key in dicButtonList.Keys) {
			tempDicButtonList.Add (key, new List<UIButton>(dicButtonList[key].FindAll(x=>x!=null)));
		}
		dicButtonList = tempDicButtonList;
		
		Dictionary<string, List<UISprite>> tempDicSpriteList = new Dictionary<string, List<UISprite>>();
		foreach(string key in dicSpriteList.Keys) {
			tempDicSpriteList.Add(key, new List<UISprite>(dicSpriteList[key].FindAll(x=>x!=null)));
		}
		dicSpriteList = tempDicSpriteList;
		
		Dictionary<string, List<UITexture>> tempDicTexterList = new Dictionary<string, List<UITexture>>();
		foreach(string key in dicTexutreList.Keys) {
			tempDicTexterList.Add(key, new List<UITexture>(dicTexutreList[key].FindAll(x=>x!=null)));
		}
		dicTexutreList = tempDicTexterList;
		
		List<string> tempList = new List<string>();
		foreach(string key in dicLabelList.Keys) {
			if (dicLabelList[key] == null) {
				tempList.Add(key);
			}
		}
		
		foreach(string key in tempList) {
			dicLabelList.Remove(key);
		}
	}
	
	/// <summary>
	/// Restores every cached widget from the last snapshot and destroys the arrows. Restoring with
	/// an empty snapshot is a no-op in each Reset.
	/// </summary>
	public void RestoreAll() {
		CheckNullObject();
		bWidgetActiveMode = false;
		
		foreach(string key in dicButtonList.Keys) {
			Reset(dicButtonList[key]);
		}
		
		foreach(string key in dicSpriteList.Keys) {
			Reset(dicSpriteList[key]);
	    }
		
		foreach(string key in dicTexutreList.Keys) {
			Reset(dicTexutreList[key]);
		}
		
		foreach(string key in dicLabelList.Keys) {
			Reset(dicLabelList[key]);
		}
		
		foreach(GameObject obj in arrowObjectList) {
			Destroy(obj);
		}
		arrowObjectList.Clear();
	}
	
	/// <summary>
	/// Each call replaces the previous snapshot. Buttons skip null entries; sprites, textures and
	/// labels are read without a null check.
	/// </summary>
	void SaveCurrentState() {
		dicColorListForRestore.Clear();
		dicColliderEnableForRestore.Clear();
		
		foreach(string key in dicButtonList.Keys) {
			dicColliderEnableForRestore.Add(key, new List<bool>());
			
			foreach(UIButton button in dicButtonList[key]) {
				if(button == null){
					continue;
				}
				
				dicColliderEnableForRestore[key].Add(button.collider2D.enabled);	
			}
		}
		
		foreach(string key in dicSpriteList.Keys) {
			
			if(dicColorListForRestore.ContainsKey(key)){
				Debug.LogError("same key.(sprite) check :" + key);
			} else {
				dicColorListForRestore.Add(key, new List<Color>());
			}
			
			foreach(UISprite temp in dicSpriteList[key]) {
				dicColorListForRestore[key].Add(temp.color);	
			}
		}
		
		
		foreach(string key in dicTexutreList.Keys) {
			if(dicColorListForRestore.ContainsKey(key)){
				Debug.Log("same key. (texture) check :" + key);
			} else {
				dicColorListForRestore.Add(key, new List<Color>());
			}
			
			foreach(UITexture temp in dicTexutreList[key]) {
				dicColorListForRestore[key].Add(temp.color);	
			}
		}
		
		foreach(string key in dicLabelList.Keys) {
			if(dicColorListForRestore.ContainsKey(key)){
				Debug.LogError("same key. (label) check :" + key);
			} else {
				dicColorListForRestore.Add(key, new List<Color>());
			}
			
			dicColorListForRestore[key].Add(dicLabelList[key].color);
		}
	}
		
	/// <summary>
	/// Detaching the delegate from previously highlighted buttons first keeps any button from
	/// holding it twice. Each new button is enabled, given the delegate and an arrow, brightened
	/// along with its children, and locked against scrolling.
	/// </summary>
	void ActiveButton(List<UIButton> list) {
		foreach(UIButton temp in currentActiveButtonList) {
			temp.onClick.Remove(cacheEventDelegate);
			EnableScrollView(temp.transform, true);
		}
		currentActiveButtonList.Clear();
		
		foreach(UIButton temp in list) {
			if(temp == null){
				continue;
			}
			if(IsIgnoreObject(temp.tag)){
				continue;	
			}
			
			temp.collider2D.enabled = true;
			temp.SetState(UIButtonColor.State.Normal, true);	
			temp.onClick.Add(cacheEventDelegate);
			currentActiveButtonList.Add(temp);
			
			// The arrow goes under the UI root. When that root is on the "Dialog" layer, it goes
			// under the root's first child instead.
			GameObject parent = NGUITools.GetRoot (temp.gameObject);
			if (parent.layer == LayerMask.NameToLayer("Dialog")) {
				parent = parent.transform.GetChild(0).gameObject;
			}
			GameObject arrowObject = NGUITools.AddChild(parent, Resources.Load("UI/tutorial_arrow") as GameObject);
			arrowObject.layer = temp.gameObject.layer;
			arrowObject.name = "tutorial_arrow";
			
			// The arrow sits half the widget's height above its centre, scaled by the parent's x
			// scale. It is shifted right by 15% of the width when the button is left of world x
			// -0.1, otherwise left by 35%. For example, height 100, width 200 and scale 0.01 give
			// up 0.5 and right 0.3.
			float scale = parent.transform.localScale.x;
			if (temp.transform.position.x < -0.1f) {
				arrowObject.transform.position = temp.transform.position + Vector3.up * (temp.GetComponent<UIWidget>().height * 0.5f) * scale + Vector3.right * (temp.GetComponent<UIWidget>().width * 0.15f) * scale;	
			} else {
				arrowObject.transform.position = temp.transform.position + Vector3.up * (temp.GetComponent<UIWidget>().height * 0.5f) * scale + Vector3.left * (temp.GetComponent<UIWidget>().width * 0.35f) * scale;	
			}
			
			arrowObjectList.Add(arrowObject);	
			
			ForceActiveImageByTransform(temp.transform);
			EnableScrollView(temp.transform, false);
		}
	}
	
	void EnableScrollView(Transform ob, bool bSet) {
		UIScrollView scrollview = FindScrollView(ob);
		if (scrollview != null) {
			scrollview.enabled = bSet;
		}
	}
		
	/// <summary>
	/// Returns the nearest UIScrollView on the transform itself or an ancestor, or null once the
	/// root is passed.
	/// </summary>
	UIScrollView FindScrollView(Transform ob) {
		UIScrollView scrollview = ob.GetComponent<UIScrollView>();
		if (scrollview != null) {
			return scrollview;
		}
		
		if (ob.transform.parent != null) {
			return FindScrollView(ob.transform.parent);	
		}
		
		return null;
	}
		
	/// <summary>
	/// A texture is looked up only when there is no sprite, and a label only when no texture was
	/// found. Labels get their first saved color if one exists, otherwise white. All descendants
	/// are processed recursively.
	/// </summary>
	void ForceActiveImageByTransform(Transform trm) {
		UISprite sprite = null;
		UITexture texture = null;
		UILabel label = null;
		sprite = trm.GetComponent<UISprite>(); 
		if(sprite == null){
			texture = trm.GetComponent<UITexture>();
		}
		if(texture == null){
			label = trm.GetComponent<UILabel>();
		}
		
		if(sprite != null){
			sprite.color = Color.white;
		}
		
		if(texture != null){
			texture.color = Color.white;	
		}

		if(label != null){
		    if (!dicColorListForRestore.ContainsKey(label.gameObject.GetHashCode().ToString())) {
				label.color = Color.white;
			} else {
				label.color = dicColorListForRestore[label.gameObject.GetHashCode().ToString()][0];	
			}
		}

		for(int i=0; i<trm.childCount; ++i){
			ForceActiveImageByTransform(trm.GetChild(i));	
		}
	}
	
	/// <summary>
	/// Color.white also resets alpha to 1, whatever the saved alpha was.
	/// </summary>
	void ActiveSprite(List<UISprite> list) {
		foreach(UISprite temp in list) {
			if(temp == null){
				continue;
			}
			if(IsIgnoreObject(temp.tag)){
				continue;	
			}
			
			temp.color = Color.white;
			
			ForceActiveImageByTransform(temp.transform);
		}
	}
	
	void ActiveTexture(List<UITexture> list) {
		foreach(UITexture temp in list) {
			if(temp == null){
				continue;
			}
			if(IsIgnoreObject(temp.tag)){
				continue;	
			}
			
			temp.color = Color.white;
			
			ForceActiveImageByTransform(temp.transform);
		}
	}
	
	/// <summary>
	/// A disabled collider stops clicks, and the Disabled state changes the button's look.
	/// </summary>
	void DeActiveButton(List<UIButton> list) {
		foreach(UIButton temp in list) {
			if(temp == null){
				continue;
			}
			if(IsIgnoreObject(temp.tag)){
				continue;	
			}
		
			temp.collider2D.enabled = false;
			temp.SetState(UIButtonColor.State.Disabled, true);
   		}
	} 
	
	
	/// <summary>
	/// Labels go to a darker grey (64/255) than sprites and textures (84/255), keeping their own
	/// alpha.
	/// </summary>
	void DeActiveLabel(UILabel label) {
		if(label == null){
			return;	
		}
		if(IsIgnoreObject(label.gameObject.tag)){
			return;	
		}
		
		
		Color color = new Color(64f/255f, 64f/255f, 64f/255f);
		color.a = label.color.a;
		label.color = color;	
	}
	
	/// <summary>
	/// Widgets tagged "IgnoreScan" are still indexed but never dimmed, brightened or re-enabled.
	/// </summary>
	bool IsIgnoreObject(string key) {
		if (key == "IgnoreScan") {
			return true;	
		}
		
		return false;
	}
	
	void DeActiveSprite(List<UISprite> list) {
		foreach(UISprite temp in list) {
			if(temp == null){
				continue;
			}
			if(IsIgnoreObject(temp.tag)){
				continue;	
			}
			
			Color color = new Color(84f/255f, 84f/255f, 84f/255f);
			color.a = temp.color.a;
			temp.color = color;
		}
	}
	
	void DeActiveTexture(List<UITexture> list) {
		foreach(UITexture temp in list) {
			if(temp == null){
				continue;
			}
			if(IsIgnoreObject(temp.tag)){
				continue;	
			}
			
			Color color = new Color(84f/255f, 84f/255f, 84f/255f);
			color.a = temp.color.a;
			temp.color = color;
		}
	}
		
	/// <summary>
	/// Colors are looked up by the first element's name and applied by index.
	/// </summary>
	void Reset(List<UISprite> list) {	
		if (list.Count == 0 || dicColorListForRestore.Count == 0) {
			return;
		}
		
		List<Color> colorList = dicColorListForRestore[list[0].gameObject.name];
		for(int i=0; i<list.Count; i++) {
			list[i].color = colorList[i];
		}	
	}
	
	void Reset(List<UITexture> list) {
		if (list.Count == 0 || dicColorListForRestore.Count == 0) {
			return;
		}
		
		List<Color> colorList = dicColorListForRestore[list[0].gameObject.name];
		for(int i=0; i<list.Count; i++) {
			list[i].color = colorList[i];
		}
	}
	
	/// <summary>
	/// Labels store a single color, so only entry 0 is used.
	/// </summary>
	void Reset(UILabel label) {
		if (label == null || dicColorListForRestore.Count == 0) {
			return;
		}
		
		List<Color> colorList = dicColorListForRestore[label.gameObject.GetHashCode().ToString()];
		label.color = colorList[0];
	}
	
	/// <summary>
	/// The button state follows the restored collider flag: Normal when it is enabled, Disabled
	/// otherwise.
	/// </summary>
	void Reset(List<UIButton> list) {
		if (list.Count == 0 || dicColliderEnableForRestore.Count == 0) {
			return;
		}
		
		List<bool> enableList = dicColliderEnableForRestore[list[0].gameObject.name];
		for(int i=0; i<list.Count; i++) {
			list[i].collider2D.enabled = enableList[i];
			if (list[i].collider2D.enabled) {
				list[i].SetState(UIButtonColor.State.Normal, true);
			} else {
				list[i].SetState(UIButtonColor.State.Disabled, true);	
			}
		}
	}
	
	/// <summary>
	/// Depth-first: a transform's own components are indexed before its children.
	/// </summary>
	void RecursiveScan(Transform trm) {
		AddButton (trm.GetComponent<UIButton>());
		AddSprite (trm.GetComponent<UISprite>());
		AddTexture (trm.GetComponent<UITexture>());
		AddLabel(trm.GetComponent<UILabel>());
		
		for(int i=0; i<trm.childCount; ++i){
			RecursiveScan(trm.GetChild(i));	
		}
	}
	
	/// <summary>
	/// Duplicates are ignored, since the hash-code key already identifies the GameObject.
	/// </summary>
	void AddLabel(UILabel label) {
		if(label == null){
			return;	
		}
		
		if(!dicLabelList.ContainsKey(label.gameObject.GetHashCode().ToString())){
			dicLabelList.Add(label.gameObject.GetHashCode().ToString(), label);	
		}
	}
	
	/// <summary>
	/// The first button with a given name creates the list; later same-named buttons join it.
	/// </summary>
	void AddButton(UIButton button) {
		if(button == null){
			return;	
		}
		
		if(!dicButtonList.ContainsKey(button.gameObject.name)){
			dicButtonList.Add(button.gameObject.name, new List<UIButton>());	
		}
		
		dicButtonList[button.gameObject.name].Add(button);
	}
	
	void AddSprite(UISprite sprite) {
		if(sprite == null){
			return;	
		}
		
		if(!dicSpriteList.ContainsKey(sprite.gameObject.name)) {
			dicSpriteList.Add(sprite.gameObject.name, new List<UISprite>());
			
		}
		
		dicSpriteList[sprite.gameObject.name].Add(sprite);
	}
	
	void AddTexture(UITexture texture) {
		if(texture == null){
			return;	
		}
		
		if(!dicTexutreList.ContainsKey(texture.gameObject.name)) {
			dicTexutreList.Add(texture.gameObject.name, new List<UITexture>());
			
		}
		
		dicTexutreList[texture.gameObject.name].Add(texture);
	}
    #endregion
}
