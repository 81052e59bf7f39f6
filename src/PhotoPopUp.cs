/*
 * Builds a screenshot preview popup. On start it hides itself, pushes the canvas plane far back,
 * renders a logo for one frame and reads the screen into a texture. It then restores the canvas
 * and fades out a white overlay. The shot is scaled against a 1136 by 768 reference at 0.68, and
 * the frame and buttons are resized around it. Saving encodes the shot to JPG once, requests
 * permission and passes the bytes to the share plugin; closing animates the popup away and
 * destroys it with its texture.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
public class PhotoPopUp : MonoBehaviour
{
    public Image mask;
    public Transform container;
    public RawImage pic;
    public GameObject logoPrefab;
    public RectTransform bg;
    public RectTransform btnClose;
    public RectTransform btnDown;

	// Use this for initialization
    IEnumerator Start()
	{
        // The banner is hidden while the popup is up unless everything is unlocked; OnClickClose
        // shows it again under the same check.
        if (!UnlockManager.instance.GetUnlockAll())
        {
            PluginManager.Instance.SetAdHidden(AdType.Banner, true);
        }
        
		// Scale zero keeps the popup itself out of the capture.
		transform.localScale = Vector3.zero;
        Canvas canvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
        // The old plane distance is kept so it can be restored once the capture is done.
        float plane = canvas.planeDistance;
        canvas.planeDistance = 10000.0f;
        canvas.SendMessage("OnCameraStart", SendMessageOptions.DontRequireReceiver);
        

        GameObject logo = Instantiate(logoPrefab);
        // ReadPixels needs the finished frame, so the capture waits for end of frame, with the
        // logo rendered into it.
        yield return new WaitForEndOfFrame();
        Texture2D texture = Capture();
        Destroy(logo.gameObject);
        yield return new WaitForEndOfFrame();

        
        transform.localScale = Vector3.one;
        canvas.planeDistance = plane;
        canvas.SendMessage("OnCameraOver", SendMessageOptions.DontRequireReceiver);


        GameObject go = new GameObject("__temp");
        Image mask = go.AddComponent<Image>();
        mask.rectTransform.sizeDelta = new Vector2(2048.0f, 2048.0f);
        go.transform.SetParent(GameObject.FindGameObjectWithTag("Canvas").transform);
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        mask.DOFade(0.0f, 0.25f).OnComplete(
            ()=>{
                Destroy(go);
            }
        );

        yield return new WaitForSeconds(0.1f);

		float sc = 0.68f;
		// The relatively larger side is fitted: for 1920x1080, 1.69 > 1.41, so sc = 0.68*1136/1920
		// ≈ 0.402 and the picture becomes about 772x435.
		if (1.0f * texture.width / 1136.0f > 1.0f * texture.height / 768.0f)
		{
			sc *= (1136.0f / texture.width);
		}

		else
		{
			sc *= (768.0f / texture.height);
		}
		
		// The frame's border around the picture is kept as offset, so bg grows with the new
		// picture by the same margin.
		Vector2 offset = new Vector2(bg.sizeDelta.x - pic.rectTransform.sizeDelta.x , bg.sizeDelta.y - pic.rectTransform.sizeDelta.y);
        Vector2 picSize = new Vector2(texture.width * sc, texture.height * sc);

        pic.texture = texture;
        pic.rectTransform.sizeDelta = picSize;
        bg.sizeDelta = picSize + offset;

        // Both buttons are placed from the resized frame's half-size: close 90 units in from the
        // top-left, download 150 up from the bottom.
        btnClose.anchoredPosition = new Vector2(-(bg.sizeDelta.x / 2.0f) + 90.0f, (bg.sizeDelta.y / 2.0f) - 90.0f);
        btnDown.anchoredPosition = new Vector2(0.0f, -(bg.sizeDelta.y / 2.0f) + 150.0f);
	}

    Texture2D Capture()
    {
        int width = Screen.width;
        int height = Screen.height;
        Texture2D texture = new Texture2D(width, height, TextureFormat.RGB24, false);
        texture.ReadPixels(new Rect(0, 0, width, height), 0, 0, false);
        texture.Apply();
        return texture;
    }

    /// <summary>
    /// Cached JPG bytes, encoded on the first save and reused by later ones.
    /// </summary>
    byte[] m_bytes = null;

    public void OnClickClose()
    {
        // Once closing starts, enabled is false, so repeated close clicks run the teardown only
        // once.
        if (this.enabled)
        {
            if (!UnlockManager.instance.GetUnlockAll())
            {
                PluginManager.Instance.SetAdHidden(AdType.Banner, false);
            }
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            AudioManager.Instance.PlaySoundEffect("UI/pop_up_close");

            this.enabled = false;
            container.DOScale(0.0f, 0.5f).SetEase(Ease.InBack);
            mask.DOFade(0.0f, 0.25f).SetDelay(0.4f).OnComplete(
                        ()=>{
                            Destroy(gameObject);
                        }
                        );
        }
    }

    public void OnClickDown()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        if (m_bytes == null)
            m_bytes = ((Texture2D)pic.texture).EncodeToJPG(80);
        // The callback is assigned before the request so the permission result reaches it; true
        // saves, false reports the failure through PluginManager.
        PluginManager.Instance.OnPermissionAction = (value)=>{
            if(value)
                PluginManager.Instance.sharePlugin.SaveImage("HouseCleaning_Day", m_bytes, m_bytes.Length);
            else
                PluginManager.Instance.SendMessage("OnSaveImageFailed", SendMessageOptions.DontRequireReceiver);
        };
        PluginManager.Instance.RequestPermission();
    }

    void OnDestroy()
    {
        // The captured texture is created at runtime, so it is destroyed together with the popup.
        Destroy(pic.texture);
        m_bytes = null;
    }
}
