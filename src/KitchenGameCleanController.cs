/*
 * Sequences the kitchen cleaning stage through a fixed order: rubbish into the dustbin, then mop,
 * spray and rag. InitKitchen loads textures and sprites from BasePageManager's caches into the
 * painters and clean overlays and hooks each tool's callbacks; StartClean then slides the dustbin
 * in. Each completion callback slides the finished tool out, destroys it, resets progress and
 * slides the next tool in, keeping its collider off until it arrives. Mop and rag progress fade in
 * the clean floor and wall, and the rag's completion hands control to
 * KitchenManager.StartCleanDish.
 */
using UnityEngine;
using DG.Tweening;

public class KitchenGameCleanController : MonoBehaviour
{
    public RenderTexturePainter[] dirty_wall;
    public RenderTexturePainter[] dirty_cleanwaters;
    public RenderTexturePainter dirty_dust;

    public SpriteRenderer cleanFloor;
    public SpriteRenderer cleanWall;

    [Header("clean tools")]
    public KitchenRagTool ragTool;
    public Transform dustbinTool;
    public KitchenSprayTool sprayTool;
    public KitchenMopTool mopTool;

    [Header("Particle")]
    public ParticleSystem cleanFloorFinishParticle;
    public ParticleSystem cleanWallFinishParticle;

    [Header("Tips")]
    public GameObject rubbishTips;

    AudioSource m_soundAudio;
    /// <summary>
    /// Pieces of rubbish dropped in so far; the floor tool appears when this reaches exactly 8.
    /// </summary>
    int m_lajiCount;

    // Use this for initialization
    void Start()
    {
        m_soundAudio = gameObject.AddComponent<AudioSource>();
        m_soundAudio.loop = false;
        m_soundAudio.playOnAwake = false;
    }

    public void InitKitchen()
    {
        // Elements 0 to 2 of both the wall and clean-water arrays are used, so each needs at least
        // three painters.
        dirty_wall[0].sourceTex = BasePageManager.cacheTexture2D["Housework1/WallDirty1.png"];
        dirty_wall[1].sourceTex = BasePageManager.cacheTexture2D["Housework1/WallDirty2.png"];
        dirty_wall[2].sourceTex = BasePageManager.cacheTexture2D["Housework1/WallDirty3.png"];
        dirty_wall[0].Init();
        dirty_wall[1].Init();
        dirty_wall[2].Init();

        dirty_cleanwaters[0].sourceTex = BasePageManager.cacheTexture2D["Housework1/Dirty_CleanWater.png"];
        dirty_cleanwaters[1].sourceTex = BasePageManager.cacheTexture2D["Housework1/Dirty_CleanWater.png"];
        dirty_cleanwaters[2].sourceTex = BasePageManager.cacheTexture2D["Housework1/Dirty_CleanWater.png"];
        dirty_cleanwaters[0].Init();
        dirty_cleanwaters[1].Init();
        dirty_cleanwaters[2].Init();
        // The clean-water painters start fully transparent.
        dirty_cleanwaters[0].SetCanvasAlpha(0);
        dirty_cleanwaters[1].SetCanvasAlpha(0);
        dirty_cleanwaters[2].SetCanvasAlpha(0);

        cleanFloor.sprite = BasePageManager.cacheSprite["Housework1/CleanFloor.png"];
        cleanWall.sprite = BasePageManager.cacheSprite["Housework1/CleanWall.png"];
        // The clean overlays start at alpha 0; the onProgress handlers below fade them toward the
        // reported value over 0.1 s, so progress 0.5 leaves the clean floor half opaque.
        cleanFloor.color = new Color(1, 1, 1, 0);
        cleanWall.color = new Color(1, 1, 1, 0);

        dirty_dust.sourceTex = BasePageManager.cacheTexture2D["Housework1/Dirty_Dust.png"];
        dirty_dust.Init();

        mopTool.onComplete = OnMopToolComplete;
        mopTool.onProgress = (value) =>
        {
            cleanFloor.DOFade(value, 0.1f);
        };

        sprayTool.onComplete = OnSprayToolComplete;

        ragTool.onComplete = OnRagToolComplete;
        ragTool.onProgress = (value) =>
        {
            cleanWall.DOFade(value, 0.1f);
        };
    }

    public void StartClean()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 0.5f);

        // The dustbin slides in after a 1 s delay, and the rubbish tips appear only once it has
        // arrived.
        dustbinTool.transform.DOLocalMove(new Vector3(-1.35f, 1.35f, -1), 0.75f).SetDelay(1f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            rubbishTips.SetActive(true);
        });
    }

    public void AddToDustbin(Transform laji)
    {
        AudioManager.Instance.PlaySoundEffect("Tools/comm_place");

        // The piece's trigger tool, drag and collider are stripped before the throw animation so
        // it stops reacting to dragging.
        laji.GetComponent<SpriteCollisionTriggerTool>().draggingTips.gameObject.SetActive(false);
        Destroy(laji.GetComponent<SpriteCollisionTriggerTool>());
        Destroy(laji.GetComponent<SpriteDrag>());
        Destroy(laji.GetComponent<Collider2D>());

        // Expects a child named TopPos under the dustbin; each piece flies there before dropping.
        var topPos = dustbinTool.FindChild("TopPos");

        laji.DOScale(0.5f, 0.5f);
        laji.GetComponent<SpriteRenderer>().sortingOrder = 5;

        // Sequence: a 0.75 s flight to TopPos while shrinking to half size, then a 0.5 s drop 2
        // units down while scaling to zero; a 180° spin starts after 0.3 s.
        laji.DOMove(topPos.position, 0.75f).OnComplete(() =>
        {
            laji.DOMove(topPos.position - Vector3.up * 2, 0.5f);

            laji.DOScale(Vector3.zero, 0.5f).OnComplete(()=>{
                Destroy(laji.gameObject, 0.1f);
                m_lajiCount ++;

                // Uses ==, so the eighth piece triggers the mop once; later pieces would not
                // trigger it again.
                if(m_lajiCount == 8)
                {
                    ShowCleanFloorTool();
                }
            }); 
        });

        laji.DOLocalRotate(new Vector3(0, 0, 180), 0.3f, RotateMode.FastBeyond360).SetDelay(0.3f);
    }

    void ShowCleanFloorTool()
    {
        KitchenManager.instance.PlayToolRandomSound();

        // The dustbin leaves and is destroyed while the mop slides in; the progress bar appears
        // and the mop starts pulsing only after it arrives.
        dustbinTool.transform.DOLocalMove(new Vector3(1.35f, -1.35f, 0), 0.6f).SetDelay(0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(dustbinTool.gameObject);
        });

        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1, 1.2f);
        mopTool.transform.DOLocalMove(new Vector3(-1.7f, 2.16f, 0), 0.6f).SetDelay(0.5f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            KitchenManager.instance.uiController.ShowProgressBarUI();
            // Endless yoyo between the current scale and 0.1 smaller.
            mopTool.transform.DOScale(mopTool.transform.localScale.x - 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        }); 
    }

    void OnMopToolComplete()
    {
        KitchenManager.instance.PlayToolRandomSound();

        cleanFloorFinishParticle.Play();

        // The mop waits 1.3 s after the particle starts before sliding out.
        mopTool.transform.DOLocalMove(new Vector3(1.35f, -1.35f, 0), 0.6f).SetDelay(1.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(mopTool.gameObject);
            KitchenManager.instance.uiController.SetProgress(0);

            AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
            // The spray's collider stays off during its 0.6 s entrance and is re-enabled on
            // arrival, so it cannot be grabbed mid-tween.
            sprayTool.GetComponent<Collider2D>().enabled = false;
            sprayTool.transform.DOLocalMove(new Vector3(-1.2f, 1.2f, 0), 0.6f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                sprayTool.GetComponent<Collider2D>().enabled = true;
                sprayTool.transform.DOScale(sprayTool.transform.localScale.x - 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            }); 
        });
    }

    void OnSprayToolComplete()
    {
        KitchenManager.instance.PlayToolRandomSound();

        // Removes the clean-water painters' colliders once spraying is done.
        foreach(var painter in dirty_cleanwaters)
            Destroy(painter.GetComponent<Collider2D>());
        sprayTool.transform.DOLocalMove(new Vector3(1.35f, -1.35f, 0), 0.6f).SetDelay(0.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(sprayTool.gameObject);
            KitchenManager.instance.uiController.SetProgress(0);

            AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
            ragTool.GetComponent<Collider2D>().enabled = false;
            ragTool.transform.DOLocalMove(new Vector3(-1.1f, 1.1f, 0), 0.6f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                ragTool.GetComponent<Collider2D>().enabled = true;
                ragTool.transform.DOScale(ragTool.transform.localScale.x - 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            }); 
        });
    }

    void OnRagToolComplete()
    {
        // Hides the progress bar after the same 1.3 s delay the rag waits before sliding out.
        KitchenManager.instance.uiController.HideProgressBarUI(1.3f);
        KitchenManager.instance.PlayToolRandomSound();
        AudioManager.Instance.PlaySoundEffect("UI/congratulations");
        
        cleanWallFinishParticle.Play();

        ragTool.transform.DOLocalMove(new Vector3(1.35f, -1.35f, 0), 0.75f).SetDelay(1.3f).SetEase(Ease.InBack).OnComplete(() =>
        {
            Destroy(ragTool.gameObject);
            KitchenManager.instance.StartCleanDish();
        });
    }
}
