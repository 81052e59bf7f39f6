/*
 * Drives a UI tool button that may be locked behind a purchase or a video. On Start, if
 * UnlockManager reports it locked, it lays a lock image over the button and disables its Toggle.
 * Clicks on a locked button open a popup loaded from Resources whose callback unlocks and
 * celebrates. Once unlocked, a Toggle button fires onClickEvent when it turns on, and a button
 * without a Toggle fires it on pointer click.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.EventSystems;

public class ToolIconButton : MonoBehaviour, IPointerClickHandler {
    public enum LockType {
        None,
        Iap,
        Video,
    }

    [Header("Unlock Setting")]
    public string id;
    //是否需要解锁，或者需要通过什么方式解锁
    public LockType lockType;
    public Sprite iapUnlockSprite;
    public Sprite adUnlockSprite;
    public Material unlockMat;
    public Vector2 lockImgPos;
    private Toggle m_tg;
    private bool m_tg_default;
    private Image m_lockImg;
    public float lockImgScale = 1f;

    [Header("Call Funtions")]
    [SerializeField]
    private UnityEvent m_onClick = new UnityEvent();
    public UnityEvent onClickEvent {
        get { return m_onClick; }
    }

    void Awake()
    {
        // Awake replaces inspector values: base scale 0.9, lock offset (25, -25) and lock scale
        // 0.7; it needs a UITouchScale component on the same object.
        GetComponent<UITouchScale>().baseScale = Vector3.one * 0.9f;
        transform.localScale = Vector3.one * 0.9f;
        lockImgPos.x = 25f;
        lockImgPos.y = -25f;
        lockImgScale = 0.7f;
    }

    private void Start() {
        m_tg = GetComponent<Toggle>();
        if (m_tg) {
            m_tg.onValueChanged.AddListener(OnToggleChange);
            m_tg_default = m_tg.isOn;
        }

        if (lockType != LockType.None) {
            // Any lock type other than Iap uses the ad sprite.
            Sprite lockSprite = lockType == LockType.Iap ? iapUnlockSprite : adUnlockSprite;
            if (!UnlockManager.instance.GetSideIconUnlockStatus(this)) {
                //创建锁定图片
                GameObject lockImgObj = new GameObject("lockImg");
                m_lockImg = lockImgObj.AddComponent<Image>();
                // The overlay ignores raycasts so clicks still reach the button itself.
                m_lockImg.raycastTarget = false;
                m_lockImg.sprite = lockSprite;
                m_lockImg.material = unlockMat;
                m_lockImg.rectTransform.SetParent(transform);
                m_lockImg.transform.localPosition = lockImgPos;
                m_lockImg.transform.localScale = Vector3.one * lockImgScale;
                // Sets the image's rect to the sprite's pixel size; the 0.7 scale above then
                // shrinks it.
                m_lockImg.SetNativeSize();

                //锁定工具按钮
                if (m_tg) {
                    m_tg.interactable = false;
                }
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData) {
        //played sound effect
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1);
        if (m_lockImg != null) {
            // Which kind of lock applies is read from the overlay's sprite, and clicks that end a
            // drag are ignored.
            if (m_lockImg.sprite == iapUnlockSprite) {
                if (!eventData.dragging) {
                    ShowIapPopUp("IapPopUp");
                }
            } else if (m_lockImg.sprite == adUnlockSprite) {
                if (!eventData.dragging) {
                    ShowIapPopUp("AndroidVideoAlert");
                }
            }
        } else if (m_tg == null) {
            onClickEvent.Invoke();
        }
    }


    private void ShowIapPopUp(string iapPopUp) {
        // The popup prefab is loaded by name, placed at the centre of the object tagged "Canvas",
        // and given this button's id and the unlock callback.
        Transform popUp = Instantiate(Resources.Load<Transform>(iapPopUp));
        popUp.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        popUp.localScale = Vector3.one;
        popUp.localPosition = Vector3.zero;
        popUp.GetComponent<IapPopUp>().SetVideoUnlockCallback(id, OnUnlock);
    }

     private void OnUnlock() {
        Unlock();
        AudioManager.Instance.PlaySoundEffect("UI/congratulations", 1);
        ParticleSystem particle = Instantiate(Resources.Load<ParticleSystem>("IconParticle"));
        particle.transform.parent = transform;
        particle.transform.localScale = Vector3.one;
        particle.transform.localPosition = Vector3.zero;
        Destroy(particle.gameObject, 3);
        Sequence seq = DOTween.Sequence();
        // Scale values are read when the sequence is built, so 0.9 grows to 1.1 and returns to
        // 0.9.
        seq.Append(transform.DOScale((transform.localScale.x + 0.2f), 0.2f));
        seq.Append(transform.DOScale((transform.localScale.x), 0.2f));
        seq.Play();
    }

    /// <summary>
    /// Stores the unlock first, then removes the overlay if present and re-enables the Toggle; safe
    /// to call when already unlocked.
    /// </summary>
    public void Unlock() {
        UnlockManager.instance.SaveSideIconUnlock(this);
        if (m_lockImg) {
            Destroy(m_lockImg.gameObject);
        }
        
        //解锁工具按钮
        if (m_tg) {
            m_tg.interactable = true;
        }
        m_lockImg = null;
    }


    void OnToggleChange (bool flag) {
        // Fires only on a change from off to on: off then on fires, on then on does not;
        // m_tg_default holds the last value seen.
        if (flag && m_tg_default != flag) {
            //played sound effect
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1);
            onClickEvent.Invoke();
        }
        m_tg_default = flag;
    }
}
