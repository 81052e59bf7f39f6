/*
 * Drives a tappable sprite button that opens a cross-promotion panel supplied by a native plugin.
 * Start waits one frame, builds a child sprite for an app icon, gives the object's name to the
 * plugin for its callbacks and, if AutoLoad is set, requests images. Images come from local file
 * paths through WWW coroutines and are scaled to fixed target sizes; the large variant also cycles
 * app icons on a 7 second timer. Update does its own raycast hit test for press and release, and a
 * release over the button sets the static isShowMoreGame flag and asks the plugin to show the
 * panel. The plugin's appear and disappear callbacks switch the icon timer, raise the UnityEvents
 * and clear the shared flag 2 seconds after the panel is gone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;


[RequireComponent(typeof (SpriteRenderer), typeof(BoxCollider2D))]
public class MoreGameButton : MonoBehaviour, IMoreGameInterface {
    /// <summary>
    /// Static, so one value is shared by every instance; it is set on a release over the button and
    /// cleared in Start, 2 seconds after the panel disappears, and in OnDestroy.
    /// </summary>
    public static bool isShowMoreGame = false;
    [Tooltip("icon切换音效，点击音效")]
    public AudioClip clip;
    [Tooltip("icon切换，点击时的粒子效果")]
    public ParticleSystem particle;

    [Tooltip("如果为null，则使用mainCamera.")]
    public Camera rayCastCamera;
    private LayerMask rayCastMask;

    [Tooltip("small用于非首页, 首页用应该为false")]
    public bool isSmall = false;

    [Tooltip("是否自动加载，如果为false，需要调用RequestButtonInfo请求加载")]
    public bool AutoLoad = true;

    /// <summary>
    /// True between the plugin's appear and disappear callbacks; while it is true a press only gets
    /// as far as OnMouseDownHandler's early return, with no tint, particle or sound.
    /// </summary>
    [HideInInspector]
    public bool isMoreGameShowing;

    public UnityEngine.Events.UnityEvent moreGameDidAppear;
    public UnityEngine.Events.UnityEvent moreGameDidDisappear;

    /// <summary>
    /// Records that a press began on this button, so a release only counts when the press also
    /// started here.
    /// </summary>
    private bool _isDown;
    private GameObject _childIconObj;

    private SpriteRenderer _spriteRenderer;
    private BoxCollider2D _boxCollider2D;
    /// <summary>
    /// Target sizes for the button and icon art; each is divided by the loaded texture's pixel size
    /// to get localScale, so the art ends up at these sizes whatever its resolution.
    /// </summary>
    private Vector2 buttonSizeInHome = new Vector2(103,142); 
    private Vector2 buttonSizeNotInHome = new Vector2(90,96);
    private Vector2 IconSize = new Vector2(160,160); 
    // Use this for initialization
    private static int _iconIndex = 1;
	IEnumerator Start () 
	{
        //NOTE:
        //第一次获取屏幕尺寸有点问题，需要等到下一帧才能获取正确的尺寸
        yield return new WaitForEndOfFrame();
        isShowMoreGame = false;
        // The same name is handed to the plugin a few lines below as the target of its callbacks,
        // so renaming the object here and there must stay in step.
        gameObject.name = "MoreGameButton";            
        _spriteRenderer = GetComponent<SpriteRenderer>();
        _boxCollider2D = GetComponent<BoxCollider2D>();
        rayCastMask = LayerMask.NameToLayer("Everything");

        // The child sprite holds the app icon and copies the button's sorting layer and order, so
        // the small negative z offset is what separates it from the button sprite.
        _childIconObj = new GameObject("ChildIcon");
        _childIconObj.transform.parent = transform;
        SpriteRenderer childSprite = _childIconObj.AddComponent<SpriteRenderer >();
        childSprite.sortingLayerName = _spriteRenderer.sortingLayerName;
        childSprite.sortingOrder = _spriteRenderer.sortingOrder;
        childSprite.sprite = null;
        _childIconObj.transform.localPosition = new Vector3(0 ,0.34f,-0.001f);
        
        // Falls back to the main camera when none is set in the inspector.
        if (!rayCastCamera)
        {
            rayCastCamera = Camera.main;
        }

        //把信息传给插件，让插件能正常回调
        PluginManager.Instance.moreGame.setGameObjectNameForMGM(gameObject.name);

        if (AutoLoad)
        {
            RequestButtonInfo();
        }

        // The particle system is reparented so it follows the button and sits just in front of it
        // at its centre.
        if (particle) 
        {
            particle.transform.parent = transform;
            particle.transform.localPosition = new Vector3(0, 0, -0.02f);
        }

        // Only the large home-screen button places itself: it sits (-0.66, 0.6) world units from
        // the screen's bottom-right corner, scaled by the parent's x scale, so a parent scale of 2
        // gives an offset of (-1.32, 1.2).
        if (!isSmall) {
            float scale = 1f;
            if (transform.parent) {
                scale = transform.parent.localScale.x;
            }

            transform.position = Native2dScreenUtil.GetScreenBottomRight() + new Vector2 (-0.66f, 0.6f) * scale;
        }
    }


    /// <summary>
    /// Returns at once outside iPhone and Android players, so in the editor the button gets no
    /// images; otherwise it refreshes the plugin, applies any images already on disk, and starts
    /// the icon cycle for the large button.
    /// </summary>
    private void RequestButtonInfo()
    {
        if (Application.platform != RuntimePlatform.IPhonePlayer && Application.platform != RuntimePlatform.Android) {
            return;
        }

        PluginManager.Instance.moreGame.refresh();
        UpdateButtonTexture();

        if (!isSmall) {
            InvokeRepeating("ChangeIcons", 7, 7);
        }
     }
    /// <summary>
    /// Casts a zero-length ray at the pointer's world position and returns true if any collider hit
    /// belongs to this object, so colliders stacked on top do not block it.
    /// </summary>
    private bool IsInputHitMoregame()
    {
       
        RaycastHit2D[] hits = Physics2D.RaycastAll(rayCastCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 0f, rayCastMask);
        foreach (var hit in hits)
        {
            Debug.Log("hit:" + hit.collider.gameObject.name);
            if (hit && hit.collider.gameObject == gameObject)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Input is ignored with two or more touches or while the pointer is over UI; a release that
    /// ends off the button restores the colour but does not open the panel.
    /// </summary>
    void Update() 
    {
        if (Input.touchCount >= 2)
        {
            return;
        }

        if (InputUtil.CheckMouseOnUI())
        {
            return;
        }

        if(Input.GetMouseButtonDown(0)) 
        {
            if (!_isDown && IsInputHitMoregame())
            {
                _isDown = true;
                OnMouseDownHandler ();
            }
        } 
        else if (_isDown && Input.GetMouseButtonUp(0)) 
        {
            _isDown = false;
            if (_spriteRenderer.sprite != null) {
                _spriteRenderer.color = Color.white;
            }
            if(IsInputHitMoregame())
            {
                OnMouseUpHandler ();
            }
        }
    }

    #region 回调方法
    /// <summary>
    /// Called by the plugin once its images are downloaded; reapplies them to the button.
    /// </summary>
    public void OnMoreGameDownloadImagesFinished(string message) 
    {
        Debug.Log("OnMoreGameDownloadImagesFinished:" + message);
        UpdateButtonTexture();
    }

    /// <summary>
    /// Stops icon cycling while the panel is open, and cancelling the pending reset keeps
    /// isShowMoreGame true if the panel reappears within 2 seconds of disappearing.
    /// </summary>
    public void OnMoreGameDidAppear(string message) 
    {   
        isMoreGameShowing = true;
        CancelInvoke("ChangeIcons");
        if (moreGameDidAppear != null) 
        {
            moreGameDidAppear.Invoke();
        }

        //由于ios内置直接发出此回调，导致moregame出现闪烁，为解决此问题，在出现时取消下面的调用，消失时调用下面的函数
        CancelInvoke("DisapperMoreGame");
    }

    public void OnMoreGameDidDisappear(string message) 
    {
        isMoreGameShowing = false;
        // Restarts the 7 second icon cycle for the large button after the panel closes.
        if (!isSmall) {
            InvokeRepeating("ChangeIcons", 7, 7);
        }

        if (moreGameDidDisappear != null) 
        {
            moreGameDidDisappear.Invoke();
        }

        //由于ios内置直接发出此回调，导致moregame出现闪烁，为解决此问题，在出现时取消下面的调用，消失时调用下面的函数
        Invoke("DisapperMoreGame", 2);
    }
    #endregion

    void DisapperMoreGame()
    {
        isShowMoreGame = false;
    }
    //更新ButtonIcon
    void UpdateButtonTexture() 
    {
        // The small variant loads one button image and restarts particle bursts every 7 seconds;
        // the large variant needs both the button image and the first app icon path and loads
        // nothing if either is empty.
        if (isSmall) 
        {
            string buttonImagePath = PluginManager.Instance.moreGame.getSmallButtonImagePath();
            if (buttonImagePath.Length == 0) {
                return;
            }
            Debug.Log("small path" + buttonImagePath);
            buttonImagePath = "file://" + buttonImagePath.Replace("//", "/");
            StartCoroutine (LoadTextureForSpriteRender (buttonImagePath, _spriteRenderer,()=>{
                //加载完成后，重新设置大小
                var rect = _spriteRenderer.sprite.textureRect;
                // Scale is target size over texture size. For a 180x192 texture, 90/180 and
                // 96/192 both give 0.5.
                transform.localScale = new Vector3 (buttonSizeNotInHome.x / rect.width, buttonSizeNotInHome.y / rect.height, 1.0f);
                // Sprite.Create uses 100 pixels per unit by default, so this matches the collider
                // to the sprite; with the scale above, a 180x192 texture gives a 1.8x1.92 collider
                // that ends up 0.9x0.96 in world units.
                _boxCollider2D.size = new Vector2 (rect.width / 100f, rect.height / 100f);
                Debug.Log("box collider size(" + _boxCollider2D.size.x + ", " + _boxCollider2D.size.y + ")");
            }));
            // Cancelling first keeps repeated calls from stacking a second repeating invoke.
            CancelInvoke("ShowParticle");
            InvokeRepeating("ShowParticle", 7, 7);
        }
        else {
            string appIconPath = PluginManager.Instance.moreGame.getFirstAppIconPath();
            string buttonImagePath = PluginManager.Instance.moreGame.getButtonImagePath();
            Debug.Log("appIconPath:" + appIconPath + "len:"+ appIconPath.Length + "\nbuttonImagePath:" + buttonImagePath + buttonImagePath.Length);
            if (appIconPath.Length == 0 || buttonImagePath.Length == 0) {
                return;
            }
            appIconPath = "file://" + appIconPath.Replace("//", "/");
            buttonImagePath = "file://" + buttonImagePath.Replace("//", "/");
            Debug.Log ("appIconPath:" + appIconPath + "\nbuttonImagePath:" + buttonImagePath);

            StartCoroutine (LoadTextureForSpriteRender (buttonImagePath, _spriteRenderer,()=>{
                //加载完成后，重新设置大小
                var rect = _spriteRenderer.sprite.textureRect;
                transform.localScale = new Vector3 (buttonSizeInHome.x / rect.width, buttonSizeInHome.y / rect.height, 1.0f);
                _boxCollider2D.size = new Vector2 (rect.width / 100f, rect.height / 100f);
                Debug.Log ("buttonImagePath:" + rect.width + "," + rect.height + ", Scale:" +transform.localScale.x);
            }));

            StartCoroutine (LoadTextureForSpriteRender (appIconPath, _childIconObj.GetComponent<SpriteRenderer>(), ()=>{
                var rect = _childIconObj.GetComponent<SpriteRenderer>().sprite.textureRect;
                _childIconObj.transform.localScale = new Vector3(IconSize.x/ rect.width,  IconSize.y / rect.height, 1.0f);
            }));
        }

        // Runs straight after the loads are started, so on a first call the sprite may still be
        // null and the animation is skipped until a later call finds one.
        ButtonAnimation();
    }
    /// <summary>
    /// Guards ButtonAnimation so its endless punch tween is started only once per component.
    /// </summary>
    private bool _isAnimationing = false;
    private void ButtonAnimation() {
        if (_isAnimationing) {
            return;
        }
        if (_spriteRenderer.sprite == null) {
            return;
        }

        _isAnimationing = true;
        // The small button starts at zero scale turned 180 degrees, rotates upright in 0.3
        // seconds, grows back to its scale in 0.3 seconds, then pulses inward forever; the large
        // one plays particle and sound and pulses outward forever.
        if (isSmall) {
            Vector3 localScale = transform.localScale;
            transform.localScale = Vector3.zero;
            transform.localRotation = Quaternion.Euler (new Vector3 (0,0,180));
            Sequence seq = DOTween.Sequence ();
            
            seq.Append (transform.DOLocalRotate (Vector3.zero , 0.3f))
                .Append (transform.DOScale (localScale, 0.3f))
                .OnComplete(()=>{
                    transform.DOPunchScale(new Vector3(-0.1f, -0.1f,1f),1.6f).SetLoops(-1);
                });
        }
        else {
            ShowParticle ();
            PlaySound ();
            transform.DOPunchScale(new Vector3(0.1f, 0.1f,1f),1.6f).SetLoops(-1);
        }
    }
    //图片切换动画
    private void ChangeIcons() {
        Debug.Log("ChangeIcons");
        List<string> iconsPathList = PluginManager.Instance.moreGame.getIconsPath();
        if (iconsPathList == null || iconsPathList.Count == 0) {
            return;
        }

        // With three paths the index runs 1, 2, then 3 wraps to 0.
        if (_iconIndex >= iconsPathList.Count) {
            _iconIndex = 0;
        }
        string appIconPath = iconsPathList[_iconIndex];
        if (appIconPath.Length == 0) {
            appIconPath = PluginManager.Instance.moreGame.getFirstAppIconPath();
        }

        if (appIconPath.Length == 0) {
            return;
        }

        //MoreGame首次安装时，Button图片会被设置为null
        if (_spriteRenderer.sprite == null) {
            // Loads the button image again at the home size when the sprite is missing, since
            // UpdateButtonTexture may have found no image.
            string buttonImagePath = PluginManager.Instance.moreGame.getButtonImagePath();
            Debug.Log("buttonImagePath:" + buttonImagePath + buttonImagePath.Length);
            if (buttonImagePath.Length != 0) {
                buttonImagePath = "file://" +buttonImagePath.Replace("//", "/");
                StartCoroutine (LoadTextureForSpriteRender (buttonImagePath, _spriteRenderer, ()=>{
                    var rect = _spriteRenderer.sprite.textureRect;
                    transform.localScale = new Vector3 (buttonSizeInHome.x / rect.width, buttonSizeInHome.y / rect.height, 1.0f);
                    _boxCollider2D.size = new Vector2 (rect.width / 100f, rect.height / 100f);
                    Debug.Log ("buttonImagePath:" + rect.width + "," + rect.height + ", Scale:" +transform.localScale.x);
                }));
            }

        } else {
            Debug.Log ("ChangeIcons _spriteRenderer.sprite is not null");
        }
        
        _childIconObj.transform.GetComponent<SpriteRenderer>().DOFade(0, 0.3f).OnComplete(()=>{

            //更换icon图片
            _childIconObj.transform.localScale = Vector3.zero;

            StartCoroutine (LoadTextureForSpriteRender ("file://" + appIconPath, _childIconObj.GetComponent<SpriteRenderer>(), ()=>{
                ShowParticle();
                PlaySound();
                _childIconObj.transform.GetComponent<SpriteRenderer>().DOFade(1, 0);
                //放大动作，第一帧会缩小，需要调整
                var rect = _childIconObj.GetComponent<SpriteRenderer>().sprite.textureRect;
                _childIconObj.transform.DOScale(new Vector3(IconSize.x/ rect.width,  IconSize.y / rect.height, 1.0f), 0.25f)
                    .SetEase(Ease.InOutBack);
                
            }));
                    
        });
         
        // Advanced right away, before the fade and load finish, so the next call moves on even if
        // this load is still running.
        _iconIndex++;
    }

    //显示粒子效果
    private void ShowParticle()
    {
        if ( null == particle )
        { 
            return;
        }

        // Stop then Play restarts the burst from the beginning even if one is still running.
        particle.Stop();
        particle.Play();
    }
    //点击音效
    private void PlaySound()
    {
        if ( null == clip )
        {
            return;
        }

        // Skipped when the global listener volume is at or near zero.
        if ( AudioListener.volume < 0.01f )
        {
            return;
        }

        // Played at the main camera's position so distance does not quiet it.
        AudioSource. PlayClipAtPoint( clip, Camera.main.transform.position);

    }
    //按钮的触摸事件按下的响应
    private void OnMouseDownHandler() 
    {
        //如果MoreGame本身是显示状态，就不处理
        if (isMoreGameShowing) {
            return;
        }

        if (_spriteRenderer.sprite != null) {
            _spriteRenderer.color = Color.gray;
        }
        //播放粒子效果
        ShowParticle();
        //播放声音
        PlaySound();

    }
    private void OnMouseUpHandler() 
    {
        // The shared flag is set before the plugin is asked to show the panel in portrait.
        isShowMoreGame = true;
        PluginManager.Instance.moreGame.show(MGMManager.MGM_ORIENTATION.MGM_ORIENTATION_PORTRAIT);
    }
    //加载Texture
    private IEnumerator LoadTextureForSpriteRender(string url, SpriteRenderer sr, System.Action callBack = null)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            var t = www.textureNonReadable;
            if(t != null)
            {
                // Clamp keeps edge pixels from wrapping to the opposite side.
                t.wrapMode = TextureWrapMode.Clamp;
                sr.sprite = Sprite.Create(t,new Rect(0,0,t.width,t.height),Vector2.one*0.5f);
            }   
        }
        www.Dispose();
        
        if (callBack != null) {
            callBack();
        }
	}
    void OnDestroy()
    {
        // Clears the shared flag so it does not stay set after this button is gone.
        isShowMoreGame = false;
    }
}
