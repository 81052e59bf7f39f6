/*
 * On tap, gives the object a squash-and-stretch around a scale of 0.5 and plays the title music.
 */
using DG.Tweening;
using PygmyMonkey;
using UnityEngine;
using UnityEngine.EventSystems;
using PygmyMonkey.ColorPalette;

public class LogoController : MonoBehaviour, IPointerClickHandler
{
	void Start()
	{
	}

    public void OnPointerClick(PointerEventData eventData)
    {
        Sequence log = DOTween.Sequence();
        // A fixed value rather than the current scale, so the wobble always settles at 0.5
        // whatever the scale was before the tap.
        float logoScale = 0.5f;
        log.Append(transform.DOScale(new Vector3(logoScale + 0.07f, logoScale - 0.07f, 1), 0.2f));
        log.Append(transform.DOScale(new Vector3(logoScale - 0.07f, logoScale + 0.07f, 1), 0.2f));
        log.Append(transform.DOScale(new Vector3(logoScale, logoScale, 1), 0.15f));
        log.Play();
        AudioManager.Instance.PlayMusic("InGame/Title", 1, false, true);
    }
}
