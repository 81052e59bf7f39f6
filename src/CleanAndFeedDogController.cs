/*
 * Drives the dog care mini-game as one fixed chain: shampoo, rinse, shake dry, feed, give water,
 * then hand off to the dress-up stage. Each stage starts from a tween OnComplete callback, a
 * coroutine or an Invoke at the end of the previous one, so the order comes from these callbacks
 * and not from any state machine. Tools fly in with their colliders disabled and only become
 * draggable once they arrive; finished tools lose their drag and collider components and are
 * destroyed. ChangeCollar is the separate dress-up entry point; it streams collar images from disk
 * and swaps the collar sprite.
 */
using UnityEngine;
using DragonBone;
using DG.Tweening;
using System.Collections;

public class CleanAndFeedDogController : MonoBehaviour
{
    [Space(20)]
    public SpriteRenderer leftTree;
    public SpriteRenderer rightTree;
    public SpriteRenderer dogHouse;

    [Space(20)]
    public GameObject defaultCollar;
    public SpriteRenderer changeCollars;

    [Space(20)]
    public SpriteMesh[] dirtys;
    public SpriteFrame[] frames;
    public Animator dogAnim;
    public DogShampooTool shampooTool;
    public DogShampooCleanTool cleanTool;

    [Space(20)]
    public Transform dogBasin;
    public SpriteCollisionTriggerTool dogFoodTool;
    public SpriteCollisionTriggerTool dogCupTool;
    public ParticleSystem headParticle;
    public ParticleSystem bodyParticle;
    public ParticleSystem waterPaticle;
    public ParticleSystem dogComplteParticle;

    /// <summary>
    /// Set true only once the clean tool has arrived, so the shampoo tool's progress callback
    /// starts the head and body particles only for a report above 0.5 that arrives after that
    /// point; clearing it makes this happen once.
    /// </summary>
    private bool m_isShower = false;

    private void Start()
    {
    }

    public void Init()
    {
        // Reads three sprites from a shared cache keyed by path, so those entries must already be
        // loaded when Init runs.
        this.leftTree.sprite = BasePageManager.cacheSprite["Housework2/LeftTree.png"];
        this.rightTree.sprite = BasePageManager.cacheSprite["Housework2/RightTree.png"];
        this.dogHouse.sprite = BasePageManager.cacheSprite["Housework3/DogHouse.png"];
    }

    public void StartGame()
    {
        // Entry point of the chain; every later stage follows from the shampoo tool's callbacks.
        ShowShampooTool();
        AudioManager.Instance.PlaySoundEffect("InGame/dog_bark");
        AudioManager.Instance.PlayMusic("InGame/dog_breath", 1f, true, true);
    }

    private void ShowShampooTool()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        // Kept off during the fly-in so the tool cannot be grabbed mid-tween.
        this.shampooTool.GetComponent<Collider2D>().enabled = false;
        this.shampooTool.transform.DOLocalMove(new Vector3(-0.77f, 0.65f, -1f), 0.6f).SetEase(Ease.OutBack).OnComplete(() => {
            this.shampooTool.GetComponent<Collider2D>().enabled = true;
            // Uniform scale pulse as a hint; for a start scale of 1 it yoyos between 1 and 0.9
            // forever until the object is destroyed.
            this.shampooTool.transform.DOScale(this.shampooTool.transform.localScale.x - 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        });

        // The progress value feeds the shared UI bar directly, so it is expected in the 0–1 range
        // the bar uses.
        shampooTool.onProgress = delegate (float value) {
            CleanAndFeedDogManager.instance.uiController.SetProgress(value);
            if(m_isShower && value > 0.5f)
            {
                headParticle.Play();
                bodyParticle.Play();
                m_isShower = false;
            }
        };

        shampooTool.onComplete = delegate () {
            CleanAndFeedDogManager.instance.uiController.SetProgress(1);
            CleanAndFeedDogManager.instance.uiController.progressBar.GetComponentInChildren<ParticleSystem>().Play();
            AudioManager.Instance.PlaySoundEffect("UI/congratulations");
            GamePageManager.gamePageInstance.PlayToolRandomSound();
            // Removing the drag component and collider ends interaction, so the tool cannot be
            // dragged again or complete a second time.
            Destroy(this.shampooTool.GetComponent<SpriteDrag>());
            Destroy(this.shampooTool.GetComponent<Collider2D>());
            shampooTool.spriteRender.sprite = shampooTool.defaultSprite;

            // Dirt is only faded to alpha 0 over 0.2 s; the renderers stay in the scene.
            foreach (var sm in dirtys)
            {
                RemoveDirtySpriteMesh(sm);
            }

            foreach (var sf in frames)
            {
                RemoveDirtySpriteFrame(sf);
            }

            // Moves the used shampoo tool aside to local x = 1; the clean tool appears only after
            // this 1.3 s move finishes.
            shampooTool.transform.DOLocalMoveX(1f, 1f).SetDelay(0.3f).SetEase(Ease.OutBack).OnComplete(() => {
                ShowShampooCleanTool();
            });

            //第二阶段
        };
    }

    private void RemoveDirtySpriteMesh(SpriteMesh sm)
    {
        // The getter and setter lambdas capture sm, so DOTween can animate the color of this
        // non-standard renderer type.
        DOTween.ToAlpha(() => sm.color, x => sm.color = x, 0, 0.2f);
    }

    private void RemoveDirtySpriteFrame(SpriteFrame sf)
    {
        DOTween.ToAlpha(() => sf.color, x => sf.color = x, 0, 0.2f);
    }

    private void ShowShampooCleanTool()
    {
        dogAnim.Play("max_shower");
        AudioManager.Instance.PlaySoundEffect("InGame/dog_bark");
        AudioManager.Instance.StopMusicByPath("InGame/dog_breath");
        // Resets the bar that shampooing filled to 1 so the rinse stage starts from empty.
        CleanAndFeedDogManager.instance.uiController.SetProgress(0f);

        this.cleanTool.GetComponent<Collider2D>().enabled = false;
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");

        this.cleanTool.transform.DOLocalMove(new Vector3(-1.16f, 1.13f, -1f), 0.6f).SetEase(Ease.OutBack).OnComplete(() => {
            this.cleanTool.GetComponent<Collider2D>().enabled = true;
            // Arming the shower flag here ties the particle trigger to the rinse stage.
            m_isShower = true;
            this.cleanTool.transform.DOScale(this.cleanTool.transform.localScale.x - 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        });

        cleanTool.onComplete = delegate () {
            CleanAndFeedDogManager.instance.uiController.SetProgress(1);
            CleanAndFeedDogManager.instance.uiController.progressBar.GetComponentInChildren<ParticleSystem>().Play();
            AudioManager.Instance.PlaySoundEffect("UI/congratulations");
            GamePageManager.gamePageInstance.PlayToolRandomSound();
            Destroy(this.cleanTool.GetComponent<SpriteDrag>());
            Destroy(this.cleanTool.GetComponent<Collider2D>());

            // Both tools are destroyed only after this move, so the shampoo tool stays parked at x
            // = 1 until rinsing is done.
            this.cleanTool.transform.DOLocalMoveX(1f, 1f).SetDelay(0.3f).SetEase(Ease.OutBack).OnComplete(() => {
                CleanAndFeedDogManager.instance.uiController.HideProgressBarUI(0f);
                Destroy(this.cleanTool.gameObject);
                Destroy(this.shampooTool.gameObject);
                //第三阶段(狗洗好了)
                StartCoroutine(PlaySwing());
            });
        };
    }

    /// <summary>
    /// Timeline after the rinse: 1 s pause, swing with water spray for 1 s, completion particle,
    /// then 2 s later the feeding stage, 4 s in total.
    /// </summary>
    IEnumerator PlaySwing()
    {
        yield return new WaitForSeconds(1);
        dogAnim.Play("max_swing");
        headParticle.Stop();
        bodyParticle.Stop();
        waterPaticle.Play();
        yield return new WaitForSeconds(1);
        waterPaticle.Stop();
        dogComplteParticle.Play();

        yield return new WaitForSeconds(2);
        // The head and body particles are not used again, so their objects are removed before
        // feeding starts.
        Destroy(headParticle.gameObject);
        Destroy(bodyParticle.gameObject);
        ShowDogFoodTool();
        AudioManager.Instance.PlayMusic("InGame/dog_breath", 1f, true, true);
    }

    private void ShowDogFoodTool()
    {
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");

        // The basin jumps in first (one 1.5-unit jump over 0.75 s); the food tool flies in only
        // after it lands.
        this.dogBasin.DOLocalJump(new Vector3(0.2f, -2.49f, dogBasin.localPosition.z), 1.5f, 1, 0.75f).OnComplete(()=> {

            AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
            this.dogFoodTool.GetComponent<Collider2D>().enabled = false;

            this.dogFoodTool.transform.DOLocalMove(new Vector3(-1.07f, 1.27f, -1f), 0.6f).SetEase(Ease.OutBack).OnComplete(() => {

                this.dogFoodTool.GetComponent<Collider2D>().enabled = true;
                this.dogFoodTool.transform.DOScale(this.dogFoodTool.transform.localScale.x - 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
            });
        });
    }

    public void OnAddDogFood()
    {
        // The tip is hidden only when one is assigned, so a tool without tips is also handled.
        if (this.dogFoodTool.draggingTips)
        {
            this.dogFoodTool.draggingTips.gameObject.SetActive(false);
        }

        Destroy(this.dogFoodTool.GetComponent<SpriteDrag>());
        Destroy(this.dogFoodTool.GetComponent<Collider2D>());

        // Requires a child named TopPos under the basin; the offset positions the tool beside and
        // above it for pouring.
        this.dogFoodTool.transform.DOMove(this.dogBasin.FindChild("TopPos").transform.position + new Vector3(2.5f, 0.3f, 0), 0.3f);

        // Tilts 60° once the 0.3 s move has finished, since the delay matches the move time.
        this.dogFoodTool.transform.DOLocalRotate(new Vector3(0, 0, 60), 0.5f).SetDelay(0.3f).OnComplete(() => {
    
            AudioManager.Instance.PlayMusic("Tools/flourDrop", 1, true, true);

            Transform foodtrans = this.dogBasin.FindChild("Food");
            foodtrans.gameObject.SetActive(true);
            SpriteRenderer food = foodtrans.GetComponent<SpriteRenderer>();

            // Food is shown from alpha 0 and fills in over 5 s while the pour particle runs for 4
            // s, and its looping sound is stopped with it.
            food.color = new Color(1, 1, 1, 0);
            food.DOFade(1, 5);

            this.dogFoodTool.GetComponentInChildren<ParticleSystem>().Play();
            StartCoroutine(StopParticle(this.dogFoodTool.GetComponentInChildren<ParticleSystem>(), 4, "Tools/flourDrop"));

            // Scheduled at once; its internal 5 s delay makes the tool straighten as the 5 s
            // fade-in completes.
            RemoveDogFood();
        });
    }

    private void RemoveDogFood()
    {
        this.dogFoodTool.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.3f).SetDelay(5).OnComplete(() => {

            this.dogFoodTool.transform.DOLocalMoveX(1, 0.6f).SetEase(Ease.InBack).OnComplete(()=> {
                Destroy(this.dogFoodTool.gameObject);
                AudioManager.Instance.StopMusicByPath("InGame/dog_breath");

                dogAnim.Play("max_eating");
                AudioManager.Instance.PlayMusic("InGame/dog_eat", 1, true, true);

                // Looks the Food child up again because the earlier local variable lives in
                // another callback.
                Transform foodtrans = this.dogBasin.FindChild("Food");
                SpriteRenderer food = foodtrans.GetComponent<SpriteRenderer>();
                food.DOFade(0, 3).OnComplete(()=> {
                    AudioManager.Instance.StopMusicByPath("InGame/dog_eat");
                    GamePageManager.gamePageInstance.PlayToolRandomSound();
                    dogBasin.GetComponentInChildren<ParticleSystem>().Play();

                    Destroy(foodtrans.gameObject);
                    // Invoke calls by method name, so renaming ShowDogWaterTool would break this
                    // call without a compile error.
                    Invoke("ShowDogWaterTool", 1);
                });
            });
        });
    }

    /// <summary>
    /// Mirrors ShowDogFoodTool but skips the basin entrance, because the basin is already in place.
    /// </summary>
    private void ShowDogWaterTool()
    {
        AudioManager.Instance.PlayMusic("InGame/dog_breath", 1f, true, true);
        AudioManager.Instance.PlaySoundEffect("UI/pop_up_open");
        this.dogCupTool.GetComponent<Collider2D>().enabled = false;
        this.dogCupTool.transform.DOLocalMove(new Vector3(-1.07f, 1.27f, -1f), 0.6f).SetEase(Ease.OutBack).OnComplete(() => {
            this.dogCupTool.GetComponent<Collider2D>().enabled = true;
            this.dogCupTool.transform.DOScale(this.dogCupTool.transform.localScale.x - 0.1f, 0.5f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
        });
    }

    public void OnAddDogWater()
    {
        if (this.dogCupTool.draggingTips)
        {
            this.dogCupTool.draggingTips.gameObject.SetActive(false);
        }

        Destroy(this.dogCupTool.GetComponent<SpriteDrag>());
        Destroy(this.dogCupTool.GetComponent<Collider2D>());

        // Same pour setup as the food, with its own offset from TopPos.
        this.dogCupTool.transform.DOMove(this.dogBasin.FindChild("TopPos").transform.position + new Vector3(2, 0.45f, 0), 0.3f);

        this.dogCupTool.transform.DOLocalRotate(new Vector3(0, 0, 60), 0.5f).SetDelay(0.3f).OnComplete(() => {
    
            AudioManager.Instance.PlayMusic("Tools/drink_use", 1, true, true);

            Transform watertrans = this.dogBasin.FindChild("Water");
            watertrans.gameObject.SetActive(true);
            SpriteRenderer water = watertrans.GetComponent<SpriteRenderer>();

            water.color = new Color(1, 1, 1, 0);
            water.DOFade(1, 5);

            this.dogCupTool.GetComponentInChildren<ParticleSystem>().Play();
            StartCoroutine(StopParticle(this.dogCupTool.GetComponentInChildren<ParticleSystem>(), 4, "Tools/drink_use"));

            RemoveDogWater();
        });
    }

    private void RemoveDogWater()
    {
        // Waits 5.5 s, slightly longer than the food stage, before straightening; the 5 s water
        // fade is done by then.
        this.dogCupTool.transform.DOLocalRotate(new Vector3(0, 0, 0), 0.3f).SetDelay(5.5f).OnComplete(() => {

            // Puts back the cup's default sprite before it leaves.
            this.dogCupTool.GetComponent<SpriteRenderer>().sprite = dogCupTool.defaultSprite;

            this.dogCupTool.transform.DOLocalMoveX(1, 0.6f).SetEase(Ease.InBack).OnComplete(()=> {
                Destroy(this.dogCupTool.gameObject);
                AudioManager.Instance.StopMusicByPath("InGame/dog_breath");

                dogAnim.Play("max_drink");

                AudioManager.Instance.PlayMusic("InGame/dog_drink", 1, true, true);

                Transform watertrans = this.dogBasin.FindChild("Water");
                SpriteRenderer water = watertrans.GetComponent<SpriteRenderer>();
                water.DOFade(0, 3).OnComplete(()=> {

                    AudioManager.Instance.StopMusicByPath("InGame/dog_drink");
                    GamePageManager.gamePageInstance.PlayToolRandomSound();
                    dogBasin.GetComponentInChildren<ParticleSystem>().Play();
                    Destroy(watertrans.gameObject);

                    // Two seconds after the water is gone, the basin slides out to x = 7 and is
                    // destroyed, then dress-up starts.
                    this.dogBasin.DOLocalMoveX(7f, 0.75f).SetEase(Ease.InBack).SetDelay(2).OnComplete(() => {

                        Destroy(this.dogBasin.gameObject);
                        CleanAndFeedDogManager.instance.StartDogDressup();
                        AudioManager.Instance.PlaySoundEffect("InGame/dog_bark");
                        AudioManager.Instance.PlayMusic("InGame/dog_breath", 1f, true, true);
                    });
                });
            });
        });
    }

    /// <summary>
    /// A null or empty musicPath stops only the particle; otherwise the named looping sound stops
    /// with it after the same delay.
    /// </summary>
    IEnumerator StopParticle(ParticleSystem particle, float delay, string musicPath = null)
    {
        yield return new WaitForSeconds(delay);
        particle.Stop();
        if(!string.IsNullOrEmpty(musicPath))
        {
            AudioManager.Instance.StopMusicByPath(musicPath);
        }
    }

    public void ChangeCollar(int index)
    {
        // The default collar is hidden the first time; after that only the loaded sprite changes.
        if (defaultCollar.activeSelf)
        {
            defaultCollar.SetActive(false);
        }

        // Example: index 3 loads "Housework3/collars/3.png". Each call starts its own load, so
        // whichever finishes last is shown.
        string url = "Housework3/collars/" + index+".png";
        StartCoroutine(LoadAndReplaceSprite(url, changeCollars));

        GamePageManager.gamePageInstance.PlayDressRandomSound();

        // Plays only when the particle reference is assigned.
        if (this.dogComplteParticle)
        {
            this.dogComplteParticle.Play();
        }
    }

    private IEnumerator LoadAndReplaceSprite(string url, SpriteRenderer render)
    {
        WWW www = new WWW(FileUtil.streamingAssetPath + url);

        yield return www;

        if (www.isDone)
        {
            Texture2D t = www.textureNonReadable;
            t.wrapMode = TextureWrapMode.Clamp;
            // Uses the full texture with a centred pivot (0.5, 0.5) and 100 pixels per unit.
            Sprite s = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.one * 0.5f, 100);

            // Destroys the previous sprite and its texture before replacing them, so repeated
            // collar swaps do not keep old textures in memory.
            if (render.sprite && render.sprite.texture)
            {
                DestroyImmediate(render.sprite.texture, false);
                DestroyImmediate(render.sprite, false);
            }
         
            render.sprite = s;
        }

        // Releases the request's resources whether or not a sprite was made.
        www.Dispose();
    }
}
