/*
 * Runs the tutorial guides through a lazily created singleton object under GameManager. That
 * object owns pools for role tags and finger pointers, plus path caches for UI lookups. CreateGuid
 * picks a guide prefab from the map id and the saved progress flags, and records the start flag.
 * It then waits for the PlayerActivation global event before sending the guide's start event to
 * the prefab's state machine. Exit disposes the pools, destroys the guide objects and clears the
 * singleton, so the next Instance access builds a fresh one.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class GuideManager : MonoBehaviour {

	private static GameObject GuideObj;

	
	/// <summary>
	/// Checked with Unity's overloaded truth test, so a destroyed component also counts as missing.
	/// </summary>
	private static GuideManager _instance=null;

	MiniPools roleTagPool;

	MiniPools fingerUIPool;


	/// <summary>
	/// 索引UI对象存放表
	/// </summary>
	Dictionary<string, GameObject> uiObj;
	/// <summary>
	/// 存储战斗UI中的Button
	/// </summary>
	Dictionary<string, Button> uiBattObj;

	public enum FindType
	{
		/// <summary>
		/// 只查找UI物体
		/// </summary>
		UI,
		/// <summary>
		/// 只查找场景物体
		/// </summary>
		Scen,
		/// <summary>
		/// 查找全部
		/// </summary>
		All,
	};

	public void log(params object []obj){
		if (islog) {
			debug.log (obj);
			
		}
	}
	
	/// <summary>
	/// 用于存储编辑器中关卡对象
	/// </summary>
	static List<GameObject> GuideLevel;
	/// <summary>
	/// False by default, so log calls produce no output unless this is switched on.
	/// </summary>
	bool islog=false;

	/// <summary>
	/// 创建 与显示引导
	/// </summary>
	/// <param name="levelid">Levelid.关卡id</param>
	static public void CreateGuid(string levelid) {
		// Skipping saves all five progress flags, so later checks here and in EquipManager treat
		// both guides as finished.
		if (GameManager.Instance.SkipGuide) {
			Singleton<SaveManager>.Instance.SaveGuid(100);
			Singleton<SaveManager>.Instance.SaveGuid(101);
			Singleton<SaveManager>.Instance.SaveGuid(200);
			Singleton<SaveManager>.Instance.SaveGuid(201);
			Singleton<SaveManager>.Instance.SaveGuid(202);
			return;
		}
		//引导主的关卡代码
		GuidSave type = GuidSave.Null;
		//引导类型
		GuidSave strSave = GuidSave.Null;

		if (levelid == GlobalConfig.GuideMapID) {
			// On the guide map the level 1 guide runs unless both 100 and 101 are saved; flag 100
			// alone still replays it.
			if (Singleton<SaveManager>.Instance.GetGuid(100)) {
				if (Singleton<SaveManager>.Instance.GetGuid(101)) {
					return;		
				}
				else{
					type = GuidSave.level_1;
					strSave= GuidSave.level_1_BasicOperation;
				}
			}else{
				type = GuidSave.level_1;
				strSave= GuidSave.level_1_BasicOperation;
			}
		}else if(levelid==GlobalConfig.CampMapID){
			// Entering the camp destroys guide objects created for earlier levels; the list itself
			// is not emptied here.
			if (GuideLevel != null && GuideLevel.Count > 0) {
				for(int i=0;i<GuideLevel.Count;i++){
					Destroy (GuideLevel[i]);
					
				}
			}
			
			// With flag 200 saved, a missing 201 starts the dialogue step and a missing 202 starts
			// the build step; all three saved means no guide.
			if (Singleton<SaveManager>.Instance.GetGuid(200)) {
				if(!Singleton<SaveManager>.Instance.GetGuid(201)){
					type = GuidSave.level_2;
					strSave = GuidSave.level_2_dialogue;
				}else if (!Singleton<SaveManager>.Instance.GetGuid(202)) {
					type = GuidSave.level_2;
					strSave = GuidSave.level_2_build;	
				}
			}else{
				type = GuidSave.level_2;
				strSave = GuidSave.level_2_dialogue;
			}
		}



		if (strSave != GuidSave.Null && type != GuidSave.Null) {
			// Touching Instance first guarantees GuideObj and the GuideLevel list exist before the
			// prefab is added and parented below.
			Instance.log ();

			GameObject Guid_level=null;
			if(type==GuidSave.level_1){
				// The level flag is saved as soon as the prefab is loaded, before the player acts.
				Singleton<SaveManager>.Instance.SaveGuid(100);
				Guid_level=ObjLoadManager.LoadObj("Prefabs/Guid/Guid_level_1");
				Guid_level.name="Guid_level_1";
			}else if(type==GuidSave.level_2){
				Singleton<SaveManager>.Instance.SaveGuid(200);
				Guid_level=ObjLoadManager.LoadObj("Prefabs/Guid/Guid_level_2");
				Guid_level.name="Guid_level_2";
			}
			if (Guid_level) {
				vp_GlobalCallback fun = null;
				GuideLevel.Add(Guid_level);
				Guid_level.transform.SetParent(GuideObj.transform);
				// fun is declared first so the lambda can unregister itself, making the start
				// event fire once on the next PlayerActivation.
				fun = () =>
				{
						if(strSave==GuidSave.level_1_BasicOperation)
						{
							GameUtils.SendObjFsmEvent(Guid_level, "Level_1_Init", "main");
						}
						else if (strSave==GuidSave.level_2_dialogue)
						{
							GameUtils.SendObjFsmEvent(Guid_level, "Level_2_Init", "main");
						}
						else if (strSave==GuidSave.level_2_build)
						{
							GameUtils.SendObjFsmEvent(Guid_level, "level_2_build", "main");
						}
					vp_GlobalEvent.Unregister("PlayerActivation", fun);
				};
				vp_GlobalEvent.Register("PlayerActivation", fun);
			}
		}
	}
	
	public static GuideManager Instance{
		get{
			// Rebuilds when either the component or its object has been destroyed; Init then
			// replaces the static GuideLevel list.
			if(!_instance || !GuideObj){
				GuideObj=new GameObject ();
				GuideObj.name="GuideManager";
				GuideObj.transform.parent=GameManager.Instance.gameObject.transform;
				_instance=GuideObj.AddComponent<GuideManager>();
				_instance.Init();
			}
			return _instance;
		}
	}

	public void Init () {
		roleTagPool = MiniPoolMag.CreateMiniPool();
		roleTagPool.Name = "tag";
		roleTagPool.initLoading(transform,"Prefabs/Guid/RoleTab");

		fingerUIPool = MiniPoolMag.CreateMiniPool();
		fingerUIPool.Name = "finger";
		fingerUIPool.initLoading(transform,"Prefabs/Guid/FingerUI");

		uiObj=new Dictionary<string, GameObject>();
		uiBattObj=new Dictionary<string, Button>();

		// Replacing the list drops references to guide objects created under a previous instance.
		GuideLevel=new List<GameObject>();
	}
	

	
	/** 保存 */
	public void SaveGuid(GuidSave Savetype){
		Singleton<SaveManager>.Instance.SaveGuid((int)Savetype);
	}
	
	/// <summary>
	/// 引导保存
	/// </summary>
	public enum GuidSave
	{
		Null=0,
		/// <summary>
		/// 第一关
		/// </summary>
		level_1 = 100,
		/// <summary>
		/// 第一关_基础操作提示
		/// </summary>
		level_1_BasicOperation = 101,
		
		/// <summary>
		/// 第二关
		/// </summary>
		level_2 = 200,
		/// <summary>
		/// 第二关_对话引导
		/// </summary>
		level_2_dialogue = 201,
		/// <summary>
		/// 第二关_建造引导
		/// </summary>
		level_2_build = 202,
	}


	public void Exit(){

		MiniPoolMag.Dispose (roleTagPool.Id);
		MiniPoolMag.Dispose (fingerUIPool.Id);

		uiObj.Clear ();
		uiObj = null;

		uiBattObj.Clear ();
		uiBattObj = null;
		// Clearing _instance lets the Instance getter build a new manager on next use.
		_instance = null;

		for (int i = 0; i < GuideLevel.Count; i++) {
			Destroy(GuideLevel[i]);
		}
		GuideLevel = null;
		Destroy(GuideObj);
	}
	
	/// <summary>
	/// True unless both flag 100 and flag 101 are saved.
	/// </summary>
	static public bool IsGuidLevel(){
		bool isGuidLevel=false;
		if (Singleton<SaveManager>.Instance.GetGuid(100)) {
			if(Singleton<SaveManager>.Instance.GetGuid(101)){
				isGuidLevel = false;
			}
			else{
				isGuidLevel=true;
			}
		}else{
			isGuidLevel=true;
		}
		return isGuidLevel;   
	}


	/// <summary>
	/// 创建一个角色标签对象
	/// </summary>
	/// <param name="_tpye">View type.视图类型</param>
	/// <param name="_obj">G object.物体对象</param>
	/// <param name="_off">Off.坐标偏移量</param>
	/// <param name="_time">Time.存在时间 ,如果是-1表示一直存在</param>
	public void CreateRoleTag(RoleTab.TabType _tpye , GameObject _obj , Vector3 _off , float _time,string _text=null){
				
		// The pool places the tag on _obj with offset _off for _time; a null result only logs, and
		// no tag is shown.
		GameObject roleTag = roleTagPool.GetGameObject(_obj,_off,_time);
		if(roleTag){
			log("创建标签成功");
			RoleTab roleTab = roleTag.GetComponent<RoleTab>();
			roleTab.SetState(_tpye,_text);
		}else{
			log("创建标签失败");
		}
		
	}
	/// <summary>
	/// 回收一个角色标签
	/// </summary>
	/// <param name="_obj">_obj.角色的标签</param>
	public void RoleTagRecycle(GameObject _obj){
		roleTagPool.RecycleGameObject(_obj);

	}
	
	public Button FindUIButton(string path){
		GameObject obj=null;
		Button btn = null;
		// A cached button that has been destroyed is removed so the lookup runs again.
		if (uiBattObj.ContainsKey(path)) {
			btn=uiBattObj[path];
			if(!btn){
				uiBattObj.Remove(path);
			}
		}
		if (!btn) {
			obj = Find (path, FindType.UI);
			btn=obj.GetComponent<Button>();
			uiBattObj.Add(path,btn);
		}
		return btn;
	}
	
	public GameObject Find(string path,FindType ftype){
		GameObject obj = null;
		// The cache key is the path alone, so one path looked up with different FindType values
		// returns whichever object was cached first.
		if (uiObj.ContainsKey (path)) {
			obj = uiObj [path];
			if(!obj){
				uiObj.Remove(path);
			}
		}
		if (!obj) {
			if(ftype==FindType.UI)
			{
				// UI paths are relative to GameManager's transform and scene paths to the current
				// scene's transform; All searches the whole scene by name or path.
				obj = GameManager.Instance.transform.Find(path).gameObject;
			}else if(ftype==FindType.Scen)
			{
				obj = GameUtils.Scene.transform.Find(path).gameObject;
			}
			else if(ftype==FindType.All)
			{
				obj= GameObject.Find(path).gameObject;
			}
			uiObj.Add(path,obj);
		}
		return obj;
	}
	

	
	public void CreateFingerUI(string path,Vector3 _off , float _time , int _type,float _Scale)
	{
		GameObject obj = Find(path,FindType.UI);

		// The pointer is attached to the found UI object with zero offset; _off is applied
		// afterwards through SetInfo.
		GameObject finger = fingerUIPool.GetGameObject(obj,Vector3.zero,_time);
		if(finger){
			log("创建手指成功");
			FingerUI fingerUI = finger.GetComponent<FingerUI>();
			finger.transform.localScale = Vector3.one;
			UnityExtend.setLocalPosZ(finger.transform,0);
			fingerUI.SetScale(_Scale);
			fingerUI.SetType(_type);
			fingerUI.SetInfo(_off);
			// The z of _off is reused as an int for the animator, e.g. 2.7 becomes 2.
			fingerUI.setAnimator( (int)_off.z );
		}else{
			log("没有获取到对象!!",path);
		}
	}
	
	public void FingerUIRecycle(string path)
	{
		GameObject obj = Find(path,FindType.UI);
		// Recycling passes the target UI object found by path, the same object CreateFingerUI
		// attached the pointer to.
		fingerUIPool.RecycleGameObject(obj);

	}
	

	
	/// <summary>
	/// 设置界面的显示状态
	/// </summary>
	/// <param name="path">Path.物体的路径</param>
	public void 	SetUiState(string path,bool show=true){
		GameObject obj = Find(path,FindType.UI);
		obj.SetActive( show );
	}
}
