/*
 * Places a tutorial tip window beside a screen point, or in the BlackHole style darkens the whole
 * screen except a square around that point. SetWindowItem stores the localized text, portrait and
 * picture name, and ShowTip later lays the child panels out left to right and moves the window
 * next to the point, kept within the screen. For BlackHole, ShowTip instead starts TipAnimation,
 * which shrinks tipImageWidth (and in Right mode slides DrawTipPos) step by step, while OnGUI
 * draws around that square on every GUI pass. tipAnimVersion lets a newer ShowTip stop an older
 * animation, and Normal tips type their text once the show effect ends.
 */
using System.Collections;
using UnityEngine;

public class UI_FTUETipDrawer : UIWindowNGUI
{
    private const int arrowImageWidth = 34;
    private UILabel task_content;
    private ArrowTowardMode arrowTowardMode;
    private UIImageButton btn_ok;
    public int tipImageWidth = 200; //黑洞状态下图片宽度，随时间变化

    public Vector2 CenterPos;       //提示中心位置
    public FTUETipMode tipStyle;
    private Vector2 DrawTipPos = new Vector2();   //图片绘制当前位置
    /// <summary>
    /// Raised by every BlackHole ShowTip; a running TipAnimation compares its captured copy after
    /// each wait and exits on mismatch, so only the newest animation writes tipImageWidth and
    /// DrawTipPos.
    /// </summary>
    private int tipAnimVersion = 0;
    private bool tipAnimRunning = false;
    /// <summary>
    /// Target width of the current animation, kept so an interrupted shrink can be reset to it
    /// instead of to a half-shrunk, larger width.
    /// </summary>
    private int tipAnimEndWidth;
    private string mText;
    public string portraitName;
    public bool hasOKBtn = false;

    public string forceTipSide;
    public string tutorialPicName;

    public UI_FTUETipDrawer()
    {

    }

    public override void OnCreate()
    {
        // Same z of -300 that ShowTip later writes when it positions the window.
        UIToolkits.ChangePositionZ(this, -300);

        base.OnCreate();
        task_content = this.GetChildComponent<UILabel>("task_content");
        btn_ok = this.GetChildComponent<UIImageButton>("FTUE_btn_ok");

        AddChildComponentMouseClick("FTUE_btn_ok", (object sender, UIMouseClick.ClickArgs args) =>{
        });
    }

    public override void OnHide()
    {
    }

    public void SetWindowItem(string contentText, string npcIcon, string strTutorialPicName)
    {
        task_content.text = string.Empty;
        // An empty key gives empty mText, which makes ShowTip hide every panel and return early;
        // any other value is looked up in GameData.Language.
        if (contentText == string.Empty)
            this.mText = string.Empty;
        else
            this.mText = GameData.Language[contentText];
        this.portraitName = npcIcon;
        this.tutorialPicName = strTutorialPicName;
    }

    public override void OnShowEffectPlayOver()
    {
        base.OnShowEffectPlayOver();

        // Only Normal tips type the text; TutorialPicture tips get their label filled directly in
        // ShowTip.
        if (this.tipStyle == FTUETipMode.Normal)
        {
            var tw = this.task_content.GetComponent<AocTypewriterEffect>();
            tw.Play(this.mText, () =>
            {
            });
        }
    }

    public void ShowTip(Vector2 pos, bool checkPos, bool bResetText)
    {
        // Moves smaller than 5 pixels are ignored so the whole layout is not rebuilt for jitter. A
        // black hole's DrawTipPos is its corner, so its target is compared through CenterPos.
        if (checkPos && Vector2.Distance(tipStyle == FTUETipMode.BlackHole ? CenterPos : DrawTipPos, pos) < 5)
            return;
        // Both start at pos; BlackHole then replaces DrawTipPos with the square's top-left corner.
        DrawTipPos = pos;
        CenterPos = pos;

        Transform leftArrow = this.mUIObject.transform.FindChild("LeftArrow");
        Transform headPanel = this.mUIObject.transform.FindChild("HeadPanel");
        Transform DialogPanel = this.mUIObject.transform.FindChild("DialogPanel");
        Transform tutorialPicPanel = this.mUIObject.transform.FindChild("TutorialPicPanel");
        Transform rightArrow = this.mUIObject.transform.FindChild("RightArrow");
        BoxCollider box = this.mUIObject.GetComponent<BoxCollider>();


        // Empty text hides all children and the collider and returns before any layout or
        // black-hole animation.
        if (this.mText == string.Empty)
        {
            leftArrow.gameObject.SetActiveRecursively(false);
            tutorialPicPanel.gameObject.SetActiveRecursively(false);
            headPanel.gameObject.SetActiveRecursively(false);
            DialogPanel.gameObject.SetActiveRecursively(false);
            rightArrow.gameObject.SetActiveRecursively(false);
            btn_ok.gameObject.SetActiveRecursively(false);
            box.enabled = false;
            return;
        }

        //提示图片在屏幕中的相对位置
        if (this.forceTipSide == string.Empty)
        {
            if (DrawTipPos.x > (UnityEngine.Screen.width / 2))
                this.arrowTowardMode = ArrowTowardMode.Right;
            else
                this.arrowTowardMode = ArrowTowardMode.Left;
        }
        else
        {
            if (this.forceTipSide == "left")
                this.arrowTowardMode = ArrowTowardMode.Left;
            else if (this.forceTipSide == "right")
                this.arrowTowardMode = ArrowTowardMode.Right;
        }

        //黑洞，动态显示黑洞中央提示
        if (tipStyle == FTUETipMode.BlackHole)
        {
            // Re-showing with checkPos during a running shrink: tipAnimEndWidth 200 and current
            // width 350 resets tipImageWidth to 200, so the new animation targets 200.
            if (tipAnimRunning && checkPos)
                tipImageWidth = tipAnimEndWidth;
            tipAnimEndWidth = tipImageWidth;
            tipAnimVersion++;
            tipAnimRunning = true;
            // Top-left of the square: pos (500,300) and width 200 give DrawTipPos (400,200); the
            // width is halved with integer division.
            DrawTipPos = new Vector2(pos.x - tipImageWidth / 2, pos.y - tipImageWidth / 2);
            // The coroutine runs through AOCSettings.Singleton, and the return skips the panel
            // layout below.
            AOCSettings.Singleton.StartCoroutine(TipAnimation(pos));
            return;
        }

        Transform moveChildTrans = null;
        // Running x offset: each shown panel is moved to it and then adds its screen width, so
        // panels sit side by side.
        int curWidth = 0;

        //如果为左箭头，则打开,只有普通提示会有左箭头
        if (this.arrowTowardMode == ArrowTowardMode.Left && tipStyle == FTUETipMode.Normal)
        {
            UIToolkits.ChangePositionX(leftArrow, curWidth);
            curWidth += (int)UIToolkits.GetUIObjectScreenRect(leftArrow).width;
            leftArrow.gameObject.SetActiveRecursively(true);
            moveChildTrans = leftArrow;
        }
        else
            leftArrow.gameObject.SetActiveRecursively(false);

        // Picture tips hide the portrait and dialog panels and set hasOKBtn, which nothing in this
        // class sets back to false.
        if (this.tipStyle == FTUETipMode.TutorialPicture)
        {
            tutorialPicPanel.gameObject.SetActiveRecursively(true);
            headPanel.gameObject.SetActiveRecursively(false);
            DialogPanel.gameObject.SetActiveRecursively(false);

            UITexture tutorialPic_image = this.GetChildComponent<UITexture>("TutorialPicture");
            if (tutorialPicName != string.Empty)
                UI_Extensions.SetTexture(tutorialPic_image, GameData.GetIconByName(tutorialPicName));
            else
                tutorialPic_image.enabled = false;


            UIToolkits.ChangePositionX(tutorialPicPanel, curWidth);

            UILabel tutorialPic_Dialog_label = this.GetChildComponent<UILabel>("TutorialTextLabel");
            tutorialPic_Dialog_label.text = mText;

            curWidth += (int)UIToolkits.GetUIObjectScreenRect(tutorialPicPanel).width;

            this.hasOKBtn = true;

        }
        else
        {
            tutorialPicPanel.gameObject.SetActiveRecursively(false);
            //设置头像
            if (this.portraitName != string.Empty)
            {
                UIToolkits.ChangePositionX(headPanel, curWidth);
                curWidth += (int)UIToolkits.GetUIObjectScreenRect(headPanel).width;
                headPanel.gameObject.SetActiveRecursively(true);
                UIFilledTexture npcpic =this.GetChildComponent<UIFilledTexture>("npc_pic");
                // The portrait sprite name is the fixed prefix plus portraitName.
                npcpic.spriteName = "Quest_NPC_" + portraitName;
            }
            else
            {
                headPanel.gameObject.SetActiveRecursively(false);
            }

            DialogPanel.gameObject.SetActiveRecursively(true);
            UIToolkits.ChangePositionX(DialogPanel, curWidth);

            Rect rcTextLabelSize = UIToolkits.GetUIObjectScreenRect(DialogPanel);
            curWidth += (int)rcTextLabelSize.width;

        }
        if (this.hasOKBtn)
        {
            btn_ok.gameObject.SetActiveRecursively(true);
        }
        else
        {
            btn_ok.gameObject.SetActiveRecursively(false);
        }



        //如果是右箭头，则打开
        if (this.arrowTowardMode == ArrowTowardMode.Right && tipStyle == FTUETipMode.Normal)
        {
            UIToolkits.ChangePositionX(rightArrow, curWidth);
            curWidth += (int)UIToolkits.GetUIObjectScreenRect(rightArrow).width;
            rightArrow.gameObject.SetActiveRecursively(true);
            moveChildTrans = rightArrow;
        }
        else
            rightArrow.gameObject.SetActiveRecursively(false);




        Rect rc = this.GetRect();

        int totalWidth = curWidth;
        // Height comes from the window rect, except TutorialPicture, which uses its panel's
        // height.
        int totalHeight = (int)rc.height;

        if (this.tipStyle == FTUETipMode.TutorialPicture)
            totalHeight = (int)UIToolkits.GetUIObjectScreenRect(tutorialPicPanel).height;

        int targetX = (int)pos.x;
        int targetY = (int)pos.y;

        // Centres the tip vertically on pos: pos.y 400 and height 200 give targetY 300, measured
        // downward and negated when written to localPosition.
        targetY = (int)pos.y - totalHeight / 2;

        // Right puts the tip left of the point: pos.x 800, totalWidth 300, tipImageWidth 200 give
        // 800-300-100 = 400; Left gives pos.x + 100.
        if (this.arrowTowardMode == ArrowTowardMode.Right)
        {
            targetX = (int)pos.x - totalWidth;
            targetX -= this.tipImageWidth / 2;
        }
        else
        {
            targetX = (int)pos.x;
            targetX += this.tipImageWidth / 2;
        }

        int DialogTriangleHeight = 53;

        

        // An arrow exists only for Normal tips, so only they are clamped vertically here; the
        // arrow's local y is then adjusted so it still lines up with pos after the window moves.
        if (moveChildTrans != null)
        {

            if (targetY + totalHeight > UnityEngine.Screen.height)
            {
                targetY = UnityEngine.Screen.height - totalHeight;
                UIToolkits.ChangePositionY(moveChildTrans, -(UnityEngine.Screen.height - DialogTriangleHeight - targetY));
            }
            else if (targetY < 0)
            {
                targetY = 0;
                UIToolkits.ChangePositionY(moveChildTrans, 0);
            }
            else
            {
                UIToolkits.ChangePositionY(moveChildTrans, (int)(-(totalHeight - DialogTriangleHeight) / 2));
            }

            // The arrow's tween bobs it 5 pixels toward the point: +x for the right arrow, -x for
            // the left.
            AocTweenPosition moveChildTrans_tp = moveChildTrans.GetComponent<AocTweenPosition>();
            moveChildTrans_tp.from = moveChildTrans.localPosition;

            if (this.arrowTowardMode == ArrowTowardMode.Right)
                moveChildTrans_tp.to = new Vector3(moveChildTrans_tp.from.x + 5, moveChildTrans_tp.from.y, moveChildTrans_tp.from.z);
            else
                moveChildTrans_tp.to = new Vector3(moveChildTrans_tp.from.x - 5, moveChildTrans_tp.from.y, moveChildTrans_tp.from.z);

        }

        // Horizontal clamp for every style; a tip wider than the screen ends with a negative
        // targetX from the second branch.
        if (targetX < 0)
        {
            targetX = 0;
        }
        else if (targetX + totalWidth > UnityEngine.Screen.width)
        {
            targetX = UnityEngine.Screen.width - totalWidth;
        }

        AocTweenPosition aocTW1 = this.mUIObject.transform.GetComponent<AocTweenPosition>();
        this.mUIObject.transform.localPosition = new Vector3(targetX, -targetY, -300);

        aocTW1.to = new Vector3(targetX, -targetY, -300);
        // from equals to, so the tween holds the window at its new place rather than moving it
        // from an old one.
        aocTW1.from = aocTW1.to;

        box.enabled = false;
        
        // Clearing the label lets the typewriter retype the text from the start.
        if (bResetText)
            task_content.text = string.Empty;
    }

    private IEnumerator TipAnimation(Vector2 pos)
    {
        // Captured once; compared after every wait to detect a newer ShowTip.
        int version = tipAnimVersion;

        if (arrowTowardMode == ArrowTowardMode.Left)
        {
            // Start width is the larger distance from pos.x to a side edge: width 1024 and pos.x
            // 300 give 724. Speed (724-200)/15.000001 truncates to 34, so the loop runs about 15
            // steps of 0.02 s. DrawTipPos is left unchanged, so the square shrinks with its
            // top-left corner fixed.
            int startWid = (int)(UnityEngine.Screen.width - pos.x > pos.x ? UnityEngine.Screen.width - pos.x : pos.x);
            int endWid = tipImageWidth;

            int speed = (int)((startWid - tipImageWidth) / 15.000001f);

            while (startWid - speed > endWid)
            {
                startWid = startWid - speed;
                this.tipImageWidth = startWid;

                yield return new WaitForSeconds(0.02f);
                if (version != tipAnimVersion)
                    yield break;
            }

            // Snaps to the exact target, since the integer steps stop short of it.
            this.tipImageWidth = endWid;
        }
        else if (arrowTowardMode == ArrowTowardMode.Right)
        {
            // Right mode starts at half the screen width and a quarter-screen corner, moving the
            // corner toward DrawTipPos by truncated per-step deltas.
            int startWid = UnityEngine.Screen.width / 2;
            int endWid = tipImageWidth;


            //沿斜线运动
            Vector2 endPos = DrawTipPos;
            Vector2 startPos = new Vector2(Screen.width / 4, Screen.height / 4);
            int speed = (int)((startWid - tipImageWidth) / 15.000001f);
            int speedX = (int)((startPos.x - DrawTipPos.x) / 15.000001f);
            int speedY = (int)((startPos.y - DrawTipPos.y) / 15.000001f);
            while (startWid - speed > endWid)
            {
                startWid = startWid - speed;
                startPos.x -= speedX;
                startPos.y -= speedY;
                this.tipImageWidth = startWid;
                this.DrawTipPos = startPos;

                yield return new WaitForSeconds(0.02f);
                if (version != tipAnimVersion)
                    yield break;
            }

            this.tipImageWidth = endWid;
            // Snaps the corner to the computed spot, which the truncated steps may miss.
            this.DrawTipPos = endPos;
        }
        // Reached only on normal completion; an interrupted run exits above and leaves the flag to
        // the newer ShowTip, which sets it again.
        tipAnimRunning = false;
    }

    public override void OnGUI()
    {
        // Draws a band above the square, strips left and right of it, and a band below, with the
        // center texture in the square, so the five rects tile the screen in GUI coordinates.
        if (this.tipStyle == FTUETipMode.BlackHole)
        {
            Texture bg = GameData.GetIconByName("Quest_tip_background");
            Texture center = GameData.GetIconByName("Quest_tip_center");

            UnityEngine.GUI.DrawTexture(new Rect(0, 0, Screen.width, this.DrawTipPos.y), bg);
            UnityEngine.GUI.DrawTexture(new Rect(0, this.DrawTipPos.y, this.DrawTipPos.x, tipImageWidth), bg);
            UnityEngine.GUI.DrawTexture(new Rect(this.DrawTipPos.x, this.DrawTipPos.y, tipImageWidth, tipImageWidth), center);
            UnityEngine.GUI.DrawTexture(new Rect(this.DrawTipPos.x + tipImageWidth, this.DrawTipPos.y, Screen.width - this.DrawTipPos.x - tipImageWidth, tipImageWidth), bg);
            UnityEngine.GUI.DrawTexture(new Rect(0, this.DrawTipPos.y + tipImageWidth, Screen.width, Screen.height - this.DrawTipPos.y - tipImageWidth), bg);
        }
    }
}
