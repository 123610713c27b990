/*
 * Runs a waiting screen that tracks GameData.Instance.LoadProgress and, ten seconds after it
 * opens, reveals a mini-game in which eight buildings are built one at a time. OnShow resets the
 * timers and hides the mini-game. OnUpdate then drives everything per frame: it hides the window
 * ten seconds after progress reaches 1, shows the mini-game once, and steps each ItemBuilding
 * through its states. A click makes the flashing building the selection through SelectItem, which
 * starts it building. When the building succeeds, FlashNext flashes the next entry of Buildings,
 * so list order sets the play order.
 */
using UnityEngine;
using System.Collections.Generic;

public class UI_WaitingPage : UIGameWindow
{
    /// <summary>
    /// Roots of the eight building slots, found by name in OnCreate; the slot number, not the field
    /// order, decides which building type and click index each slot gets.
    /// </summary>
    Transform Building2;

    Transform Building1;

    Transform Building3;

    Transform Building7;

    Transform Building8;

    Transform Building6;

    Transform Building4;

    Transform Building5;

    UISlicedSprite npc_pic;

    UISlicedSprite npc_bk;

    UILabel title;

    UISlicedSprite title_bk;

    UISlider LoadingSlider;

    UILabel loading_name;

    UILabel loading_finished;
    Transform Townhall;

    Transform RightArrow;

    Transform Tip;

    Transform dailog;

    /// <summary>
    /// Found on the same "title" object as the title label, so the text it plays is typed into that
    /// label.
    /// </summary>
    AocTypewriterEffect TypeWriter;

    /// <summary>
    /// Wraps one building slot: it keeps the slot's child sprites and shows only the ones that
    /// match its current state.
    /// </summary>
    public class ItemBuilding
    {
        /// <summary>
        /// A building moves from Normal to Flash when it is next to build, to BeginBuilding when
        /// clicked, to Building while its slider fills over two seconds, and to Success when done.
        /// </summary>
        public enum ActionState
        {
            Normal,
            Flash,
            BeginBuilding,
            Building,
            Success,
        }
        UISlicedSprite buildingstroke;

        UISlicedSprite building;

        UISlicedSprite Shelf;

        UISlicedSprite Active;

        UISlider Slider;

        UISprite Light;

        ActionState _state;

        bool _isSelected;
        /// <summary>
        /// Init runs first because the State setter touches the child sprites that Init looks up;
        /// setting Normal leaves only the stroke outline visible.
        /// </summary>
        public ItemBuilding(BuildingType type, Transform building)
        {
            this.BType = type;
            Init(building);
            State = ActionState.Normal;
        }
        /// <summary>
        /// Zero means the current state has not been stamped yet; the State setter resets it to
        /// zero so OnUpdate can record the first frame spent in each new state.
        /// </summary>
        public float StartTime{ get; set; }
        public Transform Building{ get; set; }

        /// <summary>
        /// Picks a localized title key by building type; the typewriter plays it when building
        /// starts and when a finished building is selected again.
        /// </summary>
        public string Title
        {
            get
            {
                string sid = string.Empty;
                switch (BType)
                {
                    case BuildingType.Embassy:
                        sid = "TEXT_Facebook_building_Embassy";
                        break;
                    case BuildingType.Blacksmith:
                        sid = "TEXT_Facebook_building_Blacksmith";
                        break;
                    case BuildingType.Tavern:
                        sid = "TEXT_Facebook_building_Tavern";
                        break;
                    case BuildingType.KnightsHall:
                        sid = "TEXT_Facebook_building_Knights Hall";
                        break;
                    case BuildingType.House:
                        sid = "TEXT_Facebook_building_Housing";
                        break;
                    case BuildingType.WarInstitute:
                        sid = "TEXT_Facebook_building_War Institute";
                        break;
                    case BuildingType.Ore_Warehouse:
                        sid = "TEXT_Facebook_building_Warehouse";
                        break;
                    case BuildingType.Barracks:
                        sid = "TEXT_Facebook_building_Barracks";
                        break;
                }
                return GameData.Language[sid];
            }
        }
        /// <summary>
        /// Hover text follows the state: the building name once built, a click prompt naming the
        /// building while it flashes, a building notice while it builds, and the locked text for
        /// Normal and BeginBuilding.
        /// </summary>
        public string Tip
        {
            get
            {
                switch (State)
                {
                    case ActionState.Success:
                        return Global_Func.GetBuildingName(BType);
                    case ActionState.Flash:
                        return string.Format(GameData.Language["TEXT_Facebook_building_Click"], Global_Func.GetBuildingName(BType));
                    case ActionState.Building:
                        return GameData.Language["TEXT_Facebook_building_Building"];
                    default:
                        return GameData.Language["TEXT_Facebook_building_Locked"];
                }
            }
        }

        /// <summary>
        /// Returns a portrait sprite name for npc_pic by adding the chosen name to a fixed prefix;
        /// two types share one portrait, and unlisted types fall back to the default.
        /// </summary>
        public string NPC
        {
            get
            {
                string NPC = string.Empty;
                switch(BType)
                {
                    case BuildingType.Embassy:
                        NPC = "Baldric";
                        break;
                    case BuildingType.Blacksmith:
                        NPC = "Ulric";
                        break;
                    case BuildingType.Tavern:
                        NPC = "Jelia";
                        break;
                    case BuildingType.KnightsHall:
                        NPC = "Terribidalus";
                        break;
                    case BuildingType.House:
                        NPC = "Nicolas";
                        break;
                    case BuildingType.WarInstitute:
                        NPC = "Caroline";
                        break;
                    case BuildingType.Ore_Warehouse:
                        NPC = "Percival";
                        break;
                    case BuildingType.Barracks:
                        NPC = "Ulric";
                        break;
                    default:
                        NPC = "Nicolas";
                        break;
                }
                return "Quest_NPC_" + NPC;
            }
        }
        /// <summary>
        /// Child names must match the hierarchy under the slot; the State, IsSelected and
        /// SetActived setters toggle these objects directly.
        /// </summary>
        public void Init(Transform building)
        {
            Building = building;
            buildingstroke = building.transform.FindChild<UISlicedSprite>("buildingstroke");
            this.building = building.transform.FindChild<UISlicedSprite>("building");
            Shelf = building.transform.FindChild<UISlicedSprite>("Shelf");
            Active = building.transform.FindChild<UISlicedSprite>("Active");
            Slider = building.transform.FindChild<UISlider>("Slider");
            Light = building.transform.FindChild<UISprite>("Light");
        }


        /// <summary>
        /// OnUpdate writes the elapsed seconds divided by two here, so the slider goes from 0 to 1
        /// over the two-second build.
        /// </summary>
        public float SliderValue
        {
            get
            {
                return Slider.sliderValue;
            }
            set
            {
                Slider.sliderValue = value;
            }
        }

        public BuildingType BType{ get; set; }

        /// <summary>
        /// Every assignment, even of the same state, reactivates the whole slot, resets StartTime
        /// and hides all parts. It then shows the stroke for Normal, Flash and BeginBuilding, the
        /// shelf and slider for Building, or the finished sprite for Success. Light is left alone,
        /// so a selection highlight survives a state change.
        /// </summary>
        public ActionState State
        {
            get
            {
                return _state;
            }
            set
            {
                _state = value;
                Building.gameObject.SetActiveRecursively(true);
                StartTime = 0f;
                building.gameObject.SetActiveRecursively(false);
                Shelf.gameObject.SetActiveRecursively(false);
                buildingstroke.gameObject.SetActiveRecursively(false);
                Active.gameObject.SetActiveRecursively(false);
                Slider.gameObject.SetActiveRecursively(false);
                switch (_state)
                {
                    case ActionState.Normal:
                    case ActionState.Flash:
                    case ActionState.BeginBuilding:
                        buildingstroke.gameObject.SetActiveRecursively(true);
                        break;
                    case ActionState.Building:
                        Shelf.gameObject.SetActiveRecursively(true);
                        Slider.gameObject.SetActiveRecursively(true);
                        break;
                    case ActionState.Success:
                        building.gameObject.SetActiveRecursively(true);
                        break;
                }
            }
        }
        /// <summary>
        /// Write-only switch for the Active overlay that OnUpdate blinks while the building
        /// flashes; the State setter turns it off again.
        /// </summary>
        public bool SetActived
        {
            set
            {
                Active.gameObject.SetActiveRecursively(value);
            }
        }
        /// <summary>
        /// The Light child is the visible highlight for the selected building.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                Light.gameObject.SetActiveRecursively(value);
                _isSelected = value;
            }
        }
        /// <summary>
        /// Deactivates the slot root; the next State assignment turns it back on.
        /// </summary>
        public void Hide()
        {
            Building.gameObject.SetActiveRecursively(false);
        }
    }

    bool _IsTownhallSelected;

    /// <summary>
    /// Looks up the Light child on every assignment and mirrors the flag onto it.
    /// </summary>
    public bool IsTownhallSelected
    {
        get
        {
            return _IsTownhallSelected;
        }
        set
        {
            _IsTownhallSelected = value;
            var Light = Townhall.transform.FindChild<UISprite>("Light");
            Light.gameObject.SetActiveRecursively(value);
        }
    }

    /// <summary>
    /// Indexes outside Buildings are ignored, and the SelectItem setter may still refuse the item.
    /// </summary>
    public void SelectIndex(int index)
    {
        if(index >= 0 && index < Buildings.Count)
        {
            SelectItem = Buildings[index];
        }
    }

    ItemBuilding _select;
    /// <summary>
    /// Finds the panel children by name, builds Buildings in play order, and wires the click and
    /// hover handlers; Buildings must exist before OnShow or OnUpdate use it.
    /// </summary>
    public override void OnCreate()
    {
        base.OnCreate();
        DeleteAfterHideInSmallMemMode = true;
        Building2 = mNGUIPanel.transform.FindChild("Building2");
        Building1 = mNGUIPanel.transform.FindChild("Building1");
        Building3 = mNGUIPanel.transform.FindChild("Building3");
        Building7 = mNGUIPanel.transform.FindChild("Building7");
        Building8 = mNGUIPanel.transform.FindChild("Building8");
        Building6 = mNGUIPanel.transform.FindChild("Building6");
        Building4 = mNGUIPanel.transform.FindChild("Building4");
        Building5 = mNGUIPanel.transform.FindChild("Building5");

        // The NPC portrait and its background sit under the inner panel; the other widgets sit
        // directly under the window root.
        var Panel = mNGUIPanel.transform.FindChild<UIPanel>("Panel");
        npc_bk = Panel.transform.FindChild<UISlicedSprite>("npc_bk");
        npc_pic = Panel.transform.FindChild<UISlicedSprite>("npc_pic");
        title = mNGUIPanel.transform.FindChild<UILabel>("title");
        TypeWriter = mNGUIPanel.transform.FindChild<AocTypewriterEffect>("title");
        title_bk = mNGUIPanel.transform.FindChild<UISlicedSprite>("title_bk");
        LoadingSlider = mNGUIPanel.transform.FindChild<UISlider>("LoadingSlider");
        loading_name = mNGUIPanel.transform.FindChild<UILabel>("loading_name");
        loading_finished = mNGUIPanel.transform.FindChild<UILabel>("loading_finished");
        RightArrow = mNGUIPanel.transform.FindChild("RightArrow");
        Tip = mNGUIPanel.transform.FindChild("Tip");
        Townhall = mNGUIPanel.transform.FindChild("Townhall");
        Buildings = new List<ItemBuilding>();
        dailog = mNGUIPanel.transform.FindChild("dailog");
        // The order of these adds is the order in which FlashNext offers the buildings, and it
        // must match the indexes passed to SelectIndex below.
        Buildings.Add(new ItemBuilding(BuildingType.House, Building1));
        Buildings.Add(new ItemBuilding(BuildingType.Barracks, Building2));
        Buildings.Add(new ItemBuilding(BuildingType.Blacksmith, Building3));
        Buildings.Add(new ItemBuilding(BuildingType.KnightsHall, Building4));
        Buildings.Add(new ItemBuilding(BuildingType.Tavern, Building5));
        Buildings.Add(new ItemBuilding(BuildingType.Ore_Warehouse, Building6));
        Buildings.Add(new ItemBuilding(BuildingType.WarInstitute, Building7));
        Buildings.Add(new ItemBuilding(BuildingType.Embassy, Building8));
        // Each constant index names the list entry for this slot, so Building1 maps to House at
        // index 0.
        UIToolkits.AddChildComponentMouseClick(Building1.gameObject, delegate (object s, UIMouseClick.ClickArgs e)
        {
            SelectIndex(0);
        });
        UIToolkits.AddChildComponentMouseClick(Building2.gameObject, delegate (object s, UIMouseClick.ClickArgs e)
        {
            SelectIndex(1);
        });
        UIToolkits.AddChildComponentMouseClick(Building3.gameObject, delegate (object s, UIMouseClick.ClickArgs e)
        {
            SelectIndex(2);
        });
        UIToolkits.AddChildComponentMouseClick(Building4.gameObject, delegate (object s, UIMouseClick.ClickArgs e)
        {
            SelectIndex(3);
        });
        UIToolkits.AddChildComponentMouseClick(Building5.gameObject, delegate (object s, UIMouseClick.ClickArgs e)
        {
            SelectIndex(4);
        });
        UIToolkits.AddChildComponentMouseClick(Building6.gameObject, delegate (object s, UIMouseClick.ClickArgs e)
        {
            SelectIndex(5);
        });
        UIToolkits.AddChildComponentMouseClick(Building7.gameObject, delegate (object s, UIMouseClick.ClickArgs e)
        {
            SelectIndex(6);
        });
        UIToolkits.AddChildComponentMouseClick(Building8.gameObject, delegate (object s, UIMouseClick.ClickArgs e)
        {
            SelectIndex(7);
        });

        // The town hall only changes the text, portrait and highlights; it bypasses SelectItem, so
        // the stored building selection stays.
        UIToolkits.AddChildComponentMouseClick(Townhall.gameObject, delegate (object s, UIMouseClick.ClickArgs e)
        {
            TypeWriter.Play(GameData.Language["TEXT_Facebook_building_TownHalll"], delegate
            {
            });
            npc_pic.spriteName = "Quest_NPC_Nicolas";
            foreach (var i in Buildings)
            {
                i.IsSelected = false;
            }
            IsTownhallSelected = true;
        });
        UIToolkits.AddChildComponentMouseHover(Townhall.gameObject, delegate (object s, UIMouseHover.HoverArgs e)
        {
            var xposition = new Vector3(Townhall.localPosition.x, Townhall.localPosition.y, -10);
            SetTip(xposition, Global_Func.GetBuildingName(BuildingType.TownCenter));
        });
        // Each hover handler gets its item through UserState and shows that item's state-dependent
        // tip at the slot's position.
        foreach (var i in Buildings)
        {
            UIToolkits.AddChildComponentMouseHover(i.Building.gameObject, delegate (object s, UIMouseHover.HoverArgs e)
            {
                var item = e.UserState as ItemBuilding;
                var xposition = new Vector3(item.Building.localPosition.x, item.Building.localPosition.y, -10);
                SetTip(xposition, item.Tip);
            }).UserState = i;
        }
        // At 90 characters per second, a 45-character title types out in half a second.
        TypeWriter.charsPerSecond = 90;
    }

    /// <summary>
    /// The setter refuses to leave a current selection that has not reached Success, and this holds
    /// for null too. Otherwise it accepts only null or an item in Flash or Success. For example,
    /// while House is building, a click on Barracks is ignored. Once House succeeds and Barracks
    /// flashes, the same click moves the highlight and starts Barracks.
    /// </summary>
    public ItemBuilding SelectItem
    {
        get
        {
            return _select;
        }
        set
        {
            if (_select != value && _select != null && (_select.State != ItemBuilding.ActionState.Success))
            {
                return;
            }
            if (value != null && (value.State != ItemBuilding.ActionState.Flash && value.State != ItemBuilding.ActionState.Success))
            {
                return;
            }
            if (_select != null)
            {
                _select.IsSelected = false;
            }
            if (value != null)
            {
                value.IsSelected = true;
            }
            // Any accepted assignment clears the town hall highlight, even when value is null.
            IsTownhallSelected = false;
            _select = value;
            if (_select != null)
            {
                // A finished building replays its title and portrait; a flashing one starts
                // building, and OnUpdate takes over from BeginBuilding.
                if (_select.State == ItemBuilding.ActionState.Success)
                {
                    TypeWriter.Play(_select.Title, delegate
                    {
                    });
                    npc_pic.spriteName = _select.NPC;
                }
                else
                {
                    _select.State = ItemBuilding.ActionState.BeginBuilding;
                }
            }
        }
    }
    public string LoadingName
    {
        set
        {
            loading_name.text = value;
        }
    }
    public string LoadingFnished
    {
        set
        {
            loading_finished.text = value;
        }
    }
    /// <summary>
    /// -1 means the exit timer is not armed; any other value is the time at which OnUpdate hides
    /// the window.
    /// </summary>
    float WaitToStart = -1f;
    /// <summary>
    /// -1 means not yet stamped and -2 means the mini-game was already shown; any other value is
    /// the time the countdown started.
    /// </summary>
    float showMinigameTime = -1f;
    /// <summary>
    /// Time of the last SetTip call; OnUpdate hides the tip three seconds after it.
    /// </summary>
    float LastTime;
    /// <summary>
    /// Flashes the entry after the current selection and puts RightArrow 130 units left of it and
    /// 20 above it. For example, with Buildings[2] selected, Buildings[3] flashes. With no
    /// selection the index stays -1, so Buildings[0] flashes. After the last entry nothing changes.
    /// </summary>
    void FlashNext()
    {
        var index = -1;
        if (_select != null)
        {
            index = Buildings.IndexOf(_select);
            if (index < Buildings.Count - 1)
            {
                Buildings[index + 1].State = ItemBuilding.ActionState.Flash;
                RightArrow.gameObject.SetActiveRecursively(true);
                RightArrow.localPosition = new Vector3(Buildings[index + 1].Building.localPosition.x - 130, Buildings[index + 1].Building.localPosition.y + 20, -10);
            }
        }
        else
        {
            Buildings[index + 1].State = ItemBuilding.ActionState.Flash;
            RightArrow.gameObject.SetActiveRecursively(true);
            RightArrow.localPosition = new Vector3(Buildings[index + 1].Building.localPosition.x - 130, Buildings[index + 1].Building.localPosition.y + 20, -10);
        }
    }
    /// <summary>
    /// Moves the selection to the first or next building; it returns false only when the selection
    /// is already last, even if the setter refuses the move.
    /// </summary>
    bool Next()
    {
        if (SelectItem == null)
        {
            SelectItem = Buildings[0];
        }
        else
        {
            var index = Buildings.IndexOf(SelectItem);
            if (index < Buildings.Count - 1)
            {
                SelectItem = Buildings[index + 1];
            }
            else
                return false;
        }
        return true;
    }
    public List<ItemBuilding> Buildings { get; set; }
    /// <summary>
    /// Each frame it handles the exit timer, the one-time mini-game start, the progress bar, the
    /// tip timeout and the per-building state steps.
    /// </summary>
    public override void OnUpdate()
    {
        base.OnUpdate();
        // For example, if progress reaches exactly 1 at time 50, the window hides on the first
        // frame after 60.
        if (GameData.Instance.LoadProgress == 1f)
        {
            if (WaitToStart == -1f)
            {
                WaitToStart = Time.realtimeSinceStartup + 10f;
            }
            else if (WaitToStart < Time.realtimeSinceStartup)
            {
                HideWindow();
                return;
            }
        }

        // The first frame stamps the time; ten seconds later the mini-game opens once and, with no
        // selection, FlashNext flashes Buildings[0].
        if (showMinigameTime == -1f)
        {
            showMinigameTime = Time.realtimeSinceStartup;
        }
        else if (showMinigameTime != -2f)
        {
            if (showMinigameTime + 10f < Time.realtimeSinceStartup)
            {
                showMinigameTime = -2f;
                ShowMiniGame();
                FlashNext();
            }
        }
        LoadingSlider.sliderValue = GameData.Instance.LoadProgress;
        // Assigning false on every frame keeps the tip hidden until SetTip shows it again.
        if (LastTime + 3f < Time.realtimeSinceStartup)
        {
            IsShowTip = false;
        }
        // These are separate ifs, so a state set by one block is handled by the next block in the
        // same frame.
        foreach (var i in Buildings)
        {
            // BeginBuilding lasts two frames: the first stamps StartTime and hides the arrow, and
            // the second switches to Building, whose setter resets StartTime to zero.
            if (i.State == ItemBuilding.ActionState.BeginBuilding)
            {
                if (i.StartTime == 0f)
                {
                    RightArrow.gameObject.SetActiveRecursively(false);
                    i.StartTime = Time.realtimeSinceStartup;
                }
                else
                {
                    i.State = ItemBuilding.ActionState.Building;
                }
            }
            if (i.State == ItemBuilding.ActionState.Building)
            {
                // The first Building frame stamps the time and shows the building's title,
                // portrait and tip; later frames fill the slider.
                if (i.StartTime == 0f)
                {
                    i.StartTime = Time.realtimeSinceStartup;
                    TypeWriter.Play(i.Title, delegate
                    {
                    });
                    npc_pic.spriteName = i.NPC;
                    var xposition = new Vector3(i.Building.localPosition.x, i.Building.localPosition.y, -10);
                    SetTip(xposition, i.Tip);
                }
                else
                {
                    // For example, 1.2 seconds after the stamp the slider reads 0.6; at 2 seconds
                    // the building succeeds and the entry after the selection starts flashing.
                    i.SliderValue = (Time.realtimeSinceStartup - i.StartTime) / 2f;
                    if (Time.realtimeSinceStartup - i.StartTime >= 2f)
                    {
                        RightArrow.gameObject.SetActiveRecursively(false);
                        i.State = ItemBuilding.ActionState.Success;
                        FlashNext();
                    }
                }
            }
            if (i.State == ItemBuilding.ActionState.Flash)
            {
                if (i.StartTime == 0f)
                {
                    i.StartTime = Time.realtimeSinceStartup;
                }
                else
                {
                    // For example, 0.53 seconds gives 5, so Active shows, and 0.61 gives 6, so it
                    // hides; the overlay is on for 0.1 of every 0.5 seconds.
                    i.SetActived = (int)((Time.realtimeSinceStartup - i.StartTime) * 10f) % 5 == 0;
                }
            }
        }
    }
    /// <summary>
    /// Resets the timers and building states each time the window opens; OnHide clears the
    /// selection instead.
    /// </summary>
    public override void OnShow()
    {
        base.OnShow();
        if(GameData.Loading.IsLoading())
            GameData.Loading.EndLoad();
        WaitToStart = -1f;
        showMinigameTime = -1f;
        LoadingName = "Waiting login...";
        title.text = string.Empty;
        // Setting Normal reactivates each slot, so HideMiniGame must run after this loop to keep
        // the buildings hidden until the countdown ends.
        foreach (var i in Buildings)
        {
            i.State = ItemBuilding.ActionState.Normal;
            i.IsSelected = false;
        }
        IsTownhallSelected = false;
        // Replaces the empty text set above with the default title.
        title.text = GameData.Language["TEXT_Facebook_building_Default"];
        HideMiniGame();        
    }
    /// <summary>
    /// Widens the background to the label width plus 30, moves the tip, and stamps LastTime so that
    /// OnUpdate hides it after three seconds.
    /// </summary>
    public void SetTip(Vector3 position, string tip)
    {
        var Label = Tip.FindChild<UILabel>("Label");
        var BG = Tip.FindChild<UISprite>("BG");
        Label.text = tip;
        BG.gameObject.transform.LocalScaleX(Label.Width() + 30);
        Tip.localPosition = position;
        IsShowTip = true;
        LastTime = Time.realtimeSinceStartup;
    }
    /// <summary>
    /// Goes through the SelectItem setter, so the selection stays if the current building has not
    /// reached Success.
    /// </summary>
    public override void OnHide()
    {
        base.OnHide();
        SelectItem = null;
    }
    bool _IsShowTip;
    /// <summary>
    /// Mirrors the flag onto the tip object's active state.
    /// </summary>
    public bool IsShowTip
    {
        get
        {
            return _IsShowTip;
        }
        set
        {
            _IsShowTip = value;
            Tip.gameObject.SetActiveRecursively(value);
        }
    }
    /// <summary>
    /// Hides the NPC area, the tip, the arrow, the town hall and every slot; dailog is left as it
    /// is.
    /// </summary>
    void HideMiniGame()
    {
        Tip.gameObject.SetActiveRecursively(false);
        npc_pic.gameObject.SetActiveRecursively(false);
        npc_bk.gameObject.SetActiveRecursively(false);
        title.gameObject.SetActiveRecursively(false);
        title_bk.gameObject.SetActiveRecursively(false);
        foreach (var i in Buildings)
        {
            i.Hide();
        }
        Townhall.gameObject.SetActiveRecursively(false);
        RightArrow.gameObject.SetActiveRecursively(false);
    }
    /// <summary>
    /// Hides dailog, resets every slot to Normal, which reactivates it, and shows the town hall and
    /// NPC area; OnUpdate then calls FlashNext to place the arrow.
    /// </summary>
    void ShowMiniGame()
    {
        dailog.gameObject.SetActiveRecursively(false);
        RightArrow.gameObject.SetActiveRecursively(true);
        foreach (var i in Buildings)
        {
            i.State = ItemBuilding.ActionState.Normal;
            i.IsSelected = false;
        }
        Townhall.gameObject.SetActiveRecursively(true);
        npc_pic.gameObject.SetActiveRecursively(true);
        npc_bk.gameObject.SetActiveRecursively(true);
        title.gameObject.SetActiveRecursively(true);
        title_bk.gameObject.SetActiveRecursively(true);
    }
}
