/*
 * Runs a scripted food-assembly scene as a chain of DOTween animations and callbacks.
 * ReadyMaterial brings caiBan and panzi in, then each SplitMaterialController is cut by one shared
 * knife instance (ShowKnife, OnKnifeComplete), and placing pieces on panzi through AddPieceToPan
 * moves the chain on to ShowTomato, ShowHam and StartMake. StartMake resets m_step, after which
 * AddPieceToCaiBan stacks the layers into sandwichContainer, with AddSauceOnBreak inserted after
 * the second layer. MakeSandwishOver, OnSandwishDragToAlex and ShowSandwishEated finish the scene
 * and call BreakSceneManager.GameOver. The counter m_step is shared by both phases, and its value
 * means something different in each.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class BreakGameViewController : MonoBehaviour {

    /// <summary>
    /// Faded in over the scene in StartMake to hide panzi while its children are switched on and it
    /// is moved off-screen.
    /// </summary>
    public Image mask;
    public SpriteRenderer table;
    public Transform caiBan;
    public Transform panzi;

    public SplitMaterialController breakController;
    public SplitMaterialController tomatoController;
    public SplitMaterialController hamController;
    public MianBaoJiTool mianBaojiTool;
    public Transform[] sauces;
    /// <summary>
    /// Indexed by the pingIndex worked out in AddSauceOnBreak, so this array and sauceSprite need
    /// at least three entries.
    /// </summary>
    public Sprite[] saucePingused;
    public Sprite[] sauceSprite;

    public KitchenKnifeTool knifeToolPrefab;
    public Transform sandwichContainer;
    public Transform alex;
    /// <summary>
    /// Set from the chosen sauce's name in AddSauceOnBreak and played in OnSandwishDragToAlex; it
    /// stays null if the name matches none of the three cases.
    /// </summary>
    private string m_alexAnimName;
    /// <summary>
    /// At most one knife exists at a time; null means the next ShowKnife instantiates a new one,
    /// and RemoveKnife clears it only after its slide-out finishes.
    /// </summary>
    private KitchenKnifeTool m_currentKnife;
    /// <summary>
    /// During cutting it counts finished cuts: 1 and 2 are the two bread cuts, 4 is tomato and 5 is
    /// ham (AddPieceToPan bumps it from 2 to 3). After StartMake it counts stacked layers from 1 to
    /// 6.
    /// </summary>
    private int m_step;
    public ParticleSystem sandwidhCompleteParticle;

    /// <summary>
    /// Counts completions of mianBaojiTool: the first exposes bakeBreakPiece and the second exposes
    /// bakeBreakPiece1 and removes the tool.
    /// </summary>
    private int m_bakeBreadCount;

	// Use this for initialization
    void Start() {

    }

    public void Init()
    {
        table.sprite = BasePageManager.cacheSprite ["Break/table.png"];
    }



    //准备初始状态
    public void ReadyMaterial()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0);
        // caiBan lands after 1s and panzi starts at 1.1s and ends at 1.7s, which matches the
        // delayed sound. ShowBreak at 2s therefore starts after both have settled.
        caiBan.DOLocalJump(new Vector3(-1f, -1.36f, 0), 2, 1, 1);
        sandwichContainer.localPosition = new Vector3(-0.31f, -1.36f, 0);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1f, 1.1f);
        panzi.DOLocalMoveX(3.41f, 0.6f).SetDelay(1.1f).SetEase(Ease.OutCubic);
        Invoke("ShowBreak", 2);
    }

    void ShowBreak()
    {
        breakController.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0);
        // The knife is shown only after the jump lands, so it targets knifeMaxY at its final
        // position.
        breakController.transform.DOLocalJump(new Vector3(-2, -0.9f, -0.001f), 1.6f, 1, 1).OnComplete(() => {
            ShowKnife(breakController);
        });
    }

    //显示刀
    void ShowKnife(SplitMaterialController controller, float offsetX = 0)
    {
        // A knife that already exists (the second bread cut) glides to the new spot. A new one
        // starts at local (0,-5,0) and jumps in.
        bool knifeShown = true;
        if (m_currentKnife == null)
        {
            knifeShown = false;
            m_currentKnife = Instantiate(knifeToolPrefab);
            m_currentKnife.transform.parent = transform;
            m_currentKnife.transform.localPosition = new Vector3(0, -5, 0);
            m_currentKnife.transform.localScale = Vector3.one;
        }

        // The limits are reassigned on every call so the knife is clamped to the current
        // controller's markers, not the previous one's.
        m_currentKnife.tip.SetActive(false);
        m_currentKnife.minY = controller.knifeMinY;
        m_currentKnife.maxY = controller.knifeMaxY;

        if (knifeShown)
            m_currentKnife.transform.DOLocalMove(controller.knifeMaxY.position + new Vector3(offsetX, 0, 0), 0.5f).OnComplete(() => {
				// The collider and OnComplete are set only after the knife arrives, so cutting
				// can't start mid-flight. OnComplete is replaced each time so it captures the
				// current controller.
				m_currentKnife.GetComponent<Collider2D>().enabled = true;
                m_currentKnife.tip.SetActive(true);
                m_currentKnife.OnComplete = () => {
                    OnKnifeComplete(controller);
                };
            });
        else
        {
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0);
            m_currentKnife.transform.DOJump(controller.knifeMaxY.position + new Vector3(offsetX, 0, 0), 1.5f, 1, 0.6f).OnComplete(() => {
                m_currentKnife.GetComponent<Collider2D>().enabled = true;
                m_currentKnife.tip.SetActive(true);
                m_currentKnife.OnComplete = () => {
                    OnKnifeComplete(controller);
                };
            });
        }
    }

    //刀切完回调
    void OnKnifeComplete(SplitMaterialController controller)
    {
        AudioManager.Instance.PlaySoundEffect("Tools/cutting", 1, 0);
        // Disabled at once so the knife can't report another completion while the slice animation
        // plays.
        m_currentKnife.GetComponent<Collider2D>().enabled = false;
        // steps[0] is the whole item and steps[2] is rotated -50° over 0.3s before being swapped
        // for steps[3]. steps[3] is reparented to this object so it survives when the controller
        // is later destroyed along with its children.
        controller.steps[0].SetActive(false);
        controller.steps[1].SetActive(true);
        controller.steps[2].SetActive(true);
        controller.steps[2].transform.localRotation = Quaternion.identity;
        controller.steps[2].transform.DOLocalRotate(new Vector3(0, 0, -50), 0.3f).OnComplete(() => {
            controller.steps[2].SetActive(false);
            controller.steps[3].SetActive(true);
            controller.steps[3].transform.parent = transform;

            // Trace: bread cut one gives 1 (recut), bread cut two gives 2 (bread tool), the tomato
            // cut gives 4 and the ham cut gives 5, both of which take the final branch.
            m_step++;
            if (m_step == 1)
            {
                // Moves the slice sprite 0.4 left and the knife markers 0.1 left in local space so
                // the second cut happens at a new spot. ShowKnife also adds 0.1 to the world
                // target.
                controller.steps[2].transform.localPosition -= new Vector3(0.4f, 0, 0);
                controller.knifeMinY.localPosition -= new Vector3(0.1f,0,0);
                controller.knifeMaxY.localPosition -= new Vector3(0.1f, 0, 0);
                ShowKnife(breakController, 0.1f);
            }
            else if (m_step == 2)
            {
                // Second bread cut: steps[4] is reparented for the same survival reason as
                // steps[3], and steps[3] is handed to the bread tool as the piece it accepts.
                controller.steps[1].transform.localScale = new Vector3(0.95f, 1, 1);
                controller.steps[4].SetActive(true);
                controller.steps[4].transform.parent = transform;
                RemoveKnife();
                ShowMianBaoJi(controller.steps[3].transform);
            }
            else
            {
                RemoveKnife();
                // Tomato and ham cuts: the cut piece becomes draggable and panzi's Tip1 hint shows
                // where it goes.
                controller.steps[3].GetComponent<Collider2D>().enabled = true;
                Transform tip1 = panzi.FindChild("Tips").FindChild("Tip1");
                tip1.gameObject.SetActive(true);
            }
        });
    }

    void RemoveKnife()
    {
        // Slides out with an InBack ease. The destroy and the null reset happen only when the
        // tween ends.
        m_currentKnife.transform.DOLocalMoveX(5, 0.6f).SetEase(Ease.InBack).OnComplete(() => {
            Destroy(m_currentKnife.gameObject);
            m_currentKnife = null;
        });
    }

    //放面包机
    void ShowMianBaoJi(Transform piece)
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0.3f);
        mianBaojiTool.transform.DOLocalMoveX(3.9f, 0.6f).SetDelay(0.3f).SetEase(Ease.OutCubic).OnComplete(()=> {
            // The piece becomes draggable only once the tool has finished sliding in.
            piece.GetComponent<Collider2D>().enabled = true;
            mianBaojiTool.tips.GetChild(0).gameObject.SetActive(true);
        });
        // Assigned once per call. The counter, not the tool, decides which baked piece to release.
        mianBaojiTool.onComplete = () => {
            m_bakeBreadCount++;
            if (m_bakeBreadCount == 1)
            {
                // Reparented to this object before the tool is destroyed so the baked piece
                // outlives it; the same applies to bakeBreakPiece1 below.
                mianBaojiTool.bakeBreakPiece.parent = transform;
                mianBaojiTool.bakeBreakPiece.GetComponent<Collider2D>().enabled = true;
                mianBaojiTool.bakeBreakPiece.FindChild("Tip").gameObject.SetActive(true);
            }
            else 
            {
                mianBaojiTool.bakeBreakPiece1.parent = transform;
                mianBaojiTool.transform.DOLocalMoveX(7, 0.6f).SetDelay(0.5f).OnComplete(() => {
                    Destroy(mianBaojiTool.gameObject);
                    mianBaojiTool.bakeBreakPiece1.GetComponent<Collider2D>().enabled = true;
                    mianBaojiTool.bakeBreakPiece1.FindChild("Tip").gameObject.SetActive(true);
                });
            }
        };

    }

    //放东西到盘子上
    public void AddPieceToPan(Transform piece)
    {
        GamePageManager.gamePageInstance.PlayToolRandomSound();
        AudioManager.Instance.PlaySoundEffect("Tools/comm_place", 1, 0);
        // Removing the drag, trigger and collider components stops the piece from being picked up
        // again, even if no matching slot exists below.
        Destroy(piece.GetComponent<SpriteCollisionTriggerTool>());
        Destroy(piece.GetComponent<SpriteDrag>());
        Destroy(piece.GetComponent<Collider2D>());

        // A panzi child with the same name is the placed version. The dragged piece flies to it
        // and is destroyed, and the child scales up from zero. With no match, nothing else
        // happens.
        Transform same = panzi.FindChild(piece.name);
        if (same)
        {
            piece.DOMove(same.position, 0.5f).OnComplete(() => {
                Destroy(piece.gameObject);
                same.gameObject.SetActive(true);
                same.localScale = Vector3.zero;
                same.DOScale(1, 0.5f).OnComplete(() =>
                {
                    // Bread stage: whichever bread half is still alive is made draggable again,
                    // since a destroyed Unity object tests false. The bread tool is re-enabled and
                    // m_step moves to 3, so the next placement starts the tomato.
                    if (m_step == 2)
                    {
                        if (breakController.steps[3])
                        {
                            breakController.steps[3].GetComponent<Collider2D>().enabled = true;
                        }
                        else
                        {
                            breakController.steps[4].GetComponent<Collider2D>().enabled = true;
                        }
                        mianBaojiTool.tips.GetChild(0).gameObject.SetActive(true);
						mianBaojiTool.GetComponent<Collider2D>().enabled = true;
                        m_step = 3;
                    }
                    else if (m_step == 3)
                    {
                        // m_step 3, 4 and 5 come from placements after bread, tomato and ham
                        // respectively.
                        Invoke("ShowTomato", 0.1f);
                    }
                    else if (m_step == 4)
                    {
                        Invoke("ShowHam", 0.1f);
                    }
                    else if (m_step == 5)
                    {
                        Invoke("StartMake", 0.1f);
                    }
                });
            });
        }
    }

    void ShowTomato()
    {
        // Slides the bread controller off and destroys it before bringing the tomato in; ShowHam
        // repeats the same pattern one stage later.
        breakController.transform.DOLocalMoveX(-7f, 0.6f).OnComplete(()=> {
            Destroy(breakController.gameObject);

            AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0);
            tomatoController.gameObject.SetActive(true);
            tomatoController.transform.DOLocalJump(new Vector3(-1.6f, -0.9f, -0.001f), 1.6f, 1, 1).OnComplete(() => {
                ShowKnife(tomatoController);
            });
        });
    }

    void ShowHam()
    {
        tomatoController.transform.DOLocalMoveX(-7f, 0.6f).OnComplete(() => {
            Destroy(tomatoController.gameObject);

            hamController.gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0);
            hamController.transform.DOLocalJump(new Vector3(-1.6f, -0.9f, -0.001f), 1.6f, 1, 1).OnComplete(() => {
                ShowKnife(hamController);
            });
        });
    }

    void StartMake()
    {
        // Reset so AddPieceToCaiBan can count the stacked layers from 1.
        m_step = 0;
        sandwichContainer.position = caiBan.position;
        hamController.transform.DOLocalMoveX(-7f, 0.6f).OnComplete(()=> {
            Destroy(hamController.gameObject);
            mask.gameObject.SetActive(true);
            // SetAsLastSibling draws the mask after its siblings, so it covers them while alpha
            // runs 0 to 1 to 0.
            mask.transform.SetAsLastSibling();
			mask.color = new Color(1, 1, 1, 0);
            mask.DOFade(1, 0.5f).OnComplete(()=>{
                panzi.FindChild("BreakPiece").gameObject.SetActive(true);
				panzi.FindChild ("BreakPieceTop").gameObject.SetActive (true);
                panzi.FindChild("CheesePiece").gameObject.SetActive(true);
                panzi.FindChild("Cai").gameObject.SetActive(true);

                // The original position is saved so panzi can slide back from x=7 to exactly where
                // it was.
                Vector3 panPos = panzi.localPosition;
                panzi.localPosition = new Vector3(7, panzi.localPosition.y, panzi.localPosition.z);
                mask.DOFade(0, 0.5f).OnComplete(()=> {
                    mask.gameObject.SetActive(false);
                    AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0);
                    panzi.DOLocalMoveX(panPos.x, 0.6f).SetEase(Ease.OutCubic).SetDelay(0.25f).OnComplete(()=> {
                        caiBan.GetComponent<Collider2D>().enabled = true;
                        // Starts the layer sequence: each ShowPanPieceTip marks the next piece,
                        // and AddPieceToCaiBan reacts to it.
                        ShowPanPieceTip("BreakPiece");
                    });
                });
            });
        });
    }

    //显示可放零件的提示
    void ShowPanPieceTip(string pieceName)
    {
        Transform piece = panzi.transform.FindChild(pieceName);
        piece.gameObject.SetActive(true);
        piece.FindChild("Tip").gameObject.SetActive(true);
        piece.GetComponent<Collider2D>().enabled = true;
        // The pulse loops forever between the current scale and 1.1, until AddPieceToCaiBan kills
        // it with DOKill.
        piece.DOScale(Vector3.one * 1.1f, 0.5f).SetEase(Ease.InOutSine).SetLoops(-1, LoopType.Yoyo);
    }

    //放东西到菜板上
    public void AddPieceToCaiBan(Transform piece)
    {
        AudioManager.Instance.PlaySoundEffect("Tools/comm_place", 1, 0);
        piece.parent = sandwichContainer;
        // Counts layers: 1 BreakPiece, 2 CheesePiece, 3 TomatoPiece, 4 HamPiece, 5 Cai, 6
        // BreakPieceTop.
        m_step++;

        Destroy(piece.GetComponent<SpriteCollisionTriggerTool>());
        Destroy(piece.GetComponent<SpriteDrag>());
        // Every piece must have a "Tip" child, because FindChild returns null and the .gameObject
        // access would throw.
        Destroy(piece.FindChild("Tip").gameObject);
        // The bottom layer keeps its collider and moves to DropLayer, apparently as the target for
        // later drops, and caiBan's collider is removed. Upper layers lose theirs.
        if(m_step>1)
            Destroy(piece.GetComponent<Collider2D>());
        else
        {
            piece.gameObject.layer = LayerMask.NameToLayer("DropLayer");
            Destroy(caiBan.GetComponent<Collider2D>());
        }
        // Stops the tip's pulse so it can't override the scales set below.
        piece.DOKill();
        piece.localScale = Vector3.one;
        // Per-layer offsets. Example for layer 4: the target is caiBan.position + (0.1, 0.35,
        // -10).
        float offsetX=0, offsetY = 0;
        if (m_step == 2)
        {
            offsetY = 0.05f;
        }
        else if (m_step == 3)
        {
            offsetY = -0.01f;
        }
        else if (m_step == 4)
        {
            offsetX = 0.1f;
            offsetY = 0.2f;
        }
        else if (m_step == 5)
        {
            offsetY = 0.1f;
        }
        else if (m_step == 6)
        {
            offsetX = -0.02f;
            offsetY = 0.4f;
        }

        // z is -10 during the flight; afterwards local z is set per layer from -0.001 down to
        // -0.013, each lower than the last.
        piece.DOMove(caiBan.position + new Vector3(offsetX, 0.15f + offsetY, -10f), 0.3f).OnComplete(() => {
            Vector3 pos = piece.localPosition;
            if (m_step == 1)
            {
                pos.z = -0.001f;
                ShowPanPieceTip("CheesePiece");
            }
            else if (m_step == 2)
            {
                pos.z = -0.002f;
                ShowSauce();
            }
            else if (m_step == 3)
            {
                pos.z = -0.01f;
                ShowPanPieceTip("HamPiece");
            }
            else if (m_step == 4)
            {
                pos.z = -0.011f;
                piece.localScale = Vector3.one * 0.85f;
                ShowPanPieceTip("Cai");
            }
            else if (m_step == 5)
            {
                pos.z = -0.012f;
                piece.localScale = Vector3.one * 0.85f;
                ShowPanPieceTip("BreakPieceTop");
            }
            else if (m_step == 6)
            {
                pos.z = -0.013f;
                MakeSandwishOver();
            }
            piece.localPosition = pos;
        });
    }

    void ShowSauce()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0.3f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0.6f);
        // Colliders stay off during the staggered slide-ins (0s, 0.3s and 0.6s delays, matching
        // the sounds). sauces[1] finishes last at 1.2s, and its callback makes all of them
        // draggable and pulsing.
        foreach (Transform sauce in sauces)
        {
            sauce.GetComponent<Collider2D>().enabled = false;
        }
        sauces[0].DOLocalMoveX(3.45f, 0.6f).SetEase(Ease.OutCubic);
        sauces[1].DOLocalMoveX(4.17f, 0.6f).SetEase(Ease.OutCubic).SetDelay(0.6f).OnComplete(()=> {
            foreach (Transform sauce in sauces)
            {
                sauce.GetComponent<Collider2D>().enabled = true;
                sauce.DOScale(0.55f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            }
        });
        sauces[2].DOLocalMoveX(2.56f, 0.6f).SetEase(Ease.OutCubic).SetDelay(0.3f);
    }

    public void AddSauceOnBreak(Transform sauce)
    {
        SpriteCollisionTriggerTool sauceTool = sauce.GetComponent<SpriteCollisionTriggerTool>();
        sauceTool.draggingTips.gameObject.SetActive(false);
        // cols[0] is the collider the sauce is poured onto; its child "Sauce" shows the result.
        Collider2D breakCol = sauceTool.cols[0];

        switch (sauce.name)
        {
            case "Sauce3":
                m_alexAnimName = "alex_eating_001";
                break;
            case "Sauce1":
                m_alexAnimName = "alex_eating_002";
                break;
            case "Sauce2":
                m_alexAnimName = "alex_eating_003";
                break;
        }

        // Every sauce loses dragging; the unchosen ones also stop pulsing and slide away.
        foreach (Transform sa in sauces)
        {
            Destroy(sa.GetComponent<Collider2D>());
            Destroy(sa.GetComponent<SpriteDrag>());
            if (sa != sauce)
            {
                sa.DOKill(false);
                RemoveSauce(sa);
            }
        }
        // DOKill(false) stops the pulse without snapping it to its end, before the tilt and move.
        sauce.DOKill(false);
        sauce.DOLocalRotate(new Vector3(0, 0, 150), 0.2f);
        sauce.DOMove(breakCol.transform.position + new Vector3(0.45f, 1.2f, 0), 0.6f).OnComplete(() => {
            SpriteRenderer sr = sauce.GetComponent<SpriteRenderer>();
            Sprite defaultSp = sr.sprite;
            int pingIndex = 0;
            // Digit check: a name containing '2' gives 1, otherwise '3' gives 2, otherwise 0.
            // "Sauce3" gives 2, so sauceSprite[2] is used with alex_eating_001.
            if (sauce.name.LastIndexOf('2') > -1)
            {
                pingIndex = 1;
            }
            else if (sauce.name.LastIndexOf('3') > -1)
            {
                pingIndex = 2;
            }
            sr.sprite = saucePingused[pingIndex];
            Transform sa = breakCol.transform.FindChild ("Sauce");
            sa.localScale = Vector3.zero;
            sa.GetComponent<SpriteRenderer>().sprite = sauceSprite[pingIndex];
            // After the 1s grow, the bottle sprite is restored and the sauce leaves; only then is
            // the next layer (tomato) offered.
            sa.DOScale(1, 1.0f).OnComplete(()=> {
                sr.sprite = defaultSp;
                RemoveSauce(sauce, 0.5f, () => {
                    ShowPanPieceTip("TomatoPiece");
                });
            });
        });
    }

    void RemoveSauce(Transform sa, float delay=0, Action callback = null)
    {
        // Resets the tilt and slides the object to local x=7 after the delay, then destroys it and
        // runs the optional callback.
        sa.DOLocalRotate(Vector3.zero, 0.25f);
        sa.DOLocalMoveX(7, 0.6f).SetDelay(delay).OnComplete(() => {
            Destroy(sa.gameObject);
            if (callback != null)
                callback();
        });
    }

    //做好了
    void MakeSandwishOver()
    {
        GamePageManager.gamePageInstance.PlayToolRandomSound();
        sandwidhCompleteParticle.Play();
        // The bottom layer kept a collider at layer 1; it is removed so only the container itself
        // can be dragged.
        Destroy(sandwichContainer.transform.FindChild("BreakPiece").GetComponent<Collider2D>());
        alex.gameObject.SetActive(true);
        alex.DOLocalMoveX(1.5f, 0.75f).SetEase(Ease.OutBack).OnComplete(()=> {
            // The container becomes draggable only after alex has finished sliding in.
            sandwichContainer.GetComponent<Collider2D>().enabled = true;
            sandwichContainer.GetComponent<SpriteDrag>().enabled = true;
            sandwichContainer.GetComponent<SpriteCollisionTriggerTool>().tips.gameObject.SetActive(true);
        });
    }

    public void OnSandwishDragToAlex()
    {
            AudioManager.Instance.PlaySoundEffect("Tools/comm_place", 1, 0);
            // Dragging is removed first so the container can't be grabbed during the 0.25s move.
            Destroy(sandwichContainer.GetComponent<SpriteCollisionTriggerTool>());
            Destroy(sandwichContainer.GetComponent<SpriteDrag>());
			Destroy (sandwichContainer.GetComponent<Collider2D> ());
            sandwichContainer.DOMove(alex.GetComponent<Collider2D>().bounds.center + new Vector3(-0.25f, -0.75f, 0), 0.25f).OnComplete(()=> {
                // Plays the clip chosen by sauce type in AddSauceOnBreak.
                alex.GetComponentInChildren<Animator>().Play(m_alexAnimName);
                AudioManager.Instance.PlaySoundEffect("InGame/eating", 1, 0);
                Invoke("ShowSandwishEated", 1.0f);
            });
    }

    void ShowSandwishEated()
    {
        GamePageManager.gamePageInstance.PlayToolRandomSound();
        SpriteMask mask = sandwichContainer.GetComponent<SpriteMask>();
        foreach (SpriteRenderer sp in sandwichContainer.GetComponentsInChildren<SpriteRenderer>())
        {
            // Every child renderer gets the first material from the container's SpriteMask
            // component before the 1s-delayed shrink.
            sp.sharedMaterial = mask.maskMaterials[0];
        }
        sandwichContainer.DOScale(0, 0.5f).SetEase(Ease.InBack).SetDelay(1.0f).OnComplete(()=> {
            Destroy(sandwichContainer.gameObject);
            // Runs after the container is destroyed and is the last step of the chain.
            BreakSceneManager.instance.GameOver();
        });
    }
}
