/*
 * Runs the bathroom cleaning as a chain of tool stages, each started from the previous stage's
 * completion callback: the mop clears the floor painter, the jieceling tool crossfades the toilet
 * dirt into the foam layer, the brush scrubs, and the water switch flushes before the manager
 * returns to the bathroom. Init must run first, since it takes the sprites and floor texture from
 * BasePageManager's caches and prepares the floor painter. The shared progress bar on
 * CleanBathroomManager's UI controller is shown for each drag stage, fed by that tool's
 * onProgress, forced to full on completion and hidden again.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

/// <summary>
/// 清洁马桶页面控制器
/// </summary>
public class CleanToiletViewController : MonoBehaviour {

    //马桶脏污
    public SpriteRenderer toiletDirtyRenderer;
    /// <summary>
    /// Foam layer faded in while toiletDirtyRenderer fades out; its children are the bubbles
    /// removed one by one on flush.
    /// </summary>
    public SpriteRenderer toiletDirty2Renderer;
    public SpriteCollisionTriggerTool jiecelingTool;
    public SpriteFoamTool toiletBrushTool;
    public GameObject waterSwitch;
    public SpriteRenderer toiletWater;
    //地板
    public SpriteMopTool mopTool;
    /// <summary>
    /// Painted by the mop; its source texture is assigned in Init and it is destroyed when the mop
    /// stage completes.
    /// </summary>
    public RenderTexturePainter floorDirtyCanvas;

    public ParticleSystem dirtyParticle;
    /// <summary>
    /// Only the two completion particles may be left unassigned; each is checked before it plays.
    /// </summary>
    public ParticleSystem tolietCompleteParticle;
    public ParticleSystem floorCompleteParticle;

    public GameObject waterSwitchTip;

    void Start() {
    }

    //初始化
    public void Init() {
        toiletDirtyRenderer.sprite = BasePageManager.cacheSprite["Housework4/toiletDirty.png"];
        toiletDirty2Renderer.sprite = BasePageManager.cacheSprite["Housework4/toiletDirty2.png"];
        toiletWater.sprite = BasePageManager.cacheSprite["Housework4/toiletWater.png"];
        floorDirtyCanvas.sourceTex = BasePageManager.cacheTexture2D["Housework4/FloorDirty.png"];
        floorDirtyCanvas.Init();
    }

    /// <summary>
    /// Entry point of the sequence; every later stage is reached only through completion callbacks,
    /// starting with the mop's.
    /// </summary>
    public void StartClean() {
        ShowMopTool();
    }


    //显示洁厕灵
    void ShowJieceling() {
        // The collider stays off while the tool slides in so it can't be grabbed mid-tween; on
        // arrival it is re-enabled, the foam layer is activated at alpha 0 for the crossfade, and
        // an endless yoyo scale to 0.1 below the current x scale makes the tool pulse.
        jiecelingTool.GetComponent<Collider2D>().enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 0.1f);
        jiecelingTool.transform.DOLocalMove(new Vector3(-0.94f, 1.27f, -1), 0.6f).SetDelay(0.1f).SetEase(Ease.OutBack).OnComplete(() => {
            jiecelingTool.GetComponent<Collider2D>().enabled = true;
            toiletDirty2Renderer.gameObject.SetActive(true);
            toiletDirty2Renderer.color = new Color(1, 1, 1, 0);
            jiecelingTool.transform.DOScale(jiecelingTool.transform.localScale.x - 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        });
    }
    //开始洁厕灵涂抹
    public void OnToiletDirtyHover(Transform hoverTarget) {
        // Removing the drag component and collider makes the tool uninteractable for good before
        // it is moved over the target.
        Destroy(jiecelingTool.GetComponent<SpriteDrag>());
        Destroy(jiecelingTool.GetComponent<Collider2D>());
        StartCoroutine(StartJieCeling(hoverTarget));
    }

    IEnumerator StartJieCeling(Transform hoverTarget) {
        jiecelingTool.draggingTips.gameObject.SetActive(false);
        // The move to 1.5 right and 0.6 up of the target takes 0.3 s, and the tilt to 75 degrees
        // waits those 0.3 s before its own 0.5 s, so the particles start only after both finish.
        jiecelingTool.transform.DOMove(hoverTarget.position + new Vector3(1.5f, 0.6f, 0), 0.3f);
        yield return jiecelingTool.transform.DOLocalRotate(new Vector3(0, 0, 75), 0.5f).SetDelay(0.3f).WaitForCompletion();
        jiecelingTool.GetComponentInChildren<ParticleSystem>().Play();

        // Each frame the foam gains 0.005 alpha and the dirt loses 0.005; from fully opaque dirt
        // that is about 200 frames, and the loop ends on the dirt's alpha alone.
        while (true) {
            //增加透明度
            Color c = toiletDirty2Renderer.color;
            c.a += 0.005f;
            toiletDirty2Renderer.color = c;
            //减小透明度
            c = toiletDirtyRenderer.color;
            c.a -= 0.005f;
            toiletDirtyRenderer.color = c;
            if (c.a <= 0) break;
            yield return new WaitForEndOfFrame();
        }

        GamePageManager.gamePageInstance.PlayToolRandomSound();
        jiecelingTool.GetComponentInChildren<ParticleSystem>().Stop();
        jiecelingTool.GetComponent<SpriteRenderer>().sprite = jiecelingTool.defaultSprite;
        yield return jiecelingTool.transform.DOLocalRotate(Vector3.zero, 0.5f).WaitForCompletion();
        //动画移动到右边
        jiecelingTool.transform.DOLocalMoveX(1.28f, 0.6f).SetEase(Ease.InBack).OnComplete(() => {
            Destroy(jiecelingTool.gameObject);
            Destroy(toiletDirtyRenderer.gameObject);
            ShowToiletTool();
        });
    }

    //显示清洁刷工具
    void ShowToiletTool() {
        CleanBathroomManager.instance.uicontroller.ShowProgressBarUI();
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1);
        // Same entry as the other tools: no collider during the slide in, then an endless pulse
        // until completion kills it.
        toiletBrushTool.GetComponent<Collider2D>().enabled = false;
        toiletBrushTool.transform.DOLocalMove(new Vector3(-0.95f, 1.69f, -1), 0.6f).SetEase(Ease.OutBack).OnComplete(() => {
            toiletBrushTool.GetComponent<Collider2D>().enabled = true;
            toiletBrushTool.transform.DOScale(toiletBrushTool.transform.localScale.x - 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        });

        // Forces the bar to full and hides it after 2 s, disables drag and collider so the brush
        // can't be reused, and kills the pulse tween with DOKill before resetting the rotation.
        toiletBrushTool.onComplete = () => {
            CleanBathroomManager.instance.uicontroller.GetComponentInChildren<ParticleSystem>().Play();
            CleanBathroomManager.instance.uicontroller.SetProgress(1);
            CleanBathroomManager.instance.uicontroller.HideProgressBarUI(2f);
            GamePageManager.gamePageInstance.PlayToolRandomSound();
            AudioManager.Instance.PlaySoundEffect("UI/congratulations");

            toiletBrushTool.GetComponent<SpriteDrag>().enabled = false;
            toiletBrushTool.GetComponent<Collider2D>().enabled = false;
            toiletBrushTool.transform.DOKill();
            toiletBrushTool.transform.DOLocalRotate(Vector3.zero, 0.25f);
            StartCoroutine(ShowWaterSwitch());
        };

        toiletBrushTool.onProgress = (value) => {
            CleanBathroomManager.instance.uicontroller.SetProgress(value);
        };
    }

    /// <summary>
    /// 显示打开马桶水阀的按钮
    /// </summary>
    IEnumerator ShowWaterSwitch() {
        CleanBathroomManager.instance.uicontroller.HideProgressBarUI(2f);
        //清洁刷动画退出
        toiletBrushTool.transform.DOLocalMoveX(1.28f, 0.6f).SetEase(Ease.InBack);
        // The 0.6 s wait matches the brush's exit tween, so the water and an enabled switch appear
        // only once the brush has left; the tip is optional.
        yield return new WaitForSeconds(0.6f);
        toiletWater.gameObject.SetActive(true);
        waterSwitch.GetComponent<Collider2D>().enabled = true;
        if (waterSwitchTip) waterSwitchTip.SetActive(true);
    }

    public void OnClickWaterSwich() {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        AudioManager.Instance.PlaySoundEffect("InGame/toilet");

        if (waterSwitchTip) waterSwitchTip.SetActive(false);
        // The collider is disabled so the switch fires once; it snaps to -20 degrees in 0.1 s,
        // then swings to 20 over 2 s.
        waterSwitch.GetComponent<Collider2D>().enabled = false;
        waterSwitch.transform.DOLocalRotate(new Vector3(0, 0, -20), 0.1f).OnComplete(() => {
            waterSwitch.transform.DOLocalRotate(new Vector3(0, 0, 20), 2f);
        });
        toiletDirty2Renderer.DOFade(0, 0.2f);
        StartCoroutine(OnWater());
    }

    IEnumerator OnWater() {
        // Each bubble shrinks over its own random 0.2 to 0.8 s and then destroys itself; after the
        // 0.5 s wait the foam object is destroyed, taking any child still present with it.
        for (int i = 0; i < toiletDirty2Renderer.transform.childCount; i++) {
            Transform child = toiletDirty2Renderer.transform.GetChild(i);
            DeleteFoam(child);//泡泡消失
        }
        yield return new WaitForSeconds(0.5f);

        //泡泡全部消失后，隐藏泡泡渲染
        Destroy(toiletDirty2Renderer.gameObject);

        // Water shrinks to zero and sinks to local y -2.19 together over 2 s; dirtyParticle stops
        // at once rather than when these tweens end.
        toiletWater.transform.DOScale(0, 2f);
        toiletWater.transform.DOLocalMoveY(-2.19f, 2.0f).OnComplete(() => {
            //水流动画结束
            if (tolietCompleteParticle) tolietCompleteParticle.Play();
            GamePageManager.gamePageInstance.PlayToolRandomSound();
            StartCoroutine(CleanOver());
        });

        dirtyParticle.Stop();
    }

    //泡泡消失
    void DeleteFoam(Transform child) {
        child.DOScale(Vector3.zero, Random.Range(0.2f, 0.8f)).OnComplete(() => {
            Destroy(child.gameObject);
        });
    }

    /// <summary>
    /// 显示拖把工具
    /// </summary>
    void ShowMopTool() {
        // The mop is the first stage, so the bar is reset to 0 here.
        CleanBathroomManager.instance.uicontroller.ShowProgressBarUI();
        CleanBathroomManager.instance.uicontroller.SetProgress(0f);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        mopTool.GetComponent<Collider2D>().enabled = false;
        mopTool.transform.DOLocalMove(new Vector3(-1.56f, 2.23f, -1f), 0.6f).SetEase(Ease.OutBack).OnComplete(() => {
            mopTool.GetComponent<Collider2D>().enabled = true;
            mopTool.transform.DOScale(mopTool.transform.localScale.x - 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        });
        // SpriteMopTool fires this only after the finished mop has tweened back; the mop then
        // slides out to x 1.4 before the jieceling stage starts, while the floor painter is
        // destroyed immediately.
        mopTool.onComplete = () => {
            CleanBathroomManager.instance.uicontroller.GetComponentInChildren<ParticleSystem>().Play();
            CleanBathroomManager.instance.uicontroller.SetProgress(1);
            CleanBathroomManager.instance.uicontroller.HideProgressBarUI(2f);
            AudioManager.Instance.PlaySoundEffect("UI/congratulations");
            mopTool.transform.DOKill();
            mopTool.transform.DOLocalMoveX(1.4f, 0.6f).SetEase(Ease.InBack).OnComplete(() => {
                if (floorCompleteParticle) floorCompleteParticle.Play();
                ShowJieceling();
                GamePageManager.gamePageInstance.PlayToolRandomSound();
            });
            Destroy(floorDirtyCanvas.gameObject);
        };
        mopTool.onProgress = (value) => {
            CleanBathroomManager.instance.uicontroller.SetProgress(value);
        };
    }

    IEnumerator CleanOver() {
        // The 2.5 s pause lets the toilet particle and sound play before ShowBathroom.
        yield return new WaitForSeconds(2.5f);
        CleanBathroomManager.instance.ShowBathroom();
    }

}
