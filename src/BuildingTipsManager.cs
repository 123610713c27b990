/*
 * Builds floating tip widgets for buildings and the map. Board tips (DrawTipBoard, DrawTipBroad)
 * are created from DynamicTerrain templates and filled in, and some are sized by SetWindowbk. They
 * are parented above a building and turned to face the camera, and the caller keeps the returned
 * object. Screen tips (DrawKnightMoveTip, DrawFinishBattle) go through the single
 * BuildingTipDrawer, which keeps widgets by string id and instantiates them from prefabs stored by
 * integer ID. Screen tips live only while redrawn: Update removes any of them not drawn since the
 * previous Update, so draws must come before Update within a frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class BuildingTipsManager
{
	public enum TipType
	{
		/// <summary>
		/// These values are also the prefab IDs registered in the BuildingTipsManager constructor.
		/// </summary>
		TipKnightMove = 6,
        FinishBattle = 7,
	}

	/// <summary>
	/// Bookkeeping for one drawer widget. IsExistMode true keeps the widget without redraws, and
	/// DidDrawLastFrame records a draw since the last Update.
	/// </summary>
	public class TipDrawerData
	{
		public bool IsLabel = true;
		public bool IsExistMode = false;
		public bool DidDrawLastFrame = false;
		public int xPos = 0, yPos = 0;
		public GameObject uiWidget = null;
		public object UserState = null;
	}

	public class BuildingTipDrawer
	{
		/// <summary>
		/// Set by the first construction. A second construction throws, so at most one drawer
		/// exists.
		/// </summary>
		public static BuildingTipDrawer Singleton { get; private set; }

		public BuildingTipDrawer()
		{
	
			if (Singleton == null)
			{
				Singleton = this;
				OnCreate();
			}
			else
			{
				throw new Exception();
			}
		}

		public Transform Root { get; set; }

		public void OnCreate()
		{
			
		}

		/// <summary>
		/// A null prefab only triggers a warning and is still stored. It replaces any prefab
		/// already under that ID.
		/// </summary>
		public void AddPrefab(Int32 prefabID, GameObject prefab)
		{
			if (!prefab)
			{
				Debug.LogWarning("Can't add null Label when labelID : " + prefabID);
			}
			mPrefabs[prefabID] = prefab;
		}

		public TipDrawerData CreateWidget(string id, Int32 x, Int32 y, Int32 prefabID, GameObject parent)
		{
			TipDrawerData newData = new TipDrawerData();
			newData.xPos = x;
			newData.yPos = y;

			// Create actual label
			GameObject uiWigetPrefab;
			// An unknown prefab ID returns null and creates nothing.
			if (!mPrefabs.TryGetValue(prefabID, out uiWigetPrefab))
			{
				Debug.LogWarning("Use Undefine LabelID : " + prefabID + " When Draw " + id);
				return null;
			}
			GameObject uiWidget = (GameObject)UnityEngine.Object.Instantiate(uiWigetPrefab);
			newData.uiWidget = uiWidget;
            Transform parentTrans = null;
            if (parent != null) 
            {
                parentTrans = parent.transform;
            }

            // Falls back to Root when no parent is given.
            uiWidget.transform.parent = parentTrans != null ? parentTrans : Root;  
            
			// Y is negated so that a larger y moves the widget down. For example, x 120 and y 40
			// give local position (120, -40, 1000).
			uiWidget.transform.localPosition = new Vector3(x, -y, 1000f);
			uiWidget.transform.localScale = Vector3.one;
			uiWidget.SetUILayer(GameLayer.UIRoot);
            // Save Data
			newData.IsExistMode = true;
			mDrawDataMap[id] = newData;

			return newData;
		}

		/// <summary>
		/// Unknown ids are ignored. A known id has its widget destroyed and its entry removed from
		/// the map.
		/// </summary>
		public void DestoryObj(string id)
		{
			TipDrawerData drawData;
			if (!mDrawDataMap.TryGetValue(id, out drawData))
			{
				return;
			}
			UnityEngine.Object.Destroy(drawData.uiWidget.gameObject);
			mDrawDataMap.Remove(id);
		}

		/// <summary>
		/// Reuses the widget stored under id and creates it on the first call. The transform is
		/// rewritten only when x or y changed. Marking the draw is what lets the next Update keep
		/// the widget.
		/// </summary>
		public TipDrawerData DrawPrefab(string id, Int32 x, Int32 y, Int32 labelID, GameObject parent)
		{
			TipDrawerData drawData;
			if (!mDrawDataMap.TryGetValue(id, out drawData))
			{
				drawData = CreateWidget(id, x, y, labelID, parent);
				drawData.IsExistMode = false;
			}
			// Update label content
			if (drawData.xPos != x || drawData.yPos != y)
			{
				drawData.xPos = x;
				drawData.yPos = y;
				drawData.uiWidget.transform.localPosition = new Vector3(x, -y, 1000f);
			}
			drawData.DidDrawLastFrame = true;
			return drawData;
		}

		static readonly int moveDataCapibility = 100;
		/// <summary>
		/// Scratch buffer for ids to remove. It is filled during enumeration because the map cannot
		/// be changed while it is iterated.
		/// </summary>
		string[] DataToRemove = new string[moveDataCapibility];
		public Int32 fontDefaultPrefabID;
		public Int32 spriteDefaultPrefabID;

		Dictionary<string, TipDrawerData> mDrawDataMap = new Dictionary<string, TipDrawerData>();
		Dictionary<int, GameObject> mPrefabs = new Dictionary<int, GameObject>();

		public void Update()
		{
			int removeNumber = 0;
			// Collects non-persistent widgets not drawn since the previous Update, at most 100 per
			// call, and clears every draw flag. Widgets beyond the limit keep cleared flags, so
			// they are collected on a later Update if they are still not redrawn.
			foreach (var itor in mDrawDataMap)
			{
				if (!itor.Value.IsExistMode && !itor.Value.DidDrawLastFrame && removeNumber < moveDataCapibility)
				{
					DataToRemove[removeNumber] = itor.Key;
					++removeNumber;
				}
				itor.Value.DidDrawLastFrame = false;
			}
			for (int index = 0; index < removeNumber; ++index)
			{
				DestoryObj(DataToRemove[index]);
			}
		}
	}

	public BuildingTipsManager()
	{
        // Every new manager replaces Current, but the drawer and its two prefabs are set up only
        // once.
        Current = this;
        if (BuildingTipDrawer.Singleton == null)
        {
            new BuildingTipDrawer();
            BuildingTipDrawer.Singleton.AddPrefab(6, Resources.Load("Tip_KnightMove") as GameObject);
            BuildingTipDrawer.Singleton.AddPrefab(7, Resources.Load("Tip_FinishBattle") as GameObject);
            // Screen tips drawn without a parent end up under this panel.
            BuildingTipDrawer.Singleton.Root = UIWindowManager.Singleton.AnchorObject[(int)AnchorType.DynamicUI].gameObject.transform.FindChild("DrawRootPanel");
        }
    }

	public static BuildingTipsManager Current { get; private set; }


	/// <summary>
	/// Sizes the background from the non-empty labels and aligns the first label. The array needs
	/// at least one element, and every label's size is scaled by the first label's scale.
	/// </summary>
	private void SetWindowbk(UILabel[] lableArray, UISlicedSprite windowsbk, float boardX, float boardY, float peaceWidth)
	{
		float x = 0;
		float y = 0;

		float lengthMax = 0;
		float lengthSum = 0;

		float lableX = lableArray[0].transform.localScale.x;
		float lableY = lableArray[0].transform.localScale.y;

		for (int i = 0; i < lableArray.Length; ++i)
		{
			if (lableArray[i].text == string.Empty)
			{
				continue;
			}
			if (lableArray[i].relativeSize.x > lengthMax)
			{
				lengthMax = lableArray[i].relativeSize.x;
			}
			lengthSum += lableArray[i].relativeSize.y;
		}

		// Example: widest relativeSize.x 8, heights 1 and 1, label scale 20, boardX 30, boardY 10,
		// no peace width. Then x = 8*20+0+30 = 190 and y = 2*20+10 = 50, and the first label's top
		// goes to 25-5 = 20.
		x = lengthMax * lableX + peaceWidth + boardX;
		y = lengthSum * lableY + boardY;

		Vector3 scalseValue = windowsbk.gameObject.transform.localScale;
		scalseValue.x = x;
		scalseValue.y = y;
		windowsbk.gameObject.transform.localScale = scalseValue;

		// An empty first label adds nothing to y, so its top is raised by its own height.
		if (lableArray[0].text == string.Empty)
		{
			lableArray[0].Top(y / 2 - boardY / 2 + lableArray[0].Height());
		}
		else
		{
			lableArray[0].Top(y / 2 - boardY / 2);
		}
	}

	/// <summary>
	/// Places the board at local X x, local Z z and height 4 with no parent. The other overloads
	/// parent it to the building at height 12.
	/// </summary>
	public GameObject DrawTipBoard(float x, float z, string id, string buildingName, string playerName)
	{

		GameObject drawObj = DynamicTerrain.CreateObj("BuildingTips", ModelType.Build);

		if (null == drawObj)
		{
			return null;
		}

		UILabel BuildName = drawObj.transform.FindChild("BuildingName").gameObject.GetComponent<UILabel>();
		BuildName.text = buildingName;

		UILabel playerNameLable = drawObj.transform.FindChild("PlayerName").gameObject.GetComponent<UILabel>();
		playerNameLable.text = string.Format("{0}", playerName);

		UISlicedSprite wingdows = drawObj.transform.FindChild("SlicedSprite (Option_Window_frame_language_up)").gameObject.GetComponent<UISlicedSprite>();
		UILabel[] tmp = new UILabel[] { BuildName, playerNameLable };
		SetWindowbk(tmp, wingdows, 30, 10, 0);

		playerNameLable.Top(BuildName.Top());
		drawObj.transform.LocalPositionY(4f);
		drawObj.transform.LocalPositionX(x);
		drawObj.transform.LocalPositionZ(z);
		// LookAt aims the forward axis at the camera, and the 180-degree turn then shows the
		// board's front to it.
		drawObj.transform.LookAt(Camera.main.transform, Camera.main.transform.rotation * Vector3.up);
		drawObj.transform.Rotate(0, 180, 0);

		return drawObj;
	}

	public GameObject DrawTipBoard(GameObject buildingObj, string id, string buildingName, string playerName)
	{

		GameObject drawObj = DynamicTerrain.CreateObj("BuildingTips", ModelType.Build);

		if (null == drawObj)
		{
			return null;
		}


		UILabel BuildName = drawObj.transform.FindChild("BuildingName").gameObject.GetComponent<UILabel>();
		BuildName.text = buildingName;


		UILabel playerNameLable = drawObj.transform.FindChild("PlayerName").gameObject.GetComponent<UILabel>();
		playerNameLable.text = string.Format("{0}", playerName);

		UISlicedSprite wingdows = drawObj.transform.FindChild("SlicedSprite (Option_Window_frame_language_up)").gameObject.GetComponent<UISlicedSprite>();
		UILabel[] tmp = new UILabel[] { BuildName, playerNameLable };
		SetWindowbk(tmp, wingdows, 30, 10, 0);

		playerNameLable.Top(BuildName.Top());
		drawObj.transform.parent = buildingObj.transform;
		drawObj.transform.LocalPositionX(0f);
		drawObj.transform.LocalPositionY(12f);
		drawObj.transform.LocalPositionZ(0f);
		drawObj.transform.LookAt(Camera.main.transform, Camera.main.transform.rotation * Vector3.up);
		drawObj.transform.Rotate(0, 180, 0);

		return drawObj;
	}


	/// <summary>
	/// Fort tip with building name, user, alliance and avatar. The peace icon is shown only while
	/// the player's PeacePeriodTime is later than the current UTC time. While shown, its width
	/// widens the background.
	/// </summary>
	public GameObject DrawTipBoard(GameObject buildingObj, Int32 playerID, string id, string userName, string buildingName, string head, string alliance)
	{
		GameObject drawObj = DynamicTerrain.CreateObj("BuildingFortTips", ModelType.Build);
		if (null == drawObj)
		{
			return null;
		}


		UILabel BuildName = drawObj.transform.FindChild("BuildingName").gameObject.GetComponent<UILabel>();
		BuildName.text = buildingName;

		UILabel userNameLable = drawObj.transform.FindChild("UserName").gameObject.GetComponent<UILabel>();
		userNameLable.text = userName;

		UILabel allianceLable = drawObj.transform.FindChild("BulidingAlliance").gameObject.GetComponent<UILabel>();

		allianceLable.text = string.Format("{0}", alliance);

		UIFilledTexture headicon = drawObj.transform.FindChild<UIFilledTexture>("Head");
		headicon.spriteName = string.Format("Avatar_{0}", head);

		UISprite peace = drawObj.transform.FindChild("Peace").gameObject.GetComponent<UISprite>();

		UISlicedSprite wingdows = drawObj.transform.FindChild("SlicedSprite (Option_Window_frame_language_up)").gameObject.GetComponent<UISlicedSprite>();
	
		Data_PlayerSimple player = GameData.GameLogic.CurrentTerritory.GetPlayerByID(playerID);
		float peaceWidth = 0;
		// If no player is found, peaceWidth stays 0 and the icon keeps the active state it has in
		// the template.
		if (player != null)
		{
			if (player.PeacePeriodTime > DateTime.UtcNow)
			{
				peace.gameObject.SetActiveRecursively(true);
				peaceWidth = peace.transform.localScale.x;
			}
			else
			{
				peace.gameObject.SetActiveRecursively(false);
				peaceWidth = 0;
			}
		}


		UILabel[] tmp = new UILabel[] { BuildName, userNameLable, allianceLable};
		SetWindowbk(tmp, wingdows, 45, 10, peaceWidth);

		userNameLable.Top(BuildName.Top());
		allianceLable.Top(userNameLable.Top());

		// Pins the peace icon above the window's top edge, higher by half its height plus 5, and 5
		// units in from the right edge.
		peace.transform.LocalPositionY(wingdows.Top() + (peace.transform.localScale.y / 2) + 5);
		peace.transform.LocalPositionX(wingdows.Right() - 5);

		drawObj.transform.parent = buildingObj.transform;
		drawObj.transform.LocalPositionX(0f);
		drawObj.transform.LocalPositionY(12f);
		drawObj.transform.LocalPositionZ(0f);
		drawObj.transform.LookAt(Camera.main.transform, Camera.main.transform.rotation * Vector3.up);
		drawObj.transform.Rotate(0, 180, 0);

		return drawObj;
	}

	/// <summary>
	/// Resource tip. The More icon is always hidden, and head, base and frame appear only with a
	/// non-empty headSprite. The up arrow uses the gray sprite unless boosts is true.
	/// </summary>
	public GameObject DrawTipBoard(GameObject buildingObj, string id, string headSprite, bool showMore, BuildingType buildType, bool boosts)
	{
		GameObject drawObj = DynamicTerrain.CreateObj("HarversterHelpTips", ModelType.Build);

		if (null == drawObj)
		{
			return null;
		}

		// More 
		UIFilledTexture moreicon = drawObj.transform.FindChild<UIFilledTexture>("More");
		moreicon.gameObject.SetActiveRecursively(false);
		// Head
		UIFilledTexture headicon = drawObj.transform.FindChild<UIFilledTexture>("Head");
		headicon.spriteName = headSprite;
		headicon.gameObject.SetActiveRecursively(!string.IsNullOrEmpty(headSprite));
		//Base
		UISprite baseicon = drawObj.transform.FindChild<UISprite>("Base");
		baseicon.gameObject.SetActiveRecursively(!string.IsNullOrEmpty(headSprite));
		//Frame
		UIFilledTexture frame = drawObj.transform.FindChild<UIFilledTexture>("Frame");
		frame.gameObject.SetActiveRecursively(!string.IsNullOrEmpty(headSprite));
		//up
		UISprite upicon = drawObj.transform.FindChild("Up").gameObject.GetComponent<UISprite>();
		upicon.spriteName = boosts ? "an arrow pointing upward icon" : "an arrow pointing upward icon_gray";

		string name = "Food";
		// Types other than CropField, Mine and LumberMill map to PreciousStone. Mine, for example,
		// gives the sprite "Quest_Reward_Ore".
		switch (buildType)
		{
			case BuildingType.CropField:
				name = "Food";
				break;
			case BuildingType.Mine:
				name = "Ore";
				break;
			case BuildingType.LumberMill:
				name = "Wood";
				break;
			case BuildingType.PreciousstoneMine:
			default:
				name = "PreciousStone";
				break;
		}

		UISprite baseIcon = drawObj.transform.FindChild<UISprite>("IconResources");
		baseIcon.spriteName = "Quest_Reward_" + name;

		drawObj.transform.parent = buildingObj.transform;
		drawObj.transform.LocalPositionX(0f);
		drawObj.transform.LocalPositionY(12f);
		drawObj.transform.LocalPositionZ(0f);
		drawObj.transform.LookAt(Camera.main.transform, Camera.main.transform.rotation * Vector3.up);
		drawObj.transform.Rotate(0, 180, 0);

		return drawObj;
	}
	/// <summary>
	/// Barbarian village tip. The More icon follows showMore, and the avatar parts show only with a
	/// non-empty headSprite. isOK true picks the second bounty notice sprite.
	/// </summary>
	public GameObject DrawTipBroad(GameObject buildingObj, string id, string headSprite, bool showMore, bool isOK)
	{
		GameObject drawObj = DynamicTerrain.CreateObj("BarbarianVillageTips", ModelType.Build);

		if (null == drawObj)
		{
			return null;
		}
		// More 
		UIFilledTexture moreicon = drawObj.transform.FindChild<UIFilledTexture>("More");
		moreicon.gameObject.SetActiveRecursively(showMore);
		// Head
		UIFilledTexture headicon = drawObj.transform.FindChild<UIFilledTexture>("Head");
		headicon.spriteName = headSprite;
		headicon.gameObject.SetActiveRecursively(!string.IsNullOrEmpty(headSprite));
		//Base
		UISprite baseicon = drawObj.transform.FindChild("Base").gameObject.GetComponent<UISprite>();
		baseicon.gameObject.SetActiveRecursively(!string.IsNullOrEmpty(headSprite));
		//Frame
		UIFilledTexture frame = drawObj.transform.FindChild<UIFilledTexture>("Frame");
		frame.gameObject.SetActiveRecursively(!string.IsNullOrEmpty(headSprite));
		//up
		UISprite upicon = drawObj.transform.FindChild("Up").gameObject.GetComponent<UISprite>();
		upicon.spriteName = isOK ? "A bounty notice_2" : "A bounty notice_1";

		drawObj.transform.parent = buildingObj.transform;
		drawObj.transform.LocalPositionX(0f);
		drawObj.transform.LocalPositionY(12f);
		drawObj.transform.LocalPositionZ(0f);
		drawObj.transform.LookAt(Camera.main.transform, Camera.main.transform.rotation * Vector3.up);
		drawObj.transform.Rotate(0, 180, 0);

		return drawObj;
	}

	/// <summary>
	/// Must be called every frame to keep the tip, because the drawer's Update removes it after a
	/// frame without a call. Repeated calls with the same id reuse one widget.
	/// </summary>
	public void DrawKnightMoveTip(string id, Int32 x, Int32 y, string state, string time)
	{
		var data = BuildingTipDrawer.Singleton.DrawPrefab(id, x, y,(int)TipType.TipKnightMove, null);       
		if (data != null)
		{
			UISlicedSprite uiSprite = data.uiWidget.transform.FindChild("SlicedSprite (group_bk_sliced)").gameObject.GetComponent<UISlicedSprite>();
			UILabel stateLabel = data.uiWidget.transform.FindChild("State").gameObject.GetComponent<UILabel>(); ;
			UILabel timeLabel = data.uiWidget.transform.FindChild("Time").gameObject.GetComponent<UILabel>(); ;
			stateLabel.text = state;
			timeLabel.text = time;
			Vector2 size = new Vector2();
			Vector3 spriteScale = new Vector3();
			spriteScale = uiSprite.gameObject.transform.localScale;
			// With no state text, the background fits the time label alone plus 30 by 20 padding
			// and moves to y -11. A time label with scale 18 and relativeSize (4, 1) gives 102 by
			// 38.
			if (string.IsNullOrEmpty(state))
			{
				size.x = timeLabel.gameObject.transform.localScale.x * timeLabel.relativeSize.x + 30f;
				size.y = timeLabel.gameObject.transform.localScale.y * timeLabel.relativeSize.y + 20f;
				uiSprite.gameObject.transform.LocalPositionY(-11);
			}
			else
			{
				// Otherwise the width follows whichever string has more characters, and the height
				// keeps the current scale.
				UILabel longer = state.Length > time.Length ? stateLabel : timeLabel;
				size.x = longer.gameObject.transform.localScale.x * longer.relativeSize.x + 30f;
				size.y = spriteScale.y;
				uiSprite.gameObject.transform.LocalPositionY(0);
			}
			spriteScale = new Vector3(size.x, size.y, spriteScale.z);
			uiSprite.gameObject.transform.localScale = spriteScale;  
		}
	}
	/// <summary>
	/// Like DrawKnightMoveTip, this must be repeated every frame or the tip is removed.
	/// </summary>
	public void DrawFinishBattle(string id, Int32 x, Int32 y, string time)
	{
		var data = BuildingTipDrawer.Singleton.DrawPrefab(id, x, y, (int)TipType.FinishBattle, null);
		if (data != null)
		{
			UILabel timeLable = data.uiWidget.transform.FindChild("lb_finishBattle").gameObject.GetComponent<UILabel>();
			timeLable.text = time;
		}
	}

	/// <summary>
	/// Call after the frame's tip draws, so that only tips not drawn this frame are removed.
	/// </summary>
	public void Update()
	{
		BuildingTipDrawer.Singleton.Update();
	}
};
