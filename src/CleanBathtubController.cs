/*
 * Runs the bathtub cleaning mini-game as three tool stages in a fixed order: foam, foam cleaning,
 * then a rag. Init takes the dirty, water and clean images from the page's caches and hides the
 * water and clean layers; StartClean shows the progress bar and starts the first stage. Each stage
 * slides its tool in, enables its collider and starts a pulsing scale loop, reports progress to
 * the shared bar through onProgress, and in onComplete plays feedback and starts the next stage.
 * After the rag finishes, the tools and water are destroyed and CleanComplete returns to the
 * bathroom overview through the manager.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using DG.Tweening;

public class CleanBathtubController : MonoBehaviour
{
    public SpriteRenderer bathtubDirtyRender;

    public SpriteRenderer bathtubCleanSprite;

    public RenderTexturePainter bathtubWater;

    public SpriteFoamTool foamTool;

    public SpriteFoamCleanTool foamCleanTool;

    public SpriteScribbleTool ragTool;

    public ParticleSystem completeParticle;

    // Use this for initialization
    void Start()
    {
    }

    public void Init()
    {
        bathtubDirtyRender.sprite = BasePageManager.cacheSprite["Housework4/BathtubDirty.png"];

        bathtubWater.sourceTex = BasePageManager.cacheTexture2D["Housework4/BathtubWater.png"];
        bathtubWater.Init();
        // The water canvas starts at alpha 0 and the clean sprite fully transparent; later stages
        // reveal them.
        bathtubWater.SetCanvasAlpha(0f);

        bathtubCleanSprite.sprite = BasePageManager.cacheSprite["Housework4/BathtubClean.png"];
        bathtubCleanSprite.color = new Color(1, 1, 1, 0);
    }

    public void StartClean()
    {
        CleanBathroomManager.instance.uicontroller.ShowProgressBarUI();
        ShowFoamTool();
    }

    void ShowFoamTool()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 1f);
        foamTool.addFoamCompleteRate = 0.8f;
        foamTool.transform.DOLocalMove(new Vector3(-1.30f, 0.76f, 0), 0.6f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            // The collider is enabled only once the tool has landed; the endless yoyo then scales
            // it uniformly to its X scale minus 0.1 and back every 0.5 s, e.g. 1 to 0.9 to 1.
            foamTool.GetComponent<Collider2D>().enabled = true;
            foamTool.transform.DOScale(foamTool.transform.localScale.x - 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        });

        foamTool.onComplete = () =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/congratulations");
            // The particle played is the first ParticleSystem found under the UI controller.
            CleanBathroomManager.instance.uicontroller.GetComponentInChildren<ParticleSystem>().Play();
            CleanBathroomManager.instance.uicontroller.SetProgress(1f);
            GamePageManager.gamePageInstance.PlayToolRandomSound();
            ShowFoamCleanTool();
        };

        foamTool.onProgress = (float value) =>
        {
            CleanBathroomManager.instance.uicontroller.SetProgress(value);
        };
    }

    void ShowFoamCleanTool()
    {
        // The dirty layer fades out as soon as the foam stage ends, leaving the water and clean
        // layers to show progress.
        bathtubDirtyRender.DOFade(0f, 0.3f);
        foamTool.transform.DOLocalMove(new Vector3(1.6f, -0.5f, 0), 0.6f).SetEase(Ease.InBack);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 0.15f);

        foamCleanTool.transform.DOLocalMove(new Vector3(-1.4f, 1.43f, 0), 0.6f).SetDelay(0.15f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            // Progress returns to 0 when the next tool lands, after being pushed to 1 at the end
            // of the previous stage.
            CleanBathroomManager.instance.uicontroller.SetProgress(0f);
            foamCleanTool.GetComponent<Collider2D>().enabled = true;
            foamCleanTool.transform.DOScale(foamCleanTool.transform.localScale.x - 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        });

        foamCleanTool.onComplete = () =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/congratulations");
            CleanBathroomManager.instance.uicontroller.GetComponentInChildren<ParticleSystem>().Play();
            CleanBathroomManager.instance.uicontroller.SetProgress(1f);
            GamePageManager.gamePageInstance.PlayToolRandomSound();
            ShowRagTool();
        };

        foamTool.onProgress = (float value) =>
        {
            // Water shows only past 0.4 progress, at alpha value minus 0.4: 0.9 gives 0.5, and a
            // value of 1 gives at most 0.6.
            if (value > 0.4f)
            {
                bathtubWater.SetCanvasAlpha(value - 0.4f);
            }
            CleanBathroomManager.instance.uicontroller.SetProgress(value);
        };
    }

    void ShowRagTool()
    {
        foamCleanTool.transform.DOLocalMove(new Vector3(1.5f, 0.12f, 0), 0.6f).SetEase(Ease.InBack).OnComplete(() =>
        {
            // Both foam tools are destroyed together once the foam-clean tool has slid away.
            Destroy(foamCleanTool.gameObject);
            Destroy(foamTool.gameObject);
        });

        ragTool.gameObject.SetActive(true);
        // The collider stays off during the slide-in and is enabled in the OnComplete callback
        // when the rag lands.
        ragTool.GetComponent<Collider2D>().enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open", 0.15f);
        ragTool.transform.DOLocalMove(new Vector3(-1.30f, 0.76f, 0), 0.6f).SetDelay(0.15f).SetEase(Ease.OutBack).OnComplete(() =>
        {
            CleanBathroomManager.instance.uicontroller.SetProgress(0f);
            ragTool.GetComponent<Collider2D>().enabled = true;
            ragTool.transform.DOScale(ragTool.transform.localScale.x - 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        });

        ragTool.onComplete = () =>
        {
            AudioManager.Instance.PlaySoundEffect("UI/congratulations");
            CleanBathroomManager.instance.uicontroller.GetComponentInChildren<ParticleSystem>().Play();
            CleanBathroomManager.instance.uicontroller.SetProgress(1f);
            // The water layer is removed as soon as the rag stage completes.
            Destroy(bathtubWater.gameObject);

            ragTool.transform.DOLocalMove(new Vector3(1.42f, -0.53f, 0), 0.6f).SetEase(Ease.InBack).OnComplete(() =>
            {
                Destroy(ragTool.gameObject);
                StartCoroutine(CleanComplete());
                GamePageManager.gamePageInstance.PlayToolRandomSound();
            });

            // The clean sprite is forced to full alpha here whatever the last reported progress
            // was.
            bathtubCleanSprite.DOFade(1.0f, 0.2f);
        };

        ragTool.onProgress = (float value) =>
        {
            // The clean sprite's alpha tracks progress directly, so half coverage shows it half
            // opaque.
            bathtubCleanSprite.DOFade(value, 0.1f);
            CleanBathroomManager.instance.uicontroller.SetProgress(value);
        };
    }

    IEnumerator CleanComplete()
    {
        // Timeline from the start: particle at 0.2 s, progress bar slides out at 1.5 s, return to
        // the overview at 2.7 s.
        CleanBathroomManager.instance.uicontroller.HideProgressBarUI(1.5f);
        yield return new WaitForSeconds(0.2f);

        if (completeParticle)
        {
            completeParticle.Play();
        }

        yield return new WaitForSeconds(2.5f);
        CleanBathroomManager.instance.ShowBathroom();
    }
}
